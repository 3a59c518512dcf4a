/*
 * Describes one safety relay product for the configuration software: display and identification
 * text, firmware version, configuration ID, communication password and Modbus slave address, many
 * of them raising property-change notifications when set. SetUser copies the model code, module
 * lists and channel counts from m_cUserSetting into a given user object and then into this
 * product, generating channel labels from the counts. InitProject builds the project from this
 * product, takes over its slave address and creates the OEM implementation, storing both
 * references. The virtual New_ methods are factories for communication, monitoring, compiler and
 * pre-compile check objects; here each returns null.
 */
using LocalTool.BaseINotify;
using SaftyRelay8901.Complier;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace SaftyRelay8901.Product
{
    public class CProductBase : BaseModel, SafConfigExInterface.InterfaceProduct.IProduct
    {
        #region  external
        /// <summary>
        /// 主界面标题显示编号
        /// </summary>
        public string m_ID_String_Series { get; set; }
        /// <summary>
        /// 主界面标题显示名称
        /// </summary>
        public string m_CodeName { get; set; }

        /// <summary>
        /// 配置软件版本号
        /// </summary>
        public string m_ConfigVer { get; set; }

        public string m_strPathDrawImg { get; set; }

        public string m_strPathDrawImg_US { get; set; }

        /// <summary>
        /// 名字格式 ——SG-？？-??（型号的）-？？（子型号）
        /// </summary>
        public string m_strModelName { get; set; }

        /// <summary>
        /// 显示对用户而言的，SG-？（型号的）（产品代号），子型号的话就是
        /// SG-？?-用户型号-8坐标-步速度-失电使能-无压监视
        /// </summary>
        public string m_MainFormDisplayName { get; set; }

        private byte firmwareVer;
        /// <summary>
        /// 实际值
        /// </summary>
        public byte m_FirmwareVer
        {
            get { return firmwareVer; }
            // Stores the value, then raises OnPropertyChanged; the other backed properties below
            // follow the same pattern.
            set { firmwareVer = value; OnPropertyChanged(); }
        }
        private string strFirmwareVer;
        /// <summary>
        /// 文本格式的固件版本
        /// </summary>
        public string m_StrFirmwareVer
        {
            get { return strFirmwareVer; }
            set { strFirmwareVer = value; OnPropertyChanged(); }
        }

        private string code_8_0;
        /// <summary>
        /// 子型号的子型号8.0后续的编码 
        /// </summary>
        public string m_Code_8_0
        {
            get { return code_8_0; }
            // Besides the change notification, this setter also calls
            // OnAfterRefreshDisplayHandler, so a new code refreshes the display; m_ConfigID does
            // the same.
            set { code_8_0 = value; OnPropertyChanged(); OnAfterRefreshDisplayHandler(); }
        }
        private System.Windows.Visibility codeExhibition;

        public System.Windows.Visibility m_strCodeExhibition
        {
            get { return codeExhibition; }
            set { codeExhibition = value; OnPropertyChanged(); }
        }
        private byte configID;
        /// <summary>
        /// 类型ID，触发之后，对应产品具有一些特殊属性
        /// </summary>
        public byte m_ConfigID
        {
            get { return configID; }
            set { configID = value; OnPropertyChanged(); OnAfterRefreshDisplayHandler(); }
        }
        private string ledLable;

        public string str_LEDlable
        {
            get { return ledLable; }
            set { ledLable = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Child product list; replacing the collection raises a change notification, while edits
        /// inside it are reported by the ObservableCollection itself.
        /// </summary>
        ObservableCollection<SafConfigExInterface.classProduct.CProductBase> _SubsetProducts;
        public ObservableCollection<SafConfigExInterface.classProduct.CProductBase> m_SubsetProducts
        {
            get { return _SubsetProducts; }
            set
            {
                _SubsetProducts = value; OnPropertyChanged();
            }
        }
        /// <summary>
        /// Backing field for m_strCommPassword, the text form of the password; it is separate from
        /// the numeric commPassword, and neither setter updates the other.
        /// </summary>
        private string strCommPassword;

        #endregion

        #region internal
        /// <summary>
        /// 通讯密码
        /// </summary>
        private ushort commPassword;
        public string m_strCommPassword
        {
            get { return strCommPassword; }
            set { strCommPassword = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Numeric password, limited by ushort to 0 through 65535.
        /// </summary>
        public ushort m_CommPassword
        {
            get { return commPassword; }
            set { commPassword = value; OnPropertyChanged(); } 
        }

        /// <summary>
        /// 参数设置被禁时，通讯地址
        /// </summary>
        private byte mbSlaveAddr;

        /// <summary>
        /// 当前产品所在的地址
        /// </summary>
        public byte m_MbSlaveAddr
        {
            get { return mbSlaveAddr; }
            set { mbSlaveAddr = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// modbus类型，0表示yes，1表示no
        /// </summary>
        public ENUM_YesorNo_MbSlaveAddr m_MbSlaveAddrType;

        /// <summary>
        /// 产品型号对应的编号（比如SG-0K型号是编号1）
        /// </summary>
        public int m_ModelCode;

        /// <summary>
        /// 通讯脉冲检测间隔
        /// </summary>
        private byte pulseDetectionGap;

        public byte m_PulseDetectionGap
        {
            get { return pulseDetectionGap; }
            set { pulseDetectionGap = value; OnPropertyChanged(); }
        }
        #endregion

        #region
        /// <summary>
        /// Channel label lists are filled by SetUser and are null, not empty, when the matching
        /// count is zero or less.
        /// </summary>
        public List<string> m_listStrOutputCHs;
        public List<string> m_listStrInputCHs;

        public int m_InputAndOutputSpacing;
        public List<string> m_ListStrSensors;
        public List<string> m_ListStrFBs;
        public List<string> m_ListStrOthers;
        public int NumOfMaxFBs;

        /// <summary>
        /// 产品信息中此产品的型号代码、模块列表与通道数，SetUser 交给用户
        /// </summary>
        public SafConfigExInterface.classUser.CUserBase m_cUserSetting;
        /// <summary>
        /// 串口协议（主 / 从）
        /// </summary>
        public int m_iProtoclMaster;
        public int m_iProtoclSlave;
        /// <summary>
        /// Both helper objects are created along with the product, so they are not null after
        /// construction.
        /// </summary>
        public CPlatform m_cPlatform = new CPlatform();
        public CHostInfo m_cHostInfo = new CHostInfo();

        /// <summary>
        /// Holds the hardware platform type text; one instance is created with every product.
        /// </summary>
        public class CPlatform
        {
            /// <summary>
            /// 硬件平台
            /// </summary>
            public string m_strPlatType;
        }
        #endregion

        /// <summary>
        /// Yes is 0 and No is 1, as the m_MbSlaveAddrType description states.
        /// </summary>
        public enum ENUM_YesorNo_MbSlaveAddr
        {
            Yes = 0,
            No,
        }
        /// <summary>
        /// Reference to the project created by InitProject; it can also be set directly through the
        /// project property.
        /// </summary>
        private SafConfigExInterface.InterfaceProject.IProject _project;
        /// <summary>
        /// CProduct可以有一个IProject的引用，将构造时传入的引用所引用的对象，转引一次保存下来=========保存别人传过来的对象的引用
        /// </summary>
        public SafConfigExInterface.InterfaceProject.IProject project
        {
            get { return _project; }
            set { _project = value; }
        }

        private SafConfigExInterface.oeminterface.Ioem _ioem;
        public SafConfigExInterface.oeminterface.Ioem ioem
        {
            get { return _ioem; }
            set { _ioem = value; }
        }

        /// <summary>
        /// Needs m_cUserSetting to be set beforehand. Values flow from the template to cUser and
        /// then from cUser to this product, so both end up with the same model code, spacing and
        /// module lists.
        /// </summary>
        public void SetUser(SafConfigExInterface.classUser.CUserBase cUser)
        {
            cUser.ModelCode = m_cUserSetting.ModelCode;
            cUser.InputAndOutputSpacing = m_cUserSetting.InputAndOutputSpacing;
            cUser.Listsensors = m_cUserSetting.Listsensors;
            cUser.ListFBs = m_cUserSetting.ListFBs;
            cUser.ListOther = m_cUserSetting.ListOther;
            cUser.InputsNum = m_cUserSetting.InputsNum;
            cUser.OutputsNum = m_cUserSetting.OutputsNum;

            // From here on, the product mirrors the values just written to cUser.
            this.m_ModelCode = cUser.ModelCode;
            this.m_InputAndOutputSpacing = cUser.InputAndOutputSpacing;
            this.m_ListStrSensors = cUser.Listsensors;
            this.m_ListStrFBs = cUser.ListFBs;
            this.m_ListStrOthers = cUser.ListOther;
            if (cUser.InputsNum > 0)
            {
                // Capacity is preset to the count; labels alternate by 1-based position, with "B"
                // at odd and "A" at even positions, e.g. 3 inputs give B, A, B.
                this.m_listStrInputCHs = new List<string>(cUser.InputsNum);
                for (int index = 0; index < cUser.InputsNum; index++)
                {
                    if ((index + 1) % 2 == 0)
                    {
                        this.m_listStrInputCHs.Add("A");
                    }
                    else
                    {
                        this.m_listStrInputCHs.Add("B");
                    }
                }
            }
            else
                this.m_listStrInputCHs = null;

            if (cUser.OutputsNum > 0)
            {
                // Outputs alternate the same way, with "L" at odd and "S" at even positions, e.g.
                // 4 outputs give L, S, L, S.
                this.m_listStrOutputCHs = new List<string>(cUser.OutputsNum);
                for (int index = 0; index < cUser.OutputsNum; index++)
                {
                    if ((index + 1) % 2 == 0)
                    {
                        this.m_listStrOutputCHs.Add("S");
                    }                                            
                    else                                         
                    {                                            
                        this.m_listStrOutputCHs.Add("L");
                    }
                }
            }
            else
                this.m_listStrOutputCHs = null;
            return;

        }

        /// <summary>
        /// 版本检测函数
        /// </summary>
        public bool CheckVersion(string configVer)
        {
            return true;
        }
        /// <summary>
        /// 初始化product两个引用
        /// </summary>
        /// <returns></returns>
        public SafConfigExInterface.InterfaceProject.IProject InitProject()
        {
            // The project is built from this product first, so its slave address can then be
            // copied back here, which raises a change notification.
            Projects.CProject cProject = new Projects.CProject(this);
            this.m_MbSlaveAddr = cProject.m_MbSlaveAddr;
            project = cProject;
            // The OEM implementation is created alongside the project and stored in ioem.
            ioem = new Database.Blocks.COEMImpl();
            return project;
        }

        /// <summary>
        /// Returns null here, so a product without an override provides no monitor control; the
        /// other New_ factories below behave the same way.
        /// </summary>
        public virtual UserControl New_MonitorCtl(CommUart.ICommData_MonitorOperate cData_Operate, CommUart.ICommData_MonitorStatus cData_Status)
        {
            return null;
        }

        /// <summary>
        /// 监控页写入的值，比如遴选的波特率等
        /// </summary>
        public virtual CommUart.ICommData_Config New_ICommConfigData()
        {
            return null;
        }

        /// <summary>
        /// 切换软件页  +  新建项目页   后，找的地址
        /// 继承此接口需要达到的目的： 1.根据工程，制作出一个可以发送的CommConfig的内容（顺带对应的地址等）
        /// </summary>
        public virtual CommUart.ICommConfigApp New_ICommConfigApp()
        {
            return null;
        }


        public virtual IComplier New_IComplier()
        {
            return null;
        }

        /// <summary>
        /// 需要自己去写一个测试页面，比如SafEmg的“新品型号1页面”
        /// </summary>
        public virtual CommUart.ICommData_MonitorOperate New_ICommData_MonitorOperate()
        {
            return null;
        }

        /// <summary>
        /// 需要写个监控状态用的IData接口结构体
        /// </summary>
        public virtual CommUart.ICommData_MonitorStatus New_ICommData_MonitorStatus()
        {
            return null;
        }

        /// <summary>
        /// 新建工程的自检通用接口
        /// </summary>
        public virtual ICheckBeforeComplie New_ICheckBeforeComplie()
        {
            return null;
        }
    }




    /// <summary>
    /// 主机串口信息
    /// </summary>
    public class CHostInfo
    {
        public enum CUartType
        {
            Uart8Line,
            Uart6G0F,
        }

        /// <summary>
        /// Selects one of the two UART types; an unset field defaults to Uart8Line, the first enum
        /// member.
        /// </summary>
        public CUartType m_cUartType;
    }
}
