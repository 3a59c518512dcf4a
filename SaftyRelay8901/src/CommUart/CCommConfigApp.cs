using LocalTool.BaseINotify;
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Complier;
using SaftyRelay8901.UartProtocal;
using System;
using System.IO;

namespace SaftyRelay8901.CommUart
{
    // 与串口交互的 Configr模式 App
    public class CCommConfigApp_8901 : BaseModel ,ICommConfigApp
    {
        // 监控状态中 LED 字的取值：设备正常、设备故障
        public const ushort LED_STATUS_DEVICEOK = 0x0001;
        public const ushort LED_STATUS_ERROR = 0x0002;

        UartProtocal.CUartCommDoubleMcu cUartCommDoubleMcu;

        public void SetCommPort(CPortApp_Uart cPort)
        {
            cUartCommDoubleMcu = new CUartCommDoubleMcu();
            cUartCommDoubleMcu.SetPort(cPort);
        }

        int _percent;
        public int Percent
        {
            get
            {
                return this._percent;
            }
            set
            {
                this._percent = value;
                OnPropertyChanged("Percent");
            }
        }

        // 与相关Control的数据交互和串口交互
        public void CommUpload(ref ICommData_Config cData)
        {
            ICommData_Config cData_tmp = new CCommData_Config_8901();
            CCommData_Config_8901.CStructCover cOver = cData.GetDataStream() as CCommData_Config_8901.CStructCover;

            // 1. 
            cUartCommDoubleMcu.CommStartSafeMcu();

            // 2.
            this.Percent = 100;
            Comm_GetPassword(ref cOver.headPassword);
            cData_tmp.SetData(cOver.headPassword);
            var res = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            ICommData_Config cTemp_1 = res.Item2 as CCommData_Config_8901;

            // 3.
            this.Percent = ((int)cOver.headFBs.total / 60) / (1000 / 60);
            int count = (int)cOver.headFBs.total / 60;
            for (int i = 0; i < count; i++) 
            {
                int percent = (int)(Math.Round(1.0* (i+1) * 60 *60 / cOver.headFBs.total *100));
                Percent = (int)percent;

                cData_tmp.SetData(Comm_SendArrayFBsFrame(cOver.arrFBsFrame, i));
                var tmp = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
                ICommData_Config cTemp_2 = tmp.Item2 as CCommData_Config_8901;
            }
            if (cOver.headFBs.total % 60 != 0 || count == 0)
            {
                Percent = 100;
                cData_tmp.SetData(Comm_SendArrayFBsFrame(cOver.arrFBsFrame, count));
                cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            }

            // 4.
            this.Percent = (int)((int)cOver.headSensors.total / 60);
            count = (int)cOver.headSensors.total / 60;
            for (int i = 0; i < count; i++)
            {
                int percent = (int)(Math.Round(1.0 * (i + 1) * 60 * 60 / cOver.headSensors.total * 100));
                Percent = (int)percent;

                cData_tmp.SetData(Comm_SendSensorsFrame(cOver.arrSensorFrame, i));
                var tmp = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
                ICommData_Config cTemp_2 = tmp.Item2 as CCommData_Config_8901;
            }
            if (cOver.headSensors.total % 60 != 0 || count == 0)
            {
                Percent = 100;
                cData_tmp.SetData(Comm_SendSensorsFrame(cOver.arrSensorFrame, count));
                cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            }

            // 5.
            this.Percent = 100;
            cData_tmp.SetData(Comm_SendBasicInfo(cOver.classMainBoardBasicConfig, 0));
            var tmp_2 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            ICommData_Config cTemp_3 = tmp_2.Item2 as CCommData_Config_8901;

            // 6.
            this.Percent = 100;
            cData_tmp.SetData(Comm_SendVerInfo(cOver.verInfo, 0));
            var tmp_1 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            ICommData_Config cTemp_4 = tmp_1.Item2 as CCommData_Config_8901;

            // 7.
            this.Percent = 100;
            Comm_SendCRC(cOver.Get78CRC(), cData_tmp as CCommData_Config_8901);
            var tmp_3 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu,cData_tmp);
            cTemp_1 = tmp_3.Item2 as CCommData_Config_8901;
            var cD = cData.GetDataStream() as CCommData_Config_8901.CStructCover;
            ushort crc78_1 = cD.Get78CRC();
            ushort crc78_2 = cUartCommDoubleMcu.GetOpponentsCRC78();
            if (crc78_1 != crc78_2)
            {
                throw new IOException("有部分数据校验失败！");
            }

