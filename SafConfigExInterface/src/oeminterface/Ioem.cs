namespace SafConfigExInterface.oeminterface
{
    public interface Ioem
    {
        //资源
        string HelpInfo { get; set; }//帮助文档
        string WeChatInfo { get; set; }//微信
        string OfficalWebInfo { get; set; }//官网
        string CustomerServiceInfo { get; set; }
        string Fonts { get; set; }//字体资源
        string Themes_Resoures { get; set; }// 主题资源
        string Themes_Style { get; set; }// 主题风格

        bool IsHideSave { get; set; } // 是否隐藏 左下角 保存标志（保存控件隐藏）
    }
}
