/*
 * Applies a theme from ProgramThemeStyle.dll to AvalonDock and HandyControl resources, then builds
 * the series and product tree from product plugins in the application folder. The constructor sets
 * up themes synchronously and starts Init on a new thread. Init loads every DLL and collects
 * IProducts instances into listIPoroducts, then turns their products into ItemProduct rows off the
 * UI thread. It then queues work on the dispatcher to read SeriesConfig.json into cSeries, attach
 * each row to its series, sort by CodeName and append padding entries. Both
 * GetProductInstanceByCodeName overloads search listIPoroducts, so they return null until Init has
 * filled it.
 */
using AvalonDock;
using AvalonDock.Themes;
using LocalTool.Themes;
using LocalTool.Tools;
using Newtonsoft.Json;
using SafConfig.FileManage;
using SafConfigExInterface.classProduct;
using SafConfigExInterface.InterfaceProduct;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace SafConfig.ProductModel
{
    public class CProductManage: LocalTool.BaseINotify.BaseModel
    {
        public eProductDescription ProductDescription { get; set; }

        private DrawingImage _imgProduct;
        /// <summary>
        /// Setting this also switches ProductDescription to svg, so whichever of the two image
        /// properties was assigned last decides the kind.
        /// </summary>
        public DrawingImage m_ImgProduct
        {
            get { return _imgProduct; }
            set
            {
                _imgProduct = value;
                ProductDescription = eProductDescription.svg;
                OnPropertyChanged("m_ImgProduct");
            }
        }

        private string imagePath;
        /// <summary>
        /// This setter raises no change notification; it only stores the path and switches
        /// ProductDescription to jpg.
        /// </summary>
        public string m_ImagePath
        {
            set
            {
                imagePath = value;
                ProductDescription = eProductDescription.jpg;
            }

            get { return imagePath; }
        }

        #region 初始化系列和产品
        /// <summary>
        /// Stays null until the dispatcher callback queued by Init deserializes SeriesConfig.json.
        /// </summary>
        public CSeries cSeries;
        public ObservableCollection<ItemSeries> ListSeriesAndProduct = new ObservableCollection<ItemSeries>();
        /// <summary>
        /// Replaced and filled by Init from plugin DLLs; it is the only source the lookup methods
        /// search.
        /// </summary>
        List<IProducts> listIPoroducts = new List<IProducts>();

        /// <summary>
        /// One UI row per plugin product, copied field by field in Init, which also sets the
        /// expander fields from the product's subset list.
        /// </summary>
        public class ItemProduct : LocalTool.BaseINotify.BaseModel
        {
            /// <summary>
            /// 画图路径
            /// </summary>
            public string strDrawImgPath { get; set; }

            public string strDrawImgPath_US { get; set; }
            public string CodeName { get; set; }
            /// <summary>
            ///  模块名称
            /// </summary>
            public string strNameDisplay { get; set; }

            public string ID_String_Series { get; set; }

            public byte configID { get; set; }

            public ObservableCollection<CProductBase> m_SubsetProducts { get; set; }

            private string _Extendimageval;

            public string m_Extendimageval
            {
                get { return _Extendimageval; }
                set { _Extendimageval = value; OnPropertyChanged("m_Extendimageval"); }
            }

            public bool m_SubsetProducts_Visibility { get; set; }

            private double _ExtendHeight;

            public double m_ExtendHeight
            {
                get { return _ExtendHeight; }
                set { _ExtendHeight = value; OnPropertyChanged("m_ExtendHeight"); }
            }

            public double m_ExtendWidth { get; set; }
        }
        /// <summary>
        /// listProducts is a public field rather than a property; Init fills it and later clears
        /// and refills the same instance.
        /// </summary>
        public class ItemSeries: LocalTool.BaseINotify.BaseModel
        {
            public System.Windows.Media.Imaging.BitmapImage ProductsImage { get; set; }
            public DrawingImage DrawImageSeries { get; set; }
            public ObservableCollection<ItemProduct> listProducts=new ObservableCollection<ItemProduct>();
            /// <summary>
            /// 系列的ID
            /// </summary>
            public string ID_String_Series { get; set; }

            public string strSeriesNameDisplay { get; set; }
            public string strSeriesNameOrigin { get; set; }
            public string strPathSeriesPicture { get; set; }
        }

        /// <summary>
        /// Root object of SeriesConfig.json; replacing listSeries raises a change notification.
        /// </summary>
        public class CSeries:LocalTool.BaseINotify.BaseModel
        {
            public ObservableCollection<ItemSeries> listSeries
            {
                get { return _listSeries; }
                set { _listSeries = value; OnPropertyChanged("listSeries"); }
            }
            private ObservableCollection<ItemSeries> _listSeries=new ObservableCollection<ItemSeries>();
        }


        List<IThemeInterface> listIThemeInterface = new List<IThemeInterface>();
        DockingManager dockingManager = new DockingManager();

        /// <summary>
        /// Only the first exported type in ProgramThemeStyle.dll that implements IThemeInterface is
        /// kept. Any load failure is swallowed and leaves the list empty, so no theme is applied.
        /// </summary>
        public CProductManage()
        {
            listIThemeInterface = new List<IThemeInterface>();
            try
            {
                Assembly assembly = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "ProgramThemeStyle.dll");

                foreach (var type in assembly.GetExportedTypes())
                {
                    var instance = LoadObject(assembly, type.FullName, typeof(IThemeInterface).FullName, null);
                    if (instance != null)
                    {
                        listIThemeInterface.Add(instance as IThemeInterface);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            foreach (var item in listIThemeInterface)
            {
                // The instance must derive from AvalonDock's Theme for this cast, and the cast
                // runs outside the try block.
                dockingManager.Theme = (Theme)item;
                break;
            }
            HandyControlStyleInit();
            // Runs after HandyControlStyleInit, so the docking dictionaries are merged later and
            // win on duplicate keys.
            foreach (var item in dockingManager.Resources.MergedDictionaries)
            {
                Application.Current.Resources.MergedDictionaries.Add(item);
            }
            // Scanning plugins on a separate thread lets the constructor return at once; the
            // UI-bound collections are built later on the dispatcher.
            Thread thread = new Thread(Init);
            thread.Start();

        }
        ResourceDictionary handyControlColor = new ResourceDictionary();
        /// <summary>
        /// Does nothing if a merged dictionary whose source contains "HandyControl" already exists,
        /// so repeated calls add no duplicates. Otherwise it adds the theme's colour dictionary,
        /// then HandyControl's Theme.xaml. With no theme loaded, an empty dictionary is still
        /// added.
        /// </summary>
        public void HandyControlStyleInit()
        {
            foreach (var item in Application.Current.Resources.MergedDictionaries)
            {
                if (item.Source != null && item.Source.ToString().Contains("HandyControl"))
                {
                    return;
                }
            }

            foreach (var item in listIThemeInterface)
            {
                handyControlColor = new ResourceDictionary()
                {
                    Source = new Uri(item.HandyControlThemesName(), UriKind.Relative),
                };
                break;
            }
            Application.Current.Resources.MergedDictionaries.Add(handyControlColor);

            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri("/HandyControl;component/Themes/Theme.xaml", UriKind.Relative)
            });
        }

        /// <summary>
        /// Every DLL in the base directory is loaded and each exported type is tested. A failing
        /// assembly is skipped, and one assembly may add several IProducts instances, unlike the
        /// theme loader, which stops at the first.
        /// </summary>
        public void Init()
        {
            Stopwatch st = Stopwatch.StartNew();

            listIPoroducts = new List<IProducts>();
            List<string> files = new List<string>();
            foreach (string pathfile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                files.Add(pathfile);
            }
            foreach (var strfilePath in files)
            {
                try
                { 
                    Assembly assembly = Assembly.LoadFrom(strfilePath);

                    foreach (var type in assembly.GetExportedTypes())
                    {
                        var instance = LoadObject(assembly, type.FullName, typeof(IProducts).FullName, null);
                        if (instance != null)
                        {
                            listIPoroducts.Add(instance as IProducts);

                        }
                    }
                }
                catch
                {
                }
              
            }
            
            // Built into a local collection on the background thread; nothing bound to the UI is
            // touched yet.
            ObservableCollection<ItemProduct> Products = new ObservableCollection<ItemProduct>();
            try
            {
                foreach (var item in listIPoroducts)
                {
                    foreach (var product in item.products)
                    {
                        ItemProduct itemProduct = new ItemProduct();
                        itemProduct.strDrawImgPath = product.m_strPathDrawImg;
                        itemProduct.strDrawImgPath_US = product.m_strPathDrawImg_US;
                        itemProduct.CodeName = product.m_CodeName;
                        itemProduct.strNameDisplay = product.m_strModelName;
                        itemProduct.ID_String_Series = product.m_ID_String_Series;
                        itemProduct.configID = product.m_ConfigID;
                        itemProduct.m_SubsetProducts = product.m_SubsetProducts;
                        itemProduct.m_SubsetProducts_Visibility = false;
                        itemProduct.m_ExtendHeight = 0;
                        // A null subset list gets width 0 and one glyph. A non-null list gets the
                        // other glyph and width NaN, which WPF treats as auto size, when it has
                        // items, or 0 when it is empty.
                        if (product.m_SubsetProducts == null)
                        {
                            itemProduct.m_ExtendWidth = 0;
                            itemProduct.m_Extendimageval = "\xedA7";
                        }
                        else
                        {
                            itemProduct.m_ExtendWidth = product.m_SubsetProducts.Count > 0 ? double.NaN : 0;
                            itemProduct.m_Extendimageval = "\xf107";
                        }
                        Products.Add(itemProduct);
                    }
                }
            }
            catch (Exception)
            {
            }

            // BeginInvoke queues the rest on the UI thread without waiting, because cSeries and
            // its lists are bound to the UI.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                FileSystem fileSystem = new FileSystem();
                string strJson = "";
                fileSystem.ReadFile(@"Config\Series\SeriesConfig.json", ref strJson);
                cSeries = (JsonConvert.DeserializeObject<CSeries>(strJson));
                foreach (var itemProduct in Products)
                {
                    // A product joins the first series with an equal ID_String_Series. Products
                    // whose ID matches no series are not added anywhere.
                    foreach (var itemListSeries in cSeries.listSeries)
                    {
                        if (itemProduct.ID_String_Series == itemListSeries.ID_String_Series)
                        {
                            itemListSeries.listProducts.Add(itemProduct);
                            break;
                        }
                    }
                }
                Products.Clear();
                Products = null;

                // Each list is sorted by clearing and re-adding the same collection, so existing
                // bindings keep working; codes B, A, C end up as A, B, C.
                foreach (var itemListSeries in cSeries.listSeries)
                {
                    itemListSeries.ProductsImage = CImageTool.GetIconImage(itemListSeries.strPathSeriesPicture);
                    List<ItemProduct> sortedProducts = itemListSeries.listProducts.OrderBy(o => o.CodeName).ToList();
                    itemListSeries.listProducts.Clear();
                    foreach (var item in sortedProducts)
                    {
                        itemListSeries.listProducts.Add(item);
                    }
                }

                // One empty ItemSeries is put at the front and three times at the end, so the same
                // object appears four times; three configured series become seven entries.
                ItemSeries itemSeries = new ItemSeries();
                cSeries.listSeries.Insert(0, itemSeries);
                cSeries.listSeries.Add(itemSeries);
                cSeries.listSeries.Add(itemSeries);
                cSeries.listSeries.Add(itemSeries);
                Console.WriteLine("初始化完成！");

            }));

        }

        #endregion

        private void UpdateProductImage(string strPathProduct)
        {
            m_ImgProduct = CImageTool.ReadSvgImage(strPathProduct);
        }

        /// <summary>
        /// Returns null instead of throwing when the type is missing, is not a public concrete
        /// class, lacks the interface (matched by full name), or fails to construct. A null param
        /// means the parameterless constructor is used.
        /// </summary>
        private object LoadObject(Assembly asm, string className, string interfacename, object[] param)
        {
            try
            {
                Type mbrObjType = asm.GetType(className);

                if (mbrObjType == null || (!mbrObjType.IsClass || !mbrObjType.IsPublic || mbrObjType.IsAbstract)
                    || (mbrObjType.GetInterface(interfacename) == null))
                {
                    return null;
                }
                Stopwatch st = Stopwatch.StartNew();
                Object instance = Activator.CreateInstance(mbrObjType, param);
                Console.WriteLine(new DateTime(st.ElapsedTicks).ToString("s.ffff"));


                if (instance == null)
                {
                    return null;
                }
                Console.WriteLine(mbrObjType.FullName);
                return instance;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the first product whose code name matches and whose CheckVersion accepts
        /// strConfigVer. If strProductName is non-empty, the model name must also match; otherwise
        /// the first code and version match wins. Order follows DLL file order, then each plugin's
        /// product order.
        /// </summary>
        public IProduct GetProductInstanceByCodeName(string strCodeName, string strProductName, string strConfigVer)
        {
            foreach (var item in listIPoroducts)
            {
                foreach (var product in item.products)
                {
                    if (product.m_CodeName == strCodeName && product.CheckVersion(strConfigVer))
                    {
                        if (strProductName != "" && strProductName != null)
                        {
                            if (product.m_strModelName == strProductName)
                                return product;
                        }
                        else
                            return product;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches only the product's model name against the row's strNameDisplay; code name and
        /// version are not checked, and the first match is returned.
        /// </summary>
        public IProduct GetProductInstanceByCodeName(ItemProduct itemProduct)
        {
            foreach (var item in listIPoroducts)
            {
                foreach (var product in item.products)
                {
                    if (product.m_strModelName == itemProduct.strNameDisplay)
                        return product;
                }
            }
            return null;
        }

        public enum eProductDescription
        {
            jpg,
            svg
        }
    }
}