            // 8.
            this.Percent = 100;
            ushort crcAll_1 = cD.GetALLCRC();
            ushort crcAll_2 = cUartCommDoubleMcu.GetOpponentsCRCALL();
            if (crcAll_1 != crcAll_2)
            {
                throw new IOException("有部分数据校验失败！");
            }

            // 9. 在单片机中把数据写入Flash
            Comm_WriteIntoFlash();
            return;

        } // end method CommUpload

        public void CommDownload(ICommData_Config cData)
        {
            ICommData_Config cData_tmp = new CCommData_Config_8901();
            ICommData_Config cData_tmp_1 = new CCommData_Config_8901();

            CCommData_Config_8901.CStructCover cStructCover = cData_tmp.GetDataStream() as CCommData_Config_8901.CStructCover;
            cData_tmp_1.SetData(cStructCover);
            
            // 1. 
            cData_tmp.SetData(CCommData_Config_8901.CStructCover.CRC_78); // 7
            var res = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            cData_tmp = res.Item2 as CCommData_Config_8901;

            int step = 1;
            do
            {
                cData_tmp.SetData(Comm_GetArrayFBsFrame(ref cStructCover.arrFBsFrame, ref step));
                var tmp = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
                cData_tmp_1 = tmp.Item2 as CCommData_Config_8901;
            } while (cData_tmp_1.GetGraphCount() == (ushort)60);

            step = 1;
            do
            {
                cData_tmp.SetData(Comm_GetSensorsFrame(ref cStructCover.arrSensorFrame, ref step));
                var tmp = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
                cData_tmp_1 = tmp.Item2 as CCommData_Config_8901;
            } while (cData_tmp_1.GetGraphCount() == (ushort)60);

            step = 0;
            cData_tmp.SetData(Comm_GetBasicInfo(ref cStructCover.classMainBoardBasicConfig, ref step));
            var tmp_2 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            ICommData_Config cTemp_3 = tmp_2.Item2 as CCommData_Config_8901;

            step = 0;
            cData_tmp.SetData(Comm_GetVerInfo(ref cStructCover.verInfo, ref step));
            var tmp_1 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            ICommData_Config cTemp_4 = tmp_1.Item2 as CCommData_Config_8901;

            cData_tmp.SetData(CCommData_Config_8901.CStructCover.CRC_78); // 7
            var tmp_3 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            cData_tmp = tmp_3.Item2 as CCommData_Config_8901;
            ushort a = 0;
            ushort b = 0;
            Comm_GetCRC(ref a, cData_tmp_1 as CCommData_Config_8901);
            b = cUartCommDoubleMcu.GetOpponentsCRC78();
            if(a != b)
            {
                throw new IOException("校验错误！");
            }

            cData_tmp.SetData(CCommData_Config_8901.CStructCover.CRC_ALL); // 7
            tmp_3 = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            cData_tmp = tmp_3.Item2 as CCommData_Config_8901;
            a = 0;
            b = 0;
            a = cStructCover.GetALLCRC();
            b = cUartCommDoubleMcu.GetOpponentsCRCALL();
            if (a != b)
            {
                throw new IOException("校验错误！");
            }

            // 读出的配置交给调用者
            cData.SetDataStream(cStructCover);
        } // end method CommDownload
        #region 通讯的内部使用

        private void Comm_GetPassword(ref CCommData_Config_8901.CStructPassword cStructPassword)
        {
            if (cStructPassword == null)
                cStructPassword = new CCommData_Config_8901.CStructPassword();
        } // end method Comm_GetPassword

        private void Comm_GetCRC(ref UInt16 crc, CCommData_Config_8901 cData)
        {
            crc = 0;

            CCommData_Config_8901.CStructCover cDataCover = cData.GetDataStream() as CCommData_Config_8901.CStructCover;
            crc = cDataCover.Get78CRC();

        } // end method Comm_GetCRC

