// Stand-in for the update server that SafConfig's CUpdateApp asks (no such server here). It listens
// on http://localhost:<port>/ (loopback only) and answers
//   GET api/upgrades/check?name=&version=&starter_ver=&dev=
// from the version list it keeps: the versions of that program newer than the asked one, newest
// first, with code "0"; code "1" and an empty result when there is none. Versions marked beta count
// only when dev is 0x80. Reply shape: SafConfig/src/AutoUpdate/DataBase/CUpdateData.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UpdateServer
{
    /// <summary>One released version of a program, as the server lists it.</summary>
    public class VersionEntry
    {
        public string name { get; set; }
        public string ver { get; set; }
        public string starter_ver { get; set; }
        public int file_count { get; set; }
        public ulong? kb_size { get; set; }
        public string bootstrap { get; set; }
        public bool force_update { get; set; }
        public string content { get; set; }
        public bool beta { get; set; }
    }

    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<VersionEntry> versions;

        /// <summary>The address to name as serverDomain, e.g. http://localhost:5080/</summary>
        public string Prefix { get; private set; }

        public Server(List<VersionEntry> versions)
        {
            this.versions = versions;
        }

        /// <summary>Starts listening on the port given, or on a free one for 0.</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Prefix = "http://localhost:" + port + "/";
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // closed
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string body = null;
            if (context.Request.Url.AbsolutePath.TrimEnd('/') == "/api/upgrades/check" && query["name"] != null && query["version"] != null)
                body = Check(query["name"], query["version"], query["dev"]);
            context.Response.StatusCode = body == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Check(string name, string version, string dev)
        {
            bool beta = dev == "0x80";
            List<VersionEntry> newer = versions
                .Where(v => v.name == name && (beta || !v.beta) && Compare(v.ver, version) > 0)
                .OrderByDescending(v => v.ver, Comparer<string>.Create(Compare))
                .ToList();
            var reply = new
            {
                code = newer.Count > 0 ? "0" : "1",
                message = newer.Count > 0 ? "" : "no newer version",
                result = newer.Select(v => new { v.ver, v.starter_ver, v.file_count, v.kb_size, v.bootstrap, v.force_update, v.content })
            };
            return JsonSerializer.Serialize(reply);
        }

        /// <summary>Compares dotted version numbers by number (1.10 after 1.9), else as text.</summary>
        private static int Compare(string a, string b)
        {
            if (Version.TryParse(a, out Version va) && Version.TryParse(b, out Version vb))
                return va.CompareTo(vb);
            return string.CompareOrdinal(a, b);
        }
    }
}
