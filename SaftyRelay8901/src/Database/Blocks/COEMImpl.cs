/*
 * Holds product help, contact, font and theme strings and a hide-save flag. The constructor copies
 * each value once from the shared CProducts.m_Ioem, so later changes to that object's properties
 * do not reach an instance that already exists.
 */
using SafConfigExInterface.Interfaceset;
using SafConfigExInterface.oeminterface;

namespace SaftyRelay8901.Database.Blocks
{
    /// <summary>
    /// 产品的 OEM 信息（帮助文档、联系方式、主题），取自产品信息文件
    /// </summary>
    public class COEMImpl : BaseOem, Ioem
    {
        public string HelpInfo { get; set; }
        public string WeChatInfo { get; set; }
        public string OfficalWebInfo { get; set; }
        public string CustomerServiceInfo { get; set; }
        public string Fonts { get; set; }
        public string Themes_Resoures { get; set; }
        public string Themes_Style { get; set; }
        public bool IsHideSave { get; set; }

        public COEMImpl()
        {
            Ioem cInfo = Product.CProducts.m_Ioem;
            // With no shared OEM info the constructor returns early, leaving every string null and
            // IsHideSave false.
            if (cInfo == null)
                return;
            HelpInfo = cInfo.HelpInfo;
            WeChatInfo = cInfo.WeChatInfo;
            OfficalWebInfo = cInfo.OfficalWebInfo;
            CustomerServiceInfo = cInfo.CustomerServiceInfo;
            Fonts = cInfo.Fonts;
            Themes_Resoures = cInfo.Themes_Resoures;
            Themes_Style = cInfo.Themes_Style;
            IsHideSave = cInfo.IsHideSave;
        }
    }
}
