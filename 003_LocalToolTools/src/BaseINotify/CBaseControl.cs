using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace LocalTool.BaseINotify
{
    /// <summary>
    /// Base of the user controls that bind to their own properties.
    /// </summary>
    public class CBaseControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
