/*
 * Parameter handling for the analog sensor module. The set value is kept as text in
 * listPinParam[0].setvalue. SetContentParam offers it for editing, with the slider's range shown
 * in the label. Project files save and load it as a one-element string list. Loading puts the text
 * into the slider's textbox, calls SliderValusHandle, and then rebuilds the edit parameters so the
 * shown last value matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace SaftyRelay8901.Database
{
    /// <summary>
    /// 模拟量传感器的设定值：文本 setvalue；E_JsonToByteArray 把它换成 32 位浮点的 8 位十六进制数字（高位在前，不分隔）；
    /// Input 为这些数字倒序、以两个空格分隔（SliderValusHandle 写入，无处读取）
    /// </summary>
    public class CJsonData
    {
        public string setvalue;
        public string Input;

        /// <summary>
        /// 数值文本 → 32 位浮点的 8 位十六进制
        /// </summary>
        public string E_JsonToByteArray(string strValue)
        {
            // Parsing uses the invariant culture, so "1.5" reads the same under any system locale.
            // Text that cannot be parsed gives an empty string.
            if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                return "";
            // SingleToInt32Bits gives the IEEE 754 bit pattern, and X8 pads it to eight digits.
            // For example, 1.0 gives 3F800000 and -2.5 gives C0200000.
            return BitConverter.SingleToInt32Bits(value).ToString("X8");
        }
    }

    public partial class CModuleSensorFloat
    {
        /// <summary>
        /// The list starts with one entry, and the code below reads index 0 without checking the
        /// count.
        /// </summary>
        public List<CJsonData> listPinParam = new List<CJsonData> { new CJsonData() };

        private string cmsTxt;
        /// <summary>
        /// 显示的设定值（如 +12cm）
        /// </summary>
        public string CmsTxt
        {
            get { return cmsTxt; }
            set { cmsTxt = value; OnPropertyChanged(); }
        }

        private bool toolTipErroInfoShow;
        /// <summary>
        /// 是否显示错误提示
        /// </summary>
        public bool ToolTip_ErroInfoShow
        {
            get { return toolTipErroInfoShow; }
            set
            {
                toolTipErroInfoShow = value;
                // Hiding the tip clears its text, so an old message does not reappear the next
                // time it is shown. If the resource is not found, the pattern match fails and the
                // clearing is skipped.
                if (TryFindResource("TextBlock_ErroInfo") is TextBlock textBlock && !value)
                    textBlock.Text = null;
                OnPropertyChanged();
            }
        }

        private void DisplayErroInfo(string strInfo)
        {
            if (TryFindResource("TextBlock_ErroInfo") is TextBlock textBlock)
                textBlock.Text = strInfo;
            // The text is set before the flag, so the message is already in place when listeners
            // are notified.
            ToolTip_ErroInfoShow = true;
        }

        /// <summary>
        /// 传感器值被改变：通知工程
        /// </summary>
        public void OnMouseLeftButtonDownHandler()
        {
            Trigger_OnContenDataChanged(m_Param);
        }

        public void OnMoudleAGetFocus()
        {
            Focus();
        }

        /// <summary>
        /// 传感器的参数：设定值（双击编辑，按滑块的范围检查）
        /// </summary>
        public override void SetContentParam(CParam cParam)
        {
            // A null argument is replaced with a new CParam, so m_Param is not null after this
            // call.
            m_Param = cParam ?? new CParam();
            ParameterInitData(new List<Parameter>
            {
                new Parameter { explain = "Value (" + slider.Minimum + "~" + slider.Maximum + ")", unit = "cm", initValue = "0", lastValue = listPinParam[0].setvalue ?? "0", FuncCheckIfLegal = CheckValue },
            });
        }

        public override List<string> ParamTransToStringArray()
        {
            return new List<string> { listPinParam[0].setvalue ?? "0" };
        }

        public override void ParamTransFromStringArray(List<string> listStrParam)
        {
            // A null or empty list leaves the current value unchanged.
            if (listStrParam == null || listStrParam.Count == 0)
                return;
            sliderValueTextbox.Text = listStrParam[0];
            SliderValusHandle();
            SetContentParam(m_Param);
        }
    }
}
