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
        /// <summary>
        /// 输出管脚在设备中的地址：输入端口为 0 起的通道序号（按编号），功能块为 ADDR_FB 加其帧的序号（X 输出再加 ADDR_X），
        /// 传感器为 ADDR_Sensor 加其序号；未接的输入为 ADDR_None
        /// </summary>
        public const byte ADDR_FB = CCommData_MonitorOperate_8901.InCount;
        /// <summary>
        /// Sensor slots begin right after FBsCount function-block slots, so the second sensor, for
        /// example, gets ADDR_Sensor + 1.
        /// </summary>
        public const byte ADDR_Sensor = ADDR_FB + CModuleFunctionBlocks.FBsCount;
        /// <summary>
        /// An X output's address is its block's Y address with bit 7 set; for example, the third
        /// block's X output is (ADDR_FB + 2) | 0x80.
        /// </summary>
        public const byte ADDR_X = 0x80;
        /// <summary>
        /// 0xFF marks a frame input that has no mapped source, and a block that drives no output
        /// port.
        /// </summary>
        public const byte ADDR_None = 0xFF;

        /// <summary>
        /// 产品：基本信息与版本由它编译
        /// </summary>
        private CProductBase m_cProduct;

        /// <summary>
        /// 全部模块，按计算顺序（功能块帧的顺序）
        /// </summary>
        public List<CModuleBase> CList()
        {
            // Indices are refreshed before sorting so the order matches the current diagram;
            // OrderBy is stable, so modules with equal indices keep their stored order.
            RefreshIndexCalculate();
            return m_listModule.OrderBy(m => m.m_IndexCalculate).ToList();
        }

        /// <summary>
        /// 各输出管脚的地址；listOrder 给出功能块与传感器的顺序
        /// </summary>
        private Dictionary<CModuleBase.CSubOutPin, byte> GetDicAddr(List<CModuleBase> listOrder)
        {
            Dictionary<CModuleBase.CSubOutPin, byte> dicAddr = new Dictionary<CModuleBase.CSubOutPin, byte>();
            // Input ports are numbered by their position in GetAllInputPort, and each is keyed by
            // its first output pin.
            List<CModuleBase> listInput = GetAllInputPort();
            for (int i = 0; i < listInput.Count; i++)
                dicAddr[listInput[i].m_ListOutput[0]] = (byte)i;
            // Blocks and sensors are numbered only among their own kind, in listOrder's order, so
            // a block's address changes whenever listOrder changes.
            List<CModuleBase> listFB = listOrder.Where(m => m.IsFb()).ToList();
            for (int i = 0; i < listFB.Count; i++)
            {
                dicAddr[listFB[i].m_ListOutput[0]] = (byte)(ADDR_FB + i);
                dicAddr[listFB[i].m_ListOutput[1]] = (byte)((ADDR_FB + i) | ADDR_X);
            }
            List<CModuleBase> listSensor = listOrder.Where(m => m.IsSensor()).ToList();
            for (int i = 0; i < listSensor.Count; i++)
                dicAddr[listSensor[i].m_ListOutput[0]] = (byte)(ADDR_Sensor + i);
            return dicAddr;
        }

        /// <summary>
        /// 输入管脚经连线接到的输出管脚（未接为 null）
        /// </summary>
        public static CModuleBase.CSubOutPin GetSource(CModuleBase.CSubInPin cPin)
        {
            // Only one line module is skipped. When the wire comes from a line, the line's own
            // input connection is returned, and that is null if nothing feeds the line.
            CModuleBase.CSubOutPin cPinFrom = cPin.m_cPinConnected;
            if (cPinFrom != null && cPinFrom.m_Parent is CModuleLine cLine)
                cPinFrom = cLine.m_ListInput[0].m_cPinConnected;
            return cPinFrom;
        }

        /// <summary>
        /// 输出管脚经连线接到的各输入管脚
        /// </summary>
        public static List<CModuleBase.CSubInPin> GetTargets(CModuleBase.CSubOutPin cPin)
        {
            // Each connected pin that belongs to a line is replaced by whatever the line's output
            // feeds; pins on other modules are kept as they are.
            return cPin.m_ListPinConnected.SelectMany(p => p.m_Parent is CModuleLine cLine ? cLine.m_ListOutput[0].m_ListPinConnected : new List<CModuleBase.CSubInPin> { p }).ToList();
        }

        /// <summary>
        /// 反编译：用一条新连线把地址为 cOutputAddr 的输出管脚（功能块、传感器按集合中的顺序）接到 cConnector；
        /// 地址不存在时不接，返回 false
        /// </summary>
        public bool ConnectAbConnector(byte cOutputAddr, CModuleBase.CSubInPin cConnector)
        {
            // An unknown address yields a default pair whose Key is null, so the method returns
            // false without creating a line; a CreateNewRelationship result of 0 is taken as
            // success.
            CModuleBase.CSubOutPin cPinOut = GetDicAddr(m_listModule.ToList()).FirstOrDefault(x => x.Value == cOutputAddr).Key;
            return cPinOut != null && CreateNewRelationship(CreateNewModuleByClassName(nameof(CMod_Line)), cPinOut, cConnector) == 0;
        }

        /// <summary>
        /// 传感器帧：类型码与地址
        /// </summary>
        public void TransformFromCModToDataStruct(CModuleBase cMod, ref CCommData_Config_8901.CStructSensorsFrame cFrame, CProductBase cProduct)
        {
            // A sensor frame holds one-element arrays: the type code, and the address of the
            // sensor's first output pin in calculation order.
            cFrame.m_arraySensorType = new[] { cMod.m_TypeCode };
            cFrame.m_arraySensorAddr = new[] { GetDicAddr(CList())[cMod.m_ListOutput[0]] };
        }

        /// <summary>
        /// 功能块帧：类型码，各输入所接的地址，Y 输出所接的输出端口序号，位置
        /// </summary>
        public void TransformFromCModToDataStruct(CModuleBase cMod, ref CCommData_Config_8901.CStructFBsFrame cFrame, CProductBase cProduct)
        {
            // The map is rebuilt in calculation order on each call, so the addresses a frame
            // refers to match the positions of the frames.
            Dictionary<CModuleBase.CSubOutPin, byte> dicAddr = GetDicAddr(CList());
            // The four input slots start at 0xFF. Inputs past the fourth are ignored, and an
            // unconnected or unmapped source leaves the slot at 0xFF.
            byte[] arrayIn = Enumerable.Repeat(ADDR_None, 4).ToArray();
            for (int i = 0; i < cMod.m_ListInput.Count && i < arrayIn.Length; i++)
            {
                CModuleBase.CSubOutPin cPinFrom = GetSource(cMod.m_ListInput[i]);
                if (cPinFrom != null && dicAddr.TryGetValue(cPinFrom, out byte addr))
                    arrayIn[i] = addr;
            }
            List<CModuleBase> listOutput = GetAllOutputPort();
            // Finds the first output port whose source is this block's Y pin; when there is none,
            // FindIndex gives -1, which becomes 0xFF below.
            int indexOut = listOutput.FindIndex(m => GetSource(m.m_ListInput[0]) == cMod.m_ListOutput[0]);

            cFrame.m_TypeCode = cMod.m_TypeCode;
            cFrame.m_IndexIn1 = arrayIn[0];
            cFrame.m_IndexIn2 = arrayIn[1];
            cFrame.m_IndexIn3 = arrayIn[2];
            cFrame.m_IndexIn4 = arrayIn[3];
            cFrame.m_IndexOut = indexOut < 0 ? ADDR_None : (byte)indexOut;
            cFrame.m_PositionX = (ushort)cMod.Left;
            cFrame.m_PositionY = (ushort)cMod.Top;
        }

        /// <summary>
        /// 基本信息：通讯口令、配置 ID、Modbus 地址、脉冲检测间隔
        /// </summary>
        public void TransformFromCModToDataStruct(ref CCommData_Config_8901.CStructBasicInfo cBasicInfo)
        {
            // These two overloads read m_cProduct, so it must be assigned before they are called.
            cBasicInfo.m_Password = m_cProduct.m_CommPassword;
            cBasicInfo.m_ConfigId = m_cProduct.m_ConfigID;
            cBasicInfo.m_MbSlaveAddr = m_cProduct.m_MbSlaveAddr;
            cBasicInfo.m_pulseDetectionGap = m_cProduct.m_PulseDetectionGap;
        }

        public void TransformFromCModToDataStruct(ref CCommData_Config_8901.CStructFirmwareVer cVerInfo)
        {
            cVerInfo.m_FirmwareVer = m_cProduct.m_FirmwareVer;
        }

        /// <summary>
        /// 各模块的联接是否符合规则：输出端口只能接功能块的 Y（YES）输出，一个功能块只接一个输出端口
        /// （设备的功能块帧只记一个输出端口）。listErr[i] 说明 listErrFrom[i] 到 listErrTo[i] 的问题
        /// </summary>
        public bool CheckDiversity(out List<string> listErr, out List<CModuleBase> listErrFrom, out List<CModuleBase> listErrTo)
        {
            listErr = new List<string>();
            listErrFrom = new List<CModuleBase>();
            listErrTo = new List<CModuleBase>();
            HashSet<CModuleBase> setFBDriving = new HashSet<CModuleBase>();
            foreach (CModuleBase cOutput in GetAllOutputPort())
            {
                // Output ports with no source are skipped here; CheckSafetyMat handles the case
                // where no output port is connected at all.
                CModuleBase.CSubOutPin cPinFrom = GetSource(cOutput.m_ListInput[0]);
                string strErr = null;
                if (cPinFrom == null)
                    continue;
                // Pin index 0 is the Y output, so a sensor, an input port or a block's X output as
                // source is rejected. HashSet.Add returns false for a block already seen, so only
                // repeats are flagged: a block driving outputs 1 and 3 flags output 3 only.
                if (!cPinFrom.m_Parent.IsFb() || cPinFrom.m_index != 0)
                    strErr = "An output must be driven by the Y output of a function block";
                else if (!setFBDriving.Add(cPinFrom.m_Parent))
                    strErr = "A function block can drive one output only";
                if (strErr == null)
                    continue;
                // The three lists stay index-aligned: the error text, the source block, and the
                // output port concerned.
                listErr.Add(strErr);
                listErrFrom.Add(cPinFrom.m_Parent);
                listErrTo.Add(cOutput);
            }
            return listErr.Count == 0;
        }

        /// <summary>
        /// 安全矩阵不为空：至少有一个输出端口接了线
        /// </summary>
        public bool CheckSafetyMat(out List<string> listErr)
        {
            listErr = new List<string>();
            // Passes as soon as any output port resolves to a source through GetSource.
            if (!GetAllOutputPort().Any(m => GetSource(m.m_ListInput[0]) != null))
                listErr.Add("The safety matrix is empty: no output is connected");
            return listErr.Count == 0;
        }

        /// <summary>
        /// 带时间的功能块（延时、双手同步、EDM 时间，单位 ms）都有时间值
        /// </summary>
        public bool CheckIfTimeoutEmpty(out List<CModuleBase> listErr)
        {
            // A block fails when any parameter with unit "ms" has a lastValue that int.TryParse
            // rejects, such as empty or null; blocks without a parameter list pass.
            listErr = GetModuleList_FBs().Where(m => m.m_ParameterLsit != null
                && m.m_ParameterLsit.Any(p => p.unit == "ms" && !int.TryParse(p.lastValue, out _))).ToList();
            return listErr.Count == 0;
        }

        /// <summary>
        /// 成对的输入端口（双通道的 1、2，3、4…）接到相同的模块；返回不相同的各对
        /// </summary>
        public bool CheckIfInputPortHaveDiffCI(out List<CModuleBase> listErr)
        {
            listErr = new List<CModuleBase>();
            List<CModuleBase> listInput = GetAllInputPort();
            // Ports are paired by position, (0,1), (2,3) and so on; a trailing unpaired port is
            // not checked.
            for (int i = 0; i + 1 < listInput.Count; i += 2)
            {
                // Targets are reduced to distinct modules, so two wires from one port into the
                // same block count once.
                List<CModuleBase> listTo1 = GetTargets(listInput[i].m_ListOutput[0]).Select(p => p.m_Parent).Distinct().ToList();
                List<CModuleBase> listTo2 = GetTargets(listInput[i + 1].m_ListOutput[0]).Select(p => p.m_Parent).Distinct().ToList();
                // The two sets match only if their counts are equal and the first has no module
                // missing from the second. For example, {A,B} against {A,C} fails, and both ports
                // of that pair are reported.
                if (listTo1.Count != listTo2.Count || listTo1.Except(listTo2).Any())
                    listErr.AddRange(new[] { listInput[i], listInput[i + 1] });
            }
            return listErr.Count == 0;
        }
    }
}
