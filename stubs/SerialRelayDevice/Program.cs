// Starts the serial relay stand-in (see Relay.cs). Settings as name=value arguments:
//   link=<path>   (Linux) make a pseudo-terminal and link <path> to it; the plug-in opens <path>,
//                 whose name must be COMn, e.g. link=/tmp/SafConfig/COM9 (the default)
//   port=<name>   serve an existing serial port instead, e.g. one end of a virtual COM pair
//   baud=<rate>   with port=, default 115200
//   flash=<file>  keep the committed configuration in <file> between runs
// It runs until Enter is pressed (or for good without input).
using System;
using System.IO.Ports;
using System.Threading;

namespace SerialRelayDevice
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var relay = new Relay();
            string link = "/tmp/SafConfig/COM9", port = null;
            int baud = 115200;
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=', 2);
                string value = pair.Length == 2 ? pair[1] : "";
                switch (pair[0])
                {
                    case "link": link = value; break;
                    case "port": port = value; break;
                    case "baud": baud = int.Parse(value); break;
                    case "flash": relay.FlashFile = value; break;
                    default: Console.Error.WriteLine("unknown setting: " + arg); return;
                }
            }
            if (port != null)
            {
                var serial = new SerialPort(port, baud);
                serial.Open();
                relay.Serve(serial.BaseStream);
            }
            else
            {
                relay.ServePty(link);
            }
            Console.WriteLine("safety relay stand-in on " + (port ?? link) + "; Enter stops it.");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            relay.Dispose();
        }
    }
}
