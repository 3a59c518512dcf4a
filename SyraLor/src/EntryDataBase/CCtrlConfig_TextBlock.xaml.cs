/*
 * Edits one model property in a text box and records each committed change as an undo/redo action.
 * When focus leaves the box with changed text, the lost-focus handler finds the model object and
 * property name behind the box's Text binding and caches them. It then builds a parameter holding
 * the new text and hands it to the action creator, which pushes it onto CParameterChangeEngine's
 * stack. When the base raises m_ParamChanged, the parameter's value is written back to the model
 * through the same cached name and object. Mouse and key handlers control when editing starts and
 * ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using LocalTool.Tools;

using SyraLor.UndoRedo;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlConfig_TextBlock.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlConfig_TextBlock : CCtrlConfigBaseTextBlock, ICtrlConfig_Edit
    {
        private string iconCode;
        /// <summary>
        /// Setting the icon also sets m_IcoName, which IcoName_TextBlock is bound to, so the icon
        /// shows up without any other update.
        /// </summary>
        string ICtrlConfig.icon
        {
            get { return iconCode; }
            set
            {
                iconCode = value;
                m_IcoName = value;
            }
        }

        private string errBlock;
        string ICtrlConfig.txtBlockError
        {
            get { return errBlock; }
            set { errBlock = value; }
        }

        string ICtrlConfig.imageError
        {
            get
            {
                return m_imageError;
            }
            set
            {
                m_imageError = value;
            }
        }

        private string unit;
        public TextBlock txtBlockUnit
        {
            get { return m_txtBlockUnit; }
        }

        /// <summary>
        /// bindingExpression, cDataConfig and name are filled only on the first changed edit, so
        /// they stay null until then.
        /// </summary>
        private System.Windows.Data.BindingExpression bindingExpression;
        private object cDataConfig;
        private string name;
        public TextBox txtBoxContent
        {
            get { return m_txtBoxContent; }
        }
       
        public TextBlock txtErrContent
        {
            get { return m_ErrContent; }
        }

        /// <summary>
        /// The rule object is the InputDataRuleResult stored in the text box's Tag, so this changes
        /// how that box's input is checked.
        /// </summary>
        public void SetEditValidationType(InputDataRuleResult.DataCheckType type)
        {
            Validation.checkType = type;
        }

        public Border borderobj
        {
            get { return FBBackground; }
        }

        /// <summary>
        /// Carries the edited value in the undo/redo action; the lost-focus handler copies it with
        /// CopyTool.DeepCopy before each record.
        /// </summary>
        [Serializable]
        public class CParam_ConfigTextBlock : CCtrlConfigBase.CParam
        {
            public object Value { get; set; }
        }

        private IActionCreator m_actinCreator;
        /// <summary>
        /// Text captured when the box gains focus; on losing focus, only a differing text produces
        /// an undo record.
        /// </summary>
        string lastValue = "";
        public CCtrlConfig_TextBlock(IActionCreator actionCreator)
        {
            InitializeComponent();

            this.m_actinCreator = actionCreator;
            // Each binding uses this control as Source, so the labels follow the control's own
            // properties rather than its DataContext.
            this.IcoName_TextBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("m_IcoName") { Source = this });
            this.Title_TextBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("txtBlockTitle") { Source = this });
            this.Comment_TextBlock.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("txtBlockComment") { Source = this });

            // While the box is unfocused, the first click only focuses it and is marked handled,
            // so the caret is not placed and the SelectAll from GotFocus survives.
            MouseButtonEventHandler _OnPreviewMouseDown = delegate(object sender, MouseButtonEventArgs e)
            {
                (e.Source as TextBox).Focus();
                e.Handled = true;
            };
            RoutedEventHandler _OnLostFocus = delegate(object sender, RoutedEventArgs e)                            
            {
                try
                {
                    TextBox txt = e.Source as TextBox;                    
                    // Re-attached here and detached in GotFocus, so the click interception is
                    // active only while the box is unfocused.
                    txt.PreviewMouseDown += _OnPreviewMouseDown;
                    if (lastValue != txt.Text)
                    {
                        //【数据绑定重构修改】
                        //可通过构造param参数逆推属性名字和源
                        if (m_Param is null)
                        {
                            m_Param = new CParam_ConfigTextBlock();
                            bindingExpression = txtBoxContent.GetBindingExpression(TextBox.TextProperty);
                            cDataConfig = bindingExpression.DataItem;
                            name = bindingExpression.ResolvedSourcePropertyName;

                            ((CParam_ConfigTextBlock)this.m_Param).Value = ModelValueOperator.GetModelValue(name, cDataConfig);
                        }


                        var param = CopyTool.DeepCopy<CParam_ConfigTextBlock>(m_Param as CParam_ConfigTextBlock);
                        // The new text goes on the copy; m_Param keeps the value it already had.
                        param.Value = txt.Text;

                        CParameterChangeEngine.m_cUndoRedoStack.AddNewRecord(
                            new CActionBlock(
                                        m_actinCreator.NewEditorAction(
                                            param,
                                            this
                                            )));                        
                    }
                }
                catch (Exception ex) { ShowMessageTool.Show(ex.Message); }
            };
            // Selects all text, lets later clicks act normally, and records the starting text for
            // the change check in LostFocus.
            RoutedEventHandler _OnGotFocus = delegate(object sender, RoutedEventArgs e)
            {
                TextBox txt = e.Source as TextBox;
                txt.SelectAll();
                txt.PreviewMouseDown -= _OnPreviewMouseDown;
                lastValue = txt.Text;                
            };
            KeyEventHandler _OnKeyDown = delegate(object sender, KeyEventArgs e)
            {
                // Enter and Escape both end the edit by moving focus to DummyBox, which raises
                // LostFocus and runs the same recording path.
                if (e.Key == Key.Enter)
                {
                    DummyBox.Focus();
                }
                else if (e.Key == Key.Escape)
                {
                    DummyBox.Focus();
                }
            };

            m_txtBoxContent.PreviewMouseDown += _OnPreviewMouseDown;         
            m_txtBoxContent.LostFocus += _OnLostFocus;
            m_txtBoxContent.GotFocus += _OnGotFocus;
            m_txtBoxContent.KeyDown += _OnKeyDown;

            this.m_ParamChanged += CCtrlConfig_TextBlock_m_ParamChanged;
        }

        /// <summary>
        /// Writes the parameter's Value to the model using the name and object cached on the first
        /// changed edit.
        /// </summary>
        private void CCtrlConfig_TextBlock_m_ParamChanged()
        {
            ModelValueOperator.SetModelValue(name, ((CParam_ConfigTextBlock)this.m_Param).Value, cDataConfig);
        }
    }
}     
