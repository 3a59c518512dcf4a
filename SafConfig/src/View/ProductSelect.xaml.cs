/*
 * Runs the start-up picker window. A horizontal series strip feeds a product list, and each
 * product can expand into a list of sub-products. Choosing a product starts a background preview
 * load, and a double-click or the open button calls LoadProject, which builds a new project in the
 * shared main window and closes this one. Recent paths, a file dialog and an auto-saved temp file
 * all go through the same sequence: AppCloseFile, CloseLastProject, then open and SetProject. At
 * startup a second worker checks for updates and then offers to reopen the last auto-saved file.
 * Selections are saved to user settings and restored the first time the lists are shown.
 */
using LocalTool;
using LocalTool.Tools;
using SafConfig.AutoUpdate;
using SafConfig.ProductModel;
using SafConfig.UserManage;
using SafConfig.ViewModel;
using SafConfigExInterface;
using SafConfigExInterface.classProduct;
using SafConfigExInterface.interfaceProduct;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace SafConfig.View
{
    /// <summary>
    /// ProduutSelect.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSelect : Window
    {
        /// <summary>
        /// User store whose current user supplies the recent-path list, the timer started in the
        /// constructor and the persisted path file.
        /// </summary>
        private CUserManage m_cUserManage;
        /// <summary>
        /// Left edge of magnifier_Border, taken from its XAML margin (503); items whose centre is
        /// near this band are scaled up.
        /// </summary>
        private double magnifier_Left;
        /// <summary>
        /// Right edge of the magnifier band: left plus width, 503 + 120 = 623 with the XAML values.
        /// </summary>
        private double magnifier_Right;
        /// <summary>
        /// Centre of the magnifier band (503 + 60 = 563): ZoomControl gives full scale here, and
        /// the series animation scrolls the selected item to this point.
        /// </summary>
        private double magnifier_middle;
        /// <summary>
        /// Remaining scroll distance computed on each rendering frame; the animation stops once its
        /// absolute value falls below 0.05.
        /// </summary>
        private double totalDistance;
        /// <summary>
        /// Index of the series item that the rendering animation scrolls toward; it is set on every
        /// series selection change.
        /// </summary>
        private int targetIndex;
        /// <summary>
        /// Worker that loads the preview image for the selected product; while it runs, product
        /// selections do not start a new load.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// True until the first series selection, so saved series and product indices are restored
        /// only once.
        /// </summary>
        private bool m_firstChooseSereisFlag;
        private ZoomImageCanvas ImageCanvas;
        /// <summary>
        /// Worker that checks the server for a newer version; its result is stored in code.
        /// </summary>
        private BackgroundWorker updateCheck_worker;
        private CUpdateApp cUpdateApp;
        /// <summary>
        /// Result of the version check: -1 when no checker exists, and 0 makes the update button
        /// visible.
        /// </summary>
        private int code;
        /// <summary>
        /// Set after a sub-product double-click has loaded a project, so that the next double-click
        /// call returns without doing anything.
        /// </summary>
        private bool repeat;
        /// <summary>
        /// Sub-product last selected inside an expanded product; it is cleared whenever the outer
        /// selection moves to a product that does not contain it.
        /// </summary>
        private CProductBase cSubProduct;

        public ProductSelect(CUserManage cUserManage)
        {
            InitializeComponent();
            m_cUserManage = cUserManage;

            // The preview worker is created before the early return below, so Dispose and the
            // selection handlers always find it.
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundWorker_RunWorkerCompleted);

            // Without a logged-in user, the rest of the setup (update check, lists, image canvas)
            // is skipped.
            if (cUserManage.m_cUserCurrent == null) { return; }

            // The update checker exists only when a starter config is loaded; otherwise
            // updateCheck_DoWork leaves code at -1.
            if (CSafConfig.cStarterConfig != null)
                cUpdateApp = new CUpdateApp(CSafConfig.cStarterConfig.serverDomain);

            updateCheck_worker = new BackgroundWorker();
            updateCheck_worker.WorkerReportsProgress = true;
            updateCheck_worker.WorkerSupportsCancellation = true;
            updateCheck_worker.DoWork += new DoWorkEventHandler(updateCheck_DoWork);
            updateCheck_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(updateCheck_RunWorkerCompleted);
            // The update check runs in the background; its completion handler also makes the
            // auto-save restore offer.
            if (!updateCheck_worker.IsBusy)
                updateCheck_worker.RunWorkerAsync();

            HistoryPathList.ItemsSource = cUserManage.m_cUserCurrent.m_PathList;//绑定缓存数据

            // Registered with handledEventsToo set to true so the wheel handler still runs after
            // the ListBox's own ScrollViewer has handled the event.
            SeriesList.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(this.list_MouseWheel), true);
            SeriesList.ItemsSource = CSafConfig.cProductManage.cSeries.listSeries;
            // Read from Margin and Width rather than from actual sizes, because actual sizes stay
            // zero until the first layout pass.
            this.magnifier_Left = magnifier_Border.Margin.Left;
            this.magnifier_Right = magnifier_Left + magnifier_Border.Width;
            this.magnifier_middle = magnifier_Left + magnifier_Border.Width/2;

            m_firstChooseSereisFlag = true;
            UserName.Content = CSafConfig.cUserManage.m_cUserCurrent.m_StrUserName;

            // Starts the user's timer; Close_Click stops it with ShutTimer.
            m_cUserManage.m_cUserCurrent.CallTimer();
            //显示图片用
            ImageCanvas = new ZoomImageCanvas();
            // The zooming preview canvas is placed in code in column 1 of gridForListBox, next to
            // the product list, spanning two rows.
            gridForListBox.Children.Add(ImageCanvas);
            Grid.SetColumn(ImageCanvas, 1);
            Grid.SetRowSpan(ImageCanvas, 2);
            ImageCanvas.ImgBox_baseZero.MinHeight = 700;
            ImageCanvas.ImgBox_baseZero.MinWidth = 600;
            ImageCanvas.ImageBox_Image.Focusable = true;
            ImageCanvas.Focusable = true;
            // Scales the window to the screen while keeping a 900:600 aspect ratio; on a
            // 1080-pixel screen it is 600 by 900, and on a 1440-pixel screen 800 by 1200.
            this.Height = SystemParameters.PrimaryScreenHeight * 600 / 1080;
            this.Width = this.Height * 900 / 600;

            m_Version.Text = "Version : " + CSafConfig.cOdmCfgInfo.m_cInfo.Version;

            // Clears any process-wide wait cursor that is still set when the window opens.
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Only writes a console line when the window is collected, which shows the instance was
        /// released.
        /// </summary>
        ~ProductSelect()
        {
            Console.WriteLine(DateTime.Now.ToLongTimeString() + ": 已验证内存释放" + this.GetType().Name);
        }

        /// <summary>
        /// Detaches this window's handlers and clears image references, including the shared
        /// m_ImgProduct, so the picker and its preview are not kept alive after use.
        /// </summary>
        public void Dispose()
        {
            if (backgroundWorker != null)
            {
                backgroundWorker.DoWork -= BackgroundWorker_DoWork;
                backgroundWorker.RunWorkerCompleted -= BackgroundWorker_RunWorkerCompleted;
                backgroundWorker = null;
            }
            if (SeriesList != null)
            {
                SeriesList.ItemsSource = null;
                // SeriesList is passed to EventTool.RemoveAllEvent after its items are unbound.
                EventTool.RemoveAllEvent(SeriesList);
            }
            if (ImageCanvas != null)
            {
                ImageCanvas.ImageBox_Image.Source = null;
                ImageCanvas.ImageBox_Image.MouseDown -= new MouseButtonEventHandler(this.ImageBox_Image_MouseDown);
                ImageCanvas = null;
            }
            CSafConfig.cProductManage.m_ImgProduct = null;
        }
        /// <summary>
        /// 缓存打开CAT文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HistoryPathListItem_Click(object sender, MouseButtonEventArgs e)
        {
            // Fires on PreviewMouseDown, before the click selects the item, so the clicked item
            // itself is looked up in the path list; an item no longer in it just returns.
            int index = m_cUserManage.m_cUserCurrent.m_PathList.IndexOf((sender as ListBoxItem).Content as CUser.CPath);
            if (index >= m_cUserManage.m_cUserCurrent.m_PathList.Count() || index < 0)
            {
                return;
            }
            string strPath = m_cUserManage.m_cUserCurrent.m_PathList[index].m_StrPath;
            FileSystem fs = new FileSystem();
            // When the recorded file no longer exists, the user chooses between two dialog
            // results: OK removes the entry and writes the user file, while No moves the entry to
            // the top of the list without saving.
            if (!fs.FindFile(strPath))
            {
                MessageWindow msgDialog = new MessageWindow(
                    FindResource("Warning") as string
                    , FindResource("errCanNotOpen") as string
                    , FindResource("Yes") as string
                    , FindResource("No") as string);

                 switch (msgDialog.MessageBoxResult)
                {
                    case MessageBoxResult.OK:
                        m_cUserManage.m_cUserCurrent.m_PathList.RemoveAt(index);
                        m_cUserManage.WriteLocalUserFile();
                        break;
                    case MessageBoxResult.No:
                        m_cUserManage.m_cUserCurrent.m_PathList.Move(index, 0);
                        break;
                    default:
                        break;
                }              
            }
            else
            {
                // AppCloseFile must return true (the current project was closed) before anything
                // else happens; otherwise the click does nothing.
                if (CSafConfig.cFileManage.AppCloseFile(ref CSafConfig.cProject))
                {
                    CSafConfig.m_MainWindow[0].CloseLastProject();
                    // This window closes before the load starts, and the wait cursor covers the
                    // open call.
                    this.Close();
                    Mouse.OverrideCursor = Cursors.Wait;
                    if (CSafConfig.cFileManage.AppOpenFile(ref CSafConfig.cProduct, ref CSafConfig.cProject, strPath, CSafConfig.cProductManage))
                    {
                        // On success the main window title uses the model name; on failure the
                        // main window is cleared, because its previous project was already closed
                        // above.
                        CSafConfig.cProduct.m_MainFormDisplayName = CSafConfig.cProduct.m_strModelName;
                        CSafConfig.m_MainWindow[0].SetProject(CSafConfig.cProject);
                    }
                    else
                    {
                        CSafConfig.m_MainWindow[0].ClearPorject();
                    }
                    Mouse.OverrideCursor = null;
                }
            }
        }
        /// <summary>
        /// 从配置文件读取提供选择的产品列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductListItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Swallows the call right after a sub-product load and resets the flag, so only that
            // one call is skipped.
            if (repeat)
            {
                repeat = false; return;
            }
            // Shared by outer product items, whose content is an ItemProduct, and by sub-product
            // items, whose content is a CProductBase; only one of the two casts below succeeds.
            ListBoxItem item = sender as ListBoxItem;
            CProductManage.ItemProduct itemProduct = item.Content as CProductManage.ItemProduct;
            CProductBase cProductBase = item.Content as CProductBase;

            // A product with sub-products is not loadable itself; only a leaf product or a
            // sub-product is opened.
            if (itemProduct != null && itemProduct.m_SubsetProducts == null)//选择最终要打开的型号名称
            {
                LoadProject(itemProduct, -1, -1);
            }
            else if (cProductBase != null)
            {
                // A sub-product is wrapped in a new ItemProduct that carries only its display name
                // and code name, because LoadProject works with ItemProduct.
                CProductManage.ItemProduct subProductItem = new CProductManage.ItemProduct() { strNameDisplay = cProductBase.m_DisplayName, CodeName = cProductBase.m_CodeName };
                LoadProject(subProductItem, -1, -1);
                repeat = true;
            }

        }

        /// <summary>
        /// Single-click on a product name loads it right away, but only when the selected product
        /// has no sub-products.
        /// </summary>
        private void ProductName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            CProductManage.ItemProduct itemProduct = ProductList.SelectedItem as CProductManage.ItemProduct;
            if (itemProduct != null && itemProduct.m_SubsetProducts == null)//选择最终要打开的型号名称
            {
                LoadProject(itemProduct, -1, -1);
            }

        }
        /// <summary>
        /// 根据Product的显示名 找到对应的Product和系列并打开
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public bool LoadProjectByProductName(string productName)
        {
            // Searches every series, then its products, then their sub-products, for an exact
            // display-name match, and loads the first hit with its series and product indices so
            // they are saved as the last selection.
            if (productName != "")
            {
                foreach (var series in CSafConfig.cProductManage.cSeries.listSeries)
                {
                    foreach (var item in series.listProducts)
                    {
                        if (item.m_SubsetProducts != null)
                        {
                            foreach (CProductBase product in item.m_SubsetProducts)
                            {
                                if (product.m_DisplayName == productName)
                                {
                                    int selectSeriesIndex = CSafConfig.cProductManage.cSeries.listSeries.IndexOf(series);
                                    int selectProductIndex = series.listProducts.IndexOf(item);
                                    //找到对应值
                                    CProductManage.ItemProduct subProductItem = new CProductManage.ItemProduct() { strNameDisplay = product.m_DisplayName, CodeName = product.m_CodeName };
                                    LoadProject(subProductItem, selectSeriesIndex, selectProductIndex);
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            if (item.strNameDisplay == productName)
                            {
                                int selectSeriesIndex = CSafConfig.cProductManage.cSeries.listSeries.IndexOf(series);
                                int selectProductIndex = series.listProducts.IndexOf(item);
                                //找到对应值
                                LoadProject(item, selectSeriesIndex, selectProductIndex);
                                return true;
                            }
                        }
                    }
                }
            }

            // Fallback for an empty or unmatched name: take the first series with a non-empty ID,
            // then its first product, or that product's first sub-product. The method returns
            // false only when no such entry exists.
            CProductManage.ItemSeries firstSeries = CSafConfig.cProductManage.cSeries.listSeries.FirstOrDefault(it => !string.IsNullOrEmpty(it.ID_String_Series));
            if (firstSeries != null)
            {
                var firstProduct = firstSeries.listProducts.FirstOrDefault();
                if (firstProduct != null)
                {
                    if (firstProduct.m_SubsetProducts != null)
                    {
                        //子产品集合，就获取子集里的第一个子产品
                        CProductBase firstSubProduct = firstProduct.m_SubsetProducts.FirstOrDefault();
                        if (firstSubProduct != null)
                        {
                            //找到对应值
                            int selectSeriesIndex = CSafConfig.cProductManage.cSeries.listSeries.IndexOf(firstSeries);
                            int selectProductIndex = firstSeries.listProducts.IndexOf(firstProduct);

                            CProductManage.ItemProduct subProductItem = new CProductManage.ItemProduct() { strNameDisplay = firstSubProduct.m_DisplayName, CodeName = firstSubProduct.m_CodeName };
                            LoadProject(subProductItem, selectSeriesIndex, selectProductIndex);
                            return true;
                        }
                    }
                    else
                    {
                        int selectSeriesIndex = CSafConfig.cProductManage.cSeries.listSeries.IndexOf(firstSeries);
                        int selectProductIndex = firstSeries.listProducts.IndexOf(firstProduct);

                        ////没有子产品，就选系列的第一个
                        LoadProject(firstProduct, selectSeriesIndex, selectProductIndex);
                        return true;
                    }
                }
            }


            // The return value only tells whether a product was found; LoadProject does not report
            // whether the project actually loaded.
            return false;
        }

        /// <summary>
        /// 展开所点击产品的子产品列表，收起其它产品的子产品列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The DockPanel's Tag is bound to strNameDisplay, so products are matched to the
            // clicked row by display name within the selected series.
            DockPanel dockPanel = (DockPanel)sender;
            CProductManage.ItemSeries selectedSeries = SeriesList.SelectedItem as CProductManage.ItemSeries;
            if (selectedSeries == null) { return; }

            foreach (CProductManage.ItemProduct product in CSafConfig.cProductManage.cSeries.listSeries.Where(it => it.ID_String_Series == selectedSeries.ID_String_Series).First().listProducts)
            {
                if (product.strNameDisplay == dockPanel.Tag.ToString())
                {
                    // Expands only a collapsed product that has sub-products; clicking an already
                    // expanded product leaves it open.
                    if (product.m_SubsetProducts != null && product.m_SubsetProducts.Count > 0 && !product.m_SubsetProducts_Visibility)
                    {
                        product.m_SubsetProducts_Visibility = true;
                        // NaN lets the nested list size itself to its content, and the product is
                        // scrolled into view so the opened list is visible.
                        product.m_ExtendHeight = double.NaN;
                        product.m_Extendimageval = "\uF106";
                        ProductList.ScrollIntoView(product);
                        cSubProduct = null;
                    }
                }
                else if (product.m_SubsetProducts != null)
                {
                    // Every other product that has sub-products is collapsed, so at most one list
                    // stays open.
                    product.m_SubsetProducts_Visibility = false;
                    product.m_Extendimageval = "\uF107";
                }
            }
        }

        /// <summary>
        /// 加载Product Project
        /// </summary>
        /// <param name="itemProduct">产品项目名称</param>
        /// <param name="selectSeriesIndex">下拉选择的系列列表索引</param>
        /// <param name="selectProductIndex">下拉选择的产线列表索引</param>
        private void LoadProject(CProductManage.ItemProduct itemProduct, int selectSeriesIndex = -1, int selectProductIndex = -1)
        {
            try
            {
                #region 更新Theme
                // Refreshes the control style first, before any project UI is built.
                CSafConfig.cProductManage.HandyControlStyleInit();
                #endregion

                #region 保存缓存
                try
                {
                    // An index of -1 means "use the current list selection", so both indices are
                    // saved as the last selection for the next start.
                    if (selectSeriesIndex == -1)
                        selectSeriesIndex = SeriesList.SelectedIndex;
                    if (selectProductIndex == -1)
                        selectProductIndex = ProductList.SelectedIndex;
                    SafConfig.Properties.Settings.Default.LastSelectedSereisIndex = selectSeriesIndex;
                    SafConfig.Properties.Settings.Default.LastSelectedProductIndex = selectProductIndex;
                    SafConfig.Properties.Settings.Default.Save();
                }
                catch (Exception exs)
                {
                    LogHelp.WriteErrorLog(exs);
                    string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    FileSystem fileSystem = new FileSystem();
                    fileSystem.DeleteEntireDir(localAppData + "\\SafConfig");
                }
                #endregion

                #region 打开产品
                // Nothing loads unless the current project closes; in that case this window also
                // stays open.
                if (CSafConfig.cFileManage.AppCloseFile(ref CSafConfig.cProject))
                {
                    CSafConfig.m_MainWindow[0].CloseLastProject();
                    this.Close();
                    //提示 请等待
                    Mouse.OverrideCursor = Cursors.Wait;

                    #region 加载Product
                    // The product object is resolved from the item's code name and becomes the
                    // shared current product.
                    CSafConfig.cProduct = CSafConfig.cProductManage.GetProductInstanceByCodeName(itemProduct);

                    //主界面Title和config栏名字取Code
                    if (itemProduct.configID == 0)
                        CSafConfig.cProduct.m_MainFormDisplayName = itemProduct.CodeName;
                    else
                        CSafConfig.cProduct.m_MainFormDisplayName = itemProduct.strNameDisplay;

                    CSafConfig.cProduct.SetUser(CSafConfig.cUserManage.m_cUserCurrent);
                    // Only products that implement IProduct_FileManage receive the file manager.
                    if (CSafConfig.cProduct is IProduct_FileManage)
                    {
                        (CSafConfig.cProduct as IProduct_FileManage).SetFileManage(CSafConfig.cFileManage);
                    }
                    #endregion

                    //防止一次性加载太多控件导致部分控件不显示
                    //增加Project Loading显示，等待materialTable加载完成
                    if (CSafConfig.cProject != null)
                        CSafConfig.cProject = null;
                    // Starts a separate loading window and passes it this process's ID; the
                    // finally block closes it on every path, including early return and
                    // exceptions.
                    ProcessTool.OpenExe("Config", "Wpf.Loading", false, Process.GetCurrentProcess().Id.ToString());

                    #region 加载 Project
                    CSafConfig.cProject = CSafConfig.cFileManage.AppNewProject(CSafConfig.cProduct);

                    // A null project stops the load after a message; the main window keeps no
                    // project, since the old one was closed above.
                    if (CSafConfig.cProject == null)
                    {
                        MessageBox.Show("no project");
                        return;
                    }
                    CSafConfig.m_MainWindow[0].SetProject(CSafConfig.cProject);
                    #endregion
                }
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                ProcessTool.CloseSimulator("Wpf.Loading");
            }
        }
        #region Window事件
        #region 创建文件
        private void BtnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            // An empty string from the dialog means no file was chosen.
            string inPath = CSafConfig.cFileManage.GetStrPathByDialog();

            if (inPath == "")
                return;
            else
            {
                OpenFileByStrPath(inPath);
            }
        }
        /// <summary>
        /// 根据路径打开文件
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public bool OpenFileByStrPath(string strPath)
        {
            bool opened = false;
            if (CSafConfig.cFileManage.AppCloseFile(ref CSafConfig.cProject))
            {
                CSafConfig.m_MainWindow[0].CloseLastProject();
                Mouse.OverrideCursor = Cursors.Wait;
                if (CSafConfig.cFileManage.AppOpenFile(ref CSafConfig.cProduct, ref CSafConfig.cProject, strPath, CSafConfig.cProductManage))
                {
                    this.Close();
                    CSafConfig.m_MainWindow[0].SetProject(CSafConfig.cProject);
                    Mouse.OverrideCursor = null;
                    opened = true;
                }
                else
                {
                    opened = false;
                }
                Mouse.OverrideCursor = null;
            }
            return opened;
        }
        #endregion
        #region 拖动关闭界面
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // Drags sent to a 3DTools TrackballDecorator are left for the trackball to handle, so
            // only the rest of the window moves it.
            if (Mouse.DirectlyOver is _3DTools.TrackballDecorator) return;

            // DragMove is valid here because this handler is wired to MouseLeftButtonDown, so the
            // left button is pressed.
            DragMove();
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult passes true to the code that opened the window with ShowDialog;
            // the user timer started in the constructor is stopped before closing.
            DialogResult = true;
            m_cUserManage.m_cUserCurrent.ShutTimer();
            this.Close();
        }
        #endregion
        #region 蛋
        /// <summary>
        /// Appends each key's enum name to typedKeys; Delete clears the buffer. A match with one of
        /// the fixed sequences starts a process or shows a message box and then clears the buffer.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            string keyName = Convert.ToString(e.Key);
            typedKeys += keyName;
            if (keyName == "Delete")
            {
                typedKeys = "";
                return;
            }
            if (typedKeys == "CHAIDAN")
            {
                Process.Start("msedge.exe", @"edge://surf");
                typedKeys = "";
            }
            if (typedKeys == "NORRALIX")
            {
                MessageBox.Show("本程序由示例软件部的屌丝码农：\nDevOne、DevTwo、 DevThree、DevFour\n开发！");
                typedKeys = "";
                return;
            }
            if (typedKeys == "ZHANGSAN")
            {
                MessageBox.Show("我从未见过如此厚颜无耻之人！","张三");
                typedKeys = "";
                return;
            }
            // Multi-letter key names like "D1" add several characters at once, so the buffer is
            // also cleared once it exceeds 20 characters.
            if (typedKeys.Length > 20)
            {
                typedKeys = "";
                return;
            }

        }
        private string typedKeys = "";
        #endregion

        /// <summary>
        /// 遍历子控件查找指定的控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">父标签</param>
        /// <returns></returns>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                    if (child != null && child is T)
                    {
                        return (T)child;
                    }
                    else
                    {
                        T res = FindVisualChild<T>(child);
                        if (res != null) return res;
                    }
                }
            }
            return null;
        }
        #region 列表动画
        /// <summary>
        /// Each wheel notch scrolls one line and moves the series selection one step in the same
        /// direction. A zero delta leaves index at 0, which is then rejected.
        /// </summary>
        private void list_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(sender as ItemsControl);
            int index = 0;
            if (scrollViewer != null)
            {
                int delt = e.Delta;
        
                if (delt > 0)
                {
                    scrollViewer.LineLeft();
                    index = (SeriesList.SelectedIndex - 1);
                }
                if (delt < 0)
                {
                    scrollViewer.LineRight();
                    index = (SeriesList.SelectedIndex + 1);
                }
                // Only indices from 1 to Count - 4 are accepted; with 10 series the wheel can
                // select 1 through 6 but never the first or the last three.
                if (index >= 1 && index < (SeriesList.Items.Count - 3))
                    SeriesList.SelectedIndex = index;
                Console.WriteLine();
            }
        }
        /// <summary>
        /// 获取抽屉中子项的位置和滑动时间条的比值
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="scrollViewer"></param>
        /// <returns></returns>
        public double GetHorizontalOffset(ListBoxItem dp, ScrollViewer scrollViewer)
        {
            double scrollX = scrollViewer.HorizontalOffset;//获取滚动条滚动的距离
            Point pp = new Point(scrollX, 0);// 创建一个坐标对象传入滚动距离
            return dp.TransformToVisual(scrollViewer).Transform(pp).X;//控件相对ScrollViewer的坐标，用x值
        }
        /// <summary>
        /// Sets the scale of the item's border_Scale template transform from how far its centre is
        /// from the magnifier centre, always scaling about the item's own centre.
        /// </summary>
        private void ZoomControl(double standOffset, double CurrentOffset, ListBoxItem visual)
        {
            // 获取需要缩放的视图的scaletransform(暂时通过标签模板里的名称获取）
            ScaleTransform transforms = (ScaleTransform)visual.Template.FindName("border_Scale", visual);
            // Items whose centre lies more than half an item width outside the magnifier band keep
            // scale 1; with the XAML values and 54-wide items, that is at or beyond 650 or at or
            // below 476.
            if (CurrentOffset >= magnifier_Right + visual.ActualWidth / 2 || CurrentOffset <= magnifier_Left - visual.ActualWidth / 2)
            {
                transforms.ScaleX = 1.0;
                transforms.ScaleY = 1.0;
                transforms.CenterX = visual.ActualWidth / 2;
                transforms.CenterY = visual.ActualHeight / 2;
            }
            else
            {
                // Scale falls off linearly from 1.42 at the centre: with a 120-wide magnifier and
                // a 54-wide item the divisor is 87, so an offset of 43.5 gives 1 + 0.5 × 0.42 =
                // 1.21, and 87 reaches 1.0, matching the outer branch.
                double t = CurrentOffset - standOffset;
                double scale = 1.0 - Math.Abs(t / (magnifier_Border.ActualWidth / 2 + visual.ActualWidth / 2));
                double variety = 1 + scale * 0.42;
                transforms.ScaleX = variety;
                transforms.ScaleY = variety;
                transforms.CenterX = visual.ActualWidth / 2;
                transforms.CenterY = visual.ActualHeight / 2;
            }

        }
        #endregion
        /// <summary>
        /// 选择series变化后更新 ProductList 数据绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeriesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebinds the product list to the new series' products and on the first call restores
            // the saved product index, using 0 when it is out of range for this series.
            CProductManage.ItemSeries itemSeries = (sender as ListBox).SelectedItem as CProductManage.ItemSeries;
            if (itemSeries == null) { return; }
            ProductList.ItemsSource = itemSeries.listProducts;
            int lastSelectedIndex = 0;
            if (m_firstChooseSereisFlag)
            {
                try
                {
                    m_firstChooseSereisFlag = false;
                    lastSelectedIndex = SafConfig.Properties.Settings.Default.LastSelectedProductIndex >= itemSeries.listProducts.Count ? 0 : SafConfig.Properties.Settings.Default.LastSelectedProductIndex;
                }
                catch (Exception exs)
                {
                    LogHelp.WriteErrorLog(exs);
                    string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    FileSystem fileSystem = new FileSystem();
                    fileSystem.DeleteEntireDir(localAppData + "\\SafConfig");
                }
            }
            // Setting the index starts a preview load; the list stays disabled until
            // BackgroundWorker_RunWorkerCompleted enables it again.
            ProductList.SelectedIndex = lastSelectedIndex;
            ProductList.IsEnabled = false;
            targetIndex = SeriesList.SelectedIndex;
            // Removing the handler before adding it keeps only one per-frame scroll handler
            // registered, however quickly the selection changes.
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
            CompositionTarget.Rendering += CompositionTarget_Rendering;//注册动画事件

            // Plays a 300 ms vertical scale from 0.5 to 1 three times on showImage_scale.
            DoubleAnimation db = new DoubleAnimation();
            db.From = 0.5;
            db.To = 1;

            db.RepeatBehavior = new RepeatBehavior(3);
            db.Duration = TimeSpan.FromMilliseconds(300);
            this.showImage_scale.BeginAnimation(ScaleTransform.ScaleYProperty, db);
        }
        //series平滑滚动动画
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // On each frame, scrolls 10% of the remaining distance toward targetIndex, which gives
            // an ease-out: a distance of 100 scrolls 10, then 9, then 8.1, and so on.
            ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(SeriesList);
            if (scrollViewer != null)
            {
                totalDistance = getScrollDistance(targetIndex, scrollViewer); //计算偏移值
                // Only the part the scroll range allows counts, so a target that cannot reach the
                // magnifier centre (at either end of the list) also ends the animation.
                totalDistance = Math.Max(0, Math.Min(scrollViewer.ScrollableWidth, scrollViewer.HorizontalOffset + totalDistance)) - scrollViewer.HorizontalOffset;
                double scrollDistance = totalDistance * 0.1;//控制方渐变的速度
                this.UpdateLayout();
                scrollViewer.ScrollToHorizontalOffset(scrollDistance + scrollViewer.HorizontalOffset);
            }
            // Unregisters itself once less than 0.05 of scrollable distance remains; if the
            // container is not generated, the distance stays 0 and it also stops.
            if (Math.Abs(totalDistance) < 0.05)
            {
                CompositionTarget.Rendering -= CompositionTarget_Rendering;
            }
            scrollViewer = null;
        }
        /// <summary>
        /// 选择产品功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Starts the preview load for the new product. If the worker is still busy, the
            // selection gets no new preview.
            CProductManage.ItemProduct itemProduct = (sender as ListBox).SelectedItem as CProductManage.ItemProduct;
            if (itemProduct != null)
            {
                while (backgroundWorker.IsBusy) { return; }
                // Chinese UI uses strDrawImgPath; other languages use strDrawImgPath_US, or an
                // empty path when none is set.
                if (LocalTool.ResourceDictionary.ThemesController.language_displayname == LocalTool.ResourceDictionary.ThemesController.Language_DisplayName.Chinese.GetRemark())
                    backgroundWorker.RunWorkerAsync(itemProduct.strDrawImgPath);
                else if (itemProduct.strDrawImgPath_US != null)
                    backgroundWorker.RunWorkerAsync(itemProduct.strDrawImgPath_US);
                else
                    backgroundWorker.RunWorkerAsync("");


                if (itemProduct.m_SubsetProducts_Visibility)
                {
                    ProductList.ScrollIntoView(itemProduct);
                }
                (sender as ListBox).IsEnabled = false;
                bool IsContain = false;
                // Keeps cSubProduct only when it belongs to the newly selected product; a leaf
                // product or an unrelated product clears it, so the open button cannot load a
                // sub-product from another product.
                if (itemProduct.m_SubsetProducts == null)
                {
                    cSubProduct = null;
                    return;
                }
                foreach (var item in itemProduct.m_SubsetProducts)
                {
                    if (item == cSubProduct)
                    {
                        IsContain = true;
                    }
                }
                if (IsContain)
                {
                    return;
                }
                else
                    cSubProduct = null;
            }
        }

        /// <summary>
        /// Shows the loaded preview. The file path (jpg) or the frozen image (svg) was prepared in
        /// BackgroundWorker_DoWork. Any exception clears the image, and the product list is enabled
        /// again on every path.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                switch (CSafConfig.cProductManage.ProductDescription)
                {
                    case CProductManage.eProductDescription.jpg:
                        {
                            ImageCanvas.ImageBox_Image.Source = new BitmapImage(new Uri(CSafConfig.cProductManage.m_ImagePath, UriKind.Absolute));
                            //窗口打开时目标图片可双击全屏展示
                            ImageCanvas.ImageBox_Image.MouseDown += new MouseButtonEventHandler(this.ImageBox_Image_MouseDown);
                        }
                        break;
                    case CProductManage.eProductDescription.svg:
                        {
                            ImageCanvas.ImageBox_Image.Source = CSafConfig.cProductManage.m_ImgProduct;
                            //窗口打开时目标图片可双击全屏展示
                            ImageCanvas.ImageBox_Image.MouseDown += new MouseButtonEventHandler(this.ImageBox_Image_MouseDown);
                        }
                        break;
                }
            }
            catch (Exception)
            {
                ImageCanvas.ImageBox_Image.Source = null;
            }
            ProductList.IsEnabled = true;
        }
        /// <summary>
        /// A left double-click opens the current image in a separate modal, non-resizable window
        /// with its own zoom canvas, and marks the event handled.
        /// </summary>
        private void ImageBox_Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    Window window = new Window();
                    window.ResizeMode = ResizeMode.NoResize;
                    window.Title = "";
                    window.Icon = null;
                    ZoomImageCanvas zoomImageCanvas = new ZoomImageCanvas();
                    zoomImageCanvas.ImageBox_Image.Source = (sender as Image).Source;
                    zoomImageCanvas.ImageBox_Image.ToolTip = null;
                    window.Content = zoomImageCanvas;
                    window.ShowDialog();
                    e.Handled = true;
                }
            }
        }
        #region BackgroundWorker Event
        /// <summary>
        /// The type is taken from the text after the last dot, matched case-sensitively against
        /// "svg"; an empty argument has no dot and takes the path branch.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument.ToString().Split('.').Last() == "svg")
            {
                CSafConfig.cProductManage.m_ImgProduct = CImageTool.ReadSvgImage(e.Argument.ToString());
                // Freezing lets the image, which was created on the worker thread, be used by the
                // UI thread in the completion handler.
                CSafConfig.cProductManage.m_ImgProduct.Freeze();//冻结svg图片
              
            }
            else
            {
                // Any non-svg path is stored relative to the current directory; the image itself
                // is created later on the UI thread.
                string finalStrPath = DirectoryToolEx.GetCurrentDirectory() + @"\" + e.Argument.ToString();
                CSafConfig.cProductManage.m_ImagePath = finalStrPath;
            }
            //切换图片时复原
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The pan and zoom reset touches UI elements, so it is marshalled to the UI thread
                // with Dispatcher.Invoke.
                ImageCanvas.ResetImgPosition();
            });
        }
        #endregion
        /// <summary>
        /// Signed distance from the target item's centre (less a fixed 30) to the magnifier centre;
        /// positive means the item is right of the centre. Returns 0 when its container has not
        /// been generated.
        /// </summary>
        private double getScrollDistance(int targetIndex, ScrollViewer scroll)
        {
            double totalDistance = 0.0;
            //找控件在ListBox中的矩形范围
            DependencyObject visual = this.SeriesList.ItemContainerGenerator.ContainerFromIndex(targetIndex);//通过界面找到这个控件
            if (visual != null)
            {
                totalDistance = this.GetHorizontalOffset((ListBoxItem)visual, scroll) + ((ListBoxItem)visual).ActualWidth / 2 - scroll.HorizontalOffset- 30 - magnifier_middle;
            }

            return totalDistance;
        }

        #region imgBox右键打开图片
        /// <summary>
        /// Shows a move cursor while the right button is held on the image box and restores the
        /// arrow on release.
        /// </summary>
        private void ImgBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Cursor = Cursors.ScrollAll;
        }
        private void ImgBox_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region 控制动效
        /// <summary>
        /// 获取ListBox里item的区域 分区缩放控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeriesList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (m_firstChooseSereisFlag)
                {
                    int lastSelectedIndex = 0;
                    try
                    {
                        if (SafConfig.Properties.Settings.Default.LastSelectedSereisIndex > (SeriesList.Items.Count - 4))
                        {
                            SafConfig.Properties.Settings.Default.LastSelectedSereisIndex = (SeriesList.Items.Count - 4);
                        }
                        lastSelectedIndex = SafConfig.Properties.Settings.Default.LastSelectedSereisIndex == 0 ? 1 : SafConfig.Properties.Settings.Default.LastSelectedSereisIndex;
                    }
                    catch (Exception exs)
                    {
                        LogHelp.WriteErrorLog(exs);
                        string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        FileSystem fileSystem = new FileSystem();
                        fileSystem.DeleteEntireDir(localAppData + "\\SafConfig");
                    }
                    // Changing the selection here runs SeriesList_SelectionChanged, which clears
                    // m_firstChooseSereisFlag, so the restore does not repeat on later scrolls.
                    SeriesList.SelectedIndex = lastSelectedIndex;
                }

                // Only events that come from a ScrollViewer trigger the rescaling pass.
                ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
                if (scrollViewer != null)
                {
                    for (int i = 0; i < SeriesList.Items.Count; i++)
                    {
                        DependencyObject visual = this.SeriesList.ItemContainerGenerator.ContainerFromIndex(i);
                        if (visual != null)
                        {
                            double currentOffset = this.GetHorizontalOffset((ListBoxItem)visual, scrollViewer) + ((ListBoxItem)visual).ActualWidth / 2 - scrollViewer.HorizontalOffset - 30;
                            ZoomControl(this.magnifier_middle, currentOffset, (ListBoxItem)visual);
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }

        }
        /// <summary>
        /// 符按钮提前刷新一次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
            // Selects the first series directly, an index the wheel handler never selects.
            if (SeriesList.Items.Count > 0)
                SeriesList.SelectedIndex = 0;

        }
        #endregion
        #endregion

        /// <summary>
        /// 加载产品按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOpenModel_Click(object sender, RoutedEventArgs e)
        {
            // Three cases: a leaf product loads as it is, an expanded product loads its remembered
            // sub-product, and a product with sub-products but none chosen only shows a prompt.
            CProductManage.ItemProduct itemProduct = ProductList.SelectedItem as CProductManage.ItemProduct;
            //没子集产品时，选择该产品
            if (itemProduct != null && itemProduct.m_SubsetProducts == null)//选择最终要打开的型号名称
            {
                LoadProject(itemProduct, -1, -1);
            }
            else if (cSubProduct != null)//有子集产品时，选择子产品
            {
                CProductManage.ItemProduct subProductItem = new CProductManage.ItemProduct() { strNameDisplay = cSubProduct.m_DisplayName, CodeName = cSubProduct.m_CodeName };
                LoadProject(subProductItem, -1, -1);
                // Cleared after loading so a second click cannot reuse the same sub-product.
                cSubProduct = null;
            }
            else
            {
                if (itemProduct != null && itemProduct.m_SubsetProducts != null)
                {
                    ShowMessageTool.Show((Application.Current.TryFindResource("SelectSubsetProducts").ToString()));
                }
            }
        }

        /// <summary>
        /// 记录选择的子集Product
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductItem_Selected(object sender, RoutedEventArgs e)
        {
            // Remembers the sub-product chosen in an expanded list for the open button;
            // ProductList_SelectionChanged clears it when it no longer belongs to the selected
            // product.
            ListBoxItem listBoxItem = sender as ListBoxItem;
            cSubProduct = listBoxItem.Content as CProductBase;
        }

        #region 自动更新
        /// <summary>
        /// Runs on the worker thread; code is reset to -1 before each check and read by the
        /// completion handler on the UI thread. An unreachable server throws here: the worker keeps
        /// the exception in e.Error and code stays -1, so nothing is offered.
        /// </summary>
        private void updateCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            code = -1;
            if (cUpdateApp != null)
                code = cUpdateApp.CheckVersion(CSafConfig.cStarterConfig.name, CSafConfig.cStarterConfig.version, CSafConfig.cStarterConfig.starter_version);
        }

        private void updateCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (code == 0)
            {
                btnUpload.Visibility = Visibility.Visible;
                btnUpload.ToolTip = TryFindResource("NewVersion") + " " + cUpdateApp.listVersionData.FirstOrDefault()?.ver;
            }

            // The flag is cleared before the prompt, so the auto-save offer appears only once per
            // detected file.
            if (CSafConfig.m_cAutoSave.IsLastSavedFileExist)
            {
                CSafConfig.m_cAutoSave.IsLastSavedFileExist = false;
                if (ShowMessageToolEx.Show(Application.Current.TryFindResource("LastEngineeringRecord") as string, Application.Current.TryFindResource("Warning") as string, MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes, MessageBoxOptions.None) == MessageBoxResult.Yes)
                {
                    // After opening the temp file, a copy is kept in the same folder under a
                    // "yyyy-MM-dd HH-mm-ss-fff_" prefix, overwriting any file of that name, and
                    // then the temp files are cleared.
                    string strPath = CSafConfig.m_tempPath + CSafConfig.m_tempFileName;
                    OpenFileByStrPath(CSafConfig.m_tempPath + CSafConfig.m_tempFileName);
                    string newPath = CSafConfig.m_tempPath + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss-fff") + "_" + CSafConfig.m_tempFileName;
                    //有新值覆盖旧值
                    File.Copy(strPath, newPath, true);
                    CSafConfig.cFileManage.ClearTempFile();
                }
            }
        }

        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the AutoUpdate program; any failure to start is shown to the user as a
                // message box.
                ProcessTool.OpenParentSimulator("AutoUpdate", false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnHistoryInstall_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
