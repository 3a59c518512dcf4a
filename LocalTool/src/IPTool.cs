/*
 * Lists network addresses of this machine and its neighbours. The ARP table is read by running
 * "arp -a" and parsing its text output with a regular expression. Local IPv4 addresses come from
 * DNS resolution of the host's own name, and IPv6 addresses and adapter names come from the
 * network interfaces. Most methods let exceptions propagate, while the adapter-name lookups return
 * an empty string on failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace LocalTool.Tools
{
    public class IPTool
    {
        /// <summary>
        /// One parsed ARP table row, holding the address texts exactly as printed by arp.
        /// </summary>
        public class CMacIp  
        {
            public string MacAddress { get; set; }
            public string IpAddress { get; set; }
        }


        /// <summary>
        /// 获取局域网IP
        /// </summary>
        public List<CMacIp> GetAllMacAddressesAndIp()
        {
            try
            {
                List<CMacIp> cip = new List<CMacIp>();
                using Process pProcess = new Process();
                // Runs the system arp tool with output captured and no window. ReadToEnd blocks
                // until the process closes its output.
                pProcess.StartInfo.FileName = "arp";
                pProcess.StartInfo.Arguments = "-a ";
                pProcess.StartInfo.UseShellExecute = false;
                pProcess.StartInfo.RedirectStandardOutput = true;
                pProcess.StartInfo.CreateNoWindow = true;
                pProcess.Start();
                string cmdOutput = pProcess.StandardOutput.ReadToEnd();
                // Matches four groups of one to three digits with optional dots, then whitespace,
                // then six hex pairs with optional hyphens, ignoring case. Hyphen-separated MACs
                // match, but colon-separated ones do not.
                string pattern = @"(?<ip>([0-9]{1,3}\.?){4})\s*(?<mac>([a-f0-9]{2}-?){6})";
              
                foreach (Match m in Regex.Matches(cmdOutput, pattern, RegexOptions.IgnoreCase))
                {
                    cip.Add(new CMacIp() { MacAddress= m.Groups["mac"].Value,IpAddress= m.Groups["ip"].Value });
                }
                return cip;
            }
            catch (Exception)
            {

                throw;
            }
        }


        /// <summary>
        /// Returns one "address-adapter" string per IPv4 address of this host. When no adapter
        /// carries the address, the entry ends with a bare "-".
        /// </summary>
        public List<string> GetLocalIPV4()
        {
            var iplist = new List<string>();
            try
            {
                // Uses DNS resolution of the host name, so the result depends on name resolution
                // rather than on listing the adapters.
                IPHostEntry ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
                
                for (int i = 0; i < ipHostInfo.AddressList.Length; i++)
                {
                    if (ipHostInfo.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        string ipv4 = ipHostInfo.AddressList[i].ToString();
                        iplist.Add(ipv4 + "-" + FindIPName(ipv4));
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return iplist;
        }

        /// <summary>
        /// Compares ip as an exact string against this host's IPv4 addresses, so differently
        /// formatted text for the same address does not match.
        /// </summary>
        public bool IsLocalIPExist(string ip)
        {
            var iplist = new List<string>();
            try
            {
                IPHostEntry ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());

                for (int i = 0; i < ipHostInfo.AddressList.Length; i++)
                {
                    if (ipHostInfo.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (ipHostInfo.AddressList[i].ToString() == ip)
                        {
                            return true;
                        }

                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return false;
        }

        /// <summary>
        /// 根据ipv4获取对应的网卡名
        /// </summary>
        public string FindIPName(string ipv4)
        {
            try
            {

                // Returns the name of the first interface whose unicast IPv4 address matches the
                // text exactly. It returns an empty string when nothing matches or an interface
                // query throws.
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in networkInterfaces)
                {
                    IPInterfaceProperties properties = ni.GetIPProperties();
                    foreach (UnicastIPAddressInformation ip in properties.UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            if (ip.Address.ToString() == ipv4)
                            {
                                return ni.Name;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return "";
            }
            return "";
        }



        /// <summary>
        /// Appends "address-adapter-" for every unicast IPv4 address on every interface to the
        /// caller's list, which must not be null. Entries added before an exception are kept, and
        /// the return value is always an empty string.
        /// </summary>
        public string FindIPWithNetName(ref List<string> iplist)
        {
            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in networkInterfaces)
                {
                    IPInterfaceProperties properties = ni.GetIPProperties();
                    foreach (UnicastIPAddressInformation ip in properties.UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            iplist.Add(ip.Address?.ToString() + "-" + ni.Name + "-");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Adds at most one IPv6 address per Ethernet-type interface to iplist: the first IPv6
        /// unicast address listed for it. Other interface types are skipped. It returns 1 when no
        /// exception is thrown.
        /// </summary>
        public int GetLocalIPV6(ref List<string> iplist)
        {
            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface ni in networkInterfaces)
                {
                    string ipv6Address = "";
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        IPInterfaceProperties ipProps = ni.GetIPProperties();

                        UnicastIPAddressInformation v6 = ipProps.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6);
                        if (v6 != null)
                        {
                            ipv6Address = v6.Address.ToString();
                            iplist.Add(ipv6Address);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return 1;
        }



    }
}
