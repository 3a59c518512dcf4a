/*
 * Builds the monitor screen for one product. After the XAML loads, it shows the product's name and
 * SVG drawing, then hands itself to CMonitorCtlBinding so that its named elements follow the
 * passed status and operation data.
 */
using SaftyRelay8901.CommUart;
using System.Windows.Controls;
using LocalTool.Tools;
using SaftyRelay8901.Product;
using SaftyRelay8901.CommUart.CSerialPort;
using Global;
using SaftyRelay8901.Complier;

namespace SaftyRelay8901.CommUart.Monitor
{
    /// <summary>
    /// MonitorCtl_8902_2A.xaml 的交互逻辑
    /// </summary>

    public partial class MonitorCtl_8902_2A : UserControl
    {
        CProductBase m_cProduct;
        public MonitorCtl_8902_2A(CProductBase cProduct , CCommData_MonitorOperate_8901 cData_Operate ,CCommData_MonitorStatus_8901 cData_Status)
        {
            m_cProduct = cProduct;
            // Must run first: it creates m_ProductName, m_ProductPic and the named elements that
            // FindName looks up in the binding step.
            InitializeComponent();

            // For the channel A instance from GetInstance_CChannelA, the wrapper points back to
            // the same object, so DataContext ends up being cData_Operate itself.
            this.DataContext = cData_Operate.m_CStructMonitorStatus_8901.classMonitorOperate;

            BlinkAnime();

            // 各种控件标记数据
            m_ProductName.Content = cProduct.m_strModelName;

            // 图片（SVG）
            m_ProductPic.Source = CImageTool.ReadSvgImage(cProduct.m_strPathDrawImg);

            // 监控数据
            CMonitorCtlBinding.Bind(this, cData_Operate, cData_Status);
        }

        void BlinkAnime()
        {
        }
    }
}
