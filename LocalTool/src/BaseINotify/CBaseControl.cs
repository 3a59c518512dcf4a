/*
 * User control that raises PropertyChanged for its own properties, so bindings to the control
 * itself update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace LocalTool.BaseINotify
{
    /// <summary>
    /// 绑定自身属性的用户控件的基类。
    /// </summary>
    public class CBaseControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called with no argument from a property setter, this gets that setter's property name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
