using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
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
            InitializeComponent();
            m_cProduct = cProduct;
        }

    }
}
