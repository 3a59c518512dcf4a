/*
 * Gives a multi-binding the product picture for the picker. It reads only the first bound value as
 * an ItemProduct and loads its drawing path through CImageTool, using the SVG reader or the bitmap
 * loader depending on the extension. Binding back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LocalTool.Tools;
using SafConfig.ProductModel;

namespace SafConfig.ViewModel
{
    /// <summary>
    /// The picture of a product in the picker: its drawing (svg or bitmap), from the item bound
    /// first.
    /// </summary>
    public class ImageListConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            CProductManage.ItemProduct item = values[0] as CProductManage.ItemProduct;
            // A missing item or an empty path yields null, so the image shows nothing.
            if (item == null || string.IsNullOrEmpty(item.strDrawImgPath))
            {
                return null;
            }
            // The match is case-sensitive, so "part.SVG" goes to GetIconImage instead.
            if (item.strDrawImgPath.EndsWith(".svg"))
            {
                return CImageTool.ReadSvgImage(item.strDrawImgPath);
            }
            return CImageTool.GetIconImage(item.strDrawImgPath);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
