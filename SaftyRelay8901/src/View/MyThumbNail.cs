/*
 * A thumbnail control whose inner border is painted with a VisualBrush of the followed content,
 * scaled uniformly to fit. Its height can follow the content's aspect ratio, and mouse down and up
 * are passed on to the OnMouseDown and OnMouseUp delegate fields. View_RectWidth and
 * View_RectHeight are only stored here.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// 工作面板的缩略图：用 VisualBrush 显示所跟随内容的画面
    /// </summary>
    public class MyThumbNail : ContentControl
    {
        public MouseButtonEventHandler OnMouseDown;
        public MouseButtonEventHandler OnMouseUp;

        private readonly Border m_border = new Border();

        /// <summary>
        /// 可视框的宽高
        /// </summary>
        public double View_RectWidth { get; set; }
        public double View_RectHeight { get; set; }

        public MyThumbNail()
        {
            Content = m_border;
            // Each delegate is invoked only when assigned.
            MouseDown += (sender, e) => OnMouseDown?.Invoke(sender, e);
            MouseUp += (sender, e) => OnMouseUp?.Invoke(sender, e);
        }

        /// <summary>
        /// 跟随某个内容控件
        /// </summary>
        public void Adjustment_Thumbnail(ContentControl contentControl)
        {
            // A VisualBrush keeps drawing the live visual; content that is not a Visual clears the
            // background.
            m_border.Background = contentControl.Content is Visual visual ? new VisualBrush(visual) { Stretch = Stretch.Uniform } : null;
        }

        /// <summary>
        /// 画面移动或缩放后重绘
        /// </summary>
        public void MoveCursor_Handle()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// 按所跟随内容的宽高比调整缩略图高度
        /// </summary>
        public void Adjustment_Thumbnail_WH(ContentControl contentControl)
        {
            // Skipped while either width is zero, as before layout, which also avoids dividing by
            // zero; e.g. a 200-wide thumbnail of 1000×500 content gets height 100.
            if (contentControl.ActualWidth > 0 && ActualWidth > 0)
                m_border.Height = ActualWidth * contentControl.ActualHeight / contentControl.ActualWidth;
        }
    }
}
