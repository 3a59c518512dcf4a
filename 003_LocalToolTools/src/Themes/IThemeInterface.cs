namespace LocalTool.Themes
{
    /// <summary>
    /// A theme plug-in (ProgramThemeStyle.dll beside the program): a docking theme that also
    /// names the control-style theme dictionary to merge.
    /// </summary>
    public interface IThemeInterface
    {
        /// <summary>
        /// Relative pack URI of the control-style colour dictionary.
        /// </summary>
        string HandyControlThemesName();
    }
}
