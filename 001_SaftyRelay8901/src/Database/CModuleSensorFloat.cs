using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace SaftyRelay8901.Database
{
    /// <summary>
    /// 模拟量传感器的设定值：文本、十六进制字节（小端，空格分隔）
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
            if (!float.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                return "";
            return BitConverter.SingleToInt32Bits(value).ToString("X8");
        }
    }

    public partial class CModuleSensorFloat
    {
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
                if (TryFindResource("TextBlock_ErroInfo") is TextBlock textBlock && !value)
                    textBlock.Text = null;
                OnPropertyChanged();
            }
        }

        private void DisplayErroInfo(string strInfo)
        {
            if (TryFindResource("TextBlock_ErroInfo") is TextBlock textBlock)
                textBlock.Text = strInfo;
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
    }
}
