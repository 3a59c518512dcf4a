using System.Windows;

namespace LocalTool.Guide
{
    /// <summary>
    /// Where a guide step's text floats relative to the control it points at.
    /// </summary>
    public enum Floating
    {
        Top,
        Bottom,
        Left,
        Right,
        Center,
        TopLeft,
        None,
    }

    /// <summary>
    /// One step of the first-run guide: the control it points at, the text, where the text
    /// floats and the width of the text box (0: the default width).
    /// </summary>
    public class GuideInfo
    {
        public FrameworkElement Control { get; set; }
        public double defaultWH { get; set; }
        public string Content { get; set; }
        public Floating m_FloatingPosition { get; set; }
    }
}
