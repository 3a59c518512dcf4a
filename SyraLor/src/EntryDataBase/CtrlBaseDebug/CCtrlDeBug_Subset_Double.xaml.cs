/*
 * Provides a debug action button for one channel. A click runs Event_StartDeBug_Thread subscribers
 * on a BackgroundWorker, then raises Event_CompleteDeBug; both events get the channel string from
 * the constructor. m_bIsWaiting is set before the worker starts and cleared after it completes;
 * while it is set, the button is disabled and the waiting text is shown. NewTextBox appends input
 * boxes, each with an optional label, to WrapContent. Each box selects all its text on focus and
 * fades the button to white while it has focus.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LocalTool.Tools;
namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    /// <summary>
    /// CCtrlDeBug_Subset_Double.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlDeBug_Subset_Double : UserControl
    {
        /// <summary>
        /// The getter returns the stored string, not the button's current Content, so setting
        /// btnAction.Content directly elsewhere is not reflected here.
        /// </summary>
        public string m_strBtnContent
        {
            get { return _strBtnContent; }
            set
            {
                _strBtnContent = value;

                btnAction.Content = _strBtnContent;
            }
        }
        /// <summary>
        /// Disabling btnAction while this is true stops a second click from calling RunWorkerAsync
        /// on a worker that is still busy, which BackgroundWorker rejects with an exception.
        /// </summary>
        public bool m_bIsWaiting
        {
            get { return _bIsWaiting; }
            set
            {
                _bIsWaiting = value;
                if (value)
                {
                    lableSequence.Visibility = Visibility.Hidden;
                    txtBlockWaiting.Visibility = Visibility.Visible;
                    btnAction.IsEnabled = false;
                }
                else
                {
                    lableSequence.Visibility = Visibility.Visible;
                    txtBlockWaiting.Visibility = Visibility.Hidden;
                    btnAction.IsEnabled = true;
                }
            }
        }


        public delegate void Event_Handler(string channel);
        /// <summary>
        /// Raised from DoWork, so subscribers run on a thread-pool thread. An exception they throw
        /// ends the work, and its message is shown on completion.
        /// </summary>
        public event Event_Handler Event_StartDeBug_Thread = null;
        public event Event_Handler Event_CompleteDeBug = null;

        private string _strBtnContent;
        private bool _bIsWaiting;
        private BackgroundWorker m_worker = new BackgroundWorker();
        private string m_Channel;

        /// <summary>
        /// The flag is set after InitializeComponent because its setter uses named XAML elements,
        /// and that call creates them.
        /// </summary>
        public CCtrlDeBug_Subset_Double(string channel)
        {
            InitializeComponent();

            m_bIsWaiting = false;
            txtBlockWaiting.IsEnabled = true;
            m_Channel = channel;
        }

        /// <summary>
        /// 动态生成textbox
        /// </summary>
        /// <param name="strLable">为null则不生成对应lable</param>
        /// <returns></returns>
        public TextBox NewTextBox(String strLable)
        {
            TextBox txtBox = new TextBox();
            if (strLable != null)
            {
                Label lab = new Label();
                lab.Margin = new Thickness(0, 5, 0, 0);
                lab.Content = strLable;
                this.WrapContent.Children.Add(lab);
            }

            txtBox.Style = (Style)this.Resources["ErrTipsInputStyle"];

            //避免mouseup事件覆盖选择
            MouseButtonEventHandler _OnPreviewMouseDown = (sender, e) =>
            {
                (e.Source as TextBox).Focus();
                // Focusing the box and marking the click handled stops the click from placing the
                // caret, which would undo the SelectAll done in GotFocus.
                e.Handled = true;
            };

            // The handlers form a cycle. GotFocus detaches the preview handler so that clicks
            // inside a focused box place the caret normally. LostFocus re-attaches it so that the
            // next first click again selects all.
            RoutedEventHandler _OnLostFocus = (sender, e) =>
            {
                (e.Source as TextBox).PreviewMouseDown += _OnPreviewMouseDown;
            };
            RoutedEventHandler _OnGotFocus = (sender, e) =>
            {
                var tb = e.Source as TextBox;
                tb.SelectAll();
                tb.PreviewMouseDown -= _OnPreviewMouseDown;
            };
            // Escape only moves focus, as Enter does; it does not restore the previous text.
            KeyEventHandler _OnKeyDown = (sender, e) =>
            {
                //enter按键操作
                if (e.Key == Key.Enter)
                {
                    //移动焦点,可触发griddataslider的LostFocus事件
                    this.DummyBox.Focus();
                }
                //esc按键操作
                else if (e.Key == Key.Escape)
                {
                    //移动焦点,可触发griddataslider的LostFocus事件
                    this.DummyBox.Focus();
                }
            };

            txtBox.PreviewMouseDown += _OnPreviewMouseDown;
            txtBox.LostFocus += _OnLostFocus;
            txtBox.GotFocus += _OnGotFocus;
            txtBox.KeyDown += _OnKeyDown;

            // The default color is an application resource read in string form, so it must exist
            // and must be a color string that ColorConverter accepts.
            var originpropertyvalue = Application.Current.TryFindResource("DefaultColor18").ToString();
            ColorAnimation gotFocusAnimation = new ColorAnimation();
            gotFocusAnimation.From = (Color)ColorConverter.ConvertFromString(originpropertyvalue);
            gotFocusAnimation.To = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            gotFocusAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 1));
            Storyboard.SetTargetName(gotFocusAnimation, "btnAction");
            // The path (0).(1) resolves to Background.Color, so the animation recolors the brush
            // in btnAction's Background, which must be a SolidColorBrush.
            Storyboard.SetTargetProperty(gotFocusAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));
            Storyboard gotFocusStoryboard = new Storyboard();
            gotFocusStoryboard.Children.Add(gotFocusAnimation);

            ColorAnimation lostFocusAnimation = new ColorAnimation();
            lostFocusAnimation.From = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            lostFocusAnimation.To = (Color)ColorConverter.ConvertFromString(originpropertyvalue);
            lostFocusAnimation.Duration = new Duration(new TimeSpan(0, 0, 0, 1));
            Storyboard.SetTargetName(lostFocusAnimation, "btnAction");
            Storyboard.SetTargetProperty(lostFocusAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));
            Storyboard lostFocusStoryboard = new Storyboard();
            lostFocusStoryboard.Children.Add(lostFocusAnimation);

            BeginStoryboard beginstoryboard_start = new BeginStoryboard();
            beginstoryboard_start.Storyboard = gotFocusStoryboard;

            // The triggers sit on the text box but target btnAction by name, so every box created
            // here recolors the same button.
            EventTrigger triiger_gotFocus = new EventTrigger();
            triiger_gotFocus.RoutedEvent = UIElement.GotFocusEvent;
            triiger_gotFocus.Actions.Add(beginstoryboard_start);

            BeginStoryboard beginstoryboard_stop = new BeginStoryboard();
            beginstoryboard_stop.Storyboard = lostFocusStoryboard;

            EventTrigger triiger_lostFocus = new EventTrigger();
            triiger_lostFocus.RoutedEvent = UIElement.LostFocusEvent;
            //结束的视图过渡
            triiger_lostFocus.Actions.Add(beginstoryboard_stop);
            txtBox.Triggers.Add(triiger_gotFocus);
            txtBox.Triggers.Add(triiger_lostFocus);

            this.WrapContent.Children.Add(txtBox);
            // A new, unfrozen SolidColorBrush in the default color gives the Background.Color path
            // something it can animate. It also resets the button's color on each call.
            btnAction.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(originpropertyvalue));

            return txtBox;
        }

        /// <summary>
        /// Handlers are attached on each click and removed on completion, so a run has one DoWork
        /// subscription and one completion subscription.
        /// </summary>
        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            this.m_bIsWaiting = true;
            try
            {
                m_worker.DoWork += new DoWorkEventHandler(M_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error holds any exception thrown by a DoWork subscriber; the rest of the
            // completion runs after it is shown.
            if (!e.Cancelled && e.Error != null)
            {
                ShowMessageTool.Show(e.Error.Message);
            }
            if (this.Event_CompleteDeBug != null)
            {
                this.Event_CompleteDeBug(m_Channel);
            }

            // Without this detaching, each later click would run the DoWork subscribers once for
            // every earlier click.
            m_worker.DoWork -= M_worker_DoWork;
            m_worker.RunWorkerCompleted -= M_worker_RunWorkerCompleted;
            this.m_bIsWaiting = false;
        }

        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.Event_StartDeBug_Thread != null)
            {
                this.Event_StartDeBug_Thread(m_Channel);
            }
        }
    }
}
