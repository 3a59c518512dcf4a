/*
 * SearchDeviceWindow 的 UDP 设备搜索。每帧为一个 JSON 对象，"CMD" 为命令名：
 *   CMD_SEARCH  工具 -> 设备（广播）：{"CMD","MN"}；型号为 MN 的每台设备向发送方应答
 *               {"CMD":"CMD_SEARCH","MN","UN","IP","NM","GW","MAC"}。
 *   CMD_SET     工具 -> 设备：{"CMD","MN","UN","IP","NM","GW","MAC"}；MAC 相符的设备
 *               采用其中的 UN、IP、NM 和 GW，并应答 {"CMD":"CMD_SET_ACK", ...其新设置}。
 * E_EncryptionMode.FACTORY_TOOL_DEFAULT 模式下，每帧以密钥 SHA-256(MN)、全零 IV 做 AES-CBC 加密。
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using LocalTool.Tools;
using UDPSearch.DataBase;

namespace UDPSearch
{
    public enum E_CMD
    {
        [Remark("CMD_SEARCH")]
        CMD_SEARCH,
        [Remark("CMD_SET")]
        CMD_SET,
        [Remark("CMD_SET_ACK")]
        CMD_SET_ACK,
    }

    /// <summary>
    /// NONE sends and reads frames as plain UTF-8 JSON. FACTORY_TOOL_DEFAULT passes every frame
    /// through Crypt in both directions.
    /// </summary>
    public enum E_EncryptionMode
    {
        NONE,
        FACTORY_TOOL_DEFAULT,
    }

    public class UdpCollectionOperation
    {
        /// <summary>
        /// The device model. It is sent as MN in every frame and, hashed, becomes the key in
        /// encrypted mode.
        /// </summary>
        private readonly string m_MN;
        /// <summary>
        /// Null until Init succeeds and again after DisposeUdp. Send and Receive turn the resulting
        /// exceptions into 0 or false.
        /// </summary>
        private UdpClient m_udpClient;
        private readonly List<CJsonData> m_SearchedDevices = new List<CJsonData>();

        /// <summary>帧的目的地址：广播地址或某台设备。</summary>
        public string m_RemotIP { get; set; }
        public int m_RemotePort { get; set; }
        /// <summary>接收应答的本机地址和端口。</summary>
        public string m_ListenIP { get; set; }
        public int m_ListenPort { get; set; }
        public E_EncryptionMode m_encryptionMode { get; set; }
        /// <summary>
        /// True only between a successful Init and the next DisposeUdp or Init.
        /// </summary>
        public bool m_udpClientConnected { get; private set; }
        /// <summary>上次搜索中应答的设备，Index 从 "1" 开始编号。</summary>
        public IEnumerable<CJsonData> SearchedDeviceJsonlist => m_SearchedDevices;

        /// <param name="MN">要搜索的设备型号。</param>
        public UdpCollectionOperation(string MN)
        {
            m_MN = MN;
        }

        /// <summary>
        /// 生成 cmd 命令的帧；CMD_SET 帧带上 device 的设置。
        /// </summary>
        public void SetJsonString(ref string json, string cmd, CJsonData device = null)
        {
            // Without a device this is the search frame, holding only CMD and MN. For example,
            // "CMD_SEARCH" with MN "DEMO" gives {"CMD":"CMD_SEARCH","MN":"DEMO"}.
            var frame = new Dictionary<string, string> { ["CMD"] = cmd, ["MN"] = m_MN };
            if (device != null)
            {
                frame["UN"] = device.UN;
                frame["IP"] = device.IP;
                frame["NM"] = device.NM;
                frame["GW"] = device.GW;
                frame["MAC"] = device.MAC;
            }
            json = JsonSerializer.Serialize(frame);
        }

        /// <summary>
        /// 在 m_ListenIP:m_ListenPort 上打开套接字（先关闭已有的）；
        /// 失败时 m_udpClientConnected 为 false，state 给出原因。
        /// </summary>
        public void Init(ref string state)
        {
            // Closing any earlier socket first lets Init run again, for example after the listen
            // address changes, and leaves the connected flag false if the new bind throws.
            DisposeUdp();
            try
            {
                m_udpClient = new UdpClient(new IPEndPoint(IPAddress.Parse(m_ListenIP), m_ListenPort)) { EnableBroadcast = true };
                m_udpClientConnected = true;
                state = "";
            }
            catch (Exception ex)
            {
                state = ex.Message;
            }
        }

        /// <returns>帧已发出返回 1，否则返回 0。</returns>
        public int Send(string json)
        {
            try
            {
                // Any failure is caught and reported only as 0. That includes having no socket
                // before Init, an unparsable m_RemotIP or a cipher error.
                byte[] data = Crypt(Encoding.UTF8.GetBytes(json), true);
                m_udpClient.Send(data, data.Length, new IPEndPoint(IPAddress.Parse(m_RemotIP), m_RemotePort));
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 收集 ms 毫秒内到达的搜索应答。
        /// </summary>
        public void StartRec(int ms)
        {
            // Earlier results are cleared first, so a search that gets no answer leaves an empty
            // list.
            m_SearchedDevices.Clear();
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (Receive(end, out CJsonData answer))
            {
                // Null answers from unreadable frames are skipped. So is the tool's own search
                // request if the broadcast comes back, because it carries no MAC.
                if (answer != null && answer.CMD == E_CMD.CMD_SEARCH.GetRemark() && !string.IsNullOrEmpty(answer.MAC))
                {
                    answer.Index = (m_SearchedDevices.Count + 1).ToString();
                    m_SearchedDevices.Add(answer);
                }
            }
        }

        /// <summary>
        /// 最多等待 ms 毫秒，接收该 MAC 设备的 CMD_SET_ACK。
        /// </summary>
        /// <returns>1：result 为应答；0：result 为原因。</returns>
        public int StartRec(int ms, string mac, ref string result)
        {
            // The deadline is fixed up front. Frames other than this device's CMD_SET_ACK are read
            // and dropped until it passes, and they use up the window rather than extending it.
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (Receive(end, out CJsonData answer))
            {
                if (answer != null && answer.CMD == E_CMD.CMD_SET_ACK.GetRemark()
                    && string.Equals(answer.MAC, mac, StringComparison.OrdinalIgnoreCase))
                {
                    // The result JSON omits Index and the repeat fields, which are marked
                    // JsonIgnore.
                    result = JsonSerializer.Serialize(answer);
                    return 1;
                }
            }
            // If no matching ack arrives, a socket that was closed by DisposeUdp or never opened
            // reads as "socket closed".
            result = m_udpClientConnected ? "no answer within " + ms + " ms" : "socket closed";
            return 0;
        }

        public void DisposeUdp()
        {
            m_udpClientConnected = false;
            m_udpClient?.Dispose();
            m_udpClient = null;
        }

        /// <summary>
        /// 在 end 之前接收下一帧；不是设备 JSON 的帧，answer 为 null。
        /// 超时或套接字已关闭时返回 false。
        /// </summary>
        private bool Receive(DateTime end, out CJsonData answer)
        {
            answer = null;
            try
            {
                // The time left is recomputed before each frame. Poll takes microseconds, so 250
                // ms left becomes a wait of 250000.
                int wait = (int)(end - DateTime.Now).TotalMilliseconds;
                if (wait <= 0 || !m_udpClient.Client.Poll(wait * 1000, SelectMode.SelectRead))
                    return false;
                IPEndPoint from = null;
                byte[] data = m_udpClient.Receive(ref from);
                // JSON text "null" deserializes to a null answer, which callers skip like an
                // unreadable frame.
                answer = JsonSerializer.Deserialize<CJsonData>(Encoding.UTF8.GetString(Crypt(data, false)));
            }
            catch (JsonException)
            {
            }
            catch (CryptographicException)
            {
            }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
            {
            }
            catch (Exception)
            {
                // Any other error, such as the socket being disposed while waiting, ends the
                // receive loop. The three cases above return true with a null answer so the loop
                // goes on, and that includes a ConnectionReset, which Windows can report on a UDP
                // socket after an earlier datagram was refused.
                return false;
            }
            return true;
        }

        /// <summary>
        /// FACTORY_TOOL_DEFAULT 模式下以密钥 SHA-256(MN)、全零 IV 对帧做 AES-CBC 加密（encrypt）或解密；
        /// 其他模式原样返回。
        /// </summary>
        private byte[] Crypt(byte[] data, bool encrypt)
        {
            // Sender and device must use the same mode. On a mismatch, every frame turns into a
            // JSON or cryptographic error that Receive discards.
            if (m_encryptionMode != E_EncryptionMode.FACTORY_TOOL_DEFAULT)
                return data;
            using (Aes aes = Aes.Create())
            {
                // SHA-256 yields 32 bytes, so this is AES-256. EncryptCbc and DecryptCbc default
                // to PKCS7 padding, and bad data on receive throws CryptographicException.
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(m_MN ?? ""));
                return encrypt ? aes.EncryptCbc(data, new byte[16]) : aes.DecryptCbc(data, new byte[16]);
            }
        }
    }
}
