using System.Windows;
using System.Windows.Media.Imaging;

namespace SaftyRelay8901
{
    /// <summary>
    /// 工具栏图片（附加属性）：ToolBar_Operate 的缩放图标
    /// </summary>
    public static class BitmapImageZoom
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.RegisterAttached("Image", typeof(BitmapImage), typeof(BitmapImageZoom));

        public static void SetImage(DependencyObject element, BitmapImage value)
        {
            element.SetValue(ImageProperty, value);
        }

        public static BitmapImage GetImage(DependencyObject element)
        {
            return (BitmapImage)element.GetValue(ImageProperty);
        }
    }

    /// <summary>
    /// 工具栏图片（附加属性）：ToolBar_Project 的工程图标
    /// </summary>
    public static class BitmapImageProject
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.RegisterAttached("Image", typeof(BitmapImage), typeof(BitmapImageProject));

        public static void SetImage(DependencyObject element, BitmapImage value)
        {
            element.SetValue(ImageProperty, value);
        }

        public static BitmapImage GetImage(DependencyObject element)
        {
            return (BitmapImage)element.GetValue(ImageProperty);
        }
    }
}
