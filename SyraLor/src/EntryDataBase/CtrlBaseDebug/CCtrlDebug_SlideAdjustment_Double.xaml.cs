/*
 * Debug row that lets the user pick a value with a slider and then start a per-channel debug run
 * off the UI thread. SetRangeRule ties the slider's Value two-way to the text box with a range
 * validation rule. A detached label mirrors the text box's Validation.HasError so the action
 * button can refuse to start while the entry is invalid. Clicking the button raises
 * Event_StartDeBug_Thread on a BackgroundWorker thread, then Event_CompleteDeBug once the worker
 * finishes. In between, m_bIsWaiting swaps the sequence label for a waiting text and disables the
 * button.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using LocalTool.Tools;

namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    /// <summary>
    /// CCtrlDebug_SlideAdjustment_Double.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlDebug_SlideAdjustment_Double : UserControl
    {
        /// <summary>
        /// Never added to the visual tree; it only serves as a binding target whose Content becomes
        /// the boxed HasError flag.
        /// </summary>
        Label  haserrorLable = new Label();
        
        string                     m_channel;
        BackgroundWorker           m_worker = new BackgroundWorker();
        bool                       _bIsWaiting;

        /// <summary>
        /// Keeping the button disabled until RunWorkerCompleted resets this prevents a second click
        /// from starting the busy worker again.
        /// </summary>
        public bool m_bIsWaiting
        {
            get { return _bIsWaiting; }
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

        public CCtrlDebug_SlideAdjustment_Double(string channel)
        {
            InitializeComponent();
            m_bIsWaiting                        = false;
            txtBlockWaiting.IsEnabled           = true;
            m_channel                           = channel;

            // The parenthesised path reads the attached Validation.HasError property of the text
            // box. The binding is OneWay because the flag is read-only.
            Binding               binding = new Binding("(Validation.HasError)");
            binding.Mode                = BindingMode.OneWay;
            binding.Source              = this.txtBox_sliderValue;
            this.haserrorLable.SetBinding(Label.ContentProperty, binding);

            this.m_sliderobj.Value = 1;
        }

        #region usual work

        /// <summary>
        /// Return and Escape both just move focus to DummyBox, which ends editing in the text box.
        /// </summary>
        private void txtBox_sliderValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.DummyBox.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                this.DummyBox.Focus();    
            }
        }

        private void m_sliderobj_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        //获取校验范围，并设置校验规则
        public void SetRangeRule(float min, float max, string errorinfo)
        {
            Binding binding = new Binding("Text");
            binding.ElementName = "txtBox_sliderValue";
            binding.Mode = BindingMode.TwoWay;
            binding.ValidationRules.Add(new RangeValidationRule(min, max, errorinfo));
            this.m_sliderobj.SetBinding(Slider.ValueProperty, binding);
        }

        #region SendData

        /// <summary>
        /// Runs on the thread that called RunWorkerAsync, here the UI thread, so the waiting state
        /// can be reset directly. An exception thrown by an Event_StartDeBug_Thread handler arrives
        /// here as e.Error.
        /// </summary>
        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error != null)
            {
                ShowMessageTool.Show(e.Error.Message);
            }

            if (Event_CompleteDeBug != null)
                Event_CompleteDeBug(m_channel);

            // Handlers are attached on every click, so removing them here keeps the next click
            // from running them twice.
            this.m_worker.DoWork-= M_worker_DoWork;
            this.m_worker.RunWorkerCompleted-= M_worker_RunWorkerCompleted;

            m_bIsWaiting = false;
        }

        /// <summary>
        /// Runs on a pool thread, so Event_StartDeBug_Thread subscribers must not touch UI elements
        /// directly.
        /// </summary>
        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Event_StartDeBug_Thread != null)
            {
                Event_StartDeBug_Thread(this.m_channel);
            }
        }

        #endregion

        #endregion

        #region event

        //线程检查
        public delegate void Event_Handler(string channel);
        public event Event_Handler Event_StartDeBug_Thread;
        public event Event_Handler Event_CompleteDeBug;

        #endregion

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            // Pushes the slider value into the text box and moves focus through it to DummyBox
            // before the error flag is read.
            txtBox_sliderValue.Text = m_sliderobj.Value.ToString();
            txtBox_sliderValue.Focus();
            DummyBox.Focus();

            // Content holds the boxed bool, so ToString gives "True" or "False"; hence the
            // lowercase comparison.
            if (this.haserrorLable.Content.ToString().ToLower().Equals("true"))
                return;

            m_bIsWaiting = true;

            try
            {
                m_worker.DoWork             += M_worker_DoWork;
                m_worker.RunWorkerCompleted += M_worker_RunWorkerCompleted;
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }
    }
}
