/*
 * Lets the user inspect an image by zooming with Ctrl and the wheel, scrolling vertically with the
 * plain wheel, and panning with a right-button drag. Zooming changes the ScaleTransform and
 * TranslateTransform on the inner canvas. Scrolling and panning move that canvas through
 * Canvas.Left and Top inside the clipping outer canvas. The View_originOffset fields keep the
 * total Left/Top shift, so zoom points can be taken back into the unshifted frame. A corner button
 * appears after any movement and, when clicked, restores position and scale.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SafConfigExInterface
{
    /// <summary>
    /// Interaction logic for ZoomImageCanvas.xaml
    /// </summary>
    public partial class ZoomImageCanvas : UserControl
    {
        /// <summary>
        /// The named XAML parts are exposed so that hosting code can reach them directly.
        /// </summary>
        public Image ImageBox_Image
        {
            get { return this.m_ImageBox_Image; }
        }

        public Canvas ImgBox_baseZero
        {
            get { return this.m_ImgBox_baseZero; }
        }

        public Canvas ImgBox_baseFirst
        {
            get { return this.m_ImgBox_baseFirst; }
        }

        public Button ZoomStatus
        {
            get { return this.m_ZoomStatus; }
        }

        public Grid BaseGrid
        {
            get { return this.m_BaseGrid; }
        }

        /// <summary>
        /// 是否关闭鼠标滚动
        /// </summary>
        private bool switchForMouseWheel = false;

        /// <summary>
        /// When true, the plain wheel neither scrolls nor marks the event handled, so the event
        /// keeps bubbling to parent elements; Ctrl-zoom still works.
        /// </summary>
        public bool SwitchForMouseWheel
        {
            get { return switchForMouseWheel; }
            set { switchForMouseWheel = value; }
        }

        public ZoomImageCanvas()
        {
            InitializeComponent();

            // Key events reach this control only while it holds keyboard focus, which is why the
            // mouse handlers call Focus().
            this.KeyUp += new KeyEventHandler(UserControl_KeyUp);

            // Records the starting offset, 0 and 0 from the XAML, so ResetImgPosition can return
            // the canvas to it.
            double ImgX = Canvas.GetLeft(m_ImgBox_baseFirst);
            double ImgY = Canvas.GetTop(m_ImgBox_baseFirst);

            this.InitialPT = new Point()
            {
                X = ImgX,
                Y = ImgY,
            };
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.KeyUp += new KeyEventHandler(UserControl_KeyUp);
        }

        /// <summary>
        /// Releasing either Ctrl key puts the status button back to its resting glyph after the
        /// wheel handler showed a zoom-direction glyph.
        /// </summary>
        private void UserControl_KeyUp(
       object sender,
       KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                this.m_ZoomStatus.Content = "\xED54";
            }
        }

        /// <summary>
        /// Total shift applied to the inner canvas's Canvas.Left/Top by panning and scrolling;
        /// ZoomIn and ZoomOut subtract it from the cursor point.
        /// </summary>
        double View_originOffsetX = 0;
        double View_originOffsetY = 0;

        /// <summary>
        /// The previous cursor position in the outer canvas, from which drag deltas are measured.
        /// </summary>
        Point View_lastMousePt;

        private void ImgBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // With Ctrl held, a positive Delta zooms in and any other value zooms out, in both
            // cases around the cursor position in the inner canvas.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Delta > 0)
                {
                    this.m_ZoomStatus.Content = "\xED55";
                    ZoomIn(e.GetPosition(m_ImgBox_baseFirst));
                }
                else
                {
                    this.m_ZoomStatus.Content = "\xED56";
                    ZoomOut(e.GetPosition(m_ImgBox_baseFirst));
                }
            }
            else
            {
                //判断是否启用鼠标滚动
                if (switchForMouseWheel)
                {
                     return;
                }

                //获取基础画布（m_ImgBox_baseFirst）在父元素（m_ImgBox_baseZero）的相对坐标
                var offset = VisualTreeHelper.GetOffset(this.m_ImgBox_baseFirst);
                // GetOffset returns the offset set by Canvas.Left/Top, so childPoint.Y is the
                // current vertical shift, which is negative once scrolled down. Both limits allow
                // one 20-pixel overshoot. With a 400-high view and a 1000-high image, scrolling
                // down from -600 still moves to -620, because 600 + 400 is not greater than 1000,
                // and the next step stops. Scrolling up from 0 moves to 20 and then stops.
                Point childPoint = new Point(offset.X, offset.Y);

                //向上滚动，当图片起始位置大于0点时停止
                if (childPoint.Y > 0 && e.Delta > 0)
                {
                    e.Handled = true;
                    return;
                }
                //向下滚动，当图片终点位置小于父元素画布的Y值时停止
                else if (childPoint.Y * -1 + this.m_ImgBox_baseZero.ActualHeight > this.m_ImageBox_Image.ActualHeight && e.Delta < 0)
                {
                    e.Handled = true;
                    return;
                }
              

                // Translating a point from the canvas to itself returns it unchanged, so these
                // points are (0,0) and (width,height), and the half-height tests below pass
                // whenever the canvas has positive height.
                Point UpMidPoint = m_ImgBox_baseFirst.TranslatePoint(new Point(0, 0), m_ImgBox_baseFirst);
                Point DownMidPoint = m_ImgBox_baseFirst.TranslatePoint(new Point(m_ImgBox_baseFirst.ActualWidth, m_ImgBox_baseFirst.ActualHeight), m_ImgBox_baseFirst);

                // Wheel down moves the canvas up 20 pixels and wheel up moves it down, so
                // View_originOffsetY always matches the total change of Canvas.Top.
                if (e.Delta < 0 && DownMidPoint.Y > m_ImgBox_baseFirst.ActualHeight * 0.5)
                {
                    var originY = Canvas.GetTop(m_ImgBox_baseFirst);
                    Canvas.SetTop(m_ImgBox_baseFirst, originY - 20);
                    View_originOffsetY = View_originOffsetY - 20;

                    lastCenterPoint.Y += 20;
                }
                else if (e.Delta > 0 && UpMidPoint.Y < m_ImgBox_baseFirst.ActualHeight * 0.5)
                {
                    var originY = Canvas.GetTop(m_ImgBox_baseFirst);
                    Canvas.SetTop(m_ImgBox_baseFirst, originY + 20);
                    View_originOffsetY = View_originOffsetY + 20;

                    lastCenterPoint.Y -= 20;
                }

                // Any scroll shows the reset button, and taking focus lets the Ctrl KeyUp handler
                // run later.
                this.m_ZoomStatus.Visibility = Visibility.Visible;
                this.Focus();
            }

        }

        /// <summary>
        /// Zooming in is allowed only while ScaleX is below 5, so with the 1.1 factor the scale can
        /// end just under 5.5. The steps run 1, 1.1, 1.21, 1.331 and so on.
        /// </summary>
        private void ZoomIn(Point pt)
        {
            if (stf.ScaleX < 5)
            {
                // The cursor point is moved back by the accumulated Left/Top shift before it is
                // mapped through the inverse render transform.
                pt.X -= View_originOffsetX;
                pt.Y -= View_originOffsetY;

                // A ScaleTransform leaves its own center fixed, so center equals itemCenter and
                // the offset reduces to pt minus winCenter. winCenter is the untransformed point
                // under the cursor. Making it the new scale center and setting the translation to
                // pt minus winCenter keeps that point drawn at pt, so the image grows around the
                // cursor.
                Point itemCenter = new Point(stf.CenterX, stf.CenterY);
                Point center = stf.Transform(itemCenter);
                Point winCenter = m_ImgBox_baseFirst.RenderTransform.Inverse.Transform(pt);
                Point itemCenterFinal = pt;

                double offsetX = itemCenterFinal.X - center.X - winCenter.X + itemCenter.X;
                double offsetY = itemCenterFinal.Y - center.Y - winCenter.Y + itemCenter.Y;

                ttf.X = offsetX;
                ttf.Y = offsetY;

                stf.CenterX = winCenter.X;
                stf.CenterY = winCenter.Y;

                stf.ScaleX *= 1.1;
                stf.ScaleY *= 1.1;

            }
        }

        /// <summary>
        /// Zooming out needs ScaleX above 1, but one 0.9 step can go below 1: after one zoom in to
        /// 1.1, zooming out gives 0.99 and then stops. The center and translation are recomputed as
        /// in ZoomIn.
        /// </summary>
        private void ZoomOut(Point pt)
        {
            if (stf.ScaleX > 1)
            {
                pt.X -= View_originOffsetX;
                pt.Y -= View_originOffsetY;

                Point itemCenter = new Point(stf.CenterX, stf.CenterY);
                Point center = stf.Transform(itemCenter);
                Point winCenter = m_ImgBox_baseFirst.RenderTransform.Inverse.Transform(pt);
                Point itemCenterFinal = pt;

                double offsetX = itemCenterFinal.X - center.X - winCenter.X + itemCenter.X;
                double offsetY = itemCenterFinal.Y - center.Y - winCenter.Y + itemCenter.Y;

                ttf.X = offsetX;
                ttf.Y = offsetY;

                stf.CenterX = winCenter.X;
                stf.CenterY = winCenter.Y;

                stf.ScaleX *= 0.9;
                stf.ScaleY *= 0.9;
            }

        }

        /// <summary>
        /// A right-button drag pans by the cursor delta since the previous move. View_lastMousePt
        /// is updated on every move, so the first drag step is measured from the last hover
        /// position.
        /// </summary>
        private void ImgBox_MouseMove(object sender, MouseEventArgs e)
        {
            Point current = e.GetPosition(this.m_ImgBox_baseZero);

            if (Mouse.RightButton == MouseButtonState.Pressed)
            {
                // As in the wheel handler, these self-translations return the corners unchanged,
                // so each axis moves whenever the cursor moved along it.
                Point topLeft = m_ImgBox_baseFirst.TranslatePoint(new Point(0, 0), m_ImgBox_baseFirst);
                Point bottomRight = m_ImgBox_baseFirst.TranslatePoint(new Point(m_ImgBox_baseFirst.ActualWidth, m_ImgBox_baseFirst.ActualHeight), m_ImgBox_baseFirst);



                if ((current.X > View_lastMousePt.X && topLeft.X < m_ImgBox_baseFirst.ActualWidth * 0.5) || (current.X < View_lastMousePt.X && bottomRight.X > m_ImgBox_baseFirst.ActualWidth * 0.5))
                {
                    var offX = current.X - View_lastMousePt.X;

                    var originX = Canvas.GetLeft(m_ImgBox_baseFirst);
                    Canvas.SetLeft(m_ImgBox_baseFirst, originX + offX);
                    // Canvas.Left and View_originOffsetX change together, so later zoom points
                    // stay aligned with the shifted canvas.
                    View_originOffsetX = View_originOffsetX + offX;
                    lastCenterPoint.X -= offX;
                }


                if ((current.Y > View_lastMousePt.Y && topLeft.Y < m_ImgBox_baseFirst.ActualHeight * 0.5) || (current.Y < View_lastMousePt.Y && bottomRight.Y > m_ImgBox_baseFirst.ActualHeight * 0.5))
                {
                    var offY = current.Y - View_lastMousePt.Y;
                    var originY = Canvas.GetTop(m_ImgBox_baseFirst);
                    Canvas.SetTop(m_ImgBox_baseFirst, originY + offY);
                    View_originOffsetY = View_originOffsetY + offY;
                    lastCenterPoint.Y -= offY;
                }
                View_lastMousePt = current;
                e.Handled = true;

                this.m_ZoomStatus.Visibility = Visibility.Visible;
                this.m_ZoomStatus.Content = "\xED54";
                this.Focus();
            }
            else
            {
                View_lastMousePt = current;
            }

            // Ctrl alone only reveals the reset button and takes focus. Without Ctrl, each move
            // restores the resting glyph.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                this.m_ZoomStatus.Visibility = Visibility.Visible;
                this.Focus();
            }
            else
            {
                this.m_ZoomStatus.Content = "\xED54";
            }
        }

        private void m_ZoomStatus_Click(object sender, RoutedEventArgs e)
        {
            ResetImgPosition();
        }

        /// <summary>
        /// 右键移动图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cursor only signals the pan state; the movement itself happens in ImgBox_MouseMove
            // while the right button is pressed.
            this.Cursor = Cursors.ScrollAll;
        }

        /// <summary>
        /// 右键移动图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// 还原图标大小与位置
        /// </summary>
        public void ResetImgPosition()
        {
            // Restores the starting Left/Top and identity transforms and hides the button. The
            // scale center is left as it is because it has no effect at scale 1.
            Canvas.SetLeft(this.m_ImgBox_baseFirst, this.InitialPT.X);
            Canvas.SetTop(this.m_ImgBox_baseFirst, this.InitialPT.Y);
            View_originOffsetX = 0;
            View_originOffsetY = 0;
            ttf.X = 0;
            ttf.Y = 0;
            stf.ScaleX = 1;
            stf.ScaleY = 1;
            this.m_ZoomStatus.Visibility = Visibility.Hidden;
        }

        private Point lastCenterPoint;//画布相对图片中心的点位


        private Point InitialPT;//基础画布初始位置
    }
}
