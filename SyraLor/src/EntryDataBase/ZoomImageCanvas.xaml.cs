/*
 * Hosts one element inside a clipped canvas. The user can zoom it around the mouse with
 * Ctrl+wheel, zoom around the control's center or reset it with the toolbar buttons, and pan it by
 * right-dragging. Zooming changes the sfr scale and tlt translation of the inner canvas. Panning
 * moves the inner canvas's Left and Top and keeps the running shift in two offset fields, which
 * the zoom methods subtract. Every scale change writes m_Proportion, which rebuilds the bound
 * percentage text.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// ZoomImageCanvas.xaml 的交互逻辑
    /// </summary>
    public partial class ZoomImageCanvas : UserControl,INotifyPropertyChanged
    {
        public UIElement m_UIElement { get; set; }

        private bool View_isMouseRightBtnDown;        // 判断鼠标右键是否按下
        /// <summary>
        /// Setting this to true caches the inner canvas as a bitmap rendered at three times its
        /// size for the length of a drag, and setting it to false drops the cache.
        /// </summary>
        public bool m_View_isMouseRightBtnDown
        {
            get { return View_isMouseRightBtnDown; }
            set
            {
                View_isMouseRightBtnDown = value;
                if (value)
                {
                    SecondBase.CacheMode = new BitmapCache
                    {
                        EnableClearType = false,
                        RenderAtScale = 3,
                        SnapsToDevicePixels = false
                    };
                }
                else
                {
                    SecondBase.CacheMode = null;
                }
            }
        }
        private Point View_lastMousePt;      // 记录鼠标的坐标
        private Point lastCenterPoint;        // 保存鼠标滚动时的中心点

        private double View_originOffsetX;    // 在鼠标右击拖动时修改Canvas的Left值
        private double View_originOffsetY;    // 在鼠标右击拖动时修改Canvas的Top值

        //显示文本
        private string _ProportionContent;
        public string m_ProportionContentValue
        {
            get
            {
                return _ProportionContent;
            }
            set
            {
                // The incoming value is ignored. The text is always rebuilt from m_Proportion and
                // cut at the decimal point, so a scale of 1.1 gives 110.00000000000001 and shows
                // "110%".
                value = string.Format("{0}%", ((m_Proportion * 100).ToString()).Split('.')[0]);
                _ProportionContent = value;
                OnPropertyChanged("m_ProportionContentValue");
            }
        }

        //比例尺
        private double _Proportion;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public double m_Proportion
        {
            get
            {
                return _Proportion;
            }
            set
            {
                _Proportion = value;
                m_ProportionContentValue = "";
            }
        }

        public ZoomImageCanvas()
        {
            InitializeComponent();

            m_Proportion = 1;
            this.DataContext = this;
        }

        /// <summary>
        /// Each call adds another child to View, while m_UIElement keeps only the latest. A null
        /// argument is recorded but adds nothing.
        /// </summary>
        public void SetUIElement(UIElement uIElement)
        {
            m_UIElement = uIElement;
            if (uIElement != null)
            {
                Canvas.SetTop(uIElement,0);
                Canvas.SetLeft(uIElement,0);
                View.Children.Add(uIElement);

            }
        }

        //鼠标中键缩放
        private void Base_MouseWheel(object sender, MouseWheelEventArgs e)
        {

            // Without Ctrl the wheel event is left unhandled and passes on.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                #region 放大
                if (e.Delta > 0)  //是放大图像
                {
                    m_ZoomIn(Mouse.GetPosition(FirstBase));
                }
                #endregion
                #region 缩小
                else   //每单击一次图像是缩小原始图像的十分之一
                {
                    m_ZoomOut(Mouse.GetPosition(FirstBase));
                }
                #endregion

                e.Handled = true;
            }

        }

        //鼠标右键拖动
        private void FirstBase_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentMousePt = e.GetPosition(FirstBase);
            // While the button is up, the last point just follows the mouse, so a drag is measured
            // from the last position seen before the press.
            if(!View_isMouseRightBtnDown)
            {
                View_lastMousePt = currentMousePt;
                return;
            }
            double new_offset_x = currentMousePt.X - View_lastMousePt.X;
            double new_offset_y = currentMousePt.Y - View_lastMousePt.Y;
            if (e.RightButton == MouseButtonState.Pressed)        // 只按下了右键
            {
                // Below the system drag distance the last point is not updated. Small moves
                // therefore add up until one exceeds the threshold, and that move is then applied
                // whole.
                if (Math.Abs(new_offset_x) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(new_offset_y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    Mouse.OverrideCursor = Cursors.ScrollAll;     // 修改鼠标光标
                    FirstBase.CaptureMouse();                     // 捕获鼠标，在控件外松开右键也能收到
                    double left = Canvas.GetLeft(SecondBase);
                    Canvas.SetLeft(SecondBase, left + new_offset_x);
                    View_originOffsetX += new_offset_x;           //保存在鼠标右击拖动时修改Canvas的Left值

                    double top = Canvas.GetTop(SecondBase);
                    Canvas.SetTop(SecondBase, top + new_offset_y);
                    View_originOffsetY += new_offset_y;           //保存在鼠标右击拖动时修改Canvas的Top值
                    View_lastMousePt = currentMousePt;
                }
            }
        }

        //鼠标右键按下
        private void Base_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_View_isMouseRightBtnDown = true;
        }

        //鼠标右键抬起
        private void Base_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The release is marked handled only after a real drag, which is when the cursor was
            // switched, so a plain right click still reaches other handlers.
            if (Mouse.OverrideCursor == Cursors.ScrollAll)
                e.Handled = true;
            Mouse.OverrideCursor = null;                 // 重置鼠标光标
            m_View_isMouseRightBtnDown = false;          // 取消右键按下
            FirstBase.ReleaseMouseCapture();             // 释放鼠标捕获
        }

        //增大
        private void m_ZoomIn(Point mousePos)
        {
            // Zooming in is allowed only while the scale is below 5. Each step multiplies it by
            // 1.1, so the largest reachable scale is under 5.5.
            if (sfr.ScaleX < 5)
            {

                // Removing the accumulated drag offset maps the mouse point from FirstBase into
                // SecondBase's own layout space, where its RenderTransform applies.
                mousePos.X -= View_originOffsetX;
                mousePos.Y -= View_originOffsetY;

                Point center = new Point(sfr.CenterX, sfr.CenterY);
                Point tbPos = sfr.Transform(center);

                // localPos is the content point under the mouse. A scale leaves its own center in
                // place, so tbPos equals center and the shift reduces to mousePos minus localPos.
                // With the new scale centered on localPos, that content point stays under the
                // mouse.
                Point localPos = SecondBase.RenderTransform.Inverse.Transform(mousePos);

                double x = mousePos.X - tbPos.X - localPos.X + center.X;
                double y = mousePos.Y - tbPos.Y - localPos.Y + center.Y;

                tlt.X = x;
                tlt.Y = y;
                sfr.CenterX = localPos.X;
                sfr.CenterY = localPos.Y;
                sfr.ScaleX *= 1.1;
                sfr.ScaleY *= 1.1;

                m_Proportion = sfr.ScaleX;
            }

        }

        //缩小
        private void m_ZoomOut(Point mousePos)
        {

            // Zooming out stops once the scaled content width is no more than a fifth of the
            // visible canvas width. For example, content 1000 wide in a 1000-wide canvas can
            // shrink while 1000 × scale exceeds 200.
            if (SecondBase.ActualWidth * sfr.ScaleX > FirstBase.ActualWidth * 0.2)
            {

                mousePos.X -= View_originOffsetX;
                mousePos.Y -= View_originOffsetY;

                Point center = new Point(sfr.CenterX, sfr.CenterY);
                Point tbPos = sfr.Transform(center);

                Point localPos = SecondBase.RenderTransform.Inverse.Transform(mousePos);

                double x = mousePos.X - tbPos.X - localPos.X + center.X;
                double y = mousePos.Y - tbPos.Y - localPos.Y + center.Y;

                tlt.X = x;
                tlt.Y = y;
                sfr.CenterX = localPos.X;
                sfr.CenterY = localPos.Y;
                sfr.ScaleX *= 0.9;
                sfr.ScaleY *= 0.9;
                m_Proportion = sfr.ScaleX;
            }

        }

        //重置
        public void ViewDefault()
        {
            // The drag offsets must be cleared together with Left and Top, because the zoom
            // methods subtract them from the mouse position.
            View_originOffsetX = 0;
            View_originOffsetY = 0;
            sfr.ScaleX = 1.0;
            sfr.ScaleY = 1.0;
            tlt.X = 0.0;
            tlt.Y = 0.0;
            sfr.CenterX = 0.0;
            sfr.CenterY = 0.0;
            Canvas.SetLeft(SecondBase, 0);
            Canvas.SetTop(SecondBase, 0);

            lastCenterPoint = new Point(ActualWidth / 2, ActualHeight / 2);
            m_Proportion = sfr.ScaleX;
        }

        //按钮事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // Tags are parsed as numbers. A value of 1 resets the view, any other positive value
            // zooms in and a non-positive one zooms out, both around the control's center.
            if (Convert.ToDouble(btn.Tag) == 1)
            {
                ViewDefault();
            }
            else
            {
                Point mousePos = new Point();
                mousePos.X= ActualWidth / 2;
                mousePos.Y = ActualHeight / 2;
                if (Convert.ToDouble(btn.Tag) > 0)
                {
                    m_ZoomIn(mousePos);
                }
                else
                {
                    m_ZoomOut(mousePos);
                }
            }
        }
    }
}
