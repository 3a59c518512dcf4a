/*
 * Device search over UDP for SearchDeviceWindow. Each frame is one JSON object whose "CMD" names
 * the command:
 *   CMD_SEARCH  tool -> device (broadcast): {"CMD","MN"}; each device of model MN answers to the
 *               sender with {"CMD":"CMD_SEARCH","MN","UN","IP","NM","GW","MAC"}.
 *   CMD_SET     tool -> device: {"CMD","MN","UN","IP","NM","GW","MAC"}; the device whose MAC it is
 *               takes UN, IP, NM and GW and answers {"CMD":"CMD_SET_ACK", ...its new settings}.
 * With E_EncryptionMode.FACTORY_TOOL_DEFAULT every frame is AES-CBC encrypted with the key
 * SHA-256(MN) and a zero IV.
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

    public enum E_EncryptionMode
    {
        NONE,
        FACTORY_TOOL_DEFAULT,
    }

    public class UdpCollectionOperation
    {
        private readonly string m_MN;
        private UdpClient m_udpClient;
        private readonly List<CJsonData> m_SearchedDevices = new List<CJsonData>();

        /// <summary>Where the frames go: the broadcast address, or one device.</summary>
        public string m_RemotIP { get; set; }
        public int m_RemotePort { get; set; }
        /// <summary>The local address and port the answers come back to.</summary>
        public string m_ListenIP { get; set; }
        public int m_ListenPort { get; set; }
        public E_EncryptionMode m_encryptionMode { get; set; }
        public bool m_udpClientConnected { get; private set; }
        /// <summary>The devices that answered the last search, numbered from "1" in Index.</summary>
        public IEnumerable<CJsonData> SearchedDeviceJsonlist => m_SearchedDevices;

        /// <param name="MN">The model the search asks for.</param>
        public UdpCollectionOperation(string MN)
        {
            m_MN = MN;
        }

        /// <summary>
        /// Builds the frame for cmd; a CMD_SET frame carries the settings of device.
        /// </summary>
        public void SetJsonString(ref string json, string cmd, CJsonData device = null)
        {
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
        /// Opens the socket on m_ListenIP:m_ListenPort (closing any earlier one); on failure
        /// m_udpClientConnected is false and state tells why.
        /// </summary>
        public void Init(ref string state)
        {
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

        /// <returns>1 when the frame went out, 0 otherwise.</returns>
        public int Send(string json)
        {
            try
            {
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
        /// Collects the search answers that arrive within ms milliseconds.
        /// </summary>
        public void StartRec(int ms)
        {
            m_SearchedDevices.Clear();
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (Receive(end, out CJsonData answer))
            {
                if (answer != null && answer.CMD == E_CMD.CMD_SEARCH.GetRemark() && !string.IsNullOrEmpty(answer.MAC))
                {
                    answer.Index = (m_SearchedDevices.Count + 1).ToString();
                    m_SearchedDevices.Add(answer);
                }
            }
        }

        /// <summary>
        /// Waits up to ms milliseconds for the CMD_SET_ACK of the device with this MAC.
        /// </summary>
        /// <returns>1 with the answer in result; 0 with the reason in result.</returns>
        public int StartRec(int ms, string mac, ref string result)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (Receive(end, out CJsonData answer))
            {
                if (answer != null && answer.CMD == E_CMD.CMD_SET_ACK.GetRemark()
                    && string.Equals(answer.MAC, mac, StringComparison.OrdinalIgnoreCase))
                {
                    result = JsonSerializer.Serialize(answer);
                    return 1;
                }
            }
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
        /// Takes the next frame before end; answer is null for a frame that is not a device's
        /// JSON. False once the time is up or the socket is closed.
        /// </summary>
        private bool Receive(DateTime end, out CJsonData answer)
        {
            answer = null;
            try
            {
                int wait = (int)(end - DateTime.Now).TotalMilliseconds;
                if (wait <= 0 || !m_udpClient.Client.Poll(wait * 1000, SelectMode.SelectRead))
                    return false;
                IPEndPoint from = null;
                byte[] data = m_udpClient.Receive(ref from);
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
                return false;
            }
            return true;
        }

        /// <summary>
        /// With FACTORY_TOOL_DEFAULT a frame is AES-CBC encrypted (encrypt) or decrypted, with the
        /// key SHA-256(MN) and a zero IV; otherwise it stays as it is.
        /// </summary>
        private byte[] Crypt(byte[] data, bool encrypt)
        {
            if (m_encryptionMode != E_EncryptionMode.FACTORY_TOOL_DEFAULT)
                return data;
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(m_MN ?? ""));
                return encrypt ? aes.EncryptCbc(data, new byte[16]) : aes.DecryptCbc(data, new byte[16]);
            }
        }
    }
}
