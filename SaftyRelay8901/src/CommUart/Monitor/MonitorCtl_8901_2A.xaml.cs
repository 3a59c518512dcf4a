/*
 * Monitor view used when the product's code is not "42" and its platform type is not "2023". The
 * constructor shows the model name and the SVG picture read from the product's drawing path, then
 * CMonitorCtlBinding.Bind ties the XAML controls to the channel-A operate and status data passed
 * in by COnlineOperation.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using LocalTool.Tools;
using SaftyRelay8901.Complier;
using SaftyRelay8901.Product;

namespace SaftyRelay8901.CommUart.Monitor
{
    /// <summary>
    /// MonitorCtl_8901_2A.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorCtl_8901_2A
    {
        /// <summary>
        /// 产品
        /// </summary>
        private CProductBase m_cProduct;

        /// <summary>
        /// 在线--> 监控配置的构造函数
        /// </summary>
        /// <param name="cProduct"></param>
        /// <param name="cData_Operate"></param>
        /// <param name="cData_Status"></param>
        public MonitorCtl_8901_2A(CProductBase cProduct, CCommData_MonitorOperate_8901 cData_Operate,
            CCommData_MonitorStatus_8901 cData_Status)
        {
            // InitializeComponent must run first, because it creates the named controls filled
            // below.
            InitializeComponent();
            m_cProduct = cProduct;

            // 产品名称与图片，监控数据
            m_ProductName.Content = cProduct.m_strModelName;
            m_ProductPic.Source = CImageTool.ReadSvgImage(cProduct.m_strPathDrawImg);
            CMonitorCtlBinding.Bind(this, cData_Operate, cData_Status);
        }

    }
}
