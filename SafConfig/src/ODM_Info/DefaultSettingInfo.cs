/*
 * Loads login and product-selection defaults when constructed, from Json\DefaultSettingInfo.json
 * read as GB2312.
 */
using LocalTool.BaseINotify;
using LocalTool.Tools;
using Newtonsoft.Json;
using System;
using System.Text;

namespace SafConfig.ODM_Info
{
    public class DefaultSettingInfo
    {
        /// <summary>
        /// Null until Init either parses the file or finds it empty.
        /// </summary>
        public CInfo m_cInfo;
        public DefaultSettingInfo()
        {
            Init();
        }

        public void Init()
        {
            try
            {
                string jsonFilePath = "Json\\DefaultSettingInfo.json";
                string jsonStringInfo = string.Empty;
                FileSystem fileSystem = new FileSystem();
                fileSystem.ReadFile(jsonFilePath, ref jsonStringInfo, Encoding.GetEncoding("gb2312"));
                // An empty read gives a default CInfo, with both flags false and no product,
                // instead of the null Json.NET would return.
                if (jsonStringInfo == "")
                {
                    m_cInfo = new CInfo();
                    return;
                }
                m_cInfo = JsonConvert.DeserializeObject<CInfo>(jsonStringInfo);
            }
            catch (Exception ex)
            {
                // Any exception leaves m_cInfo unchanged, so it stays null if this is the first
                // Init.
                ;
            }
        }

        public class CInfo
        {
           public bool bIfDonotShowLogin;
           public bool bifDonotShowSelect;
           public string DefaultSelectProduct;
        }

    }
}
