/*
 * Converts between the editor's module collection and the 8901 configuration structure sent to the
 * device, and checks a project before compilation. ComplieToUart turns sensors and function
 * blocks, in collection order, into frames, fills in basic and version info, and stores each frame
 * array's serialized length and CRC in its header. DeComplieFromUart rebuilds sensors, function
 * blocks and their wiring from a device configuration while keeping the existing input and output
 * ports, and a second overload copies product settings back. CCheckBeforeComplie_8901 runs every
 * check, lists each problem with its module in the output console, and reports whether compilation
 * may proceed.
 */
using SaftyRelay8901.CommUart;
using SaftyRelay8901.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using SaftyRelay8901.Product;
using static SaftyRelay8901.Database.CModuleBase.CCheckRes;

namespace SaftyRelay8901.Complier
{
    // 安全板单元编译器
    public class CComplier_8901 : IComplier
    {
        private void Complier_TransformFromCModToFrameFBs(CModuleBase cMod, ref CCommData_Config_8901.CStructFBsFrame cStructFBs)
        {
            
        }

        private byte Complier_GetOutputPortAddr(CModuleBase cMod)
        {
            return 0;
        }

        /// <summary>
        /// For a module marked OutputPort, the given address is connected to its _mod_conn01.
        /// Otherwise the FB with the highest address in listAllOutputPort is found, and LastIndexOf
        /// selects that same element, whose _mod_conn01 is connected; with no FB in the list, Last
        /// throws InvalidOperationException. DeComplieFromUart always marks the port first, so it
        /// takes the first branch.
        /// </summary>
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
                CModuleBase cLastFB = listAllOutputPort.OrderBy(front => front.GetAddr()).Where(s => s.IsFb()).Last();
                // 此Fb对应的为哪几个outputPort
                // 紧急情况功能是谁的OutputPort
                List<CModuleBase> listFB = listAllOutputPort.OrderBy(front => front.GetAddr()).Where(s => s.IsFb()).ToList();
                int index = listFB.LastIndexOf(cLastFB); 
                cModuleCollection.ConnectAbConnector(cOutputAdd, listFB[index]._mod_conn01);
            }
        }

        /// <summary>
        /// Frame order follows the order of CList, and DeComplieFromUart reads that order back to
        /// give each rebuilt block its address.
        /// </summary>
        public ICommData_Config ComplieToUart(CModCollection cModuleCollection ,CProductBase cProduct)
        {
            #region,初始化所有的数据包
            CCommData_Config_8901.CStructCover cStructCover = new CCommData_Config_8901.CStructCover();
            cStructCover.headPassword = new CCommData_Config_8901.CStructPassword();
            // The password comes from the product, so CommUpload sends it in its first step.
            cStructCover.headPassword.m_Password = cProduct.m_CommPassword;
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
            // The totals are stored as ushort; StartCheck reports sensor and function-block counts
            // above SensorsMax and FBsMax.
            cStructCover.arrSensorFrame.frame = new CCommData_Config_8901.CStructSensorsFrame[listSensor.Count()];
            for (int i = 0; i < listSensor.Count(); i++)
            {
                CCommData_Config_8901.CStructSensorsFrame cSensorFrame = new CCommData_Config_8901.CStructSensorsFrame();
                cModuleCollection.TransformFromCModToDataStruct(listSensor[i], ref cSensorFrame, cProduct);
                cStructCover.arrSensorFrame.frame[i] = cSensorFrame;
            }
            // 转化所有的Fb模块
            cStructCover.headFBs.total = (ushort)listFB.Count();
            cStructCover.arrFBsFrame.frame = new CCommData_Config_8901.CStructFBsFrame[listFB.Count()];
            for (int i = 0; i < listFB.Count(); i++)
            {
                CCommData_Config_8901.CStructFBsFrame cFBsFrame = new CCommData_Config_8901.CStructFBsFrame();
                cModuleCollection.TransformFromCModToDataStruct(listFB[i], ref cFBsFrame,cProduct);
                cStructCover.arrFBsFrame.frame[i] = cFBsFrame;
            }
            // 转化基础信息
            cModuleCollection.TransformFromCModToDataStruct(ref cStructCover.classMainBoardBasicConfig);
            // 转化版本信息
            cModuleCollection.TransformFromCModToDataStruct(ref cStructCover.verInfo);
            #endregion

            #region,计算所有的长度
            // Lengths and CRCs both come from the StructToBytes serialization, so they must be
            // taken after all frames are filled; changing a frame afterwards leaves its header out
            // of date.
            cStructCover.headSensors.len = (ushort)MemAppHelper.sStructSerializeTool.StructToBytes(cStructCover.arrSensorFrame).Length;
            cStructCover.headFBs.len = (ushort)MemAppHelper.sStructSerializeTool.StructToBytes(cStructCover.arrFBsFrame).Length;
            cStructCover.classMainBoardBasicConfig.len = CCommData_Config_8901.CStructBasicInfo.LENGTH_BasicInfo;
            cStructCover.verInfo.len = CCommData_Config_8901.CStructFirmwareVer.LENGTH;
            #endregion 

            #region,计填入CRC
            cStructCover.headSensors.crc = MemAppHelper.sStructSerializeTool.GetCRCFromBytes(MemAppHelper.sStructSerializeTool.StructToBytes(cStructCover.arrSensorFrame)); // 计算GH帧的CRC，放到GH帧头里面
            cStructCover.headFBs.crc = MemAppHelper.sStructSerializeTool.GetCRCFromBytes(MemAppHelper.sStructSerializeTool.StructToBytes(cStructCover.arrFBsFrame));// 计算FBs帧的CRC，放到FBs帧头里面
            #endregion

            return new CCommData_Config_8901(cStructCover);
        }// end method ComplieToUart()
        
        /// <summary>
        /// 由设备的配置重建模块集合：输入、输出端口留下，其余按传感器帧、功能块帧重建并连线。
        /// 返回没能重建的模块数；不是本型号的配置时返回 -1
        /// </summary>
        public int DeComplieFromUart(ICommData_Config cData, ref CModCollection cModuleCollection)
        {
            // Returns -1 without touching the collection when cData is null or is not an 8901
            // cover.
            CCommData_Config_8901.CStructCover cStructCover = cData?.GetDataStream() as CCommData_Config_8901.CStructCover;
            if (cStructCover == null)
                return -1;
            // The list is copied with ToList because DeleteModule changes m_listModule; the
            // Contains check skips any module that is already gone from the list when its turn
            // comes.
            foreach (CModuleBase cMod in cModuleCollection.m_listModule.Where(m => !(m is CModuleInputPort) && !(m is CModuleOutputPort)).ToList())
                if (cModuleCollection.m_listModule.Contains(cMod))
                    cModuleCollection.DeleteModule(cMod);
            int nFailed = 0;

            // 传感器：帧中没有位置，排成一列
            CCommData_Config_8901.CStructSensorsFrame[] arrSensorFrame = cStructCover.arrSensorFrame?.frame ?? new CCommData_Config_8901.CStructSensorsFrame[0];
            for (int i = 0; i < arrSensorFrame.Length; i++)
            {
                // The sensor's type code is the first byte of m_arraySensorType. A frame whose
                // code yields no module, or a non-sensor, is counted as failed and leaves its slot
                // empty, since i still advances; positions are y = 20 + 110 * i, e.g. 20, 130 and
                // 240 for frames 0, 1 and 2.
                CModuleBase cSensor = cModuleCollection.CreateNewModuleByTypeCode(arrSensorFrame[i].m_arraySensorType[0]);
                if (cSensor == null || !cSensor.IsSensor())
                {
                    nFailed++;
                    continue;
                }
                cSensor.SetPosition(120, 20 + 110 * i);
                cModuleCollection.m_listModule.Add(cSensor);
            }

            // 功能块：先接好输入再放进集合，计算顺序（再编译时帧的顺序）即帧的顺序；接自后面功能块的输入最后接
            List<Tuple<CCommData_Config_8901.CStructFBsFrame, CModuleBase>> listFB = new List<Tuple<CCommData_Config_8901.CStructFBsFrame, CModuleBase>>();
            // Inputs whose source address cannot be connected yet are kept here and retried once
            // after all function blocks are in the collection; failures on that retry are not
            // counted in nFailed.
            List<Tuple<byte, CModuleBase.CSubInPin>> listLater = new List<Tuple<byte, CModuleBase.CSubInPin>>();
            foreach (CCommData_Config_8901.CStructFBsFrame cFrame in cStructCover.arrFBsFrame?.frame ?? new CCommData_Config_8901.CStructFBsFrame[0])
            {
                CModuleBase cFB = cModuleCollection.CreateNewModuleByTypeCode(cFrame.m_TypeCode);
                if (cFB == null || !cFB.IsFb())
                {
                    nFailed++;
                    continue;
                }
                cFB.SetPosition(cFrame.m_PositionX, cFrame.m_PositionY);
                byte[] arrayIn = { cFrame.m_IndexIn1, cFrame.m_IndexIn2, cFrame.m_IndexIn3, cFrame.m_IndexIn4 };
                // Only as many of the four input indexes as the block has inputs are used, and
                // ADDR_None marks an unused input.
                for (int i = 0; i < cFB.m_ListInput.Count && i < arrayIn.Length; i++)
                    if (arrayIn[i] != CModCollection.ADDR_None && !cModuleCollection.ConnectAbConnector(arrayIn[i], cFB.m_ListInput[i]))
                        listLater.Add(Tuple.Create(arrayIn[i], cFB.m_ListInput[i]));
                cModuleCollection.m_listModule.Add(cFB);
                listFB.Add(Tuple.Create(cFrame, cFB));
            }
            foreach (Tuple<byte, CModuleBase.CSubInPin> cLater in listLater)
                cModuleCollection.ConnectAbConnector(cLater.Item1, cLater.Item2);

            // 输出端口接功能块的 Y 输出
            List<CModuleBase> listOutputPort = cModuleCollection.GetAllOutputPort();
            // i is the position among blocks that were created, not among frames, so ADDR_FB + i
            // follows collection order. Example: if the second of three frames fails, the third
            // frame's block gets ADDR_FB + 1.
            for (int i = 0; i < listFB.Count; i++)
            {
                // Frames whose m_IndexOut is past the number of output ports are skipped without
                // counting as failures.
                if (listFB[i].Item1.m_IndexOut >= listOutputPort.Count)
                    continue;
                CModuleBase cOutputPort = listOutputPort[listFB[i].Item1.m_IndexOut];
                // Marking the port and setting _mod_conn01 to its first input makes
                // DeComplier_ConnectToOutputPort take its OutputPort branch and wire that input.
                cOutputPort._mod_itpl = eModItpl.OutputPort;
                cOutputPort._mod_conn01 = cOutputPort.m_ListInput[0];
                DeComplier_ConnectToOutputPort(cOutputPort, (byte)(CModCollection.ADDR_FB + i), listOutputPort, cModuleCollection);
            }
            // The count covers sensor and FB frames whose type code did not yield a module of the
            // expected kind.
            return nFailed;
        } // end method DeComplie()

        /// <summary>
        /// 设备配置中的基本信息与固件版本写回产品；不是本型号的配置时返回 -1
        /// </summary>
        public int DeComplieFromUart(ICommData_Config cData, CProductBase cProduct)
        {
            CCommData_Config_8901.CStructCover cStructCover = cData?.GetDataStream() as CCommData_Config_8901.CStructCover;
            if (cStructCover == null)
                return -1;
            // Each part is copied only when present, so a missing section leaves the product's
            // existing values as they were.
            if (cStructCover.classMainBoardBasicConfig != null)
            {
                cProduct.m_CommPassword = cStructCover.classMainBoardBasicConfig.m_Password;
                cProduct.m_ConfigID = cStructCover.classMainBoardBasicConfig.m_ConfigId;
                cProduct.m_MbSlaveAddr = cStructCover.classMainBoardBasicConfig.m_MbSlaveAddr;
                cProduct.m_PulseDetectionGap = cStructCover.classMainBoardBasicConfig.m_pulseDetectionGap;
            }
            if (cStructCover.verInfo != null)
                cProduct.m_FirmwareVer = cStructCover.verInfo.m_FirmwareVer;
            return 0;
        } // end method DeComplie()


    }// end class CComplier
}

