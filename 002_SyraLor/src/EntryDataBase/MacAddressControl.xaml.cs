using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// Six hex boxes of a MAC address, bound to a MacAddressViewModel; while the user types, focus
    /// moves on to the next box once one is filled.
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
            if (IsKeyboardFocusWithin && e.PropertyName != null && e.PropertyName.StartsWith("IsPart")
                && (bool)typeof(MacAddressViewModel).GetProperty(e.PropertyName).GetValue(ViewModel))
            {
                int part = e.PropertyName[6] - '1';
                Parts.Children.OfType<TextBox>().ElementAt(part).Focus();
            }
        }
    }
}
