/*
 * Describes one guide step: the control to highlight, the text shown, where its box floats and the
 * box width.
 */
using System.Windows;

namespace LocalTool.Guide
{
    /// <summary>
    /// 引导步骤的文字相对于所指控件的浮动位置。
    /// </summary>
    public enum Floating
    {
        Top,
        Bottom,
        Left,
        Right,
        Center,
        TopLeft,
        /// <summary>
        /// Any value without its own case, None included, centres the box in the window.
        /// </summary>
        None,
    }

    /// <summary>
    /// 首次运行引导的一个步骤：所指控件、文字、文字浮动位置和文字框宽度（0：默认宽度）。
    /// </summary>
    public class GuideInfo
    {
        public FrameworkElement Control { get; set; }
        public double defaultWH { get; set; }
        public string Content { get; set; }
        public Floating m_FloatingPosition { get; set; }
    }
}
