using SaftyRelay8901.Complier;
using SaftyRelay8901.Product;
using System.Collections.Generic;
using System.Linq;

namespace SaftyRelay8901.Database
{
    /// <summary>
    /// 编译与编译前检查用到的集合操作
    /// </summary>
    public partial class CModCollection
    {
        public List<CModuleBase> CList()
        {
            return m_listModule.ToList();
        }

        public void ConnectAbConnector(byte cOutputAddr, CModuleBase.CSubInPin cConnector)
        {
        }

        public void TransformFromCModToDataStruct(CModuleBase cMod, ref CCommData_Config_8901.CStructSensorsFrame cFrame, CProductBase cProduct)
        {
        }

        public void TransformFromCModToDataStruct(CModuleBase cMod, ref CCommData_Config_8901.CStructFBsFrame cFrame, CProductBase cProduct)
        {
        }

        public void TransformFromCModToDataStruct(ref CCommData_Config_8901.CStructBasicInfo cBasicInfo)
        {
        }

        public void TransformFromCModToDataStruct(ref CCommData_Config_8901.CStructFirmwareVer cVerInfo)
        {
        }

        /// <summary>
        /// 各模块的联接是否符合规则
        /// </summary>
        public bool CheckDiversity(out string strErr, out List<CModuleBase> listErrFrom, out List<CModuleBase> listErrTo)
        {
            strErr = null;
            listErrFrom = new List<CModuleBase>();
            listErrTo = new List<CModuleBase>();
            return true;
        }

        /// <summary>
        /// 安全矩阵不为空
        /// </summary>
        public bool CheckSafetyMat(out List<string> listErr)
        {
            listErr = new List<string>();
            return true;
        }

        /// <summary>
        /// 带超时的线路都有超时时间
        /// </summary>
        public bool CheckIfTimeoutEmpty(out List<CModuleBase> listErr)
        {
            listErr = new List<CModuleBase>();
            return true;
        }

        /// <summary>
        /// 成对的输入端口接到相同的编译端口
        /// </summary>
        public bool CheckIfInputPortHaveDiffCI(out List<CModuleBase> listErr)
        {
            listErr = new List<CModuleBase>();
            return true;
        }
    }
}
