/*
 * Hosts the main editing area. It forwards mouse movement and the Delete key to the canvas engine
 * passed into the constructor, recolours the status frame for simulate and monitor modes, and
 * resizes the docked panes as the splitter thumbs are dragged. On the first DragDelta of a
 * gesture, splitter drags cache starting sizes in Width2–Width4 and Height2. OnMouseLeftButtonUp
 * resets them to -1 once no vertical-bar thumb is dragging, so the next gesture captures fresh
 * values. Each resize step computes a candidate size and applies it only when its guards hold;
 * otherwise the pane is pinned at its current size or its height cap is lifted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SaftyRelay8901
{
    /// <summary>
    /// Interaction logic for MainArea.xaml
    /// </summary>
    public partial class MainArea : UserControl
    {
        #region 初始化
        /// <summary>
        /// Must be non-null, because every input handler below dereferences it directly.
        /// </summary>
        private WorkviewOperation.CCanvasEngine m_cCanvasEngine;
        public MainArea(WorkviewOperation.CCanvasEngine cCanvasEngine)
        {
            InitializeComponent();
            this.m_cCanvasEngine = cCanvasEngine;
        }
        #endregion

        #region 滑鼠事件
        /// <summary>
        /// Forwards every mouse move over the grid, so a module dragged in from the toolbox keeps
        /// following the cursor outside the work view; the engine only moves it while its dragging
        /// canvas holds mouse capture.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            m_cCanvasEngine.OnMouseMove_Mainwindow();
        }
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            m_cCanvasEngine.OnMouseLeave_Mainwindow();
        }
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            m_cCanvasEngine.OnMouseEnter_Mainwindow();
        }
        /// <summary>
        /// Only Delete is forwarded, and the engine then deletes the selected modules when editing
        /// is enabled; every other key is left unhandled here.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    m_cCanvasEngine.OnKeyDown_Workview(Key.Delete); break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 右键平移结束或离开画面：恢复光标
        /// </summary>
        public void MainPageLock()
        {
            // Clearing the application-wide override hands the cursor back to each element, so the
            // thumbs show their own resize cursors again.
            Mouse.OverrideCursor = null;
        }

        public void MainPageUnLock()
        {
            Mouse.OverrideCursor = null;
        }

        #region 狀態條
        /// <summary>
        /// Simulate and monitor share one accent colour. Both OFF methods pass the normal grey,
        /// which SetStatusTheme recognises and turns into the default theme.
        /// </summary>
        public void Mode_Simulate_ON()
        {
            SetStatusTheme(Color.FromArgb(255, 0, 218, 255));
        }
        public void Mode_Simulate_OFF()
        {
            SetStatusTheme(Color.FromArgb(255, 65, 79, 76));
        }
        public void Mode_Monitor_ON()
        {
            SetStatusTheme(Color.FromArgb(255, 0, 218, 255));
        }
        public void Mode_Monitor_OFF()
        {
            SetStatusTheme(Color.FromArgb(255, 65, 79, 76));
        }
        /// <summary>
        /// A colour exactly equal to the normal grey (65,79,76) or the focus green (117,168,150)
        /// gets the default look, and any other colour is used as the accent. Exceptions raised
        /// while restyling are caught and discarded, so callers never see them.
        /// </summary>
        public void SetStatusTheme(Color color)
        {
            try
            {
                SolidColorBrush borderBrush_Normal = new SolidColorBrush();
                borderBrush_Normal.Color = Color.FromArgb(255, 65, 79, 76);

                SolidColorBrush borderBrush_Focus = new SolidColorBrush();
                borderBrush_Focus.Color = Color.FromArgb(255, 117, 168, 150);

                SolidColorBrush borderBrush_SimulateOrMonitor = new SolidColorBrush();
                borderBrush_SimulateOrMonitor.Color = color;

                // Null when the hosted content is not a WorkView; the guide-line sizing below is
                // then skipped.
                SaftyRelay8901.View.WorkView workView = m_WorkView.Content as SaftyRelay8901.View.WorkView;

                #region effect的設置
                // The comparison is on exact ARGB values, so the same RGB with a different alpha
                // is treated as an accent.
                if (color == borderBrush_Normal.Color || color == borderBrush_Focus.Color)
                {
                    // In the default theme the drop shadow takes the focus green while the borders
                    // and backgrounds stay grey.
                    c_DropShowEffect.Color = Color.FromRgb(117, 168, 150);//方案二

                    c_StatusColorEffect.BorderBrush = borderBrush_Normal;
                    c_StatusColorEffect.Background = borderBrush_Normal;

                    borderWorkView.BorderBrush = borderBrush_Normal;
                    m_WorkView.BorderBrush = borderBrush_Normal;
                    m_WorkView.Background = borderBrush_Normal;

                    // The guide line is 36 shorter than the grid here and 48 shorter in the accent
                    // branch, so a 600-high grid gives 564 versus 552. A grid with zero size is
                    // skipped, so the line never gets a negative height before layout.
                    if (workView != null && workView.g_WorkView.ActualHeight > 0)
                        workView.line2.Height = workView.g_WorkView.ActualHeight - 36;
                    if (workView != null && workView.g_WorkView.ActualWidth > 0)
                        workView.line1.Width = workView.g_WorkView.ActualWidth;
                }
                else
                {
                    // In the accent theme the shadow, status frame, work-view border and
                    // background all take the given colour.
                    c_DropShowEffect.Color = borderBrush_SimulateOrMonitor.Color;

                    c_StatusColorEffect.BorderBrush = borderBrush_SimulateOrMonitor;
                    c_StatusColorEffect.Background = borderBrush_SimulateOrMonitor;

                    borderWorkView.BorderBrush = borderBrush_SimulateOrMonitor;
                    m_WorkView.BorderBrush = borderBrush_SimulateOrMonitor;
                    m_WorkView.Background = borderBrush_SimulateOrMonitor;

                    if (workView != null && workView.g_WorkView.ActualHeight > 0)
                        workView.line2.Height = workView.g_WorkView.ActualHeight - 48;
                    if (workView != null && workView.g_WorkView.ActualWidth > 0)
                        workView.line1.Width = workView.g_WorkView.ActualWidth;
                }
                #endregion
            }
            catch (Exception e)
            {

            }
        }
        #endregion

        #region 分割线
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OnMouseLeftButtonUp();
        }
        /// <summary>
        /// Resets the cached sizes only when none of the three vertical-bar thumbs is still
        /// dragging, so a release elsewhere does not disturb a running splitter gesture; the next
        /// DragDelta recaptures them.
        /// </summary>
        public void OnMouseLeftButtonUp()
        {
            if (!ThumbBetWorkOutput.IsDragging && !ThumbBetOutputInform.IsDragging && !ThumbBetWorkMod.IsDragging)
            {
                Width2 = -1;
                Width3 = -1;
                Width4 = -1;

                Height2 = -1;
            }
        }
        /// <summary>
        /// -1 means "not captured yet". These fields hold different widths depending on which drag
        /// path captured them, e.g. Width3 is row_Top's width for the module-list thumb at width 8
        /// but the output console's width elsewhere.
        /// </summary>
        double Width2 = -1;
        double Width3 = -1;
        double Width4 = -1;

        double Height2 = -1;
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            OnDragDelta(e);
        }

        /// <summary>
        /// The three vertical-bar thumbs get a left-right resize cursor; any other thumb wired to
        /// this handler gets an up-down cursor.
        /// </summary>
        private void Thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Thumb)sender).Foreground = Brushes.WhiteSmoke;

            if (((Thumb)sender) == ThumbBetWorkOutput || ((Thumb)sender) == ThumbBetOutputInform || ((Thumb)sender) == ThumbBetWorkMod)
                ((Thumb)sender).Cursor = Cursors.SizeWE;
            else
                ((Thumb)sender).Cursor = Cursors.SizeNS;
        }

        private void Thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Thumb)sender).Foreground = Brushes.LightGray;
        }




        /// <summary>
        /// Horizontal resizing runs only after Work has been laid out, and the thumb under the
        /// mouse picks the split: work/console, console/info, or work/module list.
        /// </summary>
        private void OnDragDelta(DragDeltaEventArgs e)
        {
            if (Work.ActualWidth > 0)
            {
                if (ThumbBetWorkOutput.IsMouseOver || ThumbBetOutputInform.IsMouseOver)
                {
                    if (ThumbBetWorkOutput.IsMouseOver)
                    {
                        Delta_WorkAndOutputConcole(e);
                    }

                    if (ThumbBetOutputInform.IsMouseOver)
                    {
                        Delta_OutputConcoleInform(e);
                    }
                }
                if (ThumbBetWorkMod.IsMouseOver)
                {
                    Delta_WorkAndModulelist(e);
                }
            }

            // The two thumbs between work, console and info also carry their vertical change into
            // the split between the top and bottom docks.
            if (m_MainArea.ActualHeight > 0)
            {
                if (ThumbBetWorkOutput.IsMouseOver || ThumbBetOutputInform.IsMouseOver)
                {
                    // Negated, so dragging down by 10 (VerticalChange 10, delta -10) grows the top
                    // dock by 10 and shrinks the bottom dock by 10.
                    double delta = -e.VerticalChange;
                    double topHeight = 0, bottomHeight = 0;
                    // The bottom area's height at the start of the gesture limits how far the
                    // bottom dock may grow.
                    if (Height2 == -1)
                        Height2 = m_bottom.ActualHeight;
                    // Both docks must stay above the main area's MinHeight minus 100; otherwise
                    // both candidates stay 0.
                    if (Height2 > 0)
                        if ((this.m_TopDocking.ActualHeight - delta) > (m_MainArea.MinHeight - 100)
                            && (this.m_BottomDocking.ActualHeight + delta) > (m_MainArea.MinHeight - 100))
                        {
                            topHeight = (this.m_TopDocking.ActualHeight - delta) > 0 ? (this.m_TopDocking.ActualHeight - delta) :
                            (this.m_TopDocking.ActualHeight - delta) < 0 ? 0 : 0;

                            // A new bottom size below the starting height is used as is; at or
                            // above it, the bottom area's current height is used instead.
                            bottomHeight = (this.m_BottomDocking.ActualHeight + delta) < Height2
                                  ? (this.m_BottomDocking.ActualHeight + delta) : m_bottom.ActualHeight;
                        }
                    // Sizes are applied as MaxHeight caps, and a candidate of 0 lifts the cap back
                    // to the main area's MaxHeight.
                    this.m_TopDocking.MaxHeight = topHeight > 0 ? topHeight : m_MainArea.MaxHeight;
                    this.m_BottomDocking.MaxHeight = bottomHeight > 0 ? bottomHeight : m_MainArea.MaxHeight;

                }
            }
        }

        /// <summary>
        /// HorizontalChange -20 gives delta 20, so Work grows by 20 and the module list shrinks by
        /// 20. A thumb width of exactly 8 selects the first layout branch.
        /// </summary>
        private void Delta_WorkAndModulelist(DragDeltaEventArgs e)
        {
            double delta = -e.HorizontalChange;
            double workWidth = 0, moduleListWidth = 0;
            if (ThumbBetWorkMod.Width == 8)
            {
                // On the first step of the gesture, row_Top and the right dock widths are
                // remembered; in this branch Width4 only has to be positive.
                if (Width3 == -1 && Width4 == -1)
                {
                    Width3 = row_Top.ActualWidth;
                    Width4 = m_RightDocking.ActualWidth;
                }

                // Work may not drop to half of row_Top's starting width, and the module list must
                // stay above its MinWidth.
                if (Width3 > 0 && Width4 > 0)
                    if ((Work.ActualWidth + delta) > Width3 * 0.5
                        && (m_ModuleList.ActualWidth + (-delta)) > (m_ModuleList.MinWidth))
                    {
                        // Work is raised to its MinWidth if needed. The module list is capped at
                        // MaxWidth, so 280 + 50 with a MaxWidth of 300 becomes 300.
                        workWidth = (Work.ActualWidth + delta) > Work.MinWidth
                             ? (Work.ActualWidth + delta) : Work.MinWidth;

                        moduleListWidth = (m_ModuleList.ActualWidth + (-delta)) <= m_ModuleList.MaxWidth ? (m_ModuleList.ActualWidth + (-delta)) :
                        (m_ModuleList.ActualWidth + (-delta)) > m_ModuleList.MaxWidth ? m_ModuleList.MaxWidth : 0;
                    }
                // When the guard failed, both candidates are 0 and each pane is pinned at its
                // current ActualWidth.
                Work.Width = workWidth > 0 ? workWidth : Work.ActualWidth;
                m_ModuleList.Width = moduleListWidth > 0 ? moduleListWidth : m_ModuleList.ActualWidth;
            }
            else
            {
                // In this branch Work, the console and the module list must each stay above half
                // of their starting widths.
                if (Width2 == -1 && Width3 == -1 && Width4 == -1)
                {
                    Width2 = Work.ActualWidth;
                    Width3 = m_OutConsoleControl.ActualWidth;
                    Width4 = m_ModuleList.ActualWidth;
                }
                if (Width2 > 0 && Width3 > 0 && Width4 > 0)
                    if ((Work.ActualWidth + delta) > Width2 * 0.5 && (m_OutConsoleControl.ActualWidth + delta) > Width3 * 0.5 &&
                        (m_ModuleList.ActualWidth + (-delta)) > Width4 * 0.5 && m_ModuleList.ActualWidth + (-delta) > m_ModuleList.MinWidth)
                    {
                        // Work is capped at MaxWidth, so 600 + 250 with a MaxWidth of 800 gives
                        // 800.
                        workWidth = (Work.ActualWidth + delta) <= Work.MaxWidth ? (Work.ActualWidth + delta) :
                        (Work.ActualWidth + delta) > Work.MaxWidth ? Work.MaxWidth : 0;

                        moduleListWidth = (m_ModuleList.ActualWidth + (-delta)) <= m_ModuleList.MaxWidth ? (m_ModuleList.ActualWidth + (-delta)) :
                        (m_ModuleList.ActualWidth + (-delta)) > m_ModuleList.MaxWidth ? m_ModuleList.MaxWidth : 0;
                    }
                Work.Width = workWidth > 0 ? workWidth : Work.ActualWidth;
                m_ModuleList.Width = moduleListWidth > 0 ? moduleListWidth : m_ModuleList.ActualWidth;
            }
        }

        /// <summary>
        /// Work grows by delta and the console shrinks by the same amount, where delta is
        /// -HorizontalChange.
        /// </summary>
        private void Delta_WorkAndOutputConcole(DragDeltaEventArgs e)
        {
            double delta = -e.HorizontalChange;
            double workWidth = 0, consoleWidth = 0;
            if (Width2 == -1 && Width3 == -1)
            {
                Width2 = Work.ActualWidth;
                Width3 = m_OutConsoleControl.ActualWidth;
            }
            if (Width2 > 0 && Width3 > 0)
            {
                // Work and the console must stay above half their starting widths, row_Top above
                // its MinWidth, and the module list above half the right dock's width.
                if ((Work.ActualWidth + delta) > Width2 * 0.5 && (row_Top.ActualWidth - delta) > (row_Top.MinWidth)
                && (m_OutConsoleControl.ActualWidth - delta) > Width3 * 0.5 && (m_ModuleList.ActualWidth + delta) > (m_RightDocking.ActualWidth * 0.5))
                {
                    workWidth = (Work.ActualWidth + delta) <= Work.MaxWidth ? (Work.ActualWidth + delta) :
                    (Work.ActualWidth + delta) > Work.MaxWidth ? Work.MaxWidth : 0;

                    consoleWidth = (m_OutConsoleControl.ActualWidth - delta) > Width3 * 0.5
                     ? (m_OutConsoleControl.ActualWidth - delta) : m_OutConsoleControl.MinWidth;
                }
            }
            // Zero candidates mean the guard failed, so both panes are pinned at their current
            // sizes.
            Work.Width = workWidth > 0 ? workWidth : Work.ActualWidth;
            m_OutConsoleControl.Width = consoleWidth > 0 ? consoleWidth : m_OutConsoleControl.ActualWidth;
        }

        /// <summary>
        /// Here info and console both change by +delta together, while Work, losing delta, must
        /// stay above half its starting width.
        /// </summary>
        private void Delta_OutputConcoleInform(DragDeltaEventArgs e)
        {
            double delta = -e.HorizontalChange;
            double inforWidth = 0, consoleWidth = 0;
            // Width4 is captured only together with Width2 and Width3; if those were already set
            // by another path, Width4 keeps the value it had.
            if (Width2 == -1 && Width3 == -1)
            {
                Width2 = Work.ActualWidth;
                Width3 = m_OutConsoleControl.ActualWidth;
                Width4 = m_BasicInforControl.ActualWidth;
            }

            if (Width2 > 0 && Width3 > 0)
            {
                if ((m_BasicInforControl.ActualWidth + delta) > Width4 * 0.5 && (row_Top.ActualWidth - delta) > (Work.MinWidth)
                    && (m_OutConsoleControl.ActualWidth + delta) > Width3 * 0.5 && (Work.ActualWidth - delta) > Width2 * 0.5)
                {
                    // Info width is capped at its MaxWidth, and the console takes its new width
                    // whenever that exceeds half its starting width.
                    inforWidth = (m_BasicInforControl.ActualWidth + delta) <= m_BasicInforControl.MaxWidth ? (m_BasicInforControl.ActualWidth + delta) :
                    (m_BasicInforControl.ActualWidth + delta) > m_BasicInforControl.MaxWidth ? m_BasicInforControl.MaxWidth : 0;

                    consoleWidth = (m_OutConsoleControl.ActualWidth + delta) > Width3 * 0.5
                         ? (m_OutConsoleControl.ActualWidth + delta) : m_OutConsoleControl.MinWidth;
                }
            }
            m_BasicInforControl.Width = inforWidth > 0 ? inforWidth : m_BasicInforControl.ActualWidth;
            m_OutConsoleControl.Width = consoleWidth > 0 ? consoleWidth : m_OutConsoleControl.ActualWidth;
        }

        #endregion

        #region 縮圖
        public void Adjustment_Thumbnail()
        {
            Thumbnail.Adjustment_Thumbnail(m_WorkView);
        }
        private void M_Thumbnail_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Inside this guard the ternary always picks the sender's height, so the map dock is
            // never wider than it is tall. Below Map.MinHeight the previous limit stays.
            if (((ContentControl)sender).ActualHeight >= Map.MinHeight)
            {
                this.m_MapDocking.MaxWidth = ((ContentControl)sender).ActualHeight >= Map.MinHeight ? ((ContentControl)sender).ActualHeight : Map.MinHeight;
            }

            // Thumbnail dimensions are recomputed on every size change, whether or not the dock
            // limit changed.
            Thumbnail.Adjustment_Thumbnail_WH(m_WorkView);
        }
        #endregion

        /// <summary>
        /// Keeps 36 units below row_Top, so a 700-high control gives row_Top 664; at 36 or less the
        /// height is left unchanged.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.ActualHeight - 36 > 0)
                row_Top.Height = this.ActualHeight - 36;
        }


    }
}
