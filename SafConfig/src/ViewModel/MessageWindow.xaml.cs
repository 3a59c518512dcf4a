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

        public MessageWindow(string title, string textcontent, string okContent, string noContent, string cancelContent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            Title = title;
            TextContent.Text = textcontent;
            ButtonOk.Content = okContent;
            // The tooltip repeats the label text.
            ButtonOk.ToolTip = okContent;
            ButtonNo.Content = noContent;
            ButtonNo.ToolTip = noContent;
            ButtonCancel.Content = cancelContent;
            ButtonCancel.ToolTip = cancelContent;
            ShowDialog();
        }

        public MessageWindow(string title, string textcontent, string okContent, string noContent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            Title = title;
            TextContent.Text = textcontent;
            ButtonOk.Content = okContent;
            ButtonOk.ToolTip = okContent;
            ButtonNo.Content = noContent;
            ButtonNo.ToolTip = noContent;
            ButtonCancel.Visibility = Visibility.Collapsed;
            ShowDialog();
        }
        public MessageWindow(string title, string textcontent, string okContent)
        {
            InitializeComponent();
            TextTitle.Text = title;
            Title = title;
            TextContent.Text = textcontent;
            ButtonOk.Content = okContent;
            ButtonOk.ToolTip = okContent;
            ButtonNo.Visibility = Visibility.Collapsed;
            ButtonCancel.Visibility = Visibility.Collapsed;
            ShowDialog();
        }

        /// <summary>
        /// Handles Click events that bubble up from the WrapPanel, where e.Source is the clicked
        /// button. ButtonOk maps to OK, ButtonNo to No and ButtonCancel to Cancel; any other button
        /// closes the window and leaves the result unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = e.Source as Button;
            if (button == null) return;
            if (button.Name == "ButtonOk")
            {
                MessageBoxResult = MessageBoxResult.OK;
            }
            else if (button.Name == "ButtonNo")
            {
                MessageBoxResult = MessageBoxResult.No;
            }
            else if (button.Name == "ButtonCancel")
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
        /// The X button counts as Cancel, the same as ButtonCancel.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }
    }
}
