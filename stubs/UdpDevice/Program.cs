// Starts the UDP device stand-in (see Device.cs). Settings as name=value arguments, e.g.
//   dotnet run --project stubs/UdpDevice -- bind=0.0.0.0 port=8088 MN=DEMO UN=Device1 IP=192.168.1.10 MAC=02-00-00-00-00-01
// (these are the defaults)
// Other names: NM, GW, encrypted=true. It runs until Enter is pressed (or for good without input).
using System;
using System.Net;
using System.Threading;

namespace UdpDevice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var device = new Device();
            IPAddress bind = IPAddress.Any;
            int port = 8088;
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=', 2);
                string value = pair.Length == 2 ? pair[1] : "";
                switch (pair[0])
                {
                    case "bind": bind = IPAddress.Parse(value); break;
                    case "port": port = int.Parse(value); break;
                    case "MN": device.MN = value; break;
                    case "UN": device.UN = value; break;
                    case "IP": device.IP = value; break;
                    case "NM": device.NM = value; break;
                    case "GW": device.GW = value; break;
                    case "MAC": device.MAC = value; break;
                    case "encrypted": device.Encrypted = bool.Parse(value); break;
                    default: Console.Error.WriteLine("unknown setting: " + arg); return;
                }
            }
            device.Start(bind, port);
            Console.WriteLine("UDP device " + device.MN + " " + device.MAC + " listening on " + bind + ":" + device.Port + "; Enter stops it.");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            device.Dispose();
        }
    }
}
