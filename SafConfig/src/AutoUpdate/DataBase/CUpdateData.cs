/*
 * Shapes the version-check reply that CUpdateApp parses. It has a string code, a message and a
 * list of CSoftwareVersion entries. Each entry gives a version, its starter version, file count,
 * size, bootstrap, force-update flag and content text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SafConfig.AutoUpdate.DataBase
{
    public class CUpdateData
    {
        [JsonProperty("code")]
        public string code { get; set; }
        [JsonProperty("message")]
        public string message { get; set; }

        [JsonProperty("result")]
        public List<CSoftwareVersion> result { get; set; } = new List<CSoftwareVersion>();
    }

    public class CSoftwareVersion
    {
        [JsonProperty("ver")]
        public string ver { get; set; }

        [JsonProperty("starter_ver")]
        public string starter_ver { get; set; }

        [JsonProperty("file_count")]
        public int file_count { get; set; }

        /// <summary>
        /// Nullable, so a JSON null size is accepted instead of failing deserialization.
        /// </summary>
        [JsonProperty("kb_size")]
        public ulong? kb_size { get; set; }

        [JsonProperty("bootstrap")]
        public string bootstrap { get; set; }

        [JsonProperty("force_update")]
        public bool force_update { get; set; }

        [JsonProperty("content")]
        public string content { get; set; }
    }
}
