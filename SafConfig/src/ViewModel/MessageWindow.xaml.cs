/*
 * Shows a borderless modal dialog with one, two or three caption buttons and records which one
 * closed it. Each constructor fills in the title and text, labels the buttons it uses, collapses
 * the rest and then calls ShowDialog. Construction therefore blocks until the window closes, and
 * the caller reads MessageBoxResult from the finished object afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SafConfig.ViewModel
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Stays None if the window is closed some other way, because only the click handlers set
        /// it.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; private set; }

        public MessageWindow(string title, string textcontent, string b1content, string b2content, string b3content)
        {
            InitializeComponent();
            TextTitle.Text = title;
            Title = title;
            TextContent.Text = textcontent;
            b1.Content = b1content;
            // The tooltip repeats the label text.
            b1.ToolTip = b1content;
            b2.Content = b2content;
            b2.ToolTip = b2content;
            b3.Content = b3content;
            b3.ToolTip = b3content;
            ShowDialog();
        }

        public MessageWindow(string title, string textcontent, string b1content, string b2content)
        {
            InitializeComponent();
            TextTitle.Text = title;
            Title = title;
            TextContent.Text = textcontent;
            b1.Content = b1content;
            b1.ToolTip = b1content;
            b2.Content = b2content;
            b2.ToolTip = b2content;
            b3.Visibility = Visibility.Collapsed;
            ShowDialog();
        }
        public MessageWindow(string title, string textcontent, string bcontent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            Title = title;
            TextContent.Text = textcontent;
            b1.Content = bcontent;
            b1.ToolTip = bcontent;
            b2.Visibility = Visibility.Collapsed;
            b3.Visibility = Visibility.Collapsed;
            ShowDialog();
        }

        /// <summary>
        /// Handles Click events that bubble up from the WrapPanel, where e.Source is the clicked
        /// button. b1 maps to OK, b2 to No and b3 to Cancel; any other button closes the window and
        /// leaves the result unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button b = e.Source as Button;
            if (b == null) return;
            if (b.Name == "b1")
            {
                MessageBoxResult = MessageBoxResult.OK;
            }
            else if (b.Name == "b2")
            {
                MessageBoxResult = MessageBoxResult.No;
            }
            else if (b.Name == "b3")
            {
                MessageBoxResult = MessageBoxResult.Cancel;
            }
            Close();
        }
        /// <summary>
        /// The window has no system title bar, so pressing the left button anywhere on it and
        /// dragging moves it.
        /// </summary>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// The X button counts as Cancel, the same as b3.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }
    }
}