namespace SaftyRelay8901.Complier
{
    /// 输入一个CModule，根据CModuleCollection，就可以得到CModuleCollection剩下的信息
    public class CCheckBeforeComplie_8901 : System.Windows.FrameworkElement ,ICheckBeforeComplie
    {
        /// <summary>
        /// Set by SetParam, which must run before StartCheck.
        /// </summary>
        CModCollection m_cModCollection;
        CProductBase m_cProduct;
        SaftyRelay8901.OutputConsole.COutputConsole m_cOutputConsole;

        public void SetParam(CModCollection cModuleCollection , CProductBase cProduct , SaftyRelay8901.OutputConsole.COutputConsole cOutputConsole)
        {
            m_cModCollection = cModuleCollection;
            m_cProduct = cProduct;
            m_cOutputConsole = cOutputConsole;
        }

        /// <summary>
        /// 各模块自检，问题逐条列在输出框
        /// </summary>
        private bool SelfCheck() // 自检
        {
            // Every module appends its findings to one list, and all of them are shown, but only
            // eError results make the check fail, so warnings alone pass.
            List<CModuleBase.CCheckRes> listCheckRes = new List<CModuleBase.CCheckRes>();
            foreach (CModuleBase cMod in m_cModCollection.m_listModule)
                cMod.SelfCheck(ref listCheckRes);
            foreach (CModuleBase.CCheckRes cCheckRes in listCheckRes)
                m_cOutputConsole.AddConsole(cCheckRes.strConsole, cCheckRes.res, cCheckRes.m_cMod);
            return !listCheckRes.Any(r => r.res == CModuleBase.CCheckRes.EnumComplierRes.eError);
        }
       // 检查是否有空空如也
        private void CheckIfEmpty()
        {
        }

