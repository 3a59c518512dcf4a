/*
 * Shows modal prompts through overloads that mirror the MessageBox.Show signatures, so code on any
 * thread can ask the user a question and get a MessageBoxResult back. Each working overload runs a
 * synchronous Dispatcher.Invoke onto the UI thread and builds a PromptForm there. The form's
 * constructor blocks in ShowDialog, so the answer is ready when Invoke returns. Button captions
 * come from shared static override fields when these are set, and otherwise from application
 * resources or fixed English words. PromptForm reports its right button as Yes and its left button
 * as No, so an OK or OKCancel prompt also answers Yes or No.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using LocalTool.BaseINotify;
using SafConfigExInterface.UserControls;

namespace SafConfigExInterface
{
    public class ShowMessageToolEx
    {
        /// <summary>
        /// Caption overrides for the right button (First) and the left button (Second); null means
        /// the default caption is used. They are static, so one value serves every call until it is
        /// overwritten.
        /// </summary>
        static string BtnContentFirst;
        static string BtnContentSecond;
        static string BtnContentThread;

        /// <summary>
        /// Calls the system MessageBox directly on the UI thread; res is captured by the lambda
        /// because Invoke with an Action returns nothing.
        /// </summary>
        public static MessageBoxResult Show(
           string messageBoxText,
           string caption,
           MessageBoxButton button,
           MessageBoxImage icon,
           MessageBoxResult defaultResult,
           MessageBoxOptions options)
        {
            MessageBoxResult res = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(() =>
            {
                res = MessageBox.Show(messageBoxText, caption, button, icon, defaultResult, options);
            });
            return res;
           
        }

        /// <summary>
        /// Ignores caption, button, icon and defaultResult and always shows literal No (left) and
        /// Yes (right) buttons. It returns No or Yes, or None if the window closes without a button
        /// press.
        /// </summary>
        public static MessageBoxResult Show(
           string messageBoxText,
           string caption,
           MessageBoxButton button,
           MessageBoxImage icon,
           MessageBoxResult defaultResult)
        {
            MessageBoxResult res = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(() =>
            {
                PromptForm promptForm = new PromptForm(messageBoxText, "No", "Yes");
                res = promptForm.MessageBoxResult;
            });
            return res;
        }

        /// <summary>
        /// Drops the caption and routes to the icon-aware ShowPromptForm, whose default captions
        /// are fixed English words rather than resource strings.
        /// </summary>
        public static MessageBoxResult Show(
           string messageBoxText,
           string caption,
           MessageBoxButton button,
           MessageBoxImage icon)
        {
            return ShowPromptForm(messageBoxText, button, icon);
        }

        /// <summary>
        /// For each button kind a set override wins, and otherwise the caption is read from
        /// application resources; FindResource throws if the key is missing. For OK the left
        /// caption is null, so PromptForm collapses that button and widens the right one to 160.
        /// Any other kind, such as YesNoCancel, keeps the default-constructed form, which is never
        /// shown, so the call returns None at once.
        /// </summary>
        private static MessageBoxResult ShowPromptForm(string messageBoxText, MessageBoxButton button)
        {
            MessageBoxResult res = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(() =>
            {
                PromptForm promptForm = new PromptForm();
                switch (button)
                {
                    case MessageBoxButton.OK:
                        promptForm = new PromptForm(messageBoxText, null, BtnContentFirst == null ? Application.Current.FindResource("Confirmed_Button") as string : BtnContentFirst);
                        break;
                    case MessageBoxButton.OKCancel:
                        promptForm = new PromptForm(messageBoxText, BtnContentSecond == null ? Application.Current.FindResource("Cancel") as string : BtnContentSecond, BtnContentFirst == null ? Application.Current.FindResource("Confirmed_Button") as string : BtnContentFirst);
                        break;
                    case MessageBoxButton.YesNo:
                        promptForm = new PromptForm(messageBoxText, BtnContentSecond == null ? Application.Current.FindResource("No") as string : BtnContentSecond, BtnContentFirst == null ? Application.Current.FindResource("Yes") as string : BtnContentFirst);
                        break;
                }
                res = promptForm.MessageBoxResult;
            });
            return res;
        }

        /// <summary>
        /// MessageBoxImage aliases share values, so Error and Stop also match Hand, Warning matches
        /// Exclamation, and Information matches Asterisk and is drawn as Success. Question and None
        /// fall to defaultImage.
        /// </summary>
        private static PromptForm.MessageBoxImageEx SwitchImage(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Hand:
                    return PromptForm.MessageBoxImageEx.Error;

                case MessageBoxImage.Exclamation:
                    return PromptForm.MessageBoxImageEx.Warning;

                case MessageBoxImage.Asterisk:
                    return PromptForm.MessageBoxImageEx.Success;

                default:
                    return PromptForm.MessageBoxImageEx.defaultImage;
            }
        }

        /// <summary>
        /// Handles buttons as the captionless overload does, but passes the icon on and uses fixed
        /// English defaults. The OK case uses the three-argument form, which hides the left button
        /// instead of collapsing it.
        /// </summary>
        private static MessageBoxResult ShowPromptForm(string messageBoxText, MessageBoxButton button, MessageBoxImage image)
        {
            MessageBoxResult res = MessageBoxResult.None;
            Application.Current.Dispatcher.Invoke(() =>
            {
                PromptForm promptForm = new PromptForm();
                switch (button)
                {
                    case MessageBoxButton.OK:
                        promptForm = new PromptForm(messageBoxText, SwitchImage(image), BtnContentFirst == null ? "OK" : BtnContentFirst);
                        break;
                    case MessageBoxButton.OKCancel:
                        promptForm = new PromptForm(messageBoxText, SwitchImage(image), BtnContentSecond == null ? "Cancel" : BtnContentSecond, BtnContentFirst == null ? "OK" : BtnContentFirst);
                        break;
                    case MessageBoxButton.YesNo:
                        promptForm = new PromptForm(messageBoxText, SwitchImage(image), BtnContentSecond == null ? "No" : BtnContentSecond, BtnContentFirst == null ? "Yes" : BtnContentFirst);
                        break;
                }
                res = promptForm.MessageBoxResult;
            });
            return res;
        }

        public static MessageBoxResult Show(
           string messageBoxText,
           string caption,
           MessageBoxButton button)
        {
            return ShowPromptForm(messageBoxText, button);
        }

        /// <summary>
        /// Sets the right caption for this call only and then clears it, which also drops any
        /// caption set earlier through SetBtnContent.
        /// </summary>
        public static MessageBoxResult Show(
           string messageBoxText,
           string btnFirst)
        {
            BtnContentFirst = btnFirst;
            MessageBoxResult res = ShowPromptForm(messageBoxText, MessageBoxButton.OK);
            BtnContentFirst = null;
            return res;
        }
        /// <summary>
        /// Overrides both captions for one prompt. With MessageBoxButton.OK only btnFirst is shown.
        /// </summary>
        public static MessageBoxResult Show(
           string messageBoxText,
           string btnFirst,
           string btnSecond,
           MessageBoxButton button)
        {
            BtnContentFirst = btnFirst;
            BtnContentSecond = btnSecond;
            var res = ShowPromptForm(messageBoxText, button);
            BtnContentFirst = null;
            BtnContentSecond = null;
            return res;
        }
        public static MessageBoxResult Show(string messageBoxText)
        {
            return ShowPromptForm(messageBoxText, MessageBoxButton.OK);
        }

        /// <summary>
        /// Captions set here persist for every later prompt from any overload until they are reset;
        /// passing null restores the defaults.
        /// </summary>
        public static void SetBtnContent(string btnFirst)
        {
            BtnContentFirst = btnFirst;
        }
        public static void SetBtnContent(string btnFirst, string BtnSecond)
        {
            BtnContentFirst = btnFirst;
            BtnContentSecond = BtnSecond;
        }
        public static void SetBtnContent(string btnFirst, string BtnSecond, string BtnThread)
        {
            BtnContentFirst = btnFirst;
            BtnContentSecond = BtnSecond;
            BtnContentThread = BtnThread;
        }

        public static MessageBoxResult Show(
           Window owner,
           string messageBoxText,
           string caption,
           MessageBoxButton button,
           MessageBoxImage icon,
           MessageBoxResult defaultResult,
           MessageBoxOptions options)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(
           Window owner,
           string messageBoxText,
           string caption,
           MessageBoxButton button,
           MessageBoxImage icon,
           MessageBoxResult defaultResult)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(
           Window owner,
           string messageBoxText,
           string caption,
           MessageBoxButton button,
           MessageBoxImage icon)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(
           Window owner,
           string messageBoxText,
           string caption,
           MessageBoxButton button)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(
           string messageBoxText,
           MessageBoxOptions options)
        {
            return MessageBoxResult.None;
        }
    }
}
