/*
 * Shows modal message boxes by passing its arguments straight to MessageBox.Show and returning the
 * button the user chose.
 */
using System.Windows;

namespace LocalTool.Tools
{
    /// <summary>
    /// 模态消息提示，同 MessageBox.Show。
    /// </summary>
    public static class ShowMessageTool
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return MessageBox.Show(messageBoxText);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return MessageBox.Show(messageBoxText, caption);
        }

        /// <summary>
        /// MessageBoxButton selects which buttons appear, such as OK and Cancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBox.Show(messageBoxText, caption, button);
        }
    }
}
