using System.Windows.Controls;

namespace SafConfig.ViewModel
{
    /// <summary>
    /// Tooltip of the products in the picker: how to start a project for the product.
    /// </summary>
    public class ModelChooseToolTip : TextBlock
    {
        public ModelChooseToolTip()
        {
            SetResourceReference(TextProperty, "ModelChooseTip");
        }
    }
}
