using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace UDPSearch.DataBase
{
    /// <summary>
    /// One device as its search answer names it; a row of SearchDeviceWindow's table, whose IP,
    /// NM and GW cells the user edits before a CMD_SET.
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

        /// <summary>Place in the search result, from "1".</summary>
        [JsonIgnore]
        public string Index { get => index; set => Set(ref index, value); }
        /// <summary>Device name.</summary>
        public string UN { get => un; set => Set(ref un, value); }
        public string IP { get => ip; set => Set(ref ip, value); }
        /// <summary>Subnet mask.</summary>
        public string NM { get => nm; set => Set(ref nm, value); }
        /// <summary>Gateway.</summary>
        public string GW { get => gw; set => Set(ref gw, value); }
        public string MAC { get => mac; set => Set(ref mac, value); }
        public string CMD { get => cmd; set => Set(ref cmd, value); }
        /// <summary>False while another listed device has the same IP.</summary>
        [JsonIgnore]
        public bool isNotRepeat { get => notRepeat; set => Set(ref notRepeat, value); }
        [JsonIgnore]
        public string isRepeatErr { get => repeatErr; set => Set(ref repeatErr, value); }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
