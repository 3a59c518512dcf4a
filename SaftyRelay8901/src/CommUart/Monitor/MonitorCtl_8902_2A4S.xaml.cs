/*
 * Monitor view chosen for code "42" on any platform type other than "2022". It shows the model
 * name and the SVG picture and binds its controls to the channel-A operate and status data through
 * CMonitorCtlBinding.Bind.
 */
using System.Windows;
using System.Windows.Shapes;
using LocalTool.Tools;
using SaftyRelay8901.Complier;
using SaftyRelay8901.Product;


namespace SaftyRelay8901.CommUart.Monitor
{
    /// <summary>
    /// MonitorCtl_8902_2A4S.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorCtl_8902_2A4S
    {

        #region 属性变量
        private CProductBase m_cProduct;
        #endregion

        public MonitorCtl_8902_2A4S(CProductBase cProduct, CCommData_MonitorOperate_8901 cData_Operate, CCommData_MonitorStatus_8901 cData_Status)
        {
            InitializeComponent();
            m_cProduct = cProduct;

            // 产品名称与图片，监控数据
            m_ProductName.Content = cProduct.m_strModelName;
            m_ProductPic.Source = CImageTool.ReadSvgImage(cProduct.m_strPathDrawImg);
            CMonitorCtlBinding.Bind(this, cData_Operate, cData_Status);
        }

    }
}
