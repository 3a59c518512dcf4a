/*
 * Holds one device's fields as named in the UDP frames, so the same object is filled from an
 * answer, serialized into a result and edited in bound cells. Every setter raises PropertyChanged
 * through Set, so bound cells follow each change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace UDPSearch.DataBase
{
    /// <summary>
    /// 搜索应答所描述的一台设备；SearchDeviceWindow 表格中的一行，
    /// 用户在 CMD_SET 之前编辑其 IP、NM 和 GW 单元格。
    /// </summary>
    public class CJsonData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string index;
        private string un;
        private string ip;
        private string nm;
        private string gw;
        private string mac;
        private string cmd;
        private bool notRepeat = true;
        private string repeatErr = "";

        /// <summary>在搜索结果中的序号，从 "1" 开始。</summary>
        [JsonIgnore]
        public string Index { get => index; set => Set(ref index, value); }
        /// <summary>设备名称。</summary>
        public string UN { get => un; set => Set(ref un, value); }
        /// <summary>
        /// Property names match the frame keys exactly. System.Text.Json matches names
        /// case-sensitively by default, and that matching is how these get filled from an answer.
        /// </summary>
        public string IP { get => ip; set => Set(ref ip, value); }
        /// <summary>子网掩码。</summary>
        public string NM { get => nm; set => Set(ref nm, value); }
        /// <summary>网关。</summary>
        public string GW { get => gw; set => Set(ref gw, value); }
        public string MAC { get => mac; set => Set(ref mac, value); }
        /// <summary>
        /// Command name of the frame. StartRec compares it with GetRemark() of an E_CMD member to
        /// sort answers.
        /// </summary>
        public string CMD { get => cmd; set => Set(ref cmd, value); }
        /// <summary>列表中有其他设备的 IP 与之相同时为 false。</summary>
        [JsonIgnore]
        public bool isNotRepeat { get => notRepeat; set => Set(ref notRepeat, value); }
        /// <summary>
        /// Like Index and isNotRepeat, this is display state and is left out of JSON in both
        /// directions.
        /// </summary>
        [JsonIgnore]
        public string isRepeatErr { get => repeatErr; set => Set(ref repeatErr, value); }

        /// <summary>
        /// Raises PropertyChanged even when the value is unchanged.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
