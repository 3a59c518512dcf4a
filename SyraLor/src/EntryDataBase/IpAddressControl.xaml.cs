/*
 * Keeps the Text dependency property and the control's TextBoxes in step in both directions.
 * Setting Text splits it on dots into the boxes, and typing in a box joins every box back into
 * Text. The updatingParts flag stops each direction from setting off the other.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// IPv4 地址的四个输入框；Text 以 "a.b.c.d" 形式保存地址。
    /// </summary>
    public partial class IpAddressControl : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
            typeof(IpAddressControl), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, TextPropertyChanged));

        /// <summary>
        /// True while one direction is writing, so the change it causes on the other side is
        /// ignored instead of echoing back.
        /// </summary>
        private bool updatingParts;

        public IpAddressControl()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private TextBox[] Boxes => Parts.Children.OfType<TextBox>().ToArray();

        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IpAddressControl control = (IpAddressControl)d;
            if (control.updatingParts)
                return;
            // A null value clears every box. Missing parts leave boxes empty, so "10.0" fills only
            // the first two. Parts beyond the number of boxes are not shown.
            string[] parts = ((string)e.NewValue ?? "").Split('.');
            control.updatingParts = true;
            TextBox[] boxes = control.Boxes;
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].Text = i < parts.Length ? parts[i] : "";
            control.updatingParts = false;
        }

        private void Part_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (updatingParts)
                return;
            updatingParts = true;
            Text = string.Join(".", Boxes.Select(box => box.Text));
            updatingParts = false;
        }
    }
}
