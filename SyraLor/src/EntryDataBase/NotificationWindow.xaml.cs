/*
 * Pop-up notice that slides in from the right edge of the work area, stays for m_ResidenceTime
 * seconds, then slides back out and closes itself. Title and content are copied into the text
 * blocks once, on Loaded, so they must be set before the window is shown. A background task waits,
 * then goes back to the UI thread to start the exit animation. The close button runs the same exit
 * at once.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Animation;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// NotificationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NotificationWindow : Window
    {
        /// <summary>
        /// Bottom edge for the window: Loaded sets Top = TopFrom - ActualHeight, so TopFrom 1040
        /// with height 120 gives Top 920.
        /// </summary>
        public double TopFrom { get; set; }
        //窗体的标题
        public string m_Title { get; set; }     
        //窗体的内容
        public string m_Content { get; set; }      
        //窗体的停留时间
        public int m_ResidenceTime { get; set; } = 3;

        public NotificationWindow()
        {
            InitializeComponent();
            // Positioning waits for Loaded because ActualWidth and ActualHeight are only known
            // after layout.
            Loaded += NotificationWindow_Loaded;
        }

        /// <summary>
        /// 窗体Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            tbContent.Text = m_Content;
            tbTitle.Text = m_Title;

            if (sender is NotificationWindow self)
            {
                double right = SystemParameters.WorkArea.Right; //获取工作区右坐标
                self.Top = self.TopFrom - self.ActualHeight;
                DoubleAnimation animation = new DoubleAnimation();//一个从右到左移动的动画
                animation.Duration = new Duration(TimeSpan.FromMilliseconds(500));//过渡时间
                // With a work-area right edge of 1920 and width 300, Left animates from 1920
                // (fully off screen) to 1620 (flush with the edge) over 500 ms.
                animation.From = right;
                animation.To = right - self.ActualWidth;
                self.BeginAnimation(LeftProperty, animation);//开始动画

                //启动一个线程去处理自动关闭
                Task.Factory.StartNew(() =>
                {
                    //线程休眠
                    Thread.Sleep(TimeSpan.FromSeconds(m_ResidenceTime));
                    //往UI线程调用委托,执行关闭程序
                    Dispatcher.Invoke(() =>
                    {
                        animation = new DoubleAnimation();
                        animation.Duration = new Duration(TimeSpan.FromMilliseconds(500));//过渡时间

                        // Closing waits for the animation to finish so the window slides fully off
                        // screen first.
                        animation.Completed += (s, a) =>
                        {
                            self.Close();
                        };//动画完成后关闭窗体

                        animation.From = right - self.ActualWidth;//动画的起始时窗口位置
                        animation.To = right;//动画结束时窗口位置
                        self.BeginAnimation(LeftProperty, animation);//开始动画
                    });
                });
            }
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The exit animation runs in reverse, from right minus the width to right, then closes
            // the window when it completes.
            var right = SystemParameters.WorkArea.Right;//获取工作区右坐标
            DoubleAnimation animation = new DoubleAnimation();//一个从右到左移动的动画           
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(500));//过渡时间
            animation.Completed += (s, a) =>
            {
                this.Close();
            };//动画完成后关闭窗体

            animation.From = right - this.ActualWidth;//动画的起始时窗口位置
            animation.To = right;//动画结束时窗口位置

            this.BeginAnimation(LeftProperty, animation);//开始动画
        }
    }
}
