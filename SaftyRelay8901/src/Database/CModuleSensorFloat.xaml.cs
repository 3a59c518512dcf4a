/*
 * Code-behind for a float sensor module whose output is set with a slider and a text box shown
 * inside a hover tooltip. Entering the panel moves the shared error TextBlock, the slider and the
 * text box into a new tooltip. Pressing Enter or leaving the box runs SliderValusHandle, which
 * validates the text with CheckValue and builds the display text and the pin parameter's hex
 * string. It then moves the slider and refreshes through ValueInit and
 * OnMouseLeftButtonDownHandler. Clicking the grid hides the tooltip again.
 */
using LocalTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SaftyRelay8901.Database
{
    /// <summary>
    /// CModuleSensorFloat.xaml 的交互逻辑
    /// </summary>
    public partial class CModuleSensorFloat : CModuleBase_Sensor
    {
        public override void UIInit()
        {
            // Shows the slider value with five decimals, e.g. 2.5 becomes "2.50000".
            this.sliderValueTextbox.Text = this.slider.Value.ToString("F5");
        }
        public override EnumStatus eStatus { get; set; } = EnumStatus.eSta_Edit;

        DrawingImage _drawing;
        /// <summary>
        ///保持对DrawingImage的引用
        /// </summary>
        public DrawingImage WiringDrawing
        {
            get
            {
                return this._drawing;
            }
            set { this._drawing = value; }
        }

        public double sliderMaxvalue;//滑块最大值

        public CModuleSensorFloat() : base() 
        {
            this.InitializeComponent();

        }
        public void PortInit(int inport, int outport)
        {
            // Appends outport new sensor output pins to m_ListOutput, e.g. outport 2 adds two.
            for (int out_index = 0; out_index < outport; out_index++)
            {
                CSubOutPin_Sensor subPin = new CSubOutPin_Sensor();
                this.m_ListOutput.Add(subPin);
            }
        }
        private void OutPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ValueInit();
            this.OnMouseLeftButtonDownHandler();
        }

        private void OutPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid panel = (Grid)sender;
            panel.Focus();
        }

        private void OutPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid panel = (Grid)sender;
            panel.Focus();

            TextBlock textBlock_ErroInfo = (TextBlock)TryFindResource("TextBlock_ErroInfo");
            this.ToolTip = new ToolTip();
            StackPanel stackPanel = new StackPanel();
            (textBlock_ErroInfo?.Parent as Panel)?.Children.Remove(textBlock_ErroInfo);
            stackPanel.Children.Add(textBlock_ErroInfo);
            ToolTip toolTip = (ToolTip)this.ToolTip;
            toolTip.Content = stackPanel;
            (this.slider.Parent as Panel)?.Children.Remove(this.slider);
            (this.sliderValueTextbox.Parent as Panel)?.Children.Remove(this.sliderValueTextbox);
            stackPanel.Children.Add(this.slider);
            stackPanel.Children.Add(this.sliderValueTextbox);
            this.sliderValueTextbox.Text = this.slider.Value.ToString("F5");
            toolTip.Visibility = Visibility.Visible;
        }


        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ToolTip tip = this.ToolTip as ToolTip;
            if (tip != null)
            {
                tip.Visibility = Visibility.Hidden;
                TextBlock textBlock_ErroInfo = (TextBlock)TryFindResource("TextBlock_ErroInfo");
                textBlock_ErroInfo.Text = null;
            }
        }

        private void NetImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.OnMoudleAGetFocus();
        }
        private void Slider_DataContextChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }

        private void SliderValueTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed value; any other key sets ToolTip_ErroInfoShow instead.
            if (e.Key == Key.Enter)
                SliderValusHandle();
            else
                ToolTip_ErroInfoShow = true;
        }

        /// <summary>
        /// Validates in three steps, each showing its own error and returning false:
        /// CNumCheck.IsNumber, then double.TryParse, then the inclusive slider range. The trimmed
        /// text comes back through strTrim even on failure, e.g. with Maximum 100, " 150 " yields
        /// "150" and fails the range step.
        /// </summary>
        private bool CheckValue(string setvalue, ref string strTrim)
        {
            strTrim = setvalue.Trim();
            double value;//控件文本框的值
            if (!CNumCheck.IsNumber(strTrim))
            {
                DisplayErroInfo((string)TryFindResource("strValueNanhuiError"));
                return false;
            }
            if (!double.TryParse(strTrim, out value))
            {
                DisplayErroInfo((string)TryFindResource("strValueOutOfRange"));
                return false;
            }
            if (this.slider.Maximum < value || this.slider.Minimum > value)
            {
                DisplayErroInfo((string)TryFindResource("strValueOutOfRange"));
                return false;
            }
            return true;
        }
        private void SliderValueTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
            SliderValusHandle();
        }
        private void SliderValusHandle()
        {
            TextBlock textBlock_ErroInfo = (TextBlock)TryFindResource("TextBlock_ErroInfo");
            string strTrim = null;

            if (!CheckValue(this.sliderValueTextbox.Text, ref strTrim))
            {
                return;
            }
            double value = Convert.ToDouble(strTrim);

            // Builds the centimetre label from the untrimmed text and adds "+" only for positive
            // values: "5" gives "+5cm", "0" gives "0cm", "-5" gives "-5cm".
            this.CmsTxt = "";
            if (value > 0)
                this.CmsTxt += "+";
            this.CmsTxt += this.sliderValueTextbox.Text + "cm";

            string strHex = new CJsonData().E_JsonToByteArray(this.sliderValueTextbox.Text); 
            // The converter's result must be exactly eight characters; anything else is reported
            // as out of range.
            if (strHex.Length != 8)
            {
                DisplayErroInfo((string)TryFindResource("strValueOutOfRange"));
                return;
            }

            // The first pin parameter holds this sensor's setting, so listPinParam must not be
            // empty.
            CJsonData jsondata = this.listPinParam[0];
            jsondata.setvalue = this.sliderValueTextbox.Text;
   
            jsondata.Input = "";
            // Writes the eight characters in reverse order, separated by two spaces, e.g.
            // "ABCDEFGH" becomes "H  G  F  E  D  C  B  A".
            for (int i = 7; i >= 0; i--)
            {
                jsondata.Input += strHex[i];
                if (i != 0)
                {
                    jsondata.Input += "  ";
                }
            }
            // Magnitudes of 1000 or more are rejected at this point, after setvalue, Input and
            // CmsTxt were already written; only the slider update and refresh below are skipped.
            if (value >= 1000 || value <= -1000)
            {
                DisplayErroInfo((string)TryFindResource("strValueOutOfRange"));
                return;
            }
            this.slider.Value = value;
            this.ValueInit();
            this.OnMouseLeftButtonDownHandler();
        }

    }
}
