// Starts the update-server stand-in (see Server.cs) on http://localhost:<port>/. Settings as
// name=value arguments, e.g.
//   dotnet run --project stubs/UpdateServer -- port=5080 versions=stubs/UpdateServer/versions.json
// port is 5080 unless given; versions names the version list (JSON), by default the versions.json
// copied beside the program. It runs until Enter is pressed (or for good without input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace UpdateServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            string file = Path.Combine(AppContext.BaseDirectory, "versions.json");
            foreach (string arg in args)
            {
                string[] pair = arg.Split('=', 2);
                string value = pair.Length == 2 ? pair[1] : "";
                switch (pair[0])
                {
                    case "port": port = int.Parse(value); break;
                    case "versions": file = value; break;
                    default: Console.Error.WriteLine("unknown setting: " + arg); return;
                }
            }
            var versions = JsonSerializer.Deserialize<List<VersionEntry>>(File.ReadAllText(file));
            using (var server = new Server(versions))
            {
                server.Start(port);
                Console.WriteLine("Update server listening on " + server.Prefix + " with " + versions.Count + " versions from " + file + "; Enter stops it.");
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
