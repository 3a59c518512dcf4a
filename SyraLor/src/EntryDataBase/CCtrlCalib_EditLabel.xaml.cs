/*
 * A calibration tile with two input boxes, a caption label and an action button. A click puts the
 * tile into a waiting state and runs the Event_StartCalib_Thread subscribers on a BackgroundWorker
 * thread. When that work ends, the completion handler shows any exception and raises
 * Event_CompleteCalib. Only if no exception occurred does it pass m_step to Dele_OperateCalibFlow.
 * It then clears the waiting state. Both boxes share three focus handlers, so a click on an
 * unfocused box selects all of its text instead of placing the caret.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlCalib_EditLabel.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_EditLabel : LocalTool.BaseINotify.CBaseControl
    {
        #region 委托_事件

        //声明一个事件代理
        public delegate void Event_Handler();
        //声明一个事件代理
        public delegate void Event_Handler_WithIntArg(int index);
        /// <summary>
        /// Raised on the worker thread, so subscribers must marshal any UI access; an exception
        /// they throw arrives as e.Error in the completion handler.
        /// </summary>
        public event Event_Handler Event_StartCalib_Thread;
        /// <summary>
        /// Raised on the UI thread after every run, failed or not.
        /// </summary>
        public event Event_Handler Event_CompleteCalib;
        /// <summary>
        /// Receives m_step, and only after a run that ended without an error.
        /// </summary>
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;

        #endregion

        #region 成员变量

        /// <summary>
        /// One worker is reused for every click; its handlers are attached per click and removed in
        /// M_worker_RunWorkerCompleted.
        /// </summary>
        private BackgroundWorker m_worker = new BackgroundWorker();

        /// <summary>
        /// 按键上的显示
        /// </summary>
        private String _strBtnContent;
        /// <summary>
        /// 标定控件示例上的命名
        /// </summary>
        private String _strLabelContent;
        private bool _bIsWaiting;
        private int _step;
        #endregion

        #region 构造函数
        public CCtrlCalib_EditLabel()
        {
            InitializeComponent();

            // These go through the setters, so the button is enabled, the caption shown, the
            // waiting text hidden and both contents emptied.
            m_bIsWaiting = false;
            m_strBtnContent = "";
            m_strLabelContent = "";
            this.txtBlockWaiting.IsEnabled = true;

            // While attached, this swallows the mouse-down so the click only focuses the box;
            // GotFocus then selects all, and the TextBox never moves the caret from this click.
            MouseButtonEventHandler _OnPreviewMouseDown = (sender, e) =>
            {
                //处理标准按钮事件（这个处理目前没有意义）
                (e.Source as TextBox).Focus();
                e.Handled = true;
            };
            // Re-attaches the swallow handler on focus loss, so the next click selects everything
            // again.
            RoutedEventHandler LostFocusOp = (sender, e) =>
            {
                (e.Source as TextBox).PreviewMouseDown += _OnPreviewMouseDown;
            };

            // Detaches the swallow handler once the box is focused and selected, so later clicks
            // inside the focused box place the caret normally.
            RoutedEventHandler SeleteOp = (sender, e) =>
            {
                var box = e.Source as TextBox;
                box.SelectAll();
                box.PreviewMouseDown -= _OnPreviewMouseDown;
            };

            txtBox_Calib1.PreviewMouseDown += _OnPreviewMouseDown;
            txtBox_Calib1.LostFocus += LostFocusOp;
            txtBox_Calib1.GotFocus += SeleteOp;
            txtBox_Calib2.PreviewMouseDown += _OnPreviewMouseDown;
            txtBox_Calib2.LostFocus += LostFocusOp;
            txtBox_Calib2.GotFocus += SeleteOp;
        }
        #endregion
        #region 属性访问

        public string m_strBtnContent
        {
            get
            {
                return this._strBtnContent;
            }
            set
            {
                this._strBtnContent = value;
                // The button is written directly, then the property name is passed to
                // OnPropertyChanged.
                this.btnAction.Content = this._strBtnContent;
                this.OnPropertyChanged("m_strBtnContent");
            }
        }

        public string m_strLabelContent
        {
            get
            {
                return this._strLabelContent;
            }
            set
            {
                this._strLabelContent = value;
                this.lableSequence.Content = this._strLabelContent;
                this.OnPropertyChanged("m_strLabelContent");
            }
        }
        /// <summary>
        /// Disabling the button while waiting also keeps a second click from calling RunWorkerAsync
        /// on the busy worker.
        /// </summary>
        public bool m_bIsWaiting
        {
            get
            {
                return this._bIsWaiting;
            }
            set
            {
                _bIsWaiting = value;
                if (value)
                {
                    this.lableSequence.Visibility = Visibility.Hidden;
                    this.txtBlockWaiting.Visibility = Visibility.Visible;
                    this.btnAction.IsEnabled = false;
                }
                else
                {
                    this.lableSequence.Visibility = Visibility.Visible;
                    this.txtBlockWaiting.Visibility = Visibility.Hidden;
                    this.btnAction.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Mirrored into btnAction.Tag and handed to Dele_OperateCalibFlow after a run without
        /// error.
        /// </summary>
        public int m_step
        {
            get
            {
                return this._step;
            }
            set
            {
                this._step = value;
                this.btnAction.Tag = value;
            }
        }

        #endregion
        #region 事件及方法

        #region 等待标定处理流程
        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            this.m_bIsWaiting = true;
            try
            {
                // Attached on each click; without the removal on completion, the next click would
                // run DoWork and the completion handler twice.
                m_worker.DoWork += M_worker_DoWork;
                m_worker.RunWorkerCompleted += M_worker_RunWorkerCompleted;
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                LocalTool.Tools.ShowMessageTool.Show(ex.Message);
            }
        }

        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bFluent = true;
            // A cancelled run skips the error check, so bFluent stays true and the follow-up still
            // runs.
            if (!e.Cancelled)
            {
                if (e.Error != null)
                {
                    bFluent = false;
                    LocalTool.Tools.ShowMessageTool.Show(e.Error.Message);
                }
            }
            //标定流程完成界面的转换处理
            if (Event_CompleteCalib != null)
            {
                Event_CompleteCalib();
            }
            //用委托模式处理后续操作
            if (bFluent && Dele_OperateCalibFlow != null)
            {
                Dele_OperateCalibFlow(this.m_step);
            }
            //删除这两个注册的委托,完成Worker释放
                m_worker.DoWork -= M_worker_DoWork;
                m_worker.RunWorkerCompleted -= M_worker_RunWorkerCompleted;
            //更新界面上的标定按键状态
            this.txtBox_Calib1.Focus();
            // Runs after focus returns to the first box, whose GotFocus selects its text; clearing
            // the flag re-enables the button.
            this.m_bIsWaiting = false;
            
        }

        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Event_StartCalib_Thread != null)
            {
                Event_StartCalib_Thread();
            }
        }
        #endregion
        #region 格式化输入
        private void txtBox_Calib_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Escape act alike: focus moves to DummyBox, which fires LostFocus and
            // re-arms click-to-select; the box keeps its text.
            if (e.Key == Key.Return)
            {//回车事件转为失去焦点
                this.DummyBox.Focus();
            }
            else if (e.Key == Key.Escape)
            {//取消事件，转为失去焦点
                DummyBox.Focus();
            }

        }
        #endregion
        #region 设置接口
        /// <summary>
        /// Sets the captions of the first and second input boxes.
        /// </summary>
        public void Set_labelCalib(string str_labelCalib1, string str_labelCalib2)
        {
            label_Calib1.Content = str_labelCalib1;
            label_Calib2.Content = str_labelCalib2;
        }
        public void Set_CalibUnit(string unit1, string unit2)
        {
            Calib1_unit.Content= unit1;
            Calib2_unit.Content= unit2;
        }
        #endregion
        #endregion
    }
}
