/*
 * A custom message box with one, two or three buttons: the constructor used decides which buttons
 * show, collapsing the rest. A button click stores OK, No or Yes in MessageBoxResult and closes,
 * and the close button counts as No. Callers call ShowDialog and then read MessageBoxResult.
 */
using System.Windows;
using System.Windows.Input;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(string title, string textcontent, string okContent, string noContent, string yesContent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            TextContent.Text = textcontent;
            ButtonOk.Content = okContent;
            ButtonNo.Content = noContent;
            ButtonYes.Content = yesContent;
            // The window's height follows the OK button: its top margin plus its height plus 52;
            // e.g. a top margin of 100 and height 30 give 182.
            this.Height = ButtonOk.Margin.Top + ButtonOk.Height + 52;
        }
        public MessageWindow(string title, string textcontent, string okContent, string noContent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            TextContent.Text = textcontent;
            ButtonOk.Content = okContent;
            ButtonNo.Content = noContent;
            ButtonYes.Visibility = Visibility.Collapsed;
            this.Height = ButtonOk.Margin.Top + ButtonOk.Height + 52;
        }
        public MessageWindow(string title, string textcontent, string okContent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            TextContent.Text = textcontent;
            ButtonOk.Content = okContent;
            ButtonNo.Visibility = Visibility.Collapsed;
            ButtonYes.Visibility = Visibility.Collapsed;
            this.Height = ButtonOk.Margin.Top + ButtonOk.Height + 52;
        }

        /// <summary>
        /// Stays None when the window closes by any way other than the handlers below.
        /// </summary>
        private MessageBoxResult messageBoxResult = MessageBoxResult.None;
        public MessageBoxResult MessageBoxResult
        {
            get { return messageBoxResult; }
            private set { messageBoxResult = value; }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Senders are compared by reference, so only the clicked button's result is set.
            if(sender == ButtonOk)this.MessageBoxResult = MessageBoxResult.OK;
            if (sender == ButtonNo) this.MessageBoxResult = MessageBoxResult.No;
            if (sender == ButtonYes) this.MessageBoxResult = MessageBoxResult.Yes;
            this.Close();
        }
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove works only while the left mouse button is down and throws otherwise.
            this.DragMove();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing through the close button reports No, not None.
            this.MessageBoxResult = MessageBoxResult.No;
            this.Close();
        }
    }
}