        /// <summary>
        /// 逐项检查，每个问题连同其模块列在输出框（双击转到该模块）；全部通过时返回 true
        /// </summary>
        public bool StartCheck()
        {
            // The console is cleared first, so only this run's findings appear.
            m_cOutputConsole.ClearAllConsole();

            // SelfCheck
            bool isSuccess = this.SelfCheck();

            // "各模块的联接是否符合规矩"
            if (!m_cModCollection.CheckDiversity(out List<string> listErr, out List<CModuleBase> listErrFrom, out List<CModuleBase> listErrTo))
            {
                // CheckDiversity returns three parallel lists: the message, the source module and
                // the target module share one index.
                isSuccess = false;
                for (int i = 0; i < listErr.Count; i++)
                    m_cOutputConsole.AddConsole(listErr[i] + ": " + listErrTo[i].GetSimpleString(), EnumComplierRes.eError, listErrFrom[i]);
            }

            // 检查安全矩阵是否为空
            if (!m_cModCollection.CheckSafetyMat(out List<string> listErrMat))
            {
                isSuccess = false;
                listErrMat.ForEach(str => m_cOutputConsole.AddConsole(str, EnumComplierRes.eError, null));
            }

            // 各线路带超时的话就必须有超时时间
            if (!this.m_cModCollection.CheckIfTimeoutEmpty(out List<CModuleBase> listErrTimeout))
            {
                isSuccess = false;
                listErrTimeout.ForEach(cMod => m_cOutputConsole.AddConsole("The time value is empty", EnumComplierRes.eError, cMod));
            }

            // The dual-input pairing check applies only to Uart8Line hosts.
            if (m_cProduct.m_cHostInfo.m_cUartType == Product.CHostInfo.CUartType.Uart8Line)
            {
                // 单片机编译端口的配对禁止与运动时编译端口配对
                if (!this.m_cModCollection.CheckIfInputPortHaveDiffCI(out List<CModuleBase> listErrCI))
                {
                    isSuccess = false;
                    listErrCI.ForEach(cMod => m_cOutputConsole.AddConsole("The two channels of a dual input go to different blocks", EnumComplierRes.eError, cMod));
                }
            }

            // 功能块、传感器的数量不超过产品与设备可存的
            m_cModCollection.CheckNumOfFBs();
            // The limit is the smaller of the collection's own maximum and the device's
            // function-block area size, so neither can be exceeded.
            if (m_cModCollection.m_NumFBs > Math.Min(m_cModCollection.m_NumMaxFBs, CCommData_Config_8901.FBsMax))
            {
                isSuccess = false;
                m_cOutputConsole.AddConsole("Too many function blocks: " + m_cModCollection.m_NumFBs + "/" + Math.Min(m_cModCollection.m_NumMaxFBs, CCommData_Config_8901.FBsMax), EnumComplierRes.eError, null);
            }
            if (m_cModCollection.GetModuleList_Sensor().Count > CCommData_Config_8901.SensorsMax)
            {
                isSuccess = false;
                m_cOutputConsole.AddConsole("Too many sensors: " + m_cModCollection.GetModuleList_Sensor().Count + "/" + CCommData_Config_8901.SensorsMax, EnumComplierRes.eError, null);
            }

            // Every check runs even after an earlier failure, so a single pass lists all problems.
            m_AddConsoleInfo(isSuccess);
            return isSuccess;
        } // end method StartCheck()

        /// <summary>
        /// On success the console is cleared, which also removes any warnings SelfCheck listed; on
        /// failure the findings stay and a failure line is added.
        /// </summary>
        private void m_AddConsoleInfo(bool isSuccess)
        {
            if (isSuccess)
                m_cOutputConsole.ClearAllConsole();
            else
                m_cOutputConsole.AddConsoleErr("<验证失败>");
        }

        public void CheckIfSafetyMatExist()
        {

        }
    }// end class CCheckBeforeComplie
}
