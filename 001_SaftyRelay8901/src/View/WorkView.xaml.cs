using System.Linq;
using System.Collections.Generic;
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
            System.Window1.m_MainControl = this;
        }

        public CanvasType GetRelativeCurrentCanvasType()
        {
            return CanvasType.MAIN;
        }

        /// <summary>
        /// 由模块列表中的类型码新建模块，放在画布左上
        /// </summary>
        public void CreateNewModByIndex(int categoryCode)
        {
            CModuleBase cMod = m_cCanvasEngine.m_cModuleCollection.CreateNewModuleByTypeCode(categoryCode);
            if (cMod != null && !Canvas.Children.Contains(cMod))
                Canvas.Children.Add(cMod);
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
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void FirstBase_MouseLeave(object sender, MouseEventArgs e)
        {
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
                case MouseState.Normal:
                case MouseState.DragModuleAttributeArea_MouseMove_OverTransGround:
                case MouseState.DragModule_MouseMove_Over_TransGround:
                    if (View_isMouseRightBtnDown)
                    {
                        Point thisPt = e.GetPosition(this);
                        double x, y;
                        x = lastCenterPoint.X + thisPt.X - View_lastMousePt.X;
                        y = lastCenterPoint.Y + thisPt.Y - View_lastMousePt.Y;
                        sfr.CenterX = x;
                        sfr.CenterY = y;
                        tlt.X = thisPt.X - View_lastMousePt.X;
                        tlt.Y = thisPt.Y - View_lastMousePt.Y;
                        m_ThumbNail.MoveCursor_Handle();
                        MoveCursor_Handle();
                    }
                    else
                    {
                        Cursor cursor = Mouse.OverrideCursor;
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
            }
        }
        private void Base_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        private void Base_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CenterView_Buttom_Fw.Children.Contains(m_RectangleSuggest))
            {
                CenterView_Buttom_Fw.Children.Remove(m_RectangleSuggest);
            }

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
                        else
                        {
                            View_isMouseRightBtnDown = true;
                        }

                    }
                    if(!CenterView_Toolbar.IsMouseOver)
                    {
                        HideLocatorBig();
                    }
                }
            }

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
            var hitTestResult = VisualTreeHelper.HitTest(hitTestElement, e.GetPosition(hitTestElement));
            for (DependencyObject node = hitTestResult.VisualHit as DependencyObject;
                 node != null; node = VisualTreeHelper.GetParent(node))
            {
                if(node is CModuleBase)
                {
                    e.Handled = true;
                    break;
                }
            }
        }
        private void Base_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.IsRepeat && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                if (e.Key == Key.Escape)
                {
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
                double x, y;
                x = lastCenterPoint.X + thisPt.X - View_lastMousePt.X;
                y = lastCenterPoint.Y + thisPt.Y - View_lastMousePt.Y;
                sfr.CenterX = x;
                sfr.CenterY = y;
            }
        }
        /// <summary>
        /// 放大
        /// </summary>
        public void ZoomIn()
        {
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
            m_RectangleSuggest.StrokeDashArray = new DoubleCollection() { 10, 10 };

            m_RectangleSelect = new Rectangle();
            m_RectangleSelect.Fill = new SolidColorBrush(Colors.AliceBlue);
            m_RectangleSelect.Stroke = new SolidColorBrush(Colors.Blue);
            m_RectangleSelect.SetValue(Canvas.ZIndexProperty, 1000);

        }

        /// <summary>
        /// 线相关初始化
        /// </summary>
        private void LineInit()
        {
            m_lines = new ObservableCollection<Line>();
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
            _WorkView.DataContext = m_lines;

            this.m_rectangles = new ObservableCollection<Rectangle>();

            this.m_rectangles.Add(this.m_RectangleSelect);

        }

        /// <summary>
        /// 页面缩放相关操作初始化
        /// </summary>
        private void ElementSetting()
        {
            CModuleBase.m_CCanvasEngine = m_cCanvasEngine;

            CModuleBase.m_workView = this;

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

        public void ViewDefault()
        {
            sfr.ScaleX = 1;
            sfr.ScaleY = 1;
            sfr.CenterX = myGird.ActualWidth / 2;
            sfr.CenterY = myGird.ActualHeight / 2;
            if (m_ThumbNail != null)
            {
                m_ThumbNail.View_RectWidth = m_ThumbNail.ActualWidth / 2;
                m_ThumbNail.View_RectHeight = m_ThumbNail.ActualHeight / 2;
            }
            m_ThumbNail.MoveCursor_Handle();

        }

        public void SetCenterByConsole(CModuleBase cMod)
        {
            //计算 中间线 = 工作面板Width/2 距离工作面版左侧的距离
            double y = lastCenterPoint.X - cMod.Left * lastScale - this.myGird.ActualWidth * 0.5;
            double y2 = 0;
            if (y < 0)
            {
                y2 = 0 - y;
            }
            else
            {
                y2 = y;
            }
            double x = y2 / (View.ActualWidth - this.myGird.ActualWidth);

            sfr.CenterX = myGird.ActualWidth / 2 - x * (View.ActualWidth - this.myGird.ActualWidth);
            sfr.CenterY = myGird.ActualHeight / 2;
            RenderTargetBitmap r = new RenderTargetBitmap(
                (int)m_LockMask.ActualWidth,
                (int)m_LockMask.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            r.Render(m_LockMask);
            m_LockMask.Opacity = 1;
            m_LockMask.Content = new Image() { Source = r, VerticalAlignment = VerticalAlignment.Center };
        }

        private void m_ZoomIn(Point mousePos)
        {
            //计算 中间线 = 工作面板Width/2 距离工作面版左侧的距离
            double y = lastCenterPoint.X - mousePos.X;
            double y2 = 0;
            if (y < 0)
            {
                y2 = 0 - y;
            }
            else
            {
                y2 = y;
            }
            double x = y2 / (View.ActualWidth - this.myGird.ActualWidth);
            double x2 = lastScale;
            double newscale = lastScale * 1.5;
            double shouldf = x * myGird.ActualWidth * (newscale - x2) / x2;
            if (y2 == shouldf)
            {
                sfr.CenterX = 0;
            }
            else
            {
                double k = y / (y2 - shouldf);
                sfr.CenterX = (lastCenterPoint.X * k + mousePos.X) / (k + 1);
            }
            View_originOffsetX += mousePos.X - sfr.CenterX;
            View_originOffsetY += mousePos.Y - sfr.CenterY;
        }
        private void m_ZoomOut(Point mousePos)
        {
            double boundW = myGird.ActualWidth;
            double boundH = myGird.ActualHeight;
            double viewW = View.ActualWidth;
            double viewH = View.ActualHeight;
            double newW = viewW - boundW;
            double newH = viewH - boundH;
            double leftBound;
            double rightBound;
            double topBound;
            double bottomBound;
            //计算 中间线 = 工作面板Width/2 距离工作面版左侧的距离
            double y = lastCenterPoint.X - mousePos.X;
            double y2 = 0;
            if (y < 0)
            {
                y2 = 0 - y;//工作面版中心与鼠标焦点的横向距离
            }
            else
            {
                y2 = y;
            }
            double x = y2 / newW;
            double lastShouldf = x * myGird.ActualWidth * (lastScale - 1) / 1;

            if (HandlerInfo.MouseState == MouseState.DragConnector_MouseMove_OverTransGround)
            {
                sfr.ScaleX *= 0.9;
                sfr.ScaleY *= 0.9;
                return;
            }
            double x2 = viewW * sfr.ScaleX;
            double ResultW = x2 - boundW;

            double y4 = viewH * sfr.ScaleY;
            double ResultH = y4 - boundH;
            if (lastScale <1 )
            {
                lastScale =1;
            }
            leftBound = View_originOffsetX;
            rightBound = ResultW - leftBound;
            topBound = View_originOffsetY;
            bottomBound = ResultH - topBound;

            if (ResultW < boundW && ResultH < boundH)
            {
                double x3 = lastScale * boundH;
                sfr.ScaleX = x3 / boundW;
                sfr.ScaleY = x3 / boundH;
            }
            else
            {
                lastShouldf = x * myGird.ActualWidth * (lastScale - 1) / 1;
                double y3 = 0;
                if (y2 <= leftBound)
                {
                    y3 = 1 * y2 / lastShouldf;
                }
                else if (lastShouldf - y2 <= rightBound)
                {
                    y3 = 1 * (lastShouldf - y2) / lastShouldf;
                    y3 = 1 - y3;
                }
                else
                {
                    y3 = 0.5;
                }

                if (ResultH <= 0)
                {
                    sfr.CenterY = boundH * 0.5;
                }
                else if (topBound < ResultH * y3)
                {
                    sfr.CenterY = sfr.CenterY - viewH / newH * topBound;
                    sfr.CenterY -= (topBound - ResultH * y3) / ResultH * boundH;
                }
                else if (topBound > ResultH * y3)
                {
                    sfr.CenterY = sfr.CenterY + viewH / newH * (ResultH - topBound);
                    sfr.CenterY += (ResultH * y3 - topBound - ResultH) / ResultH * boundH;
                }
                View_originOffsetY = sfr.CenterY - ResultH * y3;
            }

            View_lastMousePt = new Point(lastCenterPoint.X - y, sfr.CenterY);
            View_originOffsetX += mousePos.X - sfr.CenterX;
        }

        /// <summary>
        /// 锁
        /// </summary>
        public void LockMaskSwitchNone()
        {
            if (m_LockMask.Content == null) { }
            else
            {
                WorkView_Lock();
            }
            ModulesControl_Unock();
        }

        public void LockMaskSwitchSensor()
        {
            if (m_LockMask.Content == null) { }
            else
            {
                WorkView_Lock();
            }
            ModulesControl_Unock();
        }

        public void LockMaskSwitchFull()
        {
            if (m_LockMask.Content == null) { }
            else
            {
                WorkView_Lock();
            }
            ModulesControl_Lock();
        }
    }
}
