/*
 * Ties a slider to a text box and runs a debug job on a BackgroundWorker. SetRangeRule binds the
 * slider's Value two-way to the box's Text, with a RangeValidationRule. A click copies the slider
 * value into the box and moves focus away. It then starts the worker unless haserrorLable, which
 * is bound to the box's Validation.HasError, reads true. m_bIsWaiting disables the button during
 * the run. Event_StartDeBug_Thread is raised on the worker thread, and Event_CompleteDeBug is
 * raised after the run ends.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LocalTool.Tools;

namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    /// <summary>
    /// CCtrlDebug_SlideAdjustment.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlDebug_SlideAdjustment : UserControl
    {
        /// <summary>
        /// This label is never added to the visual tree. It only holds the bound
        /// Validation.HasError value so that the click handler can read it as text.
        /// </summary>
        private Label haserrorLable = new Label();

        public delegate void Event_Handler();
        public event Event_Handler Event_StartDeBug_Thread = null;
        public event Event_Handler Event_CompleteDeBug = null;
        private BackgroundWorker m_worker = new BackgroundWorker();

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
        private bool _bIsWaiting;
        public CCtrlDebug_SlideAdjustment()
        {
            InitializeComponent();

            m_bIsWaiting = false;
            txtBlockWaiting.IsEnabled = true;

            Binding binding = new Binding("(Validation.HasError)");
            binding.Mode = BindingMode.OneWay;
            binding.Source = this.txtBox_sliderValue;
            haserrorLable.SetBinding(Label.ContentProperty, binding);
            // This is the initial slider position; the binding that SetRangeRule sets later
            // replaces this local value.
            m_sliderobj.Value = 1;
        }

        // 最终绑定必须用TwoWay  否则值无法两边同步
        public void SetRangeRule(float min, float max, string errorinfo)
        {
            // The slider is the binding target and the box's Text is the source. The rule
            // therefore checks slider values moving into the text and, because
            // ValidatesOnTargetUpdated is set, also values arriving from the text. Calling this
            // again replaces the earlier binding and rule.
            Binding binding = new Binding("Text");
            binding.ElementName = "txtBox_sliderValue";
            binding.Mode = BindingMode.TwoWay;

            RangeValidationRule rangeValidationRule = new RangeValidationRule(min, max, errorinfo);
            binding.ValidationRules.Add(rangeValidationRule);

            m_sliderobj.SetBinding(Slider.ValueProperty, binding);
        }

        private void txtBox_sliderValue_KeyDown(object sender, KeyEventArgs e)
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
        }

        private void m_sliderobj_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
           
        }

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            //移动焦点,可触发正确的LostFocus事件
            this.txtBox_sliderValue.Text = this.m_sliderobj.Value.ToString();
            // Focusing the box and then DummyBox makes the box lose focus, so any LostFocus-driven
            // update on it runs before the error check.
            this.txtBox_sliderValue.Focus();
            this.DummyBox.Focus();

           // Content is the bound bool rendered as text, so only a True error state stops the run,
           // before the waiting flag is set.
           if(this.haserrorLable.Content.ToString().ToLower().Equals("true"))
           {
               return;
           }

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
            // An exception from a DoWork subscriber is shown here, and Event_CompleteDeBug is
            // raised either way.
            if (!e.Cancelled && e.Error != null)
            {
                ShowMessageTool.Show(e.Error.Message);
            }
            if (this.Event_CompleteDeBug != null)
            {
                this.Event_CompleteDeBug();
            }

            m_worker.DoWork -= M_worker_DoWork;
            m_worker.RunWorkerCompleted -= M_worker_RunWorkerCompleted;
            this.m_bIsWaiting = false;
        }

        /// <summary>
        /// Runs on the worker thread, so subscribers must not touch the slider or text box
        /// directly.
        /// </summary>
        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.Event_StartDeBug_Thread != null)
            {
                this.Event_StartDeBug_Thread();
            }
        }
    }
}
