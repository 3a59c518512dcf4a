/*
 * Edits an IPv4 address setting and turns each committed change into an undoable edit. When
 * keyboard focus enters the address control, the current text is remembered. When focus leaves and
 * the text differs, a parameter holding the new text is wrapped in a CActionBlock and added to the
 * shared CParameterChangeEngine undo/redo stack. On the first change, the bound source object and
 * property name are read from the Text binding. The m_ParamChanged handler later uses them to
 * write the parameter's Value back into that model property.
 */
using SyraLor.UndoRedo;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LocalTool.Tools;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlConfig_IPEdit.xaml 的交互逻辑
    /// </summary>
    public class CCtrlConfigBaseIPEdit : CCtrlConfigBase
    {
    }

    /// <summary>
    /// IPv4 地址配置行。调用方把 ipAddressCtrl 的 Text 绑定到模型；
    /// 焦点离开输入框时，改变的地址记录到 CParameterChangeEngine 的栈中。
    /// </summary>
    public partial class CCtrlConfig_IPEdit : CCtrlConfigBaseIPEdit, ICtrlConfig_IPEdit
    {
        private string errBlock;
        string ICtrlConfig.icon
        {
            get { return m_IcoName; }
            set { m_IcoName = value; }
        }

        string ICtrlConfig.txtBlockError
        {
            get { return errBlock; }
            set { errBlock = value; }
        }

        string ICtrlConfig.imageError
        {
            get { return m_imageError; }
            set { m_imageError = value; }
        }

        public IpAddressControl ipAddressCtrl
        {
            get { return m_ipAddressCtrl; }
        }

        public TextBlock txtBlockComment
        {
            get { return Comment_TextBlock; }
        }

        public TextBlock txtBlockUnit
        {
            get { return m_txtBlockUnit; }
        }

        public TextBlock txtErrContent
        {
            get { return m_ErrContent; }
        }

        public Border borderobj
        {
            get { return FBBackground; }
        }

        /// <summary>
        /// Parameter payload for one edit; Value holds the address text.
        /// </summary>
        [Serializable]
        public class CParam_ConfigIPEdit : CParam
        {
            public object Value { get; set; }
        }

        private IActionCreator m_actionCreator;
        /// <summary>
        /// These stay null until the first changed edit reads them from the Text binding.
        /// </summary>
        private object cDataConfig;
        private string name;
        /// <summary>
        /// Text captured when focus entered; it is compared on focus loss to decide whether an edit
        /// happened.
        /// </summary>
        private string lastValue;

        public CCtrlConfig_IPEdit(IActionCreator actionCreator)
        {
            InitializeComponent();
            this.m_actionCreator = actionCreator;

            this.IcoName_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("m_IcoName") { Source = this });
            this.Title_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("txtBlockTitle") { Source = this });
            this.Comment_TextBlock.SetBinding(TextBlock.TextProperty, new Binding() { Path = new PropertyPath(typeof(CCtrlConfigBase).GetProperty("txtBlockComment")), Source = this });

            m_ipAddressCtrl.IsKeyboardFocusWithinChanged += m_ipAddressCtrl_IsKeyboardFocusWithinChanged;
            // Runs each time m_ParamChanged is raised and reads the current m_Param. It relies on
            // cDataConfig and name having been captured by a first edit.
            this.m_ParamChanged += () => ModelValueOperator.SetModelValue(name, ((CParam_ConfigIPEdit)this.m_Param).Value, cDataConfig);
        }

        private void m_ipAddressCtrl_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Gaining focus only snapshots the text; no record is made.
            if ((bool)e.NewValue)
            {
                lastValue = m_ipAddressCtrl.Text;
                return;
            }
            try
            {
                // Leaving focus with unchanged text, for example focusing in and out without
                // typing, records nothing.
                if (lastValue != m_ipAddressCtrl.Text)
                {
                    // This branch runs on the first change only and requires ipAddressCtrl.Text to
                    // be bound. The base parameter is seeded with the pre-edit text, so it holds
                    // the old value while the copy below holds the new one.
                    if (m_Param is null)
                    {
                        BindingExpression bindingExpression = m_ipAddressCtrl.GetBindingExpression(IpAddressControl.TextProperty);
                        cDataConfig = bindingExpression.DataItem;
                        name = bindingExpression.ResolvedSourcePropertyName;
                        m_Param = new CParam_ConfigIPEdit() { Value = lastValue };
                    }
                    // Copying leaves m_Param as it was; only the copy carries the new text into
                    // the editor action.
                    var param = CopyTool.DeepCopy<CParam_ConfigIPEdit>(m_Param as CParam_ConfigIPEdit);
                    param.Value = m_ipAddressCtrl.Text;
                    CParameterChangeEngine.m_cUndoRedoStack.AddNewRecord(new CActionBlock(m_actionCreator.NewEditorAction(param, this)));
                }
            }
            catch (Exception ex) { ShowMessageTool.Show(ex.Message); }
        }
    }
}
