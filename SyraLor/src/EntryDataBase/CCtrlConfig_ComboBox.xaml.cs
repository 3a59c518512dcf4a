/*
 * A configuration combo box that records each change of its bound value as an undoable action.
 * GetParam takes a snapshot of the model property behind the SelectedValue binding into m_Param.
 * For the four linked selections (transducer, subtype, unit, filter level) it snapshots all four
 * and stores that snapshot on the data object as m_ComboBoxParams. When the binding writes a new
 * value to the model, SourceUpdated compares the model's current values with the snapshot and adds
 * the differing ones to the undo stack as one block. It then takes a new snapshot, so the next
 * change is compared with the new state. Because the group snapshot lives on the data object, a
 * box in the group compares against the shared group state, not only its own. Mouse enter and
 * leave restyle the drop-down arrow, and the wheel closes the drop-down and passes the scroll on.
 */
using SyraLor.UndoRedo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LocalTool.Tools;
using System.IO;
using System.ComponentModel;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlConfig_ComboBox.xaml 的交互逻辑
    /// </summary>
    public class CCtrlConfigBaseComboBox : CCtrlConfigBase
    {
    }


    /// <summary>
    /// cmbbox 通用控件
    /// </summary>
    public partial class CCtrlConfig_ComboBox : CCtrlConfigBaseComboBox, ICtrlConfig_ComboBox
    {
        /// <summary>
        /// Backing value for the explicit txtBlockError member; the icon and error-image members
        /// map onto base fields instead.
        /// </summary>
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

        /// <summary>
        /// Creates the value-change actions that go on the undo stack; supplied by the constructor.
        /// </summary>
        private IActionCreator m_actionCreator;
        /// <summary>
        /// cDataConfig and name are taken from the SelectedValue binding each time GetParam or
        /// SourceUpdated runs: the bound data item and the source property's name.
        /// </summary>
        private object cDataConfig;
        private string name;
        private string[] paraNames;
        private object[] values;
        /// <summary>
        /// Current model value of the bound property, read by GetParam.
        /// </summary>
        private object SelectedValue;
        /// <summary>
        /// 单位控件
        /// </summary>
        public TextBlock txtBlockUnit
        {
            get
            {
                return m_txtBlockUnit;
            }
        }

        /// <summary>
        /// 内容控件
        /// </summary>
        public ComboBox cmbBoxContent
        {
            get { return m_cmbBoxContent; }
        }


        /// <summary>
        /// 背景边框控件
        /// </summary>
        public Border borderobj
        {
            get
            {
                return FBBackground;
            }
        }

        public TextBlock txtBlockComment
        {
            get { return Comment_TextBlock; }
        }

        public TextBlock txtErrContent
        {
            get
            {
                return m_ErrContent;
            }
        }

        public CCtrlConfig_ComboBox(IActionCreator actionCreator)
        {
            InitializeComponent();
            this.m_actionCreator = actionCreator;

            // These bindings use Source = this, so the text blocks show this control's own
            // properties.
            this.IcoName_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("m_IcoName") { Source = this });
            this.Title_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("txtBlockTitle") { Source = this });
            // The path is built from CCtrlConfigBase's PropertyInfo, so it binds to the base
            // class's txtBlockComment, not the TextBlock-typed txtBlockComment that this class
            // declares with the same name.
            this.Comment_TextBlock.SetBinding(TextBlock.TextProperty, new Binding() { Path = new PropertyPath(typeof(CCtrlConfigBase).GetProperty("txtBlockComment")), Source = this });


            // Whenever the base raises m_ParamChanged, a fresh snapshot is taken.
            this.m_ParamChanged += CCtrlConfig_ComboBox_m_ParamChanged;
        }

        private void CCtrlConfig_ComboBox_m_ParamChanged()
        {
            GetParam();
        }

        #region event func
        /// <summary>
        /// 调用了控件的 MouseMove 方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Back_MouseMove(object sender, MouseEventArgs e)
        {
            // Finds the arrow Path inside the toggle button of the combo box's template; both
            // names come from the control's template, so this works only after the template is
            // applied.
            var toggleButton = (m_cmbBoxContent.Template.FindName("toggleButton", m_cmbBoxContent) as ToggleButton);  //得到其相关的样式
            var arrow = toggleButton.Template.FindName("arrow", toggleButton) as System.Windows.Shapes.Path;  //得到样式(关于Path)中信息,并非重新添加内容
            arrow.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#45C4ED"));

            TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(Geometry));
            // The hover shape is an upward-pointing triangle 30 wide and 15 high.
            arrow.Data = (Geometry)typeConverter.ConvertFrom("M 15,0 L 0,15 30,15 z");
        }

        /// <summary>
        /// 调用了控件的 MouseLeave 方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Back_MouseLeave(object sender, MouseEventArgs e)
        {
            var toggleButton = (m_cmbBoxContent.Template.FindName("toggleButton", m_cmbBoxContent) as ToggleButton);
            var arrow = toggleButton.Template.FindName("arrow", toggleButton) as System.Windows.Shapes.Path;
            arrow.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#898989"));
            TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(Geometry));
            // Leaving restores the normal fill and a downward-pointing triangle 100 wide and 50
            // high.
            arrow.Data = (Geometry)typeConverter.ConvertFrom("M 50,50 L 0,0 100,0 z");

        }


        /// <summary>
        /// 调用了控件的 PreviewMouseWheel 方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtComment_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A copy of the wheel event is raised from this control as MouseWheelEvent while the
            // original is marked handled, so the drop-down closes and the scroll reaches the
            // containers instead of changing the selection.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;

            m_cmbBoxContent.IsDropDownOpen = false;
            e.Handled = true;
            RaiseEvent(eventArg);
        }

        /// <summary>
        /// 调用了控件的 SelectionChanged 方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_cmbBoxContent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first selection change takes the snapshot; later ones come from
            // SourceUpdated and m_ParamChanged.
            if (m_Param == null)
            {
                GetParam();
            }
        }
        #endregion


        void GetParam()
        {
            BindingExpression bindingExpr = cmbBoxContent.GetBindingExpression(ComboBox.SelectedValueProperty);
            cDataConfig = bindingExpr.DataItem;
            name = bindingExpr.ResolvedSourcePropertyName;
            // The property is read by name through ModelValueOperator, so name must be a property
            // of the data item.
            SelectedValue = ModelValueOperator.GetModelValue(name, cDataConfig);

            // Slot order is fixed: 0 transducer, 1 subtype, 2 unit, 3 filter level; SourceUpdated
            // reads the slots by these indices.
            if (name == "m_TransducerSelected" || name == "m_SubTypeSelected"
               || name == "m_UnitSelected" || name == "m_FilterLevelSelected")
            {
                List<string> nameList = new List<string>();
                nameList.Add("m_TransducerSelected");
                nameList.Add("m_SubTypeSelected");
                nameList.Add("m_UnitSelected");
                nameList.Add("m_FilterLevelSelected");

                List<object> valueList = new List<object>();
                foreach (string s in nameList)
                {
                    valueList.Add(ModelValueOperator.GetModelValue(s, cDataConfig));
                }
                object[] values = valueList.ToArray();
                object[] paraNames = nameList.ToArray();
                m_Param = new CParam_ConfigComboBox(values, paraNames);
                // Stored on the data object so every box bound to the same object compares against
                // one group snapshot.
                ModelValueOperator.SetModelValue("m_ComboBoxParams", m_Param, cDataConfig);
            }
            else
            {
                // Any other property gets a one-slot snapshot whose value is at index 0.
                List<string> nameList = new List<string>();
                nameList.Add(name);
                List<object> valueList = new List<object>();
                foreach (string s in nameList)
                {
                    valueList.Add(ModelValueOperator.GetModelValue(s, cDataConfig));
                }
                object[] values = valueList.ToArray();
                object[] paraNames = nameList.ToArray();
                m_Param = new CParam_ConfigComboBox(values, paraNames);
            }
        }

        [Serializable]
        public class CParam_ConfigComboBox : CParam
        {
            public object[] values;
            public object[] paraNames;
            public CParam_ConfigComboBox(object[] _values, object[] _paraNames)
            {
                values = _values;
                paraNames = _paraNames;
            }
            /// <summary>
            /// Leaves both arrays null.
            /// </summary>
            public CParam_ConfigComboBox() { }
        }

        /// <summary>
        /// 调用了控件的 SourceUpdated 方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cmbBoxContent_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            try
            {
                // Updates with no selected item record nothing.
                if ((e.Source as ComboBox).SelectedItem != null )
                {
                    BindingExpression bindingExpr = cmbBoxContent.GetBindingExpression(ComboBox.SelectedValueProperty);
                    cDataConfig = bindingExpr.DataItem;
                    name = bindingExpr.ResolvedSourcePropertyName;
                    if (name == "m_TransducerSelected" || name == "m_SubTypeSelected"
                          || name == "m_UnitSelected" || name == "m_FilterLevelSelected")
                    {
                        // The shared snapshot is read from the data object rather than this box's
                        // field, so it reflects the group state after whichever box last took it.
                        m_Param = (CParam)ModelValueOperator.GetModelValue("m_ComboBoxParams", cDataConfig);

                        // Null until GetParam has stored the group snapshot, as during loading;
                        // nothing is recorded then.
                        if(m_Param == null)//没有加载完成不要报错
                            return;
                        //设置数值范围
                        List<UndoableAction> lstActions = new List<UndoableAction>();
                        object newValue = ModelValueOperator.GetModelValue("m_FilterLevelSelected", cDataConfig);
                        // Slots are compared with object !=, which compares references; each
                        // differing slot becomes an action from the old value to the new one.
                        // Actions are added in reverse slot order: filter level, unit, subtype,
                        // transducer.
                        if ((m_Param as CParam_ConfigComboBox).values[3] != newValue)
                        {
                            lstActions.Add(m_actionCreator.NewValueChangeAction(
                                (m_Param as CParam_ConfigComboBox).values[3], newValue, cDataConfig, "m_FilterLevelSelected", this));
                        }
                        newValue = ModelValueOperator.GetModelValue("m_UnitSelected", cDataConfig);
                        if ((m_Param as CParam_ConfigComboBox).values[2] != newValue)
                        {
                            lstActions.Add(m_actionCreator.NewValueChangeAction(
                                (m_Param as CParam_ConfigComboBox).values[2], newValue, cDataConfig, "m_UnitSelected", this));
                        }
                        newValue = ModelValueOperator.GetModelValue("m_SubTypeSelected", cDataConfig);
                        if ((m_Param as CParam_ConfigComboBox).values[1] != newValue)
                        {
                            lstActions.Add(m_actionCreator.NewValueChangeAction(
                                (m_Param as CParam_ConfigComboBox).values[1], newValue, cDataConfig, "m_SubTypeSelected", this));
                        }
                        newValue = ModelValueOperator.GetModelValue("m_TransducerSelected", cDataConfig);
                        if ((m_Param as CParam_ConfigComboBox).values[0] != newValue)
                        {
                            lstActions.Add(m_actionCreator.NewValueChangeAction(
                                (m_Param as CParam_ConfigComboBox).values[0], newValue, cDataConfig, "m_TransducerSelected", this));
                        }
                        //添加undo
                        if (lstActions.Count > 0)
                        {
                            // All changes go into one CActionBlock so that a single undo reverts
                            // the whole group change, and the fresh snapshot makes the next
                            // comparison start from the new values.
                            CParameterChangeEngine.m_cUndoRedoStack.AddNewRecord(new CActionBlock(lstActions.ToArray()));
                            GetParam();
                        }
                    }
                    else
                    {
                        List<UndoableAction> lstActions = new List<UndoableAction>();
                        object newValue = ModelValueOperator.GetModelValue(name, cDataConfig);
                        // Without a snapshot yet, nothing is recorded.
                        if (m_Param != null && (m_Param as CParam_ConfigComboBox).values[0] != newValue)
                        {
                            lstActions.Add(m_actionCreator.NewValueChangeAction(
                                (m_Param as CParam_ConfigComboBox).values[0], newValue, cDataConfig, name, this));
                        }
                        //添加undo
                        if (lstActions.Count > 0)
                        {
                            // One action is wrapped in a block the same way as the group case,
                            // then the snapshot is taken again.
                            CParameterChangeEngine.m_cUndoRedoStack.AddNewRecord(new CActionBlock(lstActions.ToArray()));
                            GetParam();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in recording is shown to the user as a message instead of
                // propagating out of the binding event.
                ShowMessageTool.Show(ex.Message);
            }
        }
    }
}
