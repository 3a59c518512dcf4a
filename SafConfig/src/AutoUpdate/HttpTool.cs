/*
 * Performs a blocking HTTP GET and returns the whole body as one string. The last request,
 * response and body stream are kept in fields and replaced on each call.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;

namespace SafConfig.AutoUpdate
{
    public class HttpTool
    {
        private HttpWebRequest httpWebRequest;
        private HttpWebResponse httpWebResponse;
        private Stream recvStream;
        public Stream RecvStream { get { return recvStream; } }
        public string ServerDomain { get; set; }

        public volatile bool IsCanWrite = false;
        public List<long> LenList { get; set; } = new List<long>();

        public HttpTool(string serDomain)
        {
            ServerDomain = serDomain;
        }

        /// <summary>
        /// Lines are joined without their line breaks, which suits JSON but loses newlines in other
        /// text. Returns 1 on success; any failure, including the 10-second timeout, is rethrown.
        /// </summary>
        public int GetResponse(string Urlstr, ref string strJson)
        {
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(Urlstr);
                httpWebRequest.Timeout = 10000;
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                recvStream = httpWebResponse.GetResponseStream();
                // HTML返回值处理
                using (StreamReader inStreamReader = new StreamReader(recvStream))
                {
                    string inputLine = "";
                    strJson = "";
                    while ((inputLine = inStreamReader.ReadLine()) != null)
                    {
                        strJson += inputLine;
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
