/*
 * Talks to the update server through the shared HttpTool and parses its JSON text with Json.NET.
 * CheckVersion asks which versions exist for a program and keeps the returned list.
 * GetHistoricalInstall turns a title lookup into a download address. StartExe launches an
 * executable under the application's base directory. Exceptions from both queries go to the
 * caller. Server paths are appended directly to the domain, so it must end with a slash.
 */
using Newtonsoft.Json;
using SafConfig.AutoUpdate.DataBase;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SafConfig.AutoUpdate
{
    public class CUpdateApp
    {

        public HttpTool httpTool;
        private string m_serverDomain;
        public List<CSoftwareVersion> listVersionData=new List<CSoftwareVersion>();
                
        public CUpdateApp(string serverDomain)
        {
            httpTool = new HttpTool(serverDomain);
            m_serverDomain = serverDomain;
        }

        /// <summary>
        /// Returns the reply's code as an int, and a null code yields 0. listVersionData is
        /// replaced with the reply's result list only when the request and parsing both succeed.
        /// </summary>
        public int CheckVersion(string name, string ver,string starter_version)
        {
            string strJson="";
            CUpdateData data=new CUpdateData();
            try
            {
                CheckVersion(name, ver,starter_version, ref strJson);
                data= JsonConvert.DeserializeObject<CUpdateData>(strJson);
                listVersionData=data.result;
                return Convert.ToInt32(data.code);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private int CheckVersion(string name, string ver,string starter_version, ref string strJson)
        {
            string Beta = "";
            if (CSafConfig.cStarterConfig.Beta) 
            {
                // With the Beta setting on, dev carries this value; otherwise it is sent empty.
                Beta = "0x80";
            }
            // Name and versions are inserted as given, so they must already be valid inside a URL
            // query.
            return httpTool.GetResponse(m_serverDomain + "api/upgrades/check?name=" + name + "&version=" + ver+ "&starter_ver=" + starter_version + "&dev="+ Beta, ref strJson);
        }

        public string GetHistoricalInstall(string name)
        {
            string strJson = "";
            ProgramTitle data = new ProgramTitle();
            try
            {
                GetProgramTitle(name, ref strJson);
                data = JsonConvert.DeserializeObject<ProgramTitle>(strJson);
                // For a domain D this yields D + "downloads/" + id.
                return m_serverDomain + "downloads/"+data.id;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private int GetProgramTitle(string name,ref string strJson)
        {
            // 直接传入服务器
            return httpTool.GetResponse(m_serverDomain + "api/upgrades/title?name=" + name, ref strJson);
        }

       public void StartExe(string softname) 
        {
            try
            {
                // For example, a base directory X\ with softname "bin/app.exe" splits on both
                // separators: FileName becomes "app.exe" and WorkingDirectory the earlier parts
                // each followed by a backslash, ending in "bin\".
                string exePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + softname;
                ProcessStartInfo startInfo = new ProcessStartInfo();
                string[] pathParts = exePath.Split('\\', '/');
                startInfo.FileName = pathParts.Last<string>();
                var workingDirectory = "";
                for (int i = 0; i < pathParts.Length - 1; i++) 
                {
                    workingDirectory += pathParts[i] + "\\";
                }
                startInfo.WorkingDirectory = workingDirectory;
                // The process is created directly rather than through the shell.
                startInfo.UseShellExecute = false;
                Process.Start(startInfo);
            }
            catch(Exception ex) { throw; }
        }
    }
}
