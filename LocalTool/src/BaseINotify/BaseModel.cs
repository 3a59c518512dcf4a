/*
 * Base for serializable models that raise PropertyChanged, where an empty name means every
 * property.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LocalTool.BaseINotify
{
    /// <summary>
    /// 所有视图模型的基类：为绑定触发 PropertyChanged。
    /// </summary>
    [Serializable]
    public class BaseModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps subscribers, often views, out of serialized data, and CopyTool.DeepCopy likewise
        /// leaves copies with no handlers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 通知绑定：所有属性都可能已改变。
        /// </summary>
        protected void OnAfterRefreshDisplayHandler()
        {
            OnPropertyChanged(string.Empty);
        }
    }
}
