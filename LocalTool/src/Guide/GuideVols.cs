/*
 * Runs a step-by-step guide over a window: GuideVols walks the step list, and GuideAdorner, an
 * adorner on the window's content, draws each step. Show adds the adorner and calls Next, and the
 * adorner's buttons call Next and Close back. Next skips steps whose control is not in the window
 * and removes the adorner after the last step. GuideAdorner places the text box in
 * ArrangeOverride, which also sets the cut-out that OnRender draws.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LocalTool.Guide
{
    /// <summary>
    /// 窗口上的首次运行引导：按顺序显示各步骤。每一步将窗口中所指控件以外的部分变暗，
    /// 在控件旁显示文字及“跳过”、“下一步”按钮；最后一步后点“下一步”或点“跳过”结束引导。
    /// </summary>
    public class GuideVols
    {
        private readonly List<GuideInfo> m_list;
        private readonly UIElement m_root;
        private GuideAdorner m_adorner;
        /// <summary>
        /// Starts at -1 so the first Next lands on step 0.
        /// </summary>
        private int m_index = -1;

        /// <param name="bShow">true：立即显示第一步。</param>
        public GuideVols(Window owner, List<GuideInfo> list, bool bShow)
        {
            m_list = list;
            // Null when the window's content is not a UIElement, and Show then does nothing.
            m_root = owner.Content as UIElement;
            if (bShow)
            {
                Show();
            }
        }

        public void Show()
        {
            // Without an adorner layer above the content, or with a guide already showing, nothing
            // is added. m_index is not reset, so Show after the guide has ended closes again at
            // once.
            AdornerLayer layer = m_root == null ? null : AdornerLayer.GetAdornerLayer(m_root);
            if (layer == null || m_adorner != null)
            {
                return;
            }
            m_adorner = new GuideAdorner(m_root, Next, Close);
            layer.Add(m_adorner);
            Next();
        }

        /// <summary>
        /// 转到下一个控件在窗口中的步骤；最后一步之后结束引导。
        /// </summary>
        public void Next()
        {
            // Skips steps whose control is null or not inside the window's visual tree: with step
            // 1's control null, a Next from step 0 goes to step 2.
            do
            {
                m_index++;
            }
            while (m_index < m_list.Count && (m_list[m_index].Control == null || !m_root.IsAncestorOf(m_list[m_index].Control)));

            if (m_index < m_list.Count)
            {
                // m_adorner is used unchecked, so Next must follow a successful Show.
                m_adorner.SetStep(m_list[m_index]);
            }
            else
            {
                Close();
            }
        }

        public void Close()
        {
            if (m_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(m_root)?.Remove(m_adorner);
                m_adorner = null;
            }
        }
    }

    /// <summary>
    /// 在窗口上绘制一个引导步骤：在步骤控件周围留空的变暗遮罩，
    /// 以及按步骤的 Floating 放置、不超出窗口的文字框。
    /// </summary>
    internal class GuideAdorner : Adorner
    {
        private const double DefaultWidth = 220;
        private const double Gap = 8;
        private readonly Brush m_maskBrush = new SolidColorBrush(Color.FromArgb(0x99, 0, 0, 0));
        private readonly Pen m_holePen = new Pen(Brushes.Orange, 2);

        /// <summary>
        /// An adorner has no content of its own; this collection holds the text box as its only
        /// visual child, exposed through VisualChildrenCount and GetVisualChild.
        /// </summary>
        private readonly VisualCollection m_children;
        private readonly Border m_tip;
        private readonly TextBlock m_text;
        private GuideInfo m_step;
        private Rect m_hole = Rect.Empty;

        public GuideAdorner(UIElement root, Action next, Action skip) : base(root)
        {
            m_text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 8) };
            // TryFindResource gives null for a missing key, which leaves the button blank.
            Button btnSkip = new Button { Content = Application.Current.TryFindResource("Guide_Skip"), Margin = new Thickness(0, 0, 8, 0), Padding = new Thickness(8, 2, 8, 2) };
            Button btnNext = new Button { Content = Application.Current.TryFindResource("Guide_Next"), Padding = new Thickness(8, 2, 8, 2) };
            btnSkip.Click += (sender, e) => skip();
            btnNext.Click += (sender, e) => next();

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(btnSkip);
            buttons.Children.Add(btnNext);
            StackPanel panel = new StackPanel();
            panel.Children.Add(m_text);
            panel.Children.Add(buttons);
            m_tip = new Border
            {
                Background = Brushes.White,
                BorderBrush = Brushes.Orange,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(10),
                Child = panel,
            };
            // Keeps the text black on the white box whatever foreground the window passes down.
            TextElement.SetForeground(m_tip, Brushes.Black);
            m_children = new VisualCollection(this) { m_tip };
        }

        public void SetStep(GuideInfo step)
        {
            m_step = step;
            m_text.Text = step.Content;
            m_tip.Width = step.defaultWH > 0 ? step.defaultWH : DefaultWidth;
            // Measure is redone for the new text and width, which also leads to a new arrange;
            // InvalidateVisual redraws the mask around the new hole.
            InvalidateMeasure();
            InvalidateVisual();
        }

        protected override int VisualChildrenCount => m_children.Count;

        protected override Visual GetVisualChild(int index) => m_children[index];

        protected override Size MeasureOverride(Size constraint)
        {
            // Unbounded space lets the box take its set width and the height its wrapped text
            // needs.
            m_tip.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (m_step == null)
            {
                return finalSize;
            }
            m_hole = Rect.Empty;
            FrameworkElement control = m_step.Control;
            // The control may have left the tree since Next checked it; then no hole is cut.
            if (AdornedElement.IsAncestorOf(control))
            {
                m_hole = control.TransformToAncestor(AdornedElement).TransformBounds(new Rect(control.RenderSize));
                // Worked case: a 100 by 30 control at (50, 20) gives a hole at (46, 16) sized 108
                // by 38.
                m_hole.Inflate(4, 4);
            }
            // Without a hole, an empty point at the centre makes every placement relative to the
            // window's centre.
            Rect hole = m_hole.IsEmpty ? new Rect(finalSize.Width / 2, finalSize.Height / 2, 0, 0) : m_hole;
            Size tip = m_tip.DesiredSize;
            double x, y;
            switch (m_step.m_FloatingPosition)
            {
                case Floating.Top:
                    // Top with that hole and a 220 by 60 box gives x = 46 + (108 - 220) / 2 = -10
                    // and y = 16 - 60 - 8 = -52, and both are clamped to 0 below.
                    x = hole.Left + (hole.Width - tip.Width) / 2;
                    y = hole.Top - tip.Height - Gap;
                    break;
                case Floating.Bottom:
                    x = hole.Left + (hole.Width - tip.Width) / 2;
                    y = hole.Bottom + Gap;
                    break;
                case Floating.Left:
                    x = hole.Left - tip.Width - Gap;
                    y = hole.Top + (hole.Height - tip.Height) / 2;
                    break;
                case Floating.Right:
                    x = hole.Right + Gap;
                    y = hole.Top + (hole.Height - tip.Height) / 2;
                    break;
                case Floating.TopLeft:
                    x = hole.Left;
                    y = hole.Top - tip.Height - Gap;
                    break;
                case Floating.Center:
                    x = hole.Left + (hole.Width - tip.Width) / 2;
                    y = hole.Top + (hole.Height - tip.Height) / 2;
                    break;
                default:
                    x = (finalSize.Width - tip.Width) / 2;
                    y = (finalSize.Height - tip.Height) / 2;
                    break;
            }
            // Clamping keeps the box inside the window; a box wider than the window has its left
            // edge pinned at 0.
            x = Math.Max(0, Math.Min(x, finalSize.Width - tip.Width));
            y = Math.Max(0, Math.Min(y, finalSize.Height - tip.Height));
            m_tip.Arrange(new Rect(new Point(x, y), tip));
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Geometry mask = new RectangleGeometry(new Rect(RenderSize));
            if (!m_hole.IsEmpty)
            {
                // Exclude cuts a rounded hole with radius 4 out of the full-size mask.
                mask = new CombinedGeometry(GeometryCombineMode.Exclude, mask, new RectangleGeometry(m_hole, 4, 4));
            }
            drawingContext.DrawGeometry(m_maskBrush, null, mask);
            if (!m_hole.IsEmpty)
            {
                drawingContext.DrawRoundedRectangle(null, m_holePen, m_hole, 4, 4);
            }
        }
    }
}
