using System.Windows;
using System.Windows.Input;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(string title, string textcontent, string b1content, string b2content, string b3content)
        {
            InitializeComponent();
            TextTitle.Text = title;
            TextContent.Text = textcontent;
            b1.Content = b1content;
            b2.Content = b2content;
            b3.Content = b3content;
            this.Height = b1.Margin.Top + b1.Height + 52;
        }
        public MessageWindow(string title, string textcontent, string b1content, string b2content)
        {
            InitializeComponent();
            TextTitle.Text = title;
            TextContent.Text = textcontent;
            b1.Content = b1content;
            b2.Content = b2content;
            b3.Visibility = Visibility.Collapsed;
            this.Height = b1.Margin.Top + b1.Height + 52;
        }
        public MessageWindow(string title, string textcontent, string bcontent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            TextContent.Text = textcontent;
            b1.Content = bcontent;
            b2.Visibility = Visibility.Collapsed;
            b3.Visibility = Visibility.Collapsed;
            this.Height = b1.Margin.Top + b1.Height + 52;
        }

        private MessageBoxResult messageBoxResult = MessageBoxResult.None;
        public MessageBoxResult MessageBoxResult
        {
            get { return messageBoxResult; }
            private set { messageBoxResult = value; }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if(sender == b1)this.MessageBoxResult = MessageBoxResult.OK;
            if (sender == b2) this.MessageBoxResult = MessageBoxResult.No;
            if (sender == b3) this.MessageBoxResult = MessageBoxResult.Yes;
            this.Close();
        }
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.MessageBoxResult = MessageBoxResult.No;
            this.Close();
        }
    }
}