        private void Comm_SendCRC(ushort crc, CCommData_Config_8901 cData)
        {
            cData.SetData(CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.ADDRESS_Crc_Write, cData.TransCRC_Uint16ToBytes(crc)));
        }

        public void Comm_WriteIntoFlash()
        {
            if (!cUartCommDoubleMcu.WriteIntoFlash((byte)Database.CModuleBase.CMcuID.MCU1)
                || !cUartCommDoubleMcu.WriteIntoFlash((byte)Database.CModuleBase.CMcuID.MCU2))
                throw new IOException("写入Flash失败！");
        }

        // 功能块区按页传送，每页 PAGE_COUNT 个功能块，末页到功能块区的末尾（空位为 0xFF）
        private const int PAGE_COUNT = 60;

        private byte[] Comm_GetArrayFBsFrame(ref CCommData_Config_8901.CStructArrayFBsFrame cArrayFBsFrame, ref int step)
        {
            // 第 step 页（从 1 起）
            int first = (step - 1) * PAGE_COUNT;
            int count = Math.Min(PAGE_COUNT, CCommData_Config_8901.FBsMax - first);
            step++;
            return CUartCommDoubleMcu.RequestRead((ushort)(CCommData_Config_8901.CStructFBsFrame.ADDRESS_FB + first * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB),
                (byte)(count * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB));
        }

        private byte[] Comm_SendArrayFBsFrame(CCommData_Config_8901.CStructArrayFBsFrame cArrayFBsFrame, int step)
        {
            // 第 step 页（从 0 起）
            int first = step * PAGE_COUNT;
            int count = Math.Min(PAGE_COUNT, CCommData_Config_8901.FBsMax - first);
            byte[] page = new byte[count * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB];
            Array.Copy((cArrayFBsFrame ?? new CCommData_Config_8901.CStructArrayFBsFrame()).GetAreaValue(), first * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB, page, 0, page.Length);
            return CUartCommDoubleMcu.RequestWrite((ushort)(CCommData_Config_8901.CStructFBsFrame.ADDRESS_FB + first * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB), page);
        }

        private byte[] Comm_GetSensorsFrame(ref CCommData_Config_8901.CStructSensorsFrame cSensorsFrame, ref int step)
        {
            // 传感器区只有一页
            step++;
            return CUartCommDoubleMcu.RequestRead(CCommData_Config_8901.CStructSensorsFrame.ADDRESS_Sensors, CCommData_Config_8901.CStructSensorsFrame.LENGTH_Sensors);
        }

        private byte[] Comm_SendSensorsFrame(CCommData_Config_8901.CStructSensorsFrame cSensorsFrame, int step)
        {
            cSensorsFrame = cSensorsFrame ?? new CCommData_Config_8901.CStructSensorsFrame { frame = new CCommData_Config_8901.CStructSensorsFrame[0] };
            return CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.CStructSensorsFrame.ADDRESS_Sensors, cSensorsFrame.GetValue());
        }

        private byte[] Comm_GetBasicInfo(ref CCommData_Config_8901.CStructBasicInfo cBasicInfo, ref int step)
        {
            return CUartCommDoubleMcu.RequestRead(CCommData_Config_8901.CStructBasicInfo.ADDRESS_BasicInfo, CCommData_Config_8901.CStructBasicInfo.LENGTH_BasicInfo);
        }

        private byte[] Comm_SendBasicInfo(CCommData_Config_8901.CStructBasicInfo cBasicInfo, int step)
        {
            return CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.CStructBasicInfo.ADDRESS_BasicInfo, (cBasicInfo ?? new CCommData_Config_8901.CStructBasicInfo()).GetValue());
        }

        private byte[] Comm_GetVerInfo(ref CCommData_Config_8901.CStructFirmwareVer cFirmwareVer, ref int step)
        {
            return CUartCommDoubleMcu.RequestRead(CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, CCommData_Config_8901.CStructFirmwareVer.LENGTH);
        }

        private byte[] Comm_SendVerInfo(CCommData_Config_8901.CStructFirmwareVer cFirmwareInfo, int step)
        {
            return CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, (cFirmwareInfo ?? new CCommData_Config_8901.CStructFirmwareVer()).GetValue());
        }
        #endregion

    }// end class CCommConfigApp
}
