using SaftyRelay8901.CommUart;
using SaftyRelay8901.Database;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using SaftyRelay8901.Product;

namespace SaftyRelay8901.Complier
{
    // 安全板单元编译器
    public class CComplier_8901 : SaftyRelay8901.Complier.IComplier
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Complier_TransformFromCModToFrameFBs(CModuleBase cMod, ref CCommData_Config_8901.CStructFBsFrame cStructFBs)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte Complier_GetOutputPortAddr(CModuleBase cMod)
        {
            byte cOutputPortAddr = 0;
            return cOutputPortAddr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeComplier_ConnectToOutputPort(CModuleBase cMod, byte cOutputAdd, List<CModuleBase> listAllOutputPort, CModCollection cModuleCollection)
        {
            // 紧急情况功能块为outputPort的情况
            if (cMod._mod_itpl == eModItpl.OutputPort)
            {
                // 紧急情况功能是谁的OutputPort
                cModuleCollection.ConnectAbConnector(cOutputAdd, cMod._mod_conn01);
            }
            // 正常情况功能块为outputPort的情况
            else
            {
                CModuleBase temp = listAllOutputPort.OrderBy(front => front.GetAddr()).Where(s => s.IsFb()).Last();
                // 此Fb对应的为哪几个outputPort
                // 紧急情况功能是谁的OutputPort
                int index = listAllOutputPort.OrderBy(front => front.GetAddr()).Where(s => s.IsFb()).ToList().LastIndexOf(temp); 
                cModuleCollection.ConnectAbConnector(cOutputAdd, listAllOutputPort[index]._mod_conn01);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICommData_Config ComplieToUart(CModCollection cModuleCollection ,CProductBase m_cProduct)
        {
            #region,初始化所有的数据包
            CCommData_Config_8901.CStructCover cStructCover = new CCommData_Config_8901.CStructCover();
            cStructCover.headPassword = new CCommData_Config_8901.CStructPassword();
            cStructCover.arrFBsFrame = new CCommData_Config_8901.CStructArrayFBsFrame();
            cStructCover.headFBs = new CCommData_Config_8901.CStructHeadFBs();
            cStructCover.arrSensorFrame = new CCommData_Config_8901.CStructSensorsFrame();
            cStructCover.headSensors =new CCommData_Config_8901.CStructHeadSensors();
            cStructCover.classMainBoardBasicConfig = new CCommData_Config_8901.CStructBasicInfo();
            cStructCover.headFurtherInfo = new CCommData_Config_8901.CStructHeadFurtherInfo();
            cStructCover.verInfo = new CCommData_Config_8901.CStructFirmwareVer();

            List<CModuleBase> listSensor = cModuleCollection.CList().Where(s => s.IsSensor()).ToList();
            List<CModuleBase> listFB = cModuleCollection.CList().Where(s => s.IsFb()).ToList();
            #endregion

            #region,属性之间的转换
            // 转化所有的GH模块
            cStructCover.headSensors.total = (ushort)listSensor.Count();
            cStructCover.arrSensorFrame.frame = new CCommData_Config_8901.CStructSensorsFrame[listSensor.Count()];
            for (int i = 0; i < listSensor.Count(); i++)
            {
                CCommData_Config_8901.CStructSensorsFrame temp = new CCommData_Config_8901.CStructSensorsFrame();
                cModuleCollection.TransformFromCModToDataStruct(listSensor[i], ref temp, m_cProduct);
                cStructCover.arrSensorFrame.frame[i] = temp;
            }
            // 转化所有的Fb模块
            cStructCover.headFBs.total = (ushort)listFB.Count();
            cStructCover.arrFBsFrame.frame = new CCommData_Config_8901.CStructFBsFrame[listFB.Count()];
            for (int i = 0; i < listFB.Count(); i++)
            {
                CCommData_Config_8901.CStructFBsFrame temp = new CCommData_Config_8901.CStructFBsFrame();
                cModuleCollection.TransformFromCModToDataStruct(listFB[i], ref temp,m_cProduct);
                cStructCover.arrFBsFrame.frame[i] = temp;
            }
            // 转化基础信息
            cModuleCollection.TransformFromCModToDataStruct(ref cStructCover.classMainBoardBasicConfig);
            // 转化版本信息
            cModuleCollection.TransformFromCModToDataStruct(ref cStructCover.verInfo);
            #endregion

            #region,计算所有的长度
            cStructCover.headSensors.len = (ushort)(listSensor.Count() * Marshal.SizeOf(typeof(CCommData_Config_8901.CStructSensorsFrame)));
            cStructCover.headFBs.len = (ushort)(listFB.Count() * Marshal.SizeOf(typeof(CCommData_Config_8901.CStructFBsFrame)));
            cStructCover.classMainBoardBasicConfig.len = (ushort)Marshal.SizeOf(typeof(CCommData_Config_8901.CStructBasicInfo));
            cStructCover.verInfo.len = (ushort)Marshal.SizeOf(typeof(CCommData_Config_8901.CStructFirmwareVer));
            #endregion 

            #region,计填入CRC
            cStructCover.headSensors.crc = MemAppHelper.sStructSerializeTool.GetCRCFromBytes(MemAppHelper.sStructSerializeTool.StructToBytes(cStructCover.arrSensorFrame)); // 计算GH帧的CRC，放到GH帧头里面
            cStructCover.headFBs.crc = MemAppHelper.sStructSerializeTool.GetCRCFromBytes(MemAppHelper.sStructSerializeTool.StructToBytes(cStructCover.arrFBsFrame));// 计算FBs帧的CRC，放到FBs帧头里面
            #endregion

            return new CCommData_Config_8901(cStructCover);
        }// end method ComplieToUart()
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DeComplieFromUart(ICommData_Config cData, ref CModCollection cModuleCollection)
        {
            return 0;
        } // end method DeComplie()

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DeComplieFromUart(ICommData_Config cData, CProductBase m_cProduct)
        {
            return 0;
        } // end method DeComplie()


    }// end class CComplier
}

namespace SaftyRelay8901.Complier
{
    /// 输入一个CModule，根据CModuleCollection，就可以得到CModuleCollection剩下的信息
    public class CCheckBeforeComplie_8901 : System.Windows.FrameworkElement ,ICheckBeforeComplie
    {
        CModCollection m_cModCollection;
        CProductBase m_cProduct;
        SaftyRelay8901.OutputConsole.COutputConsole m_cOutputConsole;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParam(CModCollection cModuleCollection , CProductBase cProduct , SaftyRelay8901.OutputConsole.COutputConsole cOutputConsole)
        {
            m_cModCollection = cModuleCollection;
            m_cProduct = cProduct;
            m_cOutputConsole = cOutputConsole;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SelfCheck() // 自检
        {
            return true;
        }
       // 检查是否有空空如也
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckIfEmpty()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StartCheck()
        {
            bool isSuccess = false;

            // SelfCheck
            isSuccess = this.SelfCheck();
            if (isSuccess == false)
            {
                m_AddConsoleInfo(isSuccess);
                return isSuccess;
            }
                

            // "各模块的联接是否符合规矩"
            isSuccess = m_cModCollection.CheckDiversity(out _, out List<CModuleBase> _, out List<CModuleBase> _);
            if (isSuccess == false)
            {
                m_AddConsoleInfo(isSuccess);
                return isSuccess;
            }


            // 检查安全矩阵是否为空
            isSuccess = m_cModCollection.CheckSafetyMat(out List<string> _);
            if (isSuccess == false)
            {
                m_AddConsoleInfo(isSuccess);
                return isSuccess;
            }

            // 各线路带超时的话就必须有超时时间
            isSuccess = this.m_cModCollection.CheckIfTimeoutEmpty(out List<CModuleBase> _);
            if (isSuccess == false)
            {
                m_AddConsoleInfo(isSuccess);
                return isSuccess;
            }

            if (m_cProduct.m_cHostInfo.m_cUartType == Product.CHostInfo.CUartType.Uart8Line)
            {
                // 单片机编译端口的配对禁止与运动时编译端口配对
                isSuccess = this.m_cModCollection.CheckIfInputPortHaveDiffCI(out List<CModuleBase> _);
                if (isSuccess == false)
                {
                    m_AddConsoleInfo(isSuccess);
                    return isSuccess;
                }

            }

            m_AddConsoleInfo(isSuccess);
            return isSuccess;
        } // end method StartCheck()

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_AddConsoleInfo(bool isSuccess)
        {
            if (isSuccess == true)
                m_cOutputConsole.ClearAllConsole();
            else
                m_cOutputConsole.AddConsoleErr("<验证失败>");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckIfSafetyMatExist()
        {

        }
    }// end class CCheckBeforeComplie
}
