/*
 * Loads the plugin's product description JSON, creates one product object per entry, and hands the
 * list to the host through the MEF-exported IProducts interface. The constructor reads the file
 * once and deserializes the same text twice. The first pass fills the product entry list. The
 * second fills the static OEM object. Each entry names a class that is found by reflection in this
 * assembly, created, and then filled field by field from the entry. The four product classes below
 * differ only in the monitor control they build. They all use the 8901 configuration, download,
 * compiler, pre-compile check and channel-A monitor data types.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SafConfigExInterface.InterfaceProduct;
using SafConfigExInterface.Interfaceset;
using SafConfigExInterface.oeminterface;
using SafConfigExInterface;
using System.Collections.ObjectModel;
using System;
using System.IO;
using Newtonsoft.Json;

using System.Windows;
using System.Windows.Controls;
using SaftyRelay8901.CommUart;
using SaftyRelay8901.Complier;

namespace SaftyRelay8901.Product
{
    /// <summary>
    /// MEF creates this export by calling the parameterless constructor. A missing or unreadable
    /// ProductInfo.json therefore throws during composition, not later when the list is read.
    /// </summary>
    [Export(typeof(IProducts))]
    public class CProducts : IProducts
    {
        //产品信息
        List<IProduct> listProducts; //产品列表:存放8901、8911~

        /// <summary>
        /// 产品信息文件（插件目录下）
        /// </summary>
        public static string m_strPathProductInfo = Path.Combine(Path.GetDirectoryName(typeof(CProducts).Assembly.Location), "SaftyRelay8901", "ProductInfo.json");

        /// <summary>
        /// 产品信息文件中的 OEM 信息
        /// </summary>
        public static Ioem m_Ioem;

        public CProducts()
        {
            // File.ReadAllText throws if the file is absent. Nothing here catches it, so the
            // constructor fails and no products are exported.
            string strJson = File.ReadAllText(m_strPathProductInfo);
            // Json.NET matches JSON keys to the public field names of CJsonProductInfo and
            // CProductInfo. Renaming a field silently drops that value from the file.
            CJsonProductInfo cJsonInfo = JsonConvert.DeserializeObject<CJsonProductInfo>(strJson);
            // The same text is read again as COEMImpl. The OEM keys therefore live at the top
            // level of ProductInfo.json, beside listProductInfo.
            m_Ioem = JsonConvert.DeserializeObject<Database.Blocks.COEMImpl>(strJson);

            listProducts = new List<IProduct>();
            string strDir = Path.GetDirectoryName(m_strPathProductInfo);
            // The JSON must contain listProductInfo. If the key is missing the list stays null and
            // this loop throws.
            foreach (CProductInfo info in cJsonInfo.listProductInfo)
            {
                // The full type name is the namespace of CProductBase, plus a dot, plus
                // strProductClassName. For example, "CProduct_8901_2A" with namespace N becomes
                // "N.CProduct_8901_2A". GetType(..., true) throws if no such type is in this
                // assembly, and the cast throws if the type does not derive from CProductBase.
                // CreateInstance needs a public parameterless constructor, which each class below
                // has.
                CProductBase cProduct = (CProductBase)Activator.CreateInstance(typeof(CProducts).Assembly.GetType(typeof(CProductBase).Namespace + "." + info.strProductClassName, true));
                cProduct.m_CodeName = info.strOriginModelName;
                cProduct.m_strModelName = info.strModelName;
                // The main form shows the same text as the model name.
                cProduct.m_MainFormDisplayName = info.strModelName;
                // Both image entries must be present in the JSON. Path.Combine throws
                // ArgumentNullException when strDrawImg or strDrawImg_US is null.
                cProduct.m_strPathDrawImg = Path.Combine(strDir, info.strDrawImg);
                cProduct.m_strPathDrawImg_US = Path.Combine(strDir, info.strDrawImg_US);
                cProduct.m_Code_8_0 = info.strCode_8_0;
                // The meaning is inverted: true in the JSON hides the code (Collapsed), and false
                // shows it (Visible).
                cProduct.m_strCodeExhibition = info.strCodeExhibition ? Visibility.Collapsed : Visibility.Visible;
                cProduct.m_ID_String_Series = info.ID_String_Series;
                cProduct.m_ConfigID = info.m_ConfigID;
                cProduct.m_ConfigVer = info.strConfigVer;
                cProduct.str_LEDlable = info.str_LEDlable;
                // The collection deserialized from the entry is assigned by reference, not copied.
                cProduct.m_SubsetProducts = info.m_SubsetProducts;
                cProduct.m_cUserSetting = info.cUserSetting;
                cProduct.NumOfMaxFBs = info.NumOfMaxFBs;
                cProduct.m_iProtoclMaster = info.iProtoclMaster;
                cProduct.m_iProtoclSlave = info.iProtoclSlave;
                // These two assignments write into nested objects on the product rather than into
                // fields of the product itself.
                cProduct.m_cPlatform.m_strPlatType = info.strPlatType;
                cProduct.m_cHostInfo.m_cUartType = info.eUartType;
                listProducts.Add(cProduct);
            }
        }

        /// <summary>
        /// Explicit interface implementation, so the list is reachable only through an IProducts
        /// reference.
        /// </summary>
        List<IProduct> IProducts.products
        {
            get { return listProducts; }
        }

        #region 单个产品信息
        /// <summary>
        /// One element of listProductInfo. It is private and has no logic; Json.NET fills its
        /// public fields by name.
        /// </summary>
        class CProductInfo
        {
            public string strProductClassName;  //产品对应的类名信息

            public string strOriginModelName;  //ITEM  GUI型号
            public string strModelName;    //MODEL  显示型号
            public string strDrawImg; //产品图片（GUI可重载图片）
            public string strDrawImg_US; //US产品图片
            public string strCode_8_0; //8.0工具 自动识别协议
            /// <summary>
            /// Holds a bool despite the str prefix. The JSON value must be true or false.
            /// </summary>
            public bool strCodeExhibition; //是否去除代码显示
            public string ID_String_Series;//产品系列类型
            public string strConfigVer; //配置版本

            // 用户选此产品后读到的型号代码、模块列表与通道数（IProduct.SetUser）
            public SafConfigExInterface.classUser.CUserBase cUserSetting;
            public int NumOfMaxFBs; //功能块上限
            public int iProtoclMaster; //串口协议
            public int iProtoclSlave;
            public string strPlatType; //硬件平台
            public CHostInfo.CUartType eUartType; //串口类型

            /// <summary>
            /// Stored as a byte, so the JSON value must fit in 0..255 or deserialization fails.
            /// </summary>
            public byte m_ConfigID;//与进度条配合使用

            public string str_LEDlable;

            ObservableCollection<SafConfigExInterface.classProduct.CProductBase> subsetProducts;

            /// <summary>
            /// Json.NET reads the public property, not the private backing field, so the JSON key
            /// for this value is m_SubsetProducts.
            /// </summary>
            public ObservableCollection<SafConfigExInterface.classProduct.CProductBase> m_SubsetProducts
            {
                get { return subsetProducts; }
                set { subsetProducts = value; }
            }



        }
        #endregion

        #region json文件的读取
        /// <summary>
        /// Root object of ProductInfo.json. The constructor uses only its listProductInfo; m_Ioem
        /// is filled by the separate COEMImpl deserialization.
        /// </summary>
        class CJsonProductInfo : BaseOem, Ioem
        {
            public List<CProductInfo> listProductInfo;

            /// <summary>
            /// Parameterless constructor that Json.NET uses to create the root object.
            /// </summary>
            public CJsonProductInfo()
            {

            }

            /// <summary>
            /// The Ioem members are explicit auto-properties with no logic of their own.
            /// </summary>
            string Ioem.HelpInfo
            {
                get;
                set;
            }

            string Ioem.WeChatInfo
            {
                get;
                set;
            }

            string Ioem.OfficalWebInfo
            {
                get;
                set;
            }

            string Ioem.CustomerServiceInfo
            {
                get;
                set;
            }

            string Ioem.Fonts
            {
                get;
                set;
            }

            string Ioem.Themes_Resoures
            {
                get;
                set;
            }

            string Ioem.Themes_Style
            {
                get;
                set;
            }

            bool Ioem.IsHideSave
            {
                get;
                set;
            }
        }
        #endregion
    }
    #region 产品初始化类
    #region --8901_2A---:stable
    /// <summary>
    /// Created by reflection when an entry names this class, and also exported as IProduct through
    /// MEF. Every factory method except New_MonitorCtl is identical in the other three classes.
    /// </summary>
    [Export(typeof(IProduct))]
    public class CProduct_8901_2A : CProductBase
    {

        #region 初始化
        public CProduct_8901_2A()
        {
        }
        #endregion

        #region 重载在线模块
        public override UserControl New_MonitorCtl(ICommData_MonitorOperate cData_Operate, ICommData_MonitorStatus cData_Status)
        {
            // Both arguments must be the 8901 operate and status types, such as those returned by
            // the two New_ICommData_ methods below. Any other implementation throws
            // InvalidCastException at these casts.
            return new CommUart.Monitor.MonitorCtl_8901_2A(this, (CCommData_MonitorOperate_8901)cData_Operate, (CCommData_MonitorStatus_8901)cData_Status);
        }
        #endregion

        #region new ICommData_Config
        public override ICommData_Config New_ICommConfigData()
        {
            // A new configuration object is created on every call, so callers do not share state
            // through it.
            return new CCommData_Config_8901();
        }
        #endregion

        #region new 下载程序
        public override ICommConfigApp New_ICommConfigApp()
        {
            return new CCommConfigApp_8901();
        }
        #endregion

        #region 编译类
        /// <summary>
        /// 编译类
        /// </summary>
        /// <returns></returns>
        public override IComplier New_IComplier()
        {
            return new CComplier_8901();
        }


        #endregion
        #region 编译前检查类
        /// <summary>
        /// 编译前检查类
        /// </summary>
        /// <returns></returns>
        public override ICheckBeforeComplie New_ICheckBeforeComplie()
        {
            return new CCheckBeforeComplie_8901();
        }


        #endregion
        #region 在线操作数据类
        public override ICommData_MonitorOperate New_ICommData_MonitorOperate()
        {
            // Obtained from the static accessor on CCommData_MonitorOperate_8901 rather than
            // constructed here.
            return CCommData_MonitorOperate_8901.GetInstance_CChannelA();
        }
        #endregion

        #region 在线数据类
        public override ICommData_MonitorStatus New_ICommData_MonitorStatus()
        {
            return CCommData_MonitorStatus_8901.GetInstance_CChannelA();
        }
        #endregion

    }
    #endregion

    #region --8901_2A4S---:stable
    /// <summary>
    /// Same as CProduct_8901_2A except that it builds MonitorCtl_8901_2A4S.
    /// </summary>
    [Export(typeof(IProduct))]
    public class CProduct_8901_2A4S : CProductBase
    {

        #region 初始化
        public CProduct_8901_2A4S()
        {
        }
        #endregion

        #region 重载在线模块
        public override UserControl New_MonitorCtl(ICommData_MonitorOperate cData_Operate, ICommData_MonitorStatus cData_Status)
        {
            // Same cast requirement as the other products. Only the control type differs.
            return new CommUart.Monitor.MonitorCtl_8901_2A4S(this, (CCommData_MonitorOperate_8901)cData_Operate, (CCommData_MonitorStatus_8901)cData_Status);
        }
        #endregion

        #region new ICommData_Config
        public override ICommData_Config New_ICommConfigData()
        {
            return new CCommData_Config_8901();
        }
        #endregion

        #region new 下载程序
        public override ICommConfigApp New_ICommConfigApp()
        {
            return new CCommConfigApp_8901();
        }
        #endregion

        #region 编译类
        /// <summary>
        /// 编译类
        /// </summary>
        /// <returns></returns>
        public override IComplier New_IComplier()
        {
            return new CComplier_8901();
        }


        #endregion
        #region 编译前检查类
        /// <summary>
        /// 编译前检查类
        /// </summary>
        /// <returns></returns>
        public override ICheckBeforeComplie New_ICheckBeforeComplie()
        {
            return new CCheckBeforeComplie_8901();
        }


        #endregion
        #region 在线操作数据类
        public override ICommData_MonitorOperate New_ICommData_MonitorOperate()
        {
            return CCommData_MonitorOperate_8901.GetInstance_CChannelA();
        }
        #endregion

        #region 在线数据类
        public override ICommData_MonitorStatus New_ICommData_MonitorStatus()
        {
            return CCommData_MonitorStatus_8901.GetInstance_CChannelA();
        }
        #endregion

    }
    #endregion

    #region --8902_2A---:stable
    /// <summary>
    /// Uses the 8901 data, compiler and check types, with its own MonitorCtl_8902_2A.
    /// </summary>
    [Export(typeof(IProduct))]
    public class CProduct_8902_2A : CProductBase
    {

        #region 初始化
        public CProduct_8902_2A()
        {
        }
        #endregion

        #region 重载在线模块
        public override UserControl New_MonitorCtl(ICommData_MonitorOperate cData_Operate, ICommData_MonitorStatus cData_Status)
        {
            // The status and operate objects are still cast to the 8901 types for this model.
            return new CommUart.Monitor.MonitorCtl_8902_2A(this, (CCommData_MonitorOperate_8901)cData_Operate, (CCommData_MonitorStatus_8901)cData_Status);
        }
        #endregion

        #region new ICommData_Config
        public override ICommData_Config New_ICommConfigData()
        {
            return new CCommData_Config_8901();
        }
        #endregion

        #region new 下载程序
        public override ICommConfigApp New_ICommConfigApp()
        {
            return new CCommConfigApp_8901();
        }
        #endregion

        #region 编译类
        /// <summary>
        /// 编译类
        /// </summary>
        /// <returns></returns>
        public override IComplier New_IComplier()
        {
            return new CComplier_8901();
        }


        #endregion
        #region 编译前检查类
        /// <summary>
        /// 编译前检查类
        /// </summary>
        /// <returns></returns>
        public override ICheckBeforeComplie New_ICheckBeforeComplie()
        {
            return new CCheckBeforeComplie_8901();
        }


        #endregion
        #region 在线操作数据类
        public override ICommData_MonitorOperate New_ICommData_MonitorOperate()
        {
            return CCommData_MonitorOperate_8901.GetInstance_CChannelA();
        }

        #endregion
        #region 在线数据类
        public override ICommData_MonitorStatus New_ICommData_MonitorStatus()
        {
            return CCommData_MonitorStatus_8901.GetInstance_CChannelA();
        }
        #endregion

    }
    #endregion

    #region --8902_2A4S---:stable
    /// <summary>
    /// Same as CProduct_8902_2A except that it builds MonitorCtl_8902_2A4S.
    /// </summary>
    [Export(typeof(IProduct))]
    public class CProduct_8902_2A4S : CProductBase
    {

        #region 初始化
        public CProduct_8902_2A4S()
        {
        }
        #endregion

        #region 重载在线模块
        public override UserControl New_MonitorCtl(ICommData_MonitorOperate cData_Operate, ICommData_MonitorStatus cData_Status)
        {
            // Wrong data types fail here with InvalidCastException, exactly as for the other
            // models.
            return new CommUart.Monitor.MonitorCtl_8902_2A4S(this, (CCommData_MonitorOperate_8901)cData_Operate, (CCommData_MonitorStatus_8901)cData_Status);
        }
        #endregion

        #region new ICommData_Config
        public override ICommData_Config New_ICommConfigData()
        {
            return new CCommData_Config_8901();
        }
        #endregion

        #region new 下载程序
        public override ICommConfigApp New_ICommConfigApp()
        {
            return new CCommConfigApp_8901();
        }
        #endregion

        #region 编译类
        /// <summary>
        /// 编译类
        /// </summary>
        /// <returns></returns>
        public override IComplier New_IComplier()
        {
            return new CComplier_8901();
        }


        #endregion
        #region 编译前检查类
        /// <summary>
        /// 编译前检查类
        /// </summary>
        /// <returns></returns>
        public override ICheckBeforeComplie New_ICheckBeforeComplie()
        {
            return new CCheckBeforeComplie_8901();
        }


        #endregion
        #region 在线操作数据类
        public override ICommData_MonitorOperate New_ICommData_MonitorOperate()
        {
            return CCommData_MonitorOperate_8901.GetInstance_CChannelA();
        }
        #endregion

        #region 在线数据类
        public override ICommData_MonitorStatus New_ICommData_MonitorStatus()
        {
            return CCommData_MonitorStatus_8901.GetInstance_CChannelA();
        }
        #endregion

    }
    #endregion
    #endregion
}
