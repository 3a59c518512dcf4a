// Stand-in for a network device that SyraLor's SearchDeviceWindow finds and configures over UDP
// (no such device here). It listens on one UDP port; to a CMD_SEARCH frame for its model it answers
// with its own settings, and a CMD_SET frame that names its MAC it applies and answers with
// CMD_SET_ACK. Frames: see SyraLor/src/UDPSearch/UdpCollectionOperation.cs.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UdpDevice
{
    public class Device : IDisposable
    {
        private UdpClient udp;
        private volatile bool stopped;
        private readonly object settingsLock = new object();

        public string MN { get; set; } = "DEMO";
        public string UN { get; set; } = "Device1";
        public string IP { get; set; } = "192.168.1.10";
        public string NM { get; set; } = "255.255.255.0";
        public string GW { get; set; } = "192.168.1.1";
        public string MAC { get; set; } = "02-00-00-00-00-01";
        /// <summary>Frames are AES encrypted as with E_EncryptionMode.FACTORY_TOOL_DEFAULT.</summary>
        public bool Encrypted { get; set; }
        /// <summary>The port it listens on (the one given, or the one the system chose for 0).</summary>
        public int Port => ((IPEndPoint)udp.Client.LocalEndPoint).Port;

        public void Start(IPAddress address, int port)
        {
            udp = new UdpClient(new IPEndPoint(address, port)) { EnableBroadcast = true };
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
            udp?.Dispose();
        }

        private void Listen()
        {
            while (true)
            {
                try
                {
                    IPEndPoint from = null;
                    byte[] data = udp.Receive(ref from);
                    byte[] answer = Answer(data);
                    if (answer != null)
                        udp.Send(answer, answer.Length, from);
                }
                catch (Exception)
                {
                    // a frame it cannot read is dropped; after Dispose the socket is gone
                    if (stopped)
                        return;
                }
            }
        }

        private byte[] Answer(byte[] data)
        {
            var frame = JsonSerializer.Deserialize<Dictionary<string, string>>(Encoding.UTF8.GetString(Crypt(data, false)));
            if (!frame.TryGetValue("CMD", out string cmd) || !frame.TryGetValue("MN", out string mn) || mn != MN)
                return null;

            string answerCmd;
            lock (settingsLock)
            {
                if (cmd == "CMD_SEARCH")
                {
                    answerCmd = "CMD_SEARCH";
                }
                else if (cmd == "CMD_SET" && frame.TryGetValue("MAC", out string mac)
                         && string.Equals(mac, MAC, StringComparison.OrdinalIgnoreCase))
                {
                    UN = frame.GetValueOrDefault("UN", UN);
                    IP = frame.GetValueOrDefault("IP", IP);
                    NM = frame.GetValueOrDefault("NM", NM);
                    GW = frame.GetValueOrDefault("GW", GW);
                    answerCmd = "CMD_SET_ACK";
                }
                else
                {
                    return null;
                }
                Console.WriteLine(cmd + ": " + UN + " " + IP + " " + NM + " " + GW + " " + MAC);
                var answer = new Dictionary<string, string>
                {
                    ["CMD"] = answerCmd, ["MN"] = MN, ["UN"] = UN, ["IP"] = IP, ["NM"] = NM, ["GW"] = GW, ["MAC"] = MAC,
                };
                return Crypt(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer)), true);
            }
        }

        private byte[] Crypt(byte[] data, bool encrypt)
        {
            if (!Encrypted)
                return data;
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(MN));
                return encrypt ? aes.EncryptCbc(data, new byte[16]) : aes.DecryptCbc(data, new byte[16]);
            }
        }
    }
}
