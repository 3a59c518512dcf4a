/*
 * Provides a borderless modal dialog with a message, an optional coloured status glyph and up to
 * two buttons: ButtonNo on the left and ButtonYes on the right. Each constructor that takes text builds the
 * window and calls ShowDialog, so construction blocks until the user answers. MessageBoxResult can
 * be read right after the constructor returns. Clicking ButtonNo gives No and clicking ButtonYes gives Yes.
 * Enter chooses by focus, and ButtonYes receives focus on activation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SafConfigExInterface.UserControls
{
    /// <summary>
    /// Interaction logic for PromptForm.xaml
    /// </summary>
    public partial class PromptForm : Window
    {
        /// <summary>
        /// 对话框返回结果，None 为空
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; private set; }

        /// <summary>
        /// Creates a form without loading its XAML or showing it, so its result stays None.
        /// </summary>
        public PromptForm()
        {
            MessageBoxResult = MessageBoxResult.None;
        }

        /// <summary>
        /// A null caption collapses that button; when ButtonNo is gone, ButtonYes is widened to 160. My_TX caps
        /// the message at 200 pixels high and scrolls past that.
        /// </summary>
        public PromptForm(string textcontent, string noContent, string yesContent)
        {
            InitializeComponent();
            Activate();
            Focus();
            Topmost = false;
            Topmost = true;
            this.My_TX.MaxHeight = 200;
            this.TextContent.Text = textcontent;
            this.ButtonNo.Visibility = noContent == null ? Visibility.Collapsed : Visibility.Visible;
            if (ButtonNo.Visibility == Visibility.Collapsed)
            {
                ButtonYes.MinWidth = 160;
            }
            this.ButtonNo.Content = noContent;
            this.ButtonYes.Visibility = yesContent == null ? Visibility.Collapsed : Visibility.Visible;
            this.ButtonYes.Content = yesContent;
            ShowDialog();
        }

        public PromptForm(string textcontent, MessageBoxImageEx messageBoxImage, string yesContent)
        {
            InitializeComponent();
            Activate();
            Focus();
            Topmost = false;
            Topmost = true;
            this.My_TX.MaxHeight = 200;
            this.TextContent.Text = textcontent;
            // Hidden, unlike Collapsed, keeps ButtonNo's slot in the centred button row, so the lone ButtonYes
            // sits beside an empty space.
            this.ButtonNo.Visibility = Visibility.Hidden;
            this.ButtonYes.Content = yesContent;
            this.ButtonYes.MinWidth = 160;
            SwitchImage(messageBoxImage);
            ShowDialog();
        }

        public PromptForm(string textcontent, MessageBoxImageEx messageBoxImage, string noContent, string yesContent)
        {
            InitializeComponent();
            Activate();
            Focus();
            Topmost = false;
            Topmost = true;
            this.My_TX.MaxHeight = 200;
            this.TextContent.Text = textcontent;
            this.ButtonNo.Visibility = noContent == null ? Visibility.Collapsed : Visibility.Visible;
            this.ButtonNo.Content = noContent;
            if (ButtonNo.Visibility == Visibility.Collapsed)
            {
                ButtonYes.MinWidth = 160;
            }
            this.ButtonYes.Visibility = yesContent == null ? Visibility.Collapsed : Visibility.Visible;
            this.ButtonYes.Content = yesContent;
            SwitchImage(messageBoxImage);
            ShowDialog();
        }

        public enum MessageBoxImageEx
        {
            Success,
            Error,
            Warning,
            Information,
            defaultImage
        }

        /// <summary>
        /// Only Success and Error set a glyph and colour; Warning, Information and defaultImage
        /// leave the icon text empty.
        /// </summary>
        private void SwitchImage(MessageBoxImageEx messageBoxImage)
        {
            switch (messageBoxImage)
            {
                case MessageBoxImageEx.Success:
                    this.PromptForm_IcnoText.Text = "\xF05D";//success
                    this.PromptForm_IcnoText.Foreground = new SolidColorBrush(Colors.Green);
                    break;

                case MessageBoxImageEx.Error:
                    this.PromptForm_IcnoText.Text = "\xF057";
                    this.PromptForm_IcnoText.Foreground = new SolidColorBrush(Colors.Red);
                    break;
            }
        }

        /// <summary>
        /// showConfirm reveals the image row and lowers the text limit to 150 pixels to leave room
        /// for it; otherwise this form matches the one-button image form.
        /// </summary>
        public PromptForm(string textcontent, bool showConfirm, MessageBoxImageEx messageBoxImage, string yesContent)
        {
            InitializeComponent();
            Activate();
            Focus();
            Topmost = false;
            Topmost = true;
            this.TextContent.Text = textcontent;
            this.ButtonNo.Visibility = Visibility.Hidden;
            if (showConfirm)
            {
                this.img.Visibility = Visibility.Visible;
                this.My_TX.MaxHeight = 150;
            }
            else
            {
                this.My_TX.MaxHeight = 200;
            }
            this.ButtonYes.MinWidth = 160;
            this.ButtonYes.Content = yesContent;
            SwitchImage(messageBoxImage);
            ShowDialog();
        }

        /// <summary>
        /// Picks the result by the button's XAML name. Closing without a button press, for example
        /// with Alt+F4, keeps None.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = (e.Source as Button);
            if (button == null)
                return;

            if (button.Name == "ButtonNo")
                MessageBoxResult = MessageBoxResult.No;
            else if (button.Name == "ButtonYes")
                MessageBoxResult = MessageBoxResult.Yes;
            this.Close();
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// PreviewKeyDown sees Enter before any button does. The answer is No if ButtonNo has focus and
        /// Yes otherwise, even when neither button is focused. Raising Click runs Button_Click,
        /// which sets the same result and closes the window.
        /// </summary>
        private void window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.ButtonNo.IsFocused)
                {
                    this.MessageBoxResult = MessageBoxResult.No;
                    this.ButtonNo.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                else
                {
                    this.MessageBoxResult = MessageBoxResult.Yes;
                    this.ButtonYes.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focusing ButtonYes on every activation makes it the default Enter target.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            ButtonYes.Focus();
        }
    }
}
