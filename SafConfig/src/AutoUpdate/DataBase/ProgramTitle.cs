/*
 * Shapes the title lookup reply; CUpdateApp appends its id to the download address.
 */
using Newtonsoft.Json;

namespace SafConfig.AutoUpdate.DataBase
{
    public class ProgramTitle
    {
        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("id")]
        public string id { get; set; }
    }
}
