/*
 * Two static setters that accept a toolbar image for an element and discard it, so callers can
 * hand over images without anything being stored or shown.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace SaftyRelay8901
{
    /// <summary>
    /// 工具栏图片：ToolBar_Operate 交来缩放图标；界面上没有显示它的地方
    /// </summary>
    public static class BitmapImageZoom
    {
        public static void SetImage(DependencyObject element, BitmapImage value)
        {
        }
    }

    /// <summary>
    /// 工具栏图片：ToolBar_Project 交来工程图标；界面上没有显示它的地方
    /// </summary>
    public static class BitmapImageProject
    {
        public static void SetImage(DependencyObject element, BitmapImage value)
        {
        }
    }
}
