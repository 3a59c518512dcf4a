using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LocalTool.BaseINotify
{
    /// <summary>
    /// Base of every view model: raises PropertyChanged for the bindings.
    /// </summary>
    [Serializable]
    public class BaseModel : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Tells the bindings that every property may have changed.
        /// </summary>
        protected void OnAfterRefreshDisplayHandler()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
