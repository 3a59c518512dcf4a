/*
 * Mirrors a PasswordBox's current password length into the attached PasswordLength property so
 * that XAML can react to it, because PasswordBox.Password is not a dependency property and cannot
 * be bound. Setting IsMonitoring to true hooks PasswordChanged, and setting it back to false
 * unhooks it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafConfig.UserManage
{
    public class PasswordBoxWaterMark : DependencyObject
    {
        public static readonly DependencyProperty IsMonitoringProperty =
        DependencyProperty.RegisterAttached("IsMonitoring", typeof(bool), typeof(PasswordBoxWaterMark),
            new UIPropertyMetadata(false, OnIsMonitoringChanged));
        public static readonly DependencyProperty PasswordLengthProperty =
            DependencyProperty.RegisterAttached("PasswordLength", typeof(int), typeof(PasswordBoxWaterMark),
                new UIPropertyMetadata(0));

        public static bool GetIsMonitoring(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMonitoringProperty);
        }
        public static void SetIsMonitoring(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMonitoringProperty, value);
        }
        public static int GetPasswordLength(DependencyObject obj)
        {
            return (int)obj.GetValue(PasswordLengthProperty);
        }
        public static void SetPasswordLength(DependencyObject obj, int value)
        {
            obj.SetValue(PasswordLengthProperty, value);
        }
        /// <summary>
        /// Runs only when the value actually changes, so setting true twice never subscribes twice;
        /// targets that are not a PasswordBox are ignored.
        /// </summary>
        private static void OnIsMonitoringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox pwdBox = d as PasswordBox;
            if (pwdBox != null)
            {
                if ((bool)e.NewValue)
                {
                    pwdBox.PasswordChanged += PasswordChanged;
                }
                else
                {
                    pwdBox.PasswordChanged -= PasswordChanged;
                }
            }
        }
        /// <summary>
        /// The length is refreshed only on PasswordChanged, so a password set before IsMonitoring
        /// was turned on leaves PasswordLength at 0 until the next edit.
        /// </summary>
        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pwdSender = sender as PasswordBox;
            if (pwdSender != null)
            {
                SetPasswordLength(pwdSender, pwdSender.Password.Length);
            }
        }

    }
}
