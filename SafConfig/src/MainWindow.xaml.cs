/*
 * Hosts the main editor window, which stays hidden after construction until one of three entry
 * methods waits on a worker thread for the product series list to load, then, on the UI thread,
 * runs a product choice, a product load by name or a file open and shows itself modally.
 * SetProject places the chosen project's controls in the window, and that project's content-change
 * events mark the shared file manager as unsaved. Save, save-as, close and drag-and-drop open all
 * go through the project's permission checks and the shared managers in CSafConfig. When the
 * window loads, a first-run guide is built by walking the project's visual tree by control name,
 * and a text file records which products have already been toured. The remaining handlers manage
 * maximizing, dragging, sizing and the help, web and service links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SafConfig.View;
using System.Windows.Media;
using System.Windows.Data;
using System.Diagnostics;
using SafConfig.FileManage;
using SafConfig.ProductModel;
using System.Threading;
using System.Collections.ObjectModel;
using SafConfigExInterface.classProduct;
using System.IO;
using LocalTool;
using SafConfigExInterface;
using System.Windows.Resources;
using Microsoft.Win32;
using SafConfigExInterface.InterfaceProject;
using LocalTool.BaseINotify;
using System.ComponentModel;
using LocalTool.Themes;
using LocalTool.Tools;
using LocalTool.Guide;
using System.Windows.Shapes;
using LocalTool.ResourceDictionary;
using System.Text.RegularExpressions;

namespace SafConfig
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Steps of the first-run guide gathered by NoviceGuidance. The list is rebuilt on every
        /// call, and steps are added in the order their controls are found, which is the order the
        /// guide receives them.
        /// </summary>
        List<GuideInfo> m_list;

        #region 窗口属性

        /// <summary>
        /// Selection dialog currently held, if any. OpenFile disposes it both before and after each
        /// use, so at most one instance is kept at a time.
        /// </summary>
        public ProductSelect productSelect = null;
        /// <summary>
        /// Project whose controls fill this window. SetProject sets it and the clear methods reset
        /// it. Null means no project is open: the save methods then return at once, and CloseFile
        /// reports success without asking anything.
        /// </summary>
        public IProject m_project = null;
        /// <summary>
        /// Set by a double-click so that the mouse move which follows is ignored. Without it, the
        /// move after a title-bar double-click that maximized the window would restore it and start
        /// a drag straight away.
        /// </summary>
        bool isDoubleClick = false;
        /// <summary>
        /// Paths captured in Border_DragEnter and read again in Border_Drop. It is null when the
        /// drag carried no file list.
        /// </summary>
        string[] files;
        #endregion
        /// <summary>
        /// 窗口构造函数，初始化窗口，包括初始化用户界面，窗口通用控件绑定
        /// </summary>
        public MainWindow()
        {

            InitializeComponent();

            // CSafConfig.m_MainWindow must already exist before any window is built, because each
            // new window appends itself to it.
            CSafConfig.m_MainWindow.Add(this);

            // The save buttons take their enabled state from the file manager's flags, so the
            // manager, not this window, decides when saving is possible. CSafConfig.cFileManage
            // must exist before the constructor runs.
            btnSave.SetBinding(Button.IsEnabledProperty, new Binding("bIsEnabled_SaveFile") { Source = CSafConfig.cFileManage });
            btnSaveAsFile.SetBinding(Button.IsEnabledProperty, new Binding("bIsEnabled_SaveAsFile") { Source = CSafConfig.cFileManage });

            //清除选择产品窗口资源
            if (productSelect != null)
            {
                productSelect = null;
                GC.Collect();
            }
            // The window starts hidden. It only becomes visible through ShowDialog in one of the
            // three entry methods.
            Hide();
        }

        /// <summary>
        /// 弹出选型窗口，选择产品类型或者工程
        /// </summary>
        public void ShowProductSelectWindowFirst()
        {
            // The wait runs on a separate thread so the UI thread stays free while the series list
            // is filled. All window work is then handed back to the dispatcher.
            Thread thread = new Thread(() =>
            {
                // Polls every 10 ms until the series list exists and holds at least one entry. If
                // it never fills, the thread keeps waiting and no window appears.
                while (CSafConfig.cProductManage.cSeries == null || CSafConfig.cProductManage.cSeries.listSeries == null || CSafConfig.cProductManage.cSeries.listSeries.Count == 0 )
                {               
                    Thread.Sleep(10);//等待序列获取完毕
                }
                // Dispatcher.Invoke is synchronous, so the worker thread stays blocked here for as
                // long as the modal dialogs below are open.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    productSelect = new ProductSelect(CSafConfig.cUserManage);
                    // The selection dialog is modal, so everything below runs only after it
                    // closes.
                    productSelect.ShowDialog();
                    // A result of true closes this window, which was never shown, and returns.
                    // False or no result falls through to binding and showing the editor.
                    if (productSelect.DialogResult.HasValue)
                    {
                        if (productSelect.DialogResult.Value)
                        {
                            Close();
                            return;
                        }
                    }

                    // The bindings are made after the dialog closes, so the user object used as
                    // the source is whichever m_cUserCurrent holds at that moment.
                    m_FileName.SetBinding(TextBox.TextProperty, new Binding("m_OpenFileName") { Source = CSafConfig.cFileManage });
                    strUser.SetBinding(TextBlock.TextProperty, new Binding("m_StrUserName") { Source = CSafConfig.cUserManage.m_cUserCurrent });
                    // The window title and App.AssociationProcess both take the manufacturer name
                    // from the ODM info.
                    Title = CSafConfig.cOdmCfgInfo.m_cInfo.ManufacturerName;

                    App.AssociationProcess = CSafConfig.cOdmCfgInfo.m_cInfo.ManufacturerName;

                    // Size is set before ShowDialog so that CenterScreen places the window at its
                    // final size.
                    SetWindow();
                    btnFile.FontFamily.ToString();

                    // Subscribed just before showing, so the guide runs once the visual tree
                    // exists. NoviceGuidance depends on VisualTreeHelper being able to reach the
                    // project's controls.
                    Loaded += MainWindow_Loaded;
                    // Modal show of the main window itself. This call returns, and the worker
                    // thread ends, only when the window closes.
                    ShowDialog();
                });
            });
            thread.Start();
        }

        /// <summary>
        /// 弹出某个产品工程编辑界面
        /// </summary>
        public void SelectProduct(string defaultProduct)
        {
            // Same wait-then-dispatch pattern as ShowProductSelectWindowFirst, except that the
            // product is loaded by name and no selection dialog is shown.
            Thread thread = new Thread(() =>
            {
                while (CSafConfig.cProductManage.cSeries == null
                    || CSafConfig.cProductManage.cSeries.listSeries == null
                    || CSafConfig.cProductManage.cSeries.listSeries.Count == 0)
                {
                    Thread.Sleep(10);//等待序列获取完毕
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    productSelect = new ProductSelect(CSafConfig.cUserManage);
                    // If the named product can't be loaded, the whole application shuts down
                    // instead of showing an empty editor.
                    if (!productSelect.LoadProjectByProductName(defaultProduct))
                    {
                        Application.Current?.Shutdown();
                        return;
                    }
                    // The open-file button is collapsed, so a window started for one product
                    // offers no button for picking another.
                    btnFile.Visibility = Visibility.Collapsed;

                    m_FileName.SetBinding(TextBox.TextProperty, new Binding("m_OpenFileName") { Source = CSafConfig.cFileManage });
                    strUser.SetBinding(TextBlock.TextProperty, new Binding("m_StrUserName") { Source = CSafConfig.cUserManage.m_cUserCurrent });
                    Title = CSafConfig.cOdmCfgInfo.m_cInfo.ManufacturerName;

                    App.AssociationProcess = CSafConfig.cOdmCfgInfo.m_cInfo.ManufacturerName;
                 
                  
                    SetWindow();
                    btnFile.FontFamily.ToString();
                    Loaded += MainWindow_Loaded;
                    ShowDialog();
                });
            });
            thread.Start();
        }

        /// <summary>
        /// 直接打开某个工程路径下的文件
        /// </summary>
        /// <param name="Path"></param>
        public void OpenFile(string Path)
        {
            // Third entry point: it opens the project file at Path directly, again only after the
            // series list is ready.
            Thread thread = new Thread(() =>
            {
                while (CSafConfig.cProductManage.cSeries == null
                    || CSafConfig.cProductManage.cSeries.listSeries == null
                    || CSafConfig.cProductManage.cSeries.listSeries.Count == 0)
                {
                    Thread.Sleep(10);//等待序列获取完毕
                }
                Application.Current.Dispatcher.Invoke(() =>
                {
                    productSelect = new ProductSelect(CSafConfig.cUserManage);
                    // A file that fails to open shuts the application down. On success the editor
                    // is set up the same way as in the other entry methods.
                    if (!productSelect.OpenFileByStrPath(Path))
                    {
                        Application.Current?.Shutdown();
                        return;
                    }
                    m_FileName.SetBinding(TextBox.TextProperty, new Binding("m_OpenFileName") { Source = CSafConfig.cFileManage });
                    strUser.SetBinding(TextBlock.TextProperty, new Binding("m_StrUserName") { Source = CSafConfig.cUserManage.m_cUserCurrent });
                    Title = CSafConfig.cOdmCfgInfo.m_cInfo.ManufacturerName;
                    App.AssociationProcess = CSafConfig.cOdmCfgInfo.m_cInfo.ManufacturerName;
                    SetWindow();
                    btnFile.FontFamily.ToString();
                    Loaded += MainWindow_Loaded;
                    ShowDialog();
                });
            });
            thread.Start();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs from Loaded because the guide walks rendered children with VisualTreeHelper,
            // which only finds them once the window and its content are in the visual tree.
            NoviceGuidance();
        }

        /// <summary>
        /// 新手引导
        /// </summary>
        private void NoviceGuidance()
        {
            try
            {
                // Full product tree. It is used only when the status file yields nothing, to list
                // every product and sub-product as not yet toured.
                ObservableCollection<CProductManage.ItemSeries> listSeries = CSafConfig.cProductManage.cSeries.listSeries;

                FileSystem fileSystem = new FileSystem();
                // Receives the status file's text as name:flag pairs joined by the 》 character. It
                // stays empty when nothing is read.
                string status = "";

                //工程为空不出引导页
                if (CSafConfig.cProduct == null || CSafConfig.cProduct.m_MainFormDisplayName == null)
                {
                    // Without a product there is no display name to key its entry, so both the
                    // guide and the status file are left untouched.
                    return;
                }

                //获取文件内容
                fileSystem.ReadFile("Config\\NoviceGuidance.txt", ref status);

                //获取不到文件的时候(新下载)
                if (status.Length <= 0)
                {
                    // When nothing is read, every known name is marked true. For a series whose
                    // product A holds sub-product A1, the text becomes
                    // A1:True》A:True》SafConfig:True. Each product's sub-products come before the
                    // product itself, and the SafConfig entry ends the text with no trailing
                    // separator.
                    foreach (var item in listSeries)
                    {
                        foreach (var menu in item.listProducts)
                        {
                            if (menu.m_SubsetProducts != null)
                            {
                                foreach (var sub in menu.m_SubsetProducts)
                                {
                                    status += string.Format("{0}:True》", sub.m_DisplayName);
                                }
                            }
                            status += string.Format("{0}:True》", menu.strNameDisplay);
                        }
                    }
                    // SafConfig is the key for the window-wide tour of the file and save controls,
                    // kept separate from each product's own tour.
                    status += "SafConfig:True";
                }

                //字符串处理成字典
                string[] entries = status.Trim().Split('》');
                // Name-to-flag map parsed from the status text; a flag of true means that tour has
                // not been shown yet.
                Dictionary<string, bool> noviceGuidStatus = new Dictionary<string, bool>();
                foreach (var item in entries)
                {
                    // Each entry is split at its colon into a name and a flag, and
                    // Convert.ToBoolean reads True or False in any letter case. A name that
                    // appears twice makes Add throw; the outer catch then logs it, so no guide is
                    // shown and the file is not rewritten.
                    noviceGuidStatus.Add(item.Split(':')[0], Convert.ToBoolean(item.Split(':')[1]));
                }

                // Flags are parsed before this check, but with no project nothing is flipped and
                // the status file keeps its old content.
                if (m_project == null)
                {
                    return;
                }

                // These three project controls are the roots from which every product-specific
                // search below starts.
                UserControl readToolBarProject = m_project.GetItem_ToolBarProject();
                UserControl readToolBarOperate = m_project.GetItem_ToolBarOperate();
                UserControl readMainArea = m_project.GetItem_MainArea();
                string productDisplayName = CSafConfig.cProduct.m_MainFormDisplayName;
                // First segment of the main area's runtime type name: a type named A.B.C gives A.
                // The product branches below match this with Contains and are not exclusive, so
                // more than one branch runs if the segment holds several markers.
                string typeNmae = readMainArea.GetType().ToString().Split('.')[0];

                m_list = new List<GuideInfo>();

                //这段会在SAFCONFIG第一运行时运行
                if (noviceGuidStatus["SafConfig"])
                {
                    // Window-wide tour. The open button is always added. Each save control is
                    // added only if ButtonDisplayControl left it visible, so products that hide
                    // saving get no steps for hidden controls.
                    m_list.Add(new GuideInfo() { Control = btnFile, defaultWH = 180, Content = (string)Application.Current.TryFindResource("Skip_Boot_Click_Project"), m_FloatingPosition = Floating.Bottom });
                    if (btnSave.Visibility == Visibility.Visible)
                    {
                        m_list.Add(new GuideInfo() { Control = btnSave, defaultWH = 150, Content = (string)Application.Current.TryFindResource("Skip_Boot_Click_Save"), m_FloatingPosition = Floating.Bottom });
                    }

                    if (btnSaveAsFile.Visibility == Visibility.Visible)
                    {
                        m_list.Add(new GuideInfo() { Control = btnSaveAsFile, defaultWH = 150, Content = (string)Application.Current.TryFindResource("Skip_Boot_Click_Save_as"), m_FloatingPosition = Floating.Bottom });
                    }
                    if (m_FileName.Visibility == Visibility.Visible)
                    {
                        m_list.Add(new GuideInfo() { Control = m_FileName, defaultWH = 150, Content = (string)Application.Current.TryFindResource("Skip_Boot_Project_Name"), m_FloatingPosition = Floating.Bottom });
                    }
                    // Cleared so that the window-wide steps appear only on the first run,
                    // whichever product it uses.
                    noviceGuidStatus["SafConfig"] = false;
                }

                //防止未添加
                if (!noviceGuidStatus.ContainsKey(productDisplayName))
                {
                    // A product missing from the file, for example one that was not in the product
                    // tree when the file was written, is treated as not yet toured.
                    noviceGuidStatus[productDisplayName] = true;
                }
                //这段会在各个产品第一运行时运行
                if (noviceGuidStatus[productDisplayName])
                {
                    // The relay branches search the project toolbar's direct visual children for a
                    // WrapPanel and take known buttons from it by Name. A button with a different
                    // name simply gets no step.
                    if (typeNmae.Contains("SaftyRelay8901"))
                    {
                        for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)readToolBarProject.Content); i++) 
                        {
                            Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)readToolBarProject.Content, i);
                            if (controlVisual is WrapPanel)
                            {
                                WrapPanel panel = (controlVisual as WrapPanel);
                                foreach (FrameworkElement item in panel.Children)
                                {
                                    if (item.Name == "t_Status")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Running_State"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                    else if(item.Name== "btnBuildProject")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_Compilation"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                    else if (item.Name == "btnSimulateProject")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Start_simulation"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                    else if (item.Name == "btnMonitor")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_Online"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                }
                            }
                        }
                        // One step covers the whole operate toolbar, with the zoom text and the
                        // undo/redo text joined into a single message.
                        m_list.Add(new GuideInfo()
                        {
                            Control = readToolBarOperate,
                            Content = (string)Application.Current.TryFindResource("Skip_Boot_View_Zoom")
                            +(string)Application.Current.TryFindResource("Skip_Boot_Undo_Redo"),
                            m_FloatingPosition = Floating.Right
                        });
                        // The main area is walked as nested Grids down to the rows named row_Top
                        // and m_bottom. Their named children become steps in the order they appear
                        // in the layout.
                        foreach (var item in (readMainArea.Content as Grid).Children)
                        {
                            if (item is Grid)
                            {
                                foreach (var sonItem in (item as Grid).Children)
                                {
                                    if ((sonItem as Grid).Name == "row_Top")
                                    {
                                        foreach (var en in (sonItem as Grid).Children)
                                        {
                                            if (en is Grid)
                                            {
                                                // Two row_Top panels get steps: the module list and
                                                // the work area. The work area's step carries its
                                                // own defaultWH of 250.
                                                if ((en as Grid).Name == "My_ModuleList")
                                                {
                                                    m_list.Add(new GuideInfo()
                                                    {
                                                        Control = (Grid)en,
                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_Function_block_list"),
                                                        m_FloatingPosition = Floating.Top
                                                    });
                                                }
                                                else if ((en as Grid).Name == "Work")
                                                {
                                                    m_list.Add(new GuideInfo()
                                                    {
                                                        Control = (Grid)en,
                                                        defaultWH = 250,
                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_Configuration_view_area"),
                                                        m_FloatingPosition = Floating.Center
                                                    });
                                                }
                                            }
                                        }
                                    }
                                    // The bottom row is searched four levels deep for the Border
                                    // named m_BottomConcole. The ContentControls in that Border's
                                    // Grid supply the compile-output and product-detail steps.
                                    if ((sonItem as Grid).Name == "m_bottom")
                                    {
                                        foreach (var en in (sonItem as Grid).Children)
                                        {
                                            if (en is Grid)
                                            {
                                                foreach (var inner in (en as Grid).Children)
                                                {
                                                    if (inner is Grid)
                                                    {
                                                        foreach (var innerChild in (inner as Grid).Children)
                                                        {
                                                            if (innerChild is Border)
                                                            {
                                                                if ((innerChild as Border).Name == "m_BottomConcole")
                                                                {
                                                                    var my_bottom = innerChild as Border;
                                                                    if (my_bottom != null)
                                                                    {
                                                                        foreach (var bottomChild in (my_bottom.Child as Grid).Children)
                                                                        {
                                                                            if (bottomChild is ContentControl)
                                                                            {
                                                                                if ((bottomChild as ContentControl).Name == "m_OutConsoleControl")
                                                                                {
                                                                                    m_list.Add(new GuideInfo()
                                                                                    {
                                                                                        Control = (ContentControl)bottomChild,
                                                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_Compilation_Results"),
                                                                                        m_FloatingPosition = Floating.TopLeft
                                                                                    });
                                                                                }
                                                                                else if ((bottomChild as ContentControl).Name == "m_BasicInforControl")
                                                                                {
                                                                                    m_list.Add(new GuideInfo()
                                                                                    {
                                                                                        Control = (ContentControl)bottomChild,
                                                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_product_details"),
                                                                                        m_FloatingPosition = Floating.TopLeft
                                                                                    });
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The 8903 relay gets the same toolbar and operate-bar steps as the 8901, but
                    // no main-area steps.
                    if (typeNmae.Contains("SaftyRelay8903"))
                    {
                        for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)readToolBarProject.Content); i++)
                        {
                            Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)readToolBarProject.Content, i);
                            if (controlVisual is WrapPanel)
                            {
                                WrapPanel panel = (controlVisual as WrapPanel);
                                foreach (FrameworkElement item in panel.Children)
                                {
                                    if (item.Name == "t_Status")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Running_State"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                    else if (item.Name == "btnBuildProject")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_Compilation"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                    else if (item.Name == "btnSimulateProject")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Start_simulation"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                    else if (item.Name == "btnMonitor")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = item,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_Online"),
                                            m_FloatingPosition = Floating.Right
                                        });
                                    }
                                }
                            }
                        }
                        m_list.Add(new GuideInfo()
                        {
                            Control = readToolBarOperate,
                            Content = (string)Application.Current.TryFindResource("Skip_Boot_View_Zoom")
                            + (string)Application.Current.TryFindResource("Skip_Boot_Undo_Redo"),
                            m_FloatingPosition = Floating.Right
                        });
                    }

                    // In this layout each toolbar group is a child of a root Grid, so the search
                    // goes one level further: each group's direct visual children are matched by
                    // Name, and unnamed ones are skipped.
                    if (typeNmae.Contains("TI_H"))
                    {
                        foreach (var item in (readToolBarProject.Content as Grid).Children)
                        {
                            for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)item); i++)
                            {
                                Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)item, i);
                                if (!string.IsNullOrEmpty((controlVisual as FrameworkElement).Name.ToString()))
                                {
                                    if ((controlVisual as FrameworkElement).Name == "BtnSetCommParameter")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Communication_parameter_setting"),
                                            m_FloatingPosition = Floating.Left
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "portName")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Equipment_selection"),
                                            m_FloatingPosition = Floating.Left
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_Upload")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Data_upload"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_Download")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Data_download"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_WriteIntoFlash"
                                        && (controlVisual as FrameworkElement).Visibility == Visibility.Visible)
                                    {
                                        // The flash-write step is added only while its button is
                                        // visible, unlike the other toolbar buttons in this
                                        // branch.
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Confirm_writing_flash"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_StartMonitor")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_monitoring"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                }
                            }
                        }

                        //GCM菜单按钮
                        Grid MenuListGrid = ControlQuerier.GetVisualChild<Grid>((readMainArea.Content as Grid), "MenuListGrid");
                        // The menu grid is looked up by the name MenuListGrid anywhere below the
                        // main area's root Grid rather than along a fixed path.
                        m_list.Add(new GuideInfo()
                        {
                            Control = MenuListGrid,    
                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Menu_jump"),
                            m_FloatingPosition = Floating.Center
                        });

                        //注意哦，以下这段是为TI产品增加寻找小控件方法，因为其他产品的交互界面整体都是一个控件，可以直接找到对应的控件
                        foreach (var item in (readMainArea.Content as Grid).Children)
                        {
                            // Only named Grids under the main area are searched. Inside them, each
                            // ScrollViewer's content Grid holds the rows, and every row named
                            // OneRowContent supplies a parameter-area step plus its wiring-diagram
                            // and range-chart views.
                            if (item is Grid && !string.IsNullOrEmpty((item as Grid).Name))
                            {
                                for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)item); i++)
                                {
                                    Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)item, i);
                                    if (controlVisual is Grid)
                                    {
                                        foreach (var child in (controlVisual as Grid).Children)
                                        {
                                            foreach (var row in ((child as ScrollViewer).Content as Grid).Children)
                                            {
                                                if ((row as Grid).Name == "OneRowContent")
                                                {
                                                    // The parameter area is the UserControl named
                                                    // configuration inside the row, which gives one step
                                                    // for each matching row.
                                                    UserControl subChild =
                                                        ControlQuerier.GetVisualChild<UserControl>((Visual)row, "configuration");

                                                    m_list.Add(new GuideInfo()
                                                    {
                                                        Control = subChild,
                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_Parameter_area"),
                                                        m_FloatingPosition = Floating.Center
                                                    });

                                                    foreach (var rowPart in (row as Grid).Children)
                                                    {
                                                        if (rowPart is StackPanel)
                                                        {
                                                            foreach (var view in (rowPart as StackPanel).Children)
                                                            {
                                                                // Views in the row's StackPanels are matched by
                                                                // name. The two ifs are checked independently for
                                                                // each view.
                                                                if ((view as UserControl).Name == "m_WiringDiagramView")
                                                                {
                                                                    m_list.Add(new GuideInfo()
                                                                    {
                                                                        Control = (UserControl)view,
                                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_Wiring_diagram_display"),
                                                                        m_FloatingPosition = Floating.Right
                                                                    });
                                                                }
                                                                if ((view as UserControl).Name == "m_RangeChartView")
                                                                {
                                                                    m_list.Add(new GuideInfo()
                                                                    {
                                                                        Control = (UserControl)view,
                                                                        Content = (string)Application.Current.TryFindResource("Skip_Boot_Configuration_view_display"),
                                                                        m_FloatingPosition = Floating.None
                                                                    });
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The WSG toolbar steps differ from TI's: they cover the search button and the
                    // address field and have no flash-write step.
                    if (typeNmae.Contains("WSG"))
                    {
                        foreach (var item in (readToolBarProject.Content as Grid).Children)
                        {
                            for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)item); i++)
                            {
                                Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)item, i);
                                if (!string.IsNullOrEmpty((controlVisual as FrameworkElement).Name.ToString()))
                                {
                                    if ((controlVisual as FrameworkElement).Name == "Search")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Device_search"),
                                            m_FloatingPosition = Floating.Left
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "txt_IpAddress")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Device_communication_address"),
                                            m_FloatingPosition = Floating.Left
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_Upload")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Data_upload"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_Download")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Data_download"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btn_StartMonitor")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_monitoring"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                }
                            }
                        }

                        //WSG菜单按钮
                        Grid MenuListGrid = ControlQuerier.GetVisualChild<Grid>((readMainArea.Content as Grid), "MenuListGrid");
                        m_list.Add(new GuideInfo()
                        {
                            Control = MenuListGrid,
                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Menu_jump"),
                            m_FloatingPosition = Floating.Center
                        });


                        //注意哦，以下这段是为TI产品增加寻找小控件方法，因为其他产品的交互界面整体都是一个控件，可以直接找到对应的控件
                        foreach (var item in (readMainArea.Content as Grid).Children)
                        {
                            if (item is Grid && !string.IsNullOrEmpty((item as Grid).Name))
                            {
                                for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)item); i++)
                                {
                                    Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)item, i);
                                    if (controlVisual is Grid)
                                    {
                                        foreach (var child in (controlVisual as Grid).Children)
                                        {
                                            foreach (var row in ((child as ScrollViewer).Content as Grid).Children)
                                            {
                                                if ((row as Grid).Name == "OneRowContent")
                                                {
                                                    // For WSG the step targets the StackPanel inside the
                                                    // configuration control's content rather than the
                                                    // control itself. The step is skipped when that
                                                    // content is null.
                                                    UserControl ControlNoTI = (UserControl)ControlQuerier.GetVisualChild<UserControl>((Visual)row, "configuration").Content;
                                                    if (ControlNoTI != null)
                                                    {
                                                        var stackPanelNoTI = (StackPanel)ControlNoTI.Content;
                                                        m_list.Add(new GuideInfo()
                                                        {
                                                            Control = stackPanelNoTI,
                                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Parameter_area"),
                                                            m_FloatingPosition = Floating.Center
                                                        });
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // All Bamboo steps use defaultWH 200. The menu, the zoom box and the undo/redo
                    // panel are each added only when ControlQuerier finds them.
                    if (typeNmae.Contains("Bamboo"))
                    {
                        foreach (var item in (readToolBarProject.Content as Grid).Children)
                        {
                            for (int i = 0; i < VisualTreeHelper.GetChildrenCount((FrameworkElement)item); i++)
                            {
                                Visual controlVisual = (Visual)VisualTreeHelper.GetChild((FrameworkElement)item, i);
                                if (!string.IsNullOrEmpty((controlVisual as FrameworkElement).Name.ToString()))
                                {
                                    if ((controlVisual as FrameworkElement).Name == "BtnBack")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            defaultWH = 200,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Page_Jump"),
                                            m_FloatingPosition = Floating.Left
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "t_Status")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            defaultWH = 200,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Running_State"),
                                            m_FloatingPosition = Floating.Left
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btnBuildProject")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            defaultWH = 200,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_Compilation"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                    else if ((controlVisual as FrameworkElement).Name == "btnMonitor")
                                    {
                                        m_list.Add(new GuideInfo()
                                        {
                                            Control = (controlVisual) as FrameworkElement,
                                            defaultWH = 200,
                                            Content = (string)Application.Current.TryFindResource("Skip_Boot_Turn_Online"),
                                            m_FloatingPosition = Floating.Bottom
                                        });
                                    }
                                }
                            }
                        }

                        // btnMenu is looked up as a Menu below the project toolbar's root Grid.
                        var modelListGrid = ControlQuerier.GetVisualChild<Menu>(((Grid)(readToolBarProject).Content), "btnMenu");
                        if (modelListGrid != null)
                        {
                            m_list.Add(new GuideInfo()
                            {
                                Control = modelListGrid,
                                defaultWH = 200,
                                Content = (string)Application.Current.TryFindResource("Skip_Boot_View_Control"),
                                m_FloatingPosition = Floating.Right
                            });
                        }

                        // The zoom box and the undo/redo panel come from the operate toolbar as
                        // separate steps, whereas the relay branches use one combined step for
                        // that toolbar.
                        var ZoomRateCoBox = ControlQuerier.GetVisualChild<ComboBox>((Grid)readToolBarOperate.Content, "ZoomRate");
                        if (ZoomRateCoBox != null)
                        {
                            m_list.Add(new GuideInfo()
                            {
                                Control = ZoomRateCoBox,
                                defaultWH = 200,
                                Content = (string)Application.Current.TryFindResource("Skip_Boot_View_Zoom"),
                                m_FloatingPosition = Floating.Right
                            });
                        }
                        var RedoUndo = ControlQuerier.GetVisualChild<WrapPanel>((Grid)readToolBarOperate.Content, "Redo_Undo");
                        if (RedoUndo != null)
                        {
                            m_list.Add(new GuideInfo()
                            {
                                Control = RedoUndo,
                                defaultWH = 200,
                                Content = (string)Application.Current.TryFindResource("Skip_Boot_Undo_Redo"),
                                m_FloatingPosition = Floating.Right
                            });
                        }
                    }

                    // The product is marked as toured even when its type matched no branch and no
                    // step was added, so its tour will not be offered on later runs.
                    noviceGuidStatus[productDisplayName] = false;
                }
                // A guide is created only when there are steps. On later runs, with every flag
                // false, the list stays empty.
                if(m_list.Count > 0)
                {
                    GuideVols guideVols = new GuideVols(this, m_list, true);
                }
                string result = "";
                // Flags are written back in the same name:flag》 form. A bool formats as True or
                // False, which Convert.ToBoolean reads back on the next run.
                foreach (var item in noviceGuidStatus)
                {
                    result += string.Format("{0}:{1}》", item.Key, item.Value);
                }
                // Drops the trailing separator so the text matches the form parsed at the top.
                result = result.Remove(result.Length - 1, 1);

                //判断与上次记录是否一致
                if (result != status.Trim())
                {
                    fileSystem.WriteFile("Config\\NoviceGuidance.txt", result);
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in parsing or in walking the visual tree, is only logged.
                // The guide is skipped and the window keeps working.
                LogHelp.WriteInfoLog(string.Format("新手引导异常》{0}", ex));
            }
        }

        /// <summary>
        /// Copies the current product's ioem links into the shared ODM info and updates the help,
        /// WeChat, web, service and save controls to match. It runs at the end of SetProject.
        /// </summary>
        private void ButtonDisplayControl()
        {
            //显示说明文档的路径
            string path = "";
            // The manual's name depends on the UI language, and HelpInfo is used as a prefix: a
            // HelpInfo of Docs\ with English gives Docs\Manual_US.pdf. An empty HelpInfo, or any
            // other language, leaves path empty.
            if (!string.IsNullOrEmpty(CSafConfig.cProduct.ioem.HelpInfo))
            {
                switch (ThemesController.language)
                {
                    case ThemesController.Language.Chinese:
                        path = CSafConfig.cProduct.ioem.HelpInfo + "Manual.pdf";
                        break;
                    case ThemesController.Language.English:
                        path = CSafConfig.cProduct.ioem.HelpInfo + "Manual_US.pdf";
                        break;
                    case ThemesController.Language.Russian:
                        path = CSafConfig.cProduct.ioem.HelpInfo + "Manual_RU.pdf";
                        break;
                    default:
                        break;
                }
            }
            // Assigned even when empty, so it always replaces the manual path of any earlier
            // product.
            CSafConfig.cOdmCfgInfo.m_cInfo.HelpInfo = path;//值为ioem信息文件配置路径
            CSafConfig.cOdmCfgInfo.m_cInfo.WeChatInfo = CSafConfig.cProduct.ioem.WeChatInfo;//值为ioem信息文件配置路径
            CSafConfig.cOdmCfgInfo.m_cInfo.OfficalWebInfo = CSafConfig.cProduct.ioem.OfficalWebInfo;//值为ioem信息文件配置路径
            CSafConfig.cOdmCfgInfo.m_cInfo.CustomerServiceInfo = CSafConfig.cProduct.ioem.CustomerServiceInfo;//值为ioem信息文件配置路径

            //刷新几个Command按钮的显示状况
            Help.Visibility = CSafConfig.cOdmCfgInfo.m_cInfo.HelpInfoShow;
            // These visibilities come from the ODM info's show properties, which are read after
            // the new values above have been assigned.
            WeChat.Visibility = CSafConfig.cOdmCfgInfo.m_cInfo.WeChatInfoShow;
            Web.Visibility = CSafConfig.cOdmCfgInfo.m_cInfo.OfficalWebInfoShow;
            CustomService.Visibility = CSafConfig.cOdmCfgInfo.m_cInfo.CustomerServiceInfoShow;

            //隐藏保存
            btnSave.Visibility = CSafConfig.cProduct.ioem.IsHideSave ? Visibility.Collapsed : Visibility.Visible;
            // IsHideSave hides save, save-as, the file name box and the project logo together.
            // Window_KeyDown and NoviceGuidance both check these visibilities, so the same flag
            // also turns off Ctrl+S and the save steps of the tour.
            btnSaveAsFile.Visibility = CSafConfig.cProduct.ioem.IsHideSave ? Visibility.Collapsed : Visibility.Visible;
            m_FileName.Visibility = CSafConfig.cProduct.ioem.IsHideSave ? Visibility.Collapsed : Visibility.Visible;
            ProjectLogo.Visibility = CSafConfig.cProduct.ioem.IsHideSave ? Visibility.Collapsed : Visibility.Visible;

            ProcessTool.CloseSimulator("Wpf.Loading");//关闭进度条
        }


        /// <summary>
        /// 设置界面内容
        /// </summary>
        /// <param name="project"></param>
        public void SetProject(IProject project)
        {
            // Subscribing here means edits in every project placed in this window mark the file as
            // unsaved. CloseLastProject removes the handler again through CSafConfig.cProject.
            project.OnProjectContentChanged += Project_OnProjectContentChanged;
            ModelMainArea.Content = project.GetItem_MainArea();
            ToolBar_Operate.Content = project.GetItem_ToolBarOperate();
            ToolBar_Project.Content = project.GetItem_ToolBarProject();
            // The project-file toolbar is optional. A null control collapses its slot instead of
            // leaving an empty bar.
            UserControl toolBarProjectfile = project.GetItem_ToolBarProjectfile();
            if (toolBarProjectfile != null)
            {
                ToolBar_Projectfile.Visibility = Visibility.Visible;
                ToolBar_Projectfile.Content = toolBarProjectfile;
            }
            else
            {
                ToolBar_Projectfile.Visibility = Visibility.Collapsed;
            }
            // strProductName and ButtonDisplayControl read CSafConfig.cProduct, not the project
            // passed in, so the matching product must already be current when SetProject is
            // called.
            m_project = project;
            strProductName.Text = CSafConfig.cProduct.m_MainFormDisplayName;
            ButtonDisplayControl();
        }

        /// <summary>
        /// 关闭上一个工程
        /// </summary>
        public void CloseLastProject()
        {
            // Detaches from CSafConfig.cProject, so it must run while that field still refers to
            // the outgoing project. Once the field is replaced, the old project's handler stays
            // attached and its edits keep marking the file unsaved.
            if (CSafConfig.cProject != null)
            {
                CSafConfig.cProject.OnProjectContentChanged -= Project_OnProjectContentChanged;
            }
        }

        /// <summary>
        /// 清除界面内容
        /// </summary>
        public void ClearProject()
        {
            // Empties the three main slots and forgets the project. The project-file toolbar and
            // the change subscription are left as they are.
            ModelMainArea.Content = null;
            ToolBar_Operate.Content = null;
            ToolBar_Project.Content = null;
            m_project = null;
        }

        /// <summary>
        /// 工程内容发生变化的事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Project_OnProjectContentChanged(object sender, BaseEventArgs e)
        {
            // Only a content-tree change counts as an edit: it flags the file as unsaved and asks
            // for an auto-save. Every other message is ignored.
            switch (e.Message)
            {
                case MessageType.ContentTreeModify:
                    CSafConfig.cFileManage.m_OperateState = CFileManage.Filestate.HasFileNotSaved;
                    CSafConfig.cFileManage.m_autoSaveState = CFileManage.AutoSaveState.NeedSave;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 清除界面内容
        /// </summary>
        public void ClearPorject()
        {
            // Same steps as ClearProject. Border_Drop calls this one after a failed open.
            ModelMainArea.Content = null;
            ToolBar_Operate.Content = null;
            ToolBar_Project.Content = null;
            m_project = null;
        }

        /// <summary>
        /// 设置窗体属性
        /// </summary>
        private void SetWindow()
        {
            // Sizing keeps the 1447 by 1033 proportion unless the screen is too small. On a
            // 1600-high screen two thirds is about 1066.7, which is above 1033, so Height becomes
            // 1066.7 and Width about 1494.2. On a 1080-high screen two thirds is 720, so the fixed
            // 1447 by 1033 is used. On a 900-high screen Height becomes 860 and Width is the full
            // screen width.
            if (1033 < SystemParameters.PrimaryScreenHeight * 2 / 3)//当分辨率高度大于窗口高度的1.5倍时
            {
                Height = SystemParameters.PrimaryScreenHeight * 2 / 3;
                Width = Height * 1447 / 1033;
            }
            else if (1033 < SystemParameters.PrimaryScreenHeight)//当可用区域高度大于窗口高度时
            {
                Height = 1033;
                Width = 1447;
            }
            else//可用区域高度小于窗口高度时
            {
                Height = SystemParameters.PrimaryScreenHeight - 40;
                Width = SystemParameters.PrimaryScreenWidth;
            }
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Adds nothing beyond the base call.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// 窗口关闭并保存提示相关操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing goes ahead only if CloseFile agrees. The temp files are cleared and the
            // directories saved only in that case, so a cancelled close keeps the auto-save data.
            if (CloseFile())
            {
                CSafConfig.cFileManage.ClearTempFile();//清除缓存文件
                CSafConfig.cFileManage.SaveDirectorys(); //保存缓存目录
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 窗口最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowMinimize();
        }


        /// <summary>
        /// 窗口最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMaximize_Click(object sender, RoutedEventArgs e)
        {
            WindowMaximize();
        }

        /// <summary>
        /// 双击标题栏最大化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The flag is set on every double-click wherever it lands, so the next mouse move is
            // always ignored.
            isDoubleClick = true;
            // Only a double-click directly on the File element toggles maximize.
            // Mouse.DirectlyOver reports the topmost element, so a click on a child of File does
            // not count.
            if (Mouse.DirectlyOver == File)
            {
                WindowMaximize();
            }
        }

        /// <summary>
        /// 关闭按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // Drags only from the File element, and only while the button event that reached this
            // handler is still under way.
            if (Mouse.DirectlyOver == File)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 打开文件--旧文件对话框还是新项目对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFile_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor set here is not reset within this method.
            Mouse.OverrideCursor = Cursors.Wait;//鼠标显示加载

            OpenFile();
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// 文件另存为
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaveAsFile_Click(object sender, RoutedEventArgs e)
        {
            SaveAsFile();
        }

        public static bool IsUrl(string str)
        {
            try
            {
                string pattern = @"^http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?$";
                return Regex.IsMatch(str, pattern);
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// 客户服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The service info is either a URL, which is opened through the shell, or text
                // that is shown in a message box.
                string strNode = CSafConfig.cOdmCfgInfo.m_cInfo.CustomerServiceInfo;

                if (IsUrl(strNode))
                {
                    Process.Start(new ProcessStartInfo(strNode) { UseShellExecute = true });
                }
                else
                {
                    // The text is split at semicolons and its first part is tried as a resource
                    // key. Phone;123 with a Phone resource shows the tip, the resource text and
                    // 123. Without that resource it shows Phone :123. Text with no semicolon is
                    // shown whole.
                    string[] nodes = strNode.Split(';');
                    var nameResource = this.TryFindResource(nodes[0]);
                    if (nodes.Length < 2)
                        MessageBox.Show(this.FindResource("ServiceTip")?.ToString() + " " + strNode);
                    else if (nameResource == null)
                        MessageBox.Show(this.FindResource("ServiceTip")?.ToString() + " " + nodes[0] + " :" + nodes[1]);
                    else
                        MessageBox.Show(this.FindResource("ServiceTip")?.ToString() + " " + nameResource.ToString() + " " + nodes[1]);
                }
            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged, so a failure here propagates out of the click
                // handler.
                throw;
            }
        }

        /// <summary>
        /// 显示官网
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Web_Click(object sender, RoutedEventArgs e)
        {
            // Opens the shared web address through the shell, so the system's default handler for
            // the address opens it.
            Process.Start(new ProcessStartInfo(CSafConfig.cOdmCfgInfo.m_cInfo.OfficalWebInfo) { UseShellExecute = true });
        }

        /// <summary>
        /// 弹出微信公众号弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WeChat_Click(object sender, RoutedEventArgs e)
        {
            WeChatWindow w = new WeChatWindow();
            w.ShowDialog();
        }

        /// <summary>
        /// 打开说明文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The manual path set by ButtonDisplayControl is relative and is joined to the
                // program directory. Any failure to start the process shows the message below.
                ProcessStartInfo procStartInfo = new ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = DirectoryToolEx.GetCurrentDirectory() + "\\" + CSafConfig.cOdmCfgInfo.m_cInfo.HelpInfo
                };
                Process.Start(procStartInfo);

            }
            catch (Exception)
            {
                MessageBox.Show("打开说明文档失败！");
            }
        }

        /// <summary>
        /// 窗口状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // A maximized window gets an 8-unit margin and is moved to the top-left corner of the
            // screen that holds its bottom-right corner. Restoring removes the margin. The
            // button's glyph and tooltip switch between the restore and maximize forms.
            if (WindowState == WindowState.Maximized)
            {
                BtnMaximize.Content = "\xF2D2";
                BtnMaximize.ToolTip = this.TryFindResource("RestoreWindow");
                windowborder.Margin = new Thickness(8);
                //当窗体变为最大化时，根据位置进行判断系统
                System.Windows.Forms.Screen scr = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)(Left + Width), (int)(Top + Height))); //判断窗体完全位于屏幕所在系统 
                Left = scr.Bounds.Left;
                Top = scr.Bounds.Top;
            }
            else
            {
                BtnMaximize.Content = "\xF2D0";
                BtnMaximize.ToolTip = this.TryFindResource("Maximize");
                windowborder.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// 选型界面-打开工程
        /// </summary>
        public void OpenFile()
        {
            // Any earlier selection dialog is disposed first, so this method always works with a
            // fresh one.
            if (productSelect != null)
            {
                productSelect.Dispose();
                productSelect = null;
                Console.WriteLine("关闭选型界面！");
            }
            Console.WriteLine("初始化选型界面！");
            // With a project open, the project must allow opening another file. If it refuses, its
            // message is shown and no dialog opens.
            if (m_project != null)
            {
                string message = "";
                if (m_project.IfAllowed_OpenFile(ref message))
                {
                    productSelect = new ProductSelect(CSafConfig.cUserManage);
                    productSelect.ShowDialog();
                }
                else
                {
                    ShowMessageToolEx.Show(message);
                }
            }
            else
            {
                productSelect = new ProductSelect(CSafConfig.cUserManage);
                productSelect.ShowDialog();
            }
            // The dialog is disposed as soon as ShowDialog returns, whichever branch ran.
            if (productSelect != null)
            {
                productSelect.Dispose();
                productSelect = null;
                Console.WriteLine("关闭选型界面！");
            }
        }

        /// <summary>
        /// 保存文件,同时清除历史
        /// </summary>
        public void SaveFile()
        {
            // Factory-level users are refused before any project check is made.
            if (CSafConfig.cUserManage.m_cUserCurrent.m_eAuthority == SafConfigExInterface.classUser.CUserBase.ENUM_Authority.eFactory)
            {
                ShowMessageToolEx.Show("工厂用户未开放此功能");
                return;
            }
            if (m_project == null)
            {
                return;
            }
            string message = "";
            // The project decides whether saving is allowed and supplies the reason when it isn't;
            // the file manager does the actual writing.
            if (m_project.IfAllowed_SaveFile(ref message))
            {
                CSafConfig.cFileManage.AppSaveFile(m_project);
            }
            else
            {
                ShowMessageToolEx.Show(message);
            }
        }

        /// <summary>
        /// 文件另存为，另存为文件的同时，保存历史记录
        /// </summary>
        public void SaveAsFile()
        {
            // Same gate as SaveFile, but using the project's save-as check and the file manager's
            // save-as.
            if (CSafConfig.cUserManage.m_cUserCurrent.m_eAuthority == SafConfigExInterface.classUser.CUserBase.ENUM_Authority.eFactory)
            {
                ShowMessageToolEx.Show("工厂用户未开放此功能");
                return;
            }
            if (m_project == null)
            {
                return;
            }
            string message = "";
            if (m_project.IfAllowed_SaveAsFile(ref message))
            {
                CSafConfig.cFileManage.AppSaveAsFile(m_project);
            }
            else
            {
                ShowMessageToolEx.Show(message);
            }
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        /// <returns></returns>
        public bool CloseFile()
        {
            // Returns true when there is nothing to close or when the file manager closes the
            // project. The project's save-as permission acts as the gate, and AppCloseFile
            // receives m_project by reference, so it can change this field.
            string message = "";
            if (m_project != null)
            {
                if (m_project.IfAllowed_SaveAsFile(ref message))
                {
                    if (CSafConfig.cFileManage.AppCloseFile(ref m_project))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    ShowMessageToolEx.Show(message);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        #region Window事件

        public void WindowMinimize()
        {
            WindowState = WindowState.Minimized;
        }

        #region 最大化窗口并隐藏按钮
        /// <summary>
        /// The maximize call is wrapped so that a failure shows its message instead of leaving the
        /// handler.
        /// </summary>
        private void MaximizeOperation()//隐藏按键
        {
            try
            {
                WindowState = WindowState.Maximized;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
        #endregion

        #region 还原窗口并显示按钮
        /// <summary>
        /// Restoring also clears the maximized margin that Window_StateChanged set.
        /// </summary>
        private void MaximizeReverse()//显示按键
        {
            WindowState = WindowState.Normal;
            windowborder.Margin = new Thickness(0);
        }

        /// <summary>
        /// Toggles the window: any state other than maximized, including minimized, leads to
        /// maximize.
        /// </summary>
        public void WindowMaximize()
        {
            if (WindowState != WindowState.Maximized)
            {
                MaximizeOperation();
            }
            else MaximizeReverse();
        }
        #endregion

        //记录Left,Top,Width,Height
        private void SetLastPosition()
        {
            try
            {
                // RestoreBounds is the normal-state rectangle, so a window that is maximized or
                // minimized still stores its restored size.
                Properties.Settings.Default.WindowPosition = RestoreBounds;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                LogHelp.WriteErrorLog(ex);
            }
        }

        //获取上一次位置
        private void GetLastPosition()
        {
            try
            {
                // Exceptions serve as signals here. A zero width means nothing was saved yet, and
                // a width beyond the work area means the saved size no longer fits. Any other
                // failure reaches the same catch, matches neither message and leaves the size
                // unchanged.
                Rect bounds = Properties.Settings.Default.WindowPosition;
                if (bounds.Width == 0)
                {
                    throw new Exception("nullBound");
                }
                else if (bounds.Width > SystemParameters.WorkArea.Width)
                {
                    throw new Exception("widthOutOfRange");
                }
                else
                {//尺寸合适
                    Top = bounds.Top;
                    Left = bounds.Left;
                    Width = bounds.Width;
                    Height = bounds.Height;
                }
            }
            //首次进入
            catch (Exception ex)
            {//首次进入，获取一个适宜的尺寸，放正中
                if (ex.Message == "nullBound")
                {
                    // When nothing was saved, the window takes two thirds of the work-area width
                    // at the 1447 to 1033 proportion and is centred. A 1920 by 1040 work area
                    // gives 1280 by about 913.8, at left 320 and top about 63.1.
                    Width = SystemParameters.WorkArea.Width * 2 / 3;
                    Height = Width * 1033 / 1447;
                    Left = (SystemParameters.WorkArea.Width - Width) / 2;
                    Top = (SystemParameters.WorkArea.Height - Height) / 2;
                }
                else if (ex.Message == "widthOutOfRange")
                {
                    // Ratio of the primary screen's height in pixels to its height in WPF units:
                    // 1560 / 1040 gives 1.5 at 150% scaling. The screen holding the window's
                    // horizontal centre is found, and the window fills that screen's working area,
                    // converted back to WPF units.
                    double ratio = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height / SystemParameters.WorkArea.Height;
                    foreach (System.Windows.Forms.Screen scr in System.Windows.Forms.Screen.AllScreens)
                    {
                        if (this.Left + this.ActualWidth / 2 >= scr.WorkingArea.Left
                            && this.Left + this.ActualWidth / 2 < scr.WorkingArea.Left + scr.WorkingArea.Width)
                        {
                            Left = scr.WorkingArea.Left / ratio;
                            Top = scr.WorkingArea.Top / ratio;
                            Width = scr.WorkingArea.Width / ratio;
                            Height = scr.WorkingArea.Height / ratio;
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region 快捷键
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+S saves only when both save buttons are visible, so products with IsHideSave
            // get no shortcut. The key is marked handled only when a save is attempted.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (Keyboard.IsKeyDown(Key.S) && btnSaveAsFile.Visibility == Visibility.Visible && btnSave.Visibility == Visibility.Visible)
                {
                    SaveFile();
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region 窗口最大化下的拖动

        /// <summary>
        /// Dragging a maximized window by the File element first restores it and then starts
        /// DragMove. The move right after a double-click is skipped, and a Cross override cursor
        /// prevents the drag.
        /// </summary>
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDoubleClick)
            {
                isDoubleClick = false;
                return;
            }
            if (WindowState == WindowState.Maximized
                && Mouse.DirectlyOver == File
                && e.LeftButton == MouseButtonState.Pressed
                && Mouse.OverrideCursor != Cursors.Cross)
            {
                MaximizeReverse();
                DragMove();
            }
        }

        private void Border_DragEnter(object sender, DragEventArgs e)
        {
            // The paths are read on entry and kept for Border_Drop. The lock mask shows only when
            // at least one path is present.
            files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files != null)
            {
                m_LockMask.Visibility = (files.Length > 0) ? Visibility.Visible : Visibility.Collapsed;
            }

        }

        private void Border_DragLeave(object sender, DragEventArgs e)
        {
            m_LockMask.Visibility = Visibility.Collapsed;
        }

        private void Border_Drop(object sender, DragEventArgs e)
        {
            // If DragEnter captured no files, the drop is ignored and left unhandled.
            if (files != null)
            {
                // Only the first dropped file is used, and only if its last dot-separated part is
                // scfgx in any letter case: a.b.SCFGX qualifies, while a name without a dot is
                // compared as a whole.
                if (files[0].ToString().Split('.').Last().ToLower() == "scfgx")
                {
                    try
                    {
                        //关闭当前工程（未保存时提示是否保存），取消则不打开
                        if (!CloseFile())
                        {
                            // If the current project can't be closed, because saving was cancelled
                            // or refused, nothing is opened; the finally block still hides the
                            // mask.
                            return;
                        }

                        //显示加载进度条
                        ProcessTool.OpenSimulator("Config", "Wpf.Loading", false);

                        //打开工程
                        if (CSafConfig.cFileManage.AppOpenFile(ref CSafConfig.cProduct, ref CSafConfig.cProject, files[0], CSafConfig.cProductManage))
                            SetProject(CSafConfig.cProject);
                        else
                            ClearPorject();
                    }
                    catch (Exception)
                    {
                        //工程打开失败跳出提示信息
                        ShowMessageToolEx.Show(Application.Current.TryFindResource("EngineeringDragLoadingFailed") as string);
                    }
                    finally
                    {
                        //关闭加载进度条
                        ProcessTool.CloseSimulator("Wpf.Loading");
                        //关闭锁定画面
                        m_LockMask.Visibility = Visibility.Collapsed;
                    }

                }
                // Reached for any file list, including files that are not scfgx, so the mask
                // always goes away and the drop is marked handled.
                m_LockMask.Visibility = Visibility.Collapsed;
                e.Handled = true;
            }
        }
        #endregion
    }
}
