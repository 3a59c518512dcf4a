using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using LocalTool.Tools;
using LocalTool.BaseINotify;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlCalib_Subset.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_Subset : CBaseControl
    {
        //定义进度条运行线程
        private BackgroundWorker m_worker = new BackgroundWorker();

        #region 公共事件
        //该子集执行事件
        public delegate void Event_Handler();
        public delegate void Event_Handler_WithIntArg(int index);

        public event Event_Handler Event_StartCalib_Thread;
        public event Event_Handler Event_StartCalib;
        public event Event_Handler Event_CompleteCalib;
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;
        #endregion

        public CCtrlCalib_Subset()
        {
            InitializeComponent();
            this.m_bIsWaiting = false;
            this.m_strBtnContent = "";
            this.m_strLabelContent = "";
            this.txtBlockWaiting.IsEnabled = true;
        }

        #region 公共属性
        private string _strBtnContent;
        public string m_strBtnContent { get => _strBtnContent;
            set { _strBtnContent = value;
                btnAction.Content = _strBtnContent;
                OnPropertyChanged("m_strBtnContent");
            } 
        }

        private bool _BtnEnable;

        public bool m_BtnEnable
        {
            get => _BtnEnable;
            set { 
                _BtnEnable = value;
                if (!_BtnEnable)
                {
                    btnAction.Foreground = (TryFindResource("DefaultColor18") as SolidColorBrush);
                }
                border.IsEnabled = _BtnEnable;
                OnPropertyChanged("m_BtnEnable");
            }
        }

        private string _strLabelContent;
        public string m_strLabelContent
        {
            get => _strLabelContent;
            set
            {
                _strLabelContent = value;
                lableSequence.Content = _strLabelContent;
                OnPropertyChanged("m_strLabelContent");
            }
        }


        private bool _bIsWaiting;
        public bool m_bIsWaiting
        {
            get => _bIsWaiting;
            set
            {
                _bIsWaiting = value;
                if (value)
                {
                    lableSequence.Visibility = Visibility.Collapsed;
                    txtBlockWaiting.Visibility = Visibility.Visible;
                    btnAction.IsEnabled = false;
                }
                else
                {
                    lableSequence.Visibility = Visibility.Visible;
                    txtBlockWaiting.Visibility = Visibility.Collapsed;
                    btnAction.IsEnabled = true;
                }
            }
        }

        private int _step;
        public int m_step
        {
            get => _step; set
            {
                _step = value;
                btnAction.Tag = value;
            }
        }
        #endregion

        public TextBox NewTextBox(string strLable)
        {
            TextBox tb = new TextBox();
            if (strLable != null)
            {
                Label lb = new Label();
                lb.Content = strLable;
                WrapContent.Children.Add(lb);
            }
            tb.Style = (this.TryFindResource("ErrTipsInputStyle") as Style);
            MouseButtonEventHandler _OnPreviewMouseDown = (sender, e) => { (e.Source as TextBox).Focus(); e.Handled = true; };

            RoutedEventHandler _OnLostFocus = (sender, e) => { (e.Source as TextBox).PreviewMouseDown += _OnPreviewMouseDown; };
            RoutedEventHandler _OnGetFocus = (sender, e) => { var txt = (e.Source as TextBox); txt.SelectAll(); txt.PreviewMouseDown -= _OnPreviewMouseDown; };
            KeyEventHandler _OnKeyDown = (sender, e) => { if (e.Key == Key.Enter) {  DummyBox.Focus(); } else if(e.Key == Key.Escape) {  DummyBox.Focus(); } };
            tb.PreviewMouseDown += _OnPreviewMouseDown;
            tb.LostFocus += _OnLostFocus;
            tb.GotFocus += _OnGetFocus;
            tb.KeyDown += _OnKeyDown;

            var co = Application.Current.TryFindResource("DefaultColor18").ToString();
            ColorAnimation colorAnimation = new ColorAnimation();
            colorAnimation.From = (Color)ColorConverter.ConvertFromString(co);
            colorAnimation.To = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            colorAnimation.Duration = TimeSpan.FromSeconds(1);
            Storyboard.SetTargetName(colorAnimation, "btnAction");
            Storyboard.SetTargetProperty(colorAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));//指定动画类型

            Storyboard ds = new Storyboard();
            ds.Children.Add(colorAnimation);

            ColorAnimation colorAnimation1 = new ColorAnimation();
            colorAnimation1.From = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            colorAnimation1.To = (Color)ColorConverter.ConvertFromString(co);
            colorAnimation1.Duration = TimeSpan.FromSeconds(1);
            Storyboard.SetTargetName(colorAnimation1, "btnAction");
            Storyboard.SetTargetProperty(colorAnimation1, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));//指定动画类型

            Storyboard ds1 = new Storyboard();
            ds1.Children.Add(colorAnimation1);

            BeginStoryboard beginStoryboard1 = new BeginStoryboard();
            beginStoryboard1.Storyboard = ds;
            EventTrigger eventTrigger1 = new EventTrigger()
            {
                RoutedEvent = GotFocusEvent
            };
            eventTrigger1.Actions.Add(beginStoryboard1);

            BeginStoryboard beginStoryboard2 = new BeginStoryboard();
            beginStoryboard2.Storyboard = ds1;
            EventTrigger eventTrigger2 = new EventTrigger()
            {
                RoutedEvent = LostFocusEvent
            };
            eventTrigger2.Actions.Add(beginStoryboard2);

            tb.Triggers.Add(eventTrigger1);
            tb.Triggers.Add(eventTrigger2);

            WrapContent.Children.Add(tb);
            btnAction.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(co));
            return tb;
        }

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            m_bIsWaiting = true;
            try
            {
                m_worker.DoWork += new DoWorkEventHandler(M_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);

                this.m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bRes = true;
            if (e.Cancelled == false && e.Error != null)
            {
                bRes = false;
                ShowMessageTool.Show(e.Error.Message);
            }

            if (Event_CompleteCalib != null)
            {
                Event_CompleteCalib();
            }
            if (bRes && this.Dele_OperateCalibFlow != null)
            {
                Dele_OperateCalibFlow(m_step);
            }
            m_worker.DoWork -= new DoWorkEventHandler(M_worker_DoWork);
            m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            this.m_bIsWaiting = false;
        }

        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Event_StartCalib_Thread != null)
            {
                Event_StartCalib_Thread();
            }
        }
    }
}
