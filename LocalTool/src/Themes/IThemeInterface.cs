namespace LocalTool.Themes
{
    /// <summary>
    /// 主题插件（程序目录下的 ProgramThemeStyle.dll）：停靠主题，同时给出要合并的控件样式主题字典。
    /// </summary>
    public interface IThemeInterface
    {
        /// <summary>
        /// 控件样式颜色字典的相对 pack URI。
        /// </summary>
        string HandyControlThemesName();
    }
}
