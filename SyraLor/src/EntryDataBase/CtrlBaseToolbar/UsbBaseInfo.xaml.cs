/*
 * Builds a list of labelled rows: each AddbaseInfo call appends a row of name, separator and value
 * text to Main_StackPanel and returns the value block so the caller can change it later.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase.CtrlBaseToolbar
{
    /// <summary>
    /// UsbBaseInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UsbBaseInfo : UserControl
    {
        public UsbBaseInfo()
        {
            InitializeComponent();
        }

        public TextBlock AddbaseInfo(string info)
        {
            WrapPanel tmpWrapPanel = new WrapPanel();

            TextBlock tmpNameTextBlock = new TextBlock();
            tmpNameTextBlock.Text = info;
            // A 90-unit minimum width lines up the separators of rows whose names fit within it.
            tmpNameTextBlock.MinWidth = 90;
            tmpNameTextBlock.TextAlignment = TextAlignment.Left;

            tmpWrapPanel.Children.Add(tmpNameTextBlock);

            TextBlock tmpSplitTextBlock = new TextBlock();
            tmpSplitTextBlock.Text = " : ";

            tmpWrapPanel.Children.Add(tmpSplitTextBlock);

            TextBlock tmpValueTextBlock = new TextBlock();
            // The value shows the same text as the name until the caller changes the returned
            // block.
            tmpValueTextBlock.Text = info;

            tmpWrapPanel.Children.Add(tmpValueTextBlock);

            this.Main_StackPanel.Children.Add(tmpWrapPanel);

            return tmpValueTextBlock;
        }
    }
}
