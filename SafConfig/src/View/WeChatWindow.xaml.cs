using System.Windows;
using LocalTool.Tools;

namespace SafConfig.View
{
    /// <summary>
    /// Shows the WeChat account's QR code: the picture that the product's WeChatInfo names.
    /// </summary>
    public partial class WeChatWindow : Window
    {
        public WeChatWindow()
        {
            InitializeComponent();
            m_QRCode.Source = CImageTool.GetIconImage(CSafConfig.cOdmCfgInfo.m_cInfo.WeChatInfo);
        }
    }
}
