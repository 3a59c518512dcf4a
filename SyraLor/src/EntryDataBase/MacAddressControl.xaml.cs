/*
 * Makes its MacAddressViewModel the data context and moves keyboard focus to a box when the view
 * model reports one of its IsPart properties as true.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// MAC 地址的六个十六进制输入框，绑定到 MacAddressViewModel；
    /// 用户输入时，一个框填满后焦点移到下一个框。
    /// </summary>
    public partial class MacAddressControl : UserControl
    {
        public MacAddressViewModel ViewModel { get; } = new MacAddressViewModel();

        public MacAddressControl()
        {
            InitializeComponent();
            DataContext = ViewModel;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Focus moves only on a change to a true IsPart property while focus is already inside
            // the control. The single character after "IsPart" picks the box, so "IsPart3" focuses
            // the third TextBox, at index 2.
            if (IsKeyboardFocusWithin && e.PropertyName != null && e.PropertyName.StartsWith("IsPart")
                && (bool)typeof(MacAddressViewModel).GetProperty(e.PropertyName).GetValue(ViewModel))
            {
                int part = e.PropertyName[6] - '1';
                Parts.Children.OfType<TextBox>().ElementAt(part).Focus();
            }
        }
    }
}
