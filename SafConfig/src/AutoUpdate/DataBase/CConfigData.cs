/*
 * Holds starter and update settings: program name and version, starter version, bootstrap, server
 * and web addresses, main directory and a list of bitmap paths. Beta is a public field rather than
 * a property, which Json.NET still reads and writes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SafConfig.AutoUpdate.DataBase
{
    public class CConfigData
    {
        public string title { get; set; }
        public string starter_version { get; set; }

        public string name { get; set; }
        public string version { get; set; }
        public string bootstrap { get; set; }
        public bool Beta;
        public string serverDomain { get; set; }

        public string webAddr { get; set; }

        public string main_dir { get; set; }

        public List<CBitmapPath> listBitmapPath { get; set; } = new List<CBitmapPath>();

        public class CBitmapPath
        {
            public string bitmapPath { get; set; }

        }
    }
}
