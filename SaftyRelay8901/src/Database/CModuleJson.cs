/*
 * Saves a project to JSON and loads it back with Newtonsoft.Json. Export fills a CJsonRecord with
 * the product's model code and settings, lets the module collection append its module records, and
 * serializes the result indented. Import deserializes the text, rejects anything that is not a
 * record or that belongs to another model, copies the settings back into the product, and then
 * hands the module list to the collection to rebuild. Module records point to each other by m_ID,
 * so a connection is stored as an ID plus a pin index rather than as an object reference.
 */
namespace SaftyRelay8901.Database
{
    public class CJsonModuleObject
    {
        public int m_ID;
        public string m_TypeName;
        public string m_DisplayName;
        public double m_width;
        public double m_height;
        public System.Collections.Generic.List<CJsonModuleObject.CSubInPort> m_ListSubInPort;
        public System.Collections.Generic.List<CJsonModuleObject.CSubOutPort> m_ListSubOutPort;
        public double m_Left;
        public double m_Top;
        public System.Collections.Generic.List<string> m_listParam;
        public System.Windows.Media.PointCollection Points;

        public CJsonModuleObject() { }

        /// <summary>
        /// Records the link into one input pin as a module ID and an output-pin index, so the
        /// record holds no object references.
        /// </summary>
        public class CSubInPort
        {
            public int m_ID;
            public int m_indexTgtOutPin;
            public CSubInPort() { }
        }

        public class CSubOutPort
        {
            /// <summary>
            /// One output pin can feed several inputs, so this is a list of (module ID, input-pin
            /// index) pairs.
            /// </summary>
            public System.Collections.Generic.List<CJsonModuleObject.CSubOutPort.CModWithIndex> m_ListId;

            public CSubOutPort() { }

            public class CModWithIndex
            {
                public int m_ID;
                public int m_indexTgtInPin;
                public CModWithIndex() { }
            }
        }
    }

    public class CJsonRecord
    {
        public int m_ModelCode;
        public int m_ConfigID;
        public int m_MbSlaveAddr;
        public int m_PulseDetectionGap;
        public System.Collections.Generic.List<CJsonModuleObject> m_ListJsonModule;
        public CJsonRecord() { }
    }

    public class CModuleJson
    {
        public string ReadStringFromFile(string strPath)
        {
            return null;
        }

        public void WriteStringFromFile(string strPath, string strContent) { }

        /// <summary>
        /// 读入工程内容：基本信息写入产品，模块重建到集合。
        /// 返回 0 成功；-1 内容不是工程记录；-2 不是此型号的工程；正数为没能重建的模块数
        /// </summary>
        public int RecordImportDataFromJson(string strJson, ref CModCollection cModuleCollection, ref SaftyRelay8901.Product.CProductBase cProcduct)
        {
            CJsonRecord cRecord;
            try
            {
                // Malformed text throws JsonException and maps to -1. Valid JSON of another shape
                // may deserialize with fields left empty; the null check on m_ListJsonModule below
                // catches that case.
                cRecord = Newtonsoft.Json.JsonConvert.DeserializeObject<CJsonRecord>(strJson);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return -1;
            }
            if (cRecord == null || cRecord.m_ListJsonModule == null)
                return -1;
            if (cRecord.m_ModelCode != cProcduct.m_ModelCode)
                return -2;
            // The (byte) casts keep only the low byte, so a stored value of 300 arrives as 44.
            cProcduct.m_ConfigID = (byte)cRecord.m_ConfigID;
            cProcduct.m_MbSlaveAddr = (byte)cRecord.m_MbSlaveAddr;
            cProcduct.m_PulseDetectionGap = (byte)cRecord.m_PulseDetectionGap;
            // The product settings are written before the modules are rebuilt. They are therefore
            // already changed even when some modules fail and a positive count is returned.
            return cModuleCollection.TranslateFromJsonRecord(cRecord.m_ListJsonModule);
        }

        /// <summary>
        /// 工程内容写成 JSON：产品的型号与基本信息，全部模块（含连线）的记录
        /// </summary>
        public int RecordExportDataToJson(CModCollection cModuleCollection, SaftyRelay8901.Product.CProductBase cProduct, out string strJsonText)
        {
            CJsonRecord cRecord = new CJsonRecord
            {
                m_ModelCode = cProduct.m_ModelCode,
                m_ConfigID = cProduct.m_ConfigID,
                m_MbSlaveAddr = cProduct.m_MbSlaveAddr,
                m_PulseDetectionGap = cProduct.m_PulseDetectionGap,
            };
            // The initializer leaves m_ListJsonModule null, so the collection fills it through
            // ref.
            cModuleCollection.TranslateToJsonRecord(ref cRecord.m_ListJsonModule);
            strJsonText = Newtonsoft.Json.JsonConvert.SerializeObject(cRecord, Newtonsoft.Json.Formatting.Indented);
            return 0;
        }

        public CModuleJson() { }
    }
}
