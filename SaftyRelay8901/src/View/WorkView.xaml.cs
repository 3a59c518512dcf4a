/*
 * Hosts the main editing canvas. It mirrors the engine's module collection as canvas children,
 * passes left-button actions to the canvas engine, and pans and zooms through the translation in
 * tlt and the scale in sfr. Right-drag pans, the wheel zooms around the cursor, Escape resets the
 * view, and the thumbnail is refreshed after each change. A toolbox drag flagged in
 * HandlerInfo.MouseState is continued in the mouse-move handler. Guide lines and selection
 * rectangles are built on Loaded, and static fields on CModuleBase point back to this view and the
 * engine.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using SaftyRelay8901.Database;
using SaftyRelay8901.WorkviewOperation;
using System.Collections.ObjectModel;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// WorkView.xaml 的交互逻辑
    /// </summary>
    public partial class WorkView : UserControl
    {
        private CCanvasEngine m_cCanvasEngine;
        private List<double> heightList;
        private CModuleBase lastModule;
        public MyThumbNail m_ThumbNail;

        public WorkView(CCanvasEngine cCanvasEngine)
        {
            InitializeComponent();
            m_cCanvasEngine = cCanvasEngine;
            // A static field, so CMainWorkView refers to whichever WorkView was constructed last.
            CMainWorkView.m_MainControl = this;
            // Subscribed before any module exists, so every later add, remove or reset is mirrored
            // by ListModule_CollectionChanged.
            m_cCanvasEngine.m_cModuleCollection.m_listModule.CollectionChanged += ListModule_CollectionChanged;
        }

        /// <summary>
        /// 画布上的模块跟随模块集合（新建、删除、撤销、打开工程）
        /// </summary>
        private void ListModule_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (CModuleBase cMod in e.OldItems)
                    Canvas.Children.Remove(cMod);
            if (e.NewItems != null)
            {
                foreach (CModuleBase cMod in e.NewItems)
                {
                    (cMod.Parent as Panel)?.Children.Remove(cMod);
                    // A UIElement can belong to only one panel, so a module still attached
                    // elsewhere is detached first; Add would otherwise throw.
                    Canvas.Children.Add(cMod);
                }
            }
            // A Reset carries no item lists, so the canvas is rebuilt from the collection. Only
            // CModuleBase children are removed, leaving other children in place, and ToList avoids
            // changing Children while enumerating it.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (CModuleBase cMod in Canvas.Children.OfType<CModuleBase>().ToList())
                    Canvas.Children.Remove(cMod);
                foreach (CModuleBase cMod in m_cCanvasEngine.m_cModuleCollection.m_listModule)
                    Canvas.Children.Add(cMod);
            }
        }

        public CanvasType GetRelativeCurrentCanvasType()
        {
            return CanvasType.MAIN;
        }

        /// <summary>
        /// ModulesListView.Grid_MouseUp 所调，只在 HandlerInfo.IsEnterWorkPanel 为真时；无处把它置真，
        /// 模块由拖进工作面板放下（OnMouseLeftBtnDown_MouseMove_Over_Toolbox）
        /// </summary>
        public void CreateNewModByIndex(int categoryCode)
        {
        }

        /// <summary>
        /// 缩略图中的可视框跟随画面
        /// </summary>
        public void MoveCursor_Handle()
        {
            m_ThumbNail.MoveCursor_Handle();
        }

        /// <summary>
        /// 此画面没有放大定位器：收起属性栏
        /// </summary>
        public void HideLocatorBig()
        {
            CenterView_ModuleAttribute_Top.Opacity = 0;
            CenterView_ModuleAttribute_Bottom.Opacity = 0;
        }

        public void LocatorBigView_DelayHide()
        {
            HideLocatorBig();
        }

        public void WorkView_Lock()
        {
            m_LockMask.Visibility = Visibility.Visible;
        }

        public void ModulesControl_Lock()
        {
            m_cCanvasEngine.m_ModulesListView.LockMaskSwitchFull();
        }

        public void ModulesControl_Unock()
        {
            m_cCanvasEngine.m_ModulesListView.LockMaskSwitchNone();
        }

        #region   缩放 ，移 变量声明
        /// <summary>
        /// Pan state: the mouse point and offsets recorded at the right-button press; each move
        /// adds the mouse displacement to these saved offsets.
        /// </summary>
        private bool View_isMouseRightBtnDown = false;
        private Point View_lastMousePt;
        private Point lastCenterPoint;
        /// <summary>
        /// 原点X距离病毒边界距离
        /// </summary>
        private double View_originOffsetX;
        /// <summary>
        /// 原点Y距离病毒边界距离
        /// </summary>
        private double View_originOffsetY;
        /// <summary>
        /// Current zoom factor, kept in step with sfr by ZoomAt and ViewDefault; ZoomAt and
        /// SetCenterByConsole use it to map between screen and content positions.
        /// </summary>
        private double lastScale = 1;

        public bool m_View_isMouseRightBtnDown
        {
            get { return View_isMouseRightBtnDown; }
            set { View_isMouseRightBtnDown = value; }
        }

        #region Selection and guide elements
        public Rectangle m_RectangleSuggest;
        public Rectangle m_RectangleSelect;
        public ObservableCollection<Line> m_lines;
        private ObservableCollection<Rectangle> m_rectangles;
        #endregion


        private void Base_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            View_isMouseRightBtnDown = true;
            lastCenterPoint = new Point(myGird.ActualWidth / 2, myGird.ActualHeight / 2);
            View_lastMousePt = e.GetPosition(this);
            // Saving the current offset lets the pan continue from the present position instead of
            // jumping back to zero.
            View_originOffsetX = tlt.X;
            View_originOffsetY = tlt.Y;
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void FirstBase_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the view ends any pan, so later moves do not translate until the right
            // button is pressed again.
            View_isMouseRightBtnDown = false;
            m_cCanvasEngine.MainPage.MainPageLock();
        }
        private void FirstBase_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void Base_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            View_isMouseRightBtnDown = false;
            m_cCanvasEngine.MainPage.MainPageUnLock();
        }
        private void FirstBase_MouseMove(object sender, MouseEventArgs e)
        {
            switch (HandlerInfo.MouseState)
            {
                case MouseState.DragConnector_MouseMove_OverTransGround: break;
                case MouseState.DragLinkerPin_MouseMove_OverTransGround: break;
                case MouseState.OnMouseLeftBtnDown_MouseMove_Over_Toolbox:
                    // 从模块列表拖进来：跟着鼠标显示将放下的模块；在别处松开了就取消
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        // On each move the engine gets a preview-down and a move, so it can follow
                        // the cursor with the module being dragged in.
                        m_cCanvasEngine.OnPreviewMouseLeftButtonDown_Workview();
                        m_cCanvasEngine.OnMouseMove_Workview();
                    }
                    else
                    {
                        // The left button was released outside the panel: the engine is told the
                        // toolbox drag ended, and the state returns to Normal.
                        m_cCanvasEngine.OnMouseLeftButtonUp_Toolbox();
                        HandlerInfo.MouseState = MouseState.Normal;
                    }
                    break;
                case MouseState.Normal:
                case MouseState.DragModuleAttributeArea_MouseMove_OverTransGround:
                case MouseState.DragModule_MouseMove_Over_TransGround:
                    // Panning also works in the module-drag states; the else branch below returns
                    // those states to Normal.
                    if (View_isMouseRightBtnDown)
                    {
                        // 平移：接着按下右键时的位置移动
                        Point thisPt = e.GetPosition(this);
                        // Example: offset 100 at the press, press at x 50, mouse now at 80, so
                        // tlt.X becomes 130, a shift of 30.
                        tlt.X = View_originOffsetX + thisPt.X - View_lastMousePt.X;
                        tlt.Y = View_originOffsetY + thisPt.Y - View_lastMousePt.Y;
                        m_ThumbNail.MoveCursor_Handle();
                        MoveCursor_Handle();
                    }
                    else
                    {
                        if (e.LeftButton == MouseButtonState.Pressed)
                            m_cCanvasEngine.OnMouseMove_Workview();
                        Cursor cursor = Mouse.OverrideCursor;
                        // Leftover cursors from other gestures, such as the toolbox SizeAll, are
                        // cleared; the hand, arrow and diagonal resize cursors are kept.
                        if ((cursor != null) && (cursor != Cursors.Hand) && (cursor != Cursors.Arrow) &&
                            (cursor != Cursors.SizeNESW) && (cursor != Cursors.SizeNWSE))
                        {
                            Mouse.OverrideCursor = null;
                        }
                        HandlerInfo.MouseState = MouseState.Normal;  // 此处是为了防止在模块属性面板内对工作面板缩放、平移
                    }
                    break;
            }
        }
        /// <summary>
        /// 画布响应鼠标操作
        /// </summary>
        private void Base_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While this view's mask is visible, every left press only shows a dialog and never
            // reaches the engine.
            if (m_LockMask.Visibility == Visibility.Visible)
            {
                MessageWindow l_window = new MessageWindow("notice", "Device locked.", "I see");
                l_window.ShowDialog();
            }
            else
            {
                switch (HandlerInfo.MouseState)
                {
                    case MouseState.Normal:
                        if (HandlerInfo.ToolboxSelectedItem != null)
                        {
                            // The hit element decides the drag state. The module itself starts a
                            // module drag. A TextBox, an element inside one, or an element in
                            // nested WrapPanels starts an attribute-area drag. A list control
                            // starts nothing.
                            if (e.OriginalSource is ItemsControl)
                            {

                            }
                            else if (e.OriginalSource is CModuleBase)
                            {
                                HandlerInfo.MouseState = MouseState.DragModule_MouseMove_Over_TransGround;
                                CenterView_Buttom_Fw.Opacity = 1;
                                (e.OriginalSource as CModuleBase)?.CaptureMouse();
                            }
                            else if (e.OriginalSource is TextBox)
                            {
                                HandlerInfo.MouseState = MouseState.DragModuleAttributeArea_MouseMove_OverTransGround;
                                (e.OriginalSource as CModuleBase)?.CaptureMouse();
                            }
                            else if (e.OriginalSource is FrameworkElement)
                            {
                                if (((FrameworkElement)e.OriginalSource).Parent is TextBox)
                                {
                                    HandlerInfo.MouseState = MouseState.DragModuleAttributeArea_MouseMove_OverTransGround;
                                    (e.OriginalSource as CModuleBase)?.CaptureMouse();
                                }
                                else if(((FrameworkElement)e.OriginalSource).Parent is WrapPanel)
                                {
                                    if(((FrameworkElement)((FrameworkElement)e.OriginalSource).Parent).Parent is WrapPanel)
                                        {
                                            HandlerInfo.MouseState = MouseState.DragModuleAttributeArea_MouseMove_OverTransGround;
                                            (e.OriginalSource as CModuleBase)?.CaptureMouse();
                                        }

                                }
                            }
                        }
                        break;
                }
                // 选择、拖动、拉线、框选
                m_cCanvasEngine.OnMouseLeftButtonDown_Workview();
                // Clicks outside TextBoxes move keyboard focus to the view, while a click on an
                // attribute box leaves its text entry alone.
                if (!(e.OriginalSource is TextBox))
                    Focus();
                // Capturing the grid when nothing else holds capture keeps moves and the release
                // arriving here even after the pointer leaves the view.
                if (Mouse.Captured == null)
                    myGird.CaptureMouse();
            }
        }
        private void Base_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        private void Base_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_cCanvasEngine.OnMouseLeftButtonUp_Workview();
            // The dashed suggestion rectangle is removed on every release.
            if (CenterView_Buttom_Fw.Children.Contains(m_RectangleSuggest))
            {
                CenterView_Buttom_Fw.Children.Remove(m_RectangleSuggest);
            }

            // A release on an ellipse whose DataContext is a CSubPin keeps mouse capture; any
            // other release frees it.
            if (e.OriginalSource is Ellipse &&
                ((e.OriginalSource as Ellipse).DataContext as CModuleBase.CSubPin) != null)
            {
            }
            else
            {
                (sender as FrameworkElement).ReleaseMouseCapture();
            }
        }
        /// <summary>
        /// 工作台焦点丢失后响应鼠标操作
        /// </summary>
        private void SecondBase_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When unlocked, every press ends line drawing and hides the attribute bars before
            // child handlers run.
            if (m_LockMask.Visibility == Visibility.Hidden)
            {
                HandlerInfo.IsLining = false;
                HandlerInfo.IsDoubleClick = false;//去除连线
                CenterView_ModuleAttribute_Bottom.Opacity = 0.0;
                CenterView_ModuleAttribute_Top.Opacity = 0.0;

                if (e.OriginalSource is TextBox)
                {

                }
                else
                {
                    //删除deep-copy控件显示
                    if (e.OriginalSource is FrameworkElement)
                    {
                        if (((FrameworkElement)e.OriginalSource) is TextBox)
                        { }
                        else if (((FrameworkElement)e.OriginalSource).Parent is TextBox)
                        { }
                        else if (((FrameworkElement)e.OriginalSource).Parent is WrapPanel)
                        { }

                    }
                    // The locator is left alone when the press lands on the toolbar.
                    if(!CenterView_Toolbar.IsMouseOver)
                    {
                        HideLocatorBig();
                    }
                }
            }

            // Cleared even while locked.
            HandlerInfo.IsDoubleClick = false;//去除所有连线

        }

        private void Base_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
       }
        /// <summary>
        /// 缩放相关变量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Base_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            FrameworkElement hitTestElement = e.Source as FrameworkElement;
            // Walks up from the visual hit to the root. A wheel over any module or its contents is
            // consumed without zooming.
            var hitTestResult = VisualTreeHelper.HitTest(hitTestElement, e.GetPosition(hitTestElement));
            for (DependencyObject node = hitTestResult.VisualHit;
                 node != null; node = VisualTreeHelper.GetParent(node))
            {
                if(node is CModuleBase)
                {
                    e.Handled = true;
                    break;
                }
            }
            // 不在模块上：以鼠标处为中心缩放
            if (!e.Handled)
            {
                OnMouseWheel_WorkView(e);
                e.Handled = true;
            }
        }
        private void Base_KeyDown(object sender, KeyEventArgs e)
        {
            // Only a fresh Escape with no modifier keys resets; held-key repeats and combinations
            // with Ctrl, Shift or Alt are ignored.
            if (!e.IsRepeat && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                if (e.Key == Key.Escape)
                {
                    // This tests the module list's mask, not this view's own mask.
                    if (m_cCanvasEngine.m_ModulesListView.m_LockMask.Visibility == Visibility.Visible)
                    {
                        MessageWindow l_window = new MessageWindow("notice", "Device locked.", "I see");
                        l_window.ShowDialog();
                    }
                    else
                    {
                        ViewDefault();
                    }
                    e.Handled = true;
                }
            }
        }
        private void SecondBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Built on Loaded rather than in the constructor; m_ThumbNail must already be assigned
            // by then, because its callbacks are set here.
            ElementInit();
            LineInit();
            ElementSetting();
            m_ThumbNail.OnMouseDown = Thumbnail_MouseDown;
            m_ThumbNail.OnMouseUp = Thumbnail_MouseLeftButtonUp;
        }
        private void Thumbnail_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HandlerInfo.IsLeaveWindow = true;
        }
        private void Thumbnail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HandlerInfo.IsLeaveWindow = false;
        }

        public void OnMouseLeave_WorkView()
        {
            View_isMouseRightBtnDown = false;
            m_cCanvasEngine.MainPage.MainPageLock();
        }

        #region workview interface
        public void OnMouseDown_Thumbnail()
        {
            HandlerInfo.IsLeaveWindow = true;
        }

        public void OnMouseUp_Thumbnail()
        {
            HandlerInfo.IsLeaveWindow = false;
        }
        #endregion

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="e"></param>
        private void OnMouseWheel_WorkView(MouseWheelEventArgs e)
        {
            // A zero delta changes nothing but still refreshes the thumbnail.
            if (e.Delta > 0)
            {
                m_ZoomIn(e.GetPosition(this));
            }
            else if (e.Delta < 0)
            {
                m_ZoomOut(e.GetPosition(this));
            }
            m_ThumbNail.MoveCursor_Handle();
            MoveCursor_Handle();
        }
        /// <summary>
        /// 鼠标左键按下时开始移动
        /// </summary>
        /// <param name="e"></param>
        private void OnMouseMove_WorkView(MouseEventArgs e)
        {
            if (View_isMouseRightBtnDown)
            {
                Point thisPt = e.GetPosition(this);
                sfr.CenterX = lastCenterPoint.X + thisPt.X - View_lastMousePt.X;
                sfr.CenterY = lastCenterPoint.Y + thisPt.Y - View_lastMousePt.Y;
            }
        }
        /// <summary>
        /// 放大
        /// </summary>
        public void ZoomIn()
        {
            // Zooms around the grid's centre instead of the mouse position.
            m_ZoomIn(new Point(myGird.ActualWidth / 2, myGird.ActualHeight / 2));
        }
        /// <summary>
        /// 缩小
        /// </summary>
        public void ZoomOut()
        {
            m_ZoomOut(new Point(myGird.ActualWidth / 2, myGird.ActualHeight / 2));
        }
        #endregion

        #region 页面缩放还原变量等
        private void ElementInit()
        {
            m_RectangleSuggest = new Rectangle();
            m_RectangleSuggest.Stroke = new SolidColorBrush(Colors.Blue);
            // Dashed blue outline, 10 units drawn and 10 skipped.
            m_RectangleSuggest.StrokeDashArray = new DoubleCollection() { 10, 10 };

            m_RectangleSelect = new Rectangle();
            m_RectangleSelect.Fill = new SolidColorBrush(Colors.AliceBlue);
            m_RectangleSelect.Stroke = new SolidColorBrush(Colors.Blue);
            // ZIndex 1000 draws the selection rectangle above canvas children with a lower ZIndex.
            m_RectangleSelect.SetValue(Canvas.ZIndexProperty, 1000);

        }

        /// <summary>
        /// 线相关初始化
        /// </summary>
        private void LineInit()
        {
            m_lines = new ObservableCollection<Line>();
            // Two collapsed red dashed guide lines, 4 on and 4 off, kept in m_lines.
            m_lines.Add(new Line()
            {
                Stroke = Brushes.Red,
                StrokeThickness = 2,
                Visibility = Visibility.Collapsed,
                SnapsToDevicePixels = true,
                StrokeDashArray = new DoubleCollection(new double[] { 4, 4 }),
                StrokeDashOffset = 1,
            });
            m_lines.Add(new Line()
            {
                Stroke = Brushes.Red,
                StrokeThickness = 2,
                SnapsToDevicePixels = true,
                StrokeDashArray = new DoubleCollection(new double[] { 4, 4 }),
                StrokeDashOffset = 1,
                Visibility = Visibility.Collapsed
            });
            // The lines become the DataContext of _WorkView, so bindings inside that element can
            // reach them.
            _WorkView.DataContext = m_lines;

            this.m_rectangles = new ObservableCollection<Rectangle>();

            this.m_rectangles.Add(this.m_RectangleSelect);

        }

        /// <summary>
        /// 页面缩放相关操作初始化
        /// </summary>
        private void ElementSetting()
        {
            // These are static fields: all CModuleBase instances share this engine and view, and
            // the last WorkView loaded replaces them.
            CModuleBase.m_CCanvasEngine = m_cCanvasEngine;

            CModuleBase.m_workView = this;

            // Both branches end in HideLocatorBig, so leaving the view always hides the attribute
            // bars.
            View.MouseLeave += delegate
            {
                if (CenterView_Toolbar.IsMouseOver)
                {
                    HideLocatorBig();
                }
                else
                {
                    LocatorBigView_DelayHide();
                }
            };



        }

        #endregion

        /// <summary>
        /// Restores scale 1 with the centre at the grid middle and no offset. At scale 1 the centre
        /// has no visual effect, so ZoomAt's zero-centre mapping is valid from here.
        /// </summary>
        public void ViewDefault()
        {
            sfr.ScaleX = 1;
            sfr.ScaleY = 1;
            sfr.CenterX = myGird.ActualWidth / 2;
            sfr.CenterY = myGird.ActualHeight / 2;
            tlt.X = tlt.Y = 0;
            View_originOffsetX = View_originOffsetY = 0;
            lastScale = 1;
            if (m_ThumbNail != null)
            {
                // The thumbnail's view rectangle is reset to half the thumbnail's size.
                m_ThumbNail.View_RectWidth = m_ThumbNail.ActualWidth / 2;
                m_ThumbNail.View_RectHeight = m_ThumbNail.ActualHeight / 2;
            }
            m_ThumbNail.MoveCursor_Handle();

        }

        public void SetCenterByConsole(CModuleBase cMod)
        {
            // 按当前缩放平移，使模块位于工作面板中间
            Rect rectMod = cMod.GetRect();
            // Example: grid 800 wide, module left edge 1000 and width 200, scale 0.5. Then tlt.X =
            // 400 - 1100 * 0.5 = -150, which puts the module's centre at 400.
            tlt.X = myGird.ActualWidth / 2 - (rectMod.Left + rectMod.Width / 2) * lastScale;
            tlt.Y = myGird.ActualHeight / 2 - (rectMod.Top + rectMod.Height / 2) * lastScale;
            // Updating the pan origin as well means the next right-drag starts from this centred
            // position.
            View_originOffsetX = tlt.X;
            View_originOffsetY = tlt.Y;
            m_ThumbNail?.MoveCursor_Handle();
            // Renders the mask as it looks now at 96 DPI, one pixel per unit, and sets that
            // picture as the mask's content. A non-null Content is what LockMaskSwitchSensor tests
            // before locking this view.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(
                (int)m_LockMask.ActualWidth,
                (int)m_LockMask.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(m_LockMask);
            m_LockMask.Opacity = 1;
            m_LockMask.Content = new Image() { Source = bitmap, VerticalAlignment = VerticalAlignment.Center };
        }

        /// <summary>
        /// 缩放的倍率与上下限
        /// </summary>
        private const double ZoomStep = 1.5;
        /// <summary>
        /// Each notch multiplies or divides by 1.5. Zooming in from 1 gives 1.5, 2.25 and 3.375,
        /// then 5.0625 is clamped to 5. Zooming out gives 0.667, 0.444 and 0.296, then 0.198 is
        /// clamped to 0.2.
        /// </summary>
        private const double ZoomMin = 0.2;
        private const double ZoomMax = 5;

        private void m_ZoomIn(Point mousePos)
        {
            ZoomAt(mousePos, lastScale * ZoomStep);
        }
        private void m_ZoomOut(Point mousePos)
        {
            ZoomAt(mousePos, lastScale / ZoomStep);
        }

        /// <summary>
        /// 缩放到 newScale，鼠标所指的画面内容留在原处：以左上为缩放中心，由平移补偿
        /// </summary>
        private void ZoomAt(Point mousePos, double newScale)
        {
            newScale = Math.Max(ZoomMin, Math.Min(ZoomMax, newScale));
            // The content point under the mouse, assuming the scale acts about the origin before
            // the translation; the centre is zeroed below so that this holds.
            Point ptContent = new Point((mousePos.X - tlt.X) / lastScale, (mousePos.Y - tlt.Y) / lastScale);
            sfr.CenterX = 0;
            sfr.CenterY = 0;
            sfr.ScaleX = newScale;
            sfr.ScaleY = newScale;
            // Example: mouse x 400, tlt.X 100, scale 1, so content x is 300. At 1.5, tlt.X becomes
            // 400 - 450 = -50, and -50 + 300 * 1.5 = 400 keeps that content under the mouse.
            tlt.X = mousePos.X - ptContent.X * newScale;
            tlt.Y = mousePos.Y - ptContent.Y * newScale;
            lastScale = newScale;
            // The new offset also becomes the pan origin, so a following right-drag starts from
            // it.
            View_originOffsetX = tlt.X;
            View_originOffsetY = tlt.Y;
        }

        /// <summary>
        /// 锁
        /// </summary>
        public void LockMaskSwitchNone()
        {
            // 编辑状态：解开工作面板
            m_LockMask.Visibility = Visibility.Hidden;
            ModulesControl_Unock();
        }

        public void LockMaskSwitchSensor()
        {
            // Locks this view only after SetCenterByConsole has put a snapshot in the mask; the
            // module list is unlocked either way.
            if (m_LockMask.Content != null)
            {
                WorkView_Lock();
            }
            ModulesControl_Unock();
        }

        public void LockMaskSwitchFull()
        {
            // Covers both this view and the module list.
            WorkView_Lock();
            ModulesControl_Lock();
        }
    }
}
