/*
 * Uploads a compiled relay configuration to the safety MCU over the serial protocol, reads one
 * back, and reports progress through the bindable Percent property. SetCommPort must run first,
 * because it creates the dual-MCU protocol object that every transfer uses. CommUpload sends the
 * password, then the function-block area page by page, then the sensor area, basic info, version
 * info and a CRC. It compares two checksums with the device and only then asks both MCUs to write
 * flash. CommDownload issues read requests for the same areas in the same order and checks both
 * checksums before handing the structure to the caller, and the private Comm_ helpers build each
 * read or write request from an area's address and length.
 */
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

        /// <summary>
        /// Replaces any earlier protocol object, so a new port takes effect for the next transfer;
        /// calling CommUpload or CommDownload before this leaves cUartCommDoubleMcu null.
        /// </summary>
        public void SetCommPort(CPortApp_Uart cPort)
        {
            cUartCommDoubleMcu = new CUartCommDoubleMcu();
            cUartCommDoubleMcu.SetPort(cPort);
        }

        int _percent;
        /// <summary>
        /// Raises PropertyChanged on every set, including repeats of the same value, so a bound
        /// progress display refreshes at each step of a transfer.
        /// </summary>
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
            // One CCommData_Config_8901 is reused for every request; SetData replaces its payload
            // before each send. The cast on cData assumes the caller passes an 8901 configuration
            // whose stream is a CStructCover.
            ICommData_Config cRequest = new CCommData_Config_8901();
            CCommData_Config_8901.CStructCover cStructCover = cData.GetDataStream() as CCommData_Config_8901.CStructCover;

            // 1. 
            cUartCommDoubleMcu.CommStartSafeMcu();

            // 2.
            this.Percent = 100;
            // Comm_GetPassword only fills in an empty password structure when none was compiled,
            // so the password step always has a payload to send.
            Comm_GetPassword(ref cStructCover.headPassword);
            cRequest.SetData(cStructCover.headPassword);
            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);

            // 3.
            this.Percent = (cStructCover.headFBs.total / 60) / (1000 / 60);
            // Whole pages are sent first. Example: with 130 function blocks, count is 2 and pages
            // 0 and 1 go out in the loop; 130 % 60 is 10, so the check below sends page 2 as well.
            int count = cStructCover.headFBs.total / PAGE_COUNT;
            for (int i = 0; i < count; i++) 
            {
                int percent = (int)(Math.Round(1.0* (i+1) * 60 *60 / cStructCover.headFBs.total *100));
                Percent = percent;

                cRequest.SetData(Comm_SendArrayFBsFrame(cStructCover.arrFBsFrame, i));
                cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);
            }
            // The count == 0 case still sends page 0 when there are fewer than 60 blocks,
            // including none, so the device's function-block area is rewritten at least once on
            // every upload.
            if (cStructCover.headFBs.total % PAGE_COUNT != 0 || count == 0)
            {
                Percent = 100;
                cRequest.SetData(Comm_SendArrayFBsFrame(cStructCover.arrFBsFrame, count));
                cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);
            }

            // 4.
            this.Percent = cStructCover.headSensors.total / 60;
            count = cStructCover.headSensors.total / 60;
            for (int i = 0; i < count; i++)
            {
                int percent = (int)(Math.Round(1.0 * (i + 1) * 60 * 60 / cStructCover.headSensors.total * 100));
                Percent = percent;

                cRequest.SetData(Comm_SendSensorsFrame(cStructCover.arrSensorFrame, i));
                cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);
            }
            // With fewer than 60 sensors, including none, count is 0 and this block still sends
            // one sensor write.
            if (cStructCover.headSensors.total % 60 != 0 || count == 0)
            {
                Percent = 100;
                cRequest.SetData(Comm_SendSensorsFrame(cStructCover.arrSensorFrame, count));
                cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);
            }

            // 5.
            this.Percent = 100;
            cRequest.SetData(Comm_SendBasicInfo(cStructCover.classMainBoardBasicConfig, 0));
            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);

            // 6.
            this.Percent = 100;
            cRequest.SetData(Comm_SendVerInfo(cStructCover.verInfo, 0));
            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);

            // 7.
            this.Percent = 100;
            // Comm_SendCRC replaces the payload of cRequest with a write of the locally computed
            // 78 CRC to ADDRESS_Crc_Write; the cast holds because cRequest was created as
            // CCommData_Config_8901.
            Comm_SendCRC(cStructCover.Get78CRC(), cRequest as CCommData_Config_8901);
            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu,cRequest);
            // The device's value is taken from the protocol object after the CRC exchange; a
            // mismatch throws IOException, which ends the upload before step 8 and before anything
            // is written to flash.
            ushort crc78 = cStructCover.Get78CRC();
            ushort crc78Device = cUartCommDoubleMcu.GetOpponentsCRC78();
            if (crc78 != crc78Device)
            {
                throw new IOException("有部分数据校验失败！");
            }

            // 8.
            this.Percent = 100;
            // The whole-configuration CRC is checked the same way, so the flash write below is
            // reached only when both checks pass.
            ushort crcAll = cStructCover.GetALLCRC();
            ushort crcAllDevice = cUartCommDoubleMcu.GetOpponentsCRCALL();
            if (crcAll != crcAllDevice)
            {
                throw new IOException("有部分数据校验失败！");
            }

            // 9. 在单片机中把数据写入Flash
            Comm_WriteIntoFlash();
            return;

        } // end method CommUpload

        /// <summary>
        /// Reads the configuration back into a fresh CStructCover and passes it to cData only after
        /// both CRC checks succeed; on any exception or mismatch cData is left untouched.
        /// </summary>
        public void CommDownload(ICommData_Config cData)
        {
            ICommData_Config cRequest = new CCommData_Config_8901();
            ICommData_Config cReply = new CCommData_Config_8901();

            // cReply is given the same cover structure that is finally returned, and Comm_GetCRC
            // later computes the local CRC from the reply's stream.
            CCommData_Config_8901.CStructCover cStructCover = cRequest.GetDataStream() as CCommData_Config_8901.CStructCover;
            cReply.SetData(cStructCover);
            
            // 1. 
            cRequest.SetData(CCommData_Config_8901.CStructCover.CRC_78); // 7
            // From here on cRequest is the object returned as the reply, and the following reads
            // reuse it as their request.
            cRequest = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest).Item2 as CCommData_Config_8901;

            // Function-block pages are numbered from 1 on this side; Comm_GetArrayFBsFrame
            // advances step itself, and reading stops at the first reply whose graph count is
            // below PAGE_COUNT. Example: replies with graph counts 60, 60 and 10 give three reads.
            int step = 1;
            do
            {
                cRequest.SetData(Comm_GetArrayFBsFrame(ref cStructCover.arrFBsFrame, ref step));
                cReply = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest).Item2 as CCommData_Config_8901;
            } while (cReply.GetGraphCount() == PAGE_COUNT);

            // Sensors use the same loop shape with a fixed 60, while Comm_GetSensorsFrame requests
            // the whole sensor area each time.
            step = 1;
            do
            {
                cRequest.SetData(Comm_GetSensorsFrame(ref cStructCover.arrSensorFrame, ref step));
                cReply = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest).Item2 as CCommData_Config_8901;
            } while (cReply.GetGraphCount() == 60);

            step = 0;
            cRequest.SetData(Comm_GetBasicInfo(ref cStructCover.classMainBoardBasicConfig, ref step));
            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);

            step = 0;
            cRequest.SetData(Comm_GetVerInfo(ref cStructCover.verInfo, ref step));
            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest);

            cRequest.SetData(CCommData_Config_8901.CStructCover.CRC_78); // 7
            cRequest = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest).Item2 as CCommData_Config_8901;
            ushort crc = 0;
            ushort crcDevice = 0;
            // Comm_GetCRC takes the 78 CRC of the cover held by cReply, which is then compared
            // with the value the device reports.
            Comm_GetCRC(ref crc, cReply as CCommData_Config_8901);
            crcDevice = cUartCommDoubleMcu.GetOpponentsCRC78();
            if(crc != crcDevice)
            {
                throw new IOException("校验错误！");
            }

            cRequest.SetData(CCommData_Config_8901.CStructCover.CRC_ALL); // 7
            cRequest = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest).Item2 as CCommData_Config_8901;
            crc = 0;
            crcDevice = 0;
            // The whole CRC is computed from the cover that will be returned to the caller.
            crc = cStructCover.GetALLCRC();
            crcDevice = cUartCommDoubleMcu.GetOpponentsCRCALL();
            if (crc != crcDevice)
            {
                throw new IOException("校验错误！");
            }

            // 读出的配置交给调用者
            cData.SetDataStream(cStructCover);
        } // end method CommDownload
        #region 通讯的内部使用

        /// <summary>
        /// An existing password is left untouched; only a null one is replaced.
        /// </summary>
        private void Comm_GetPassword(ref CCommData_Config_8901.CStructPassword cStructPassword)
        {
            if (cStructPassword == null)
                cStructPassword = new CCommData_Config_8901.CStructPassword();
        } // end method Comm_GetPassword

        /// <summary>
        /// crc is overwritten with the cover's 78 CRC; the cast assumes cData holds a CStructCover.
        /// </summary>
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

        /// <summary>
        /// MCU1 is asked first; because of the short-circuit ||, MCU2 is not asked when MCU1 fails,
        /// and either failure throws IOException.
        /// </summary>
        public void Comm_WriteIntoFlash()
        {
            if (!cUartCommDoubleMcu.WriteIntoFlash((byte)Database.CModuleBase.CMcuID.MCU1)
                || !cUartCommDoubleMcu.WriteIntoFlash((byte)Database.CModuleBase.CMcuID.MCU2))
                throw new IOException("写入Flash失败！");
        }

        // 功能块区按页传送，每页 PAGE_COUNT 个功能块，末页到功能块区的末尾（空位为 0xFF）
        private const int PAGE_COUNT = 60;

        /// <summary>
        /// Example: step 2 gives first = 60, requests count * LENGTH_FB bytes starting at
        /// ADDRESS_FB + 60 * LENGTH_FB, and leaves step at 3 for the next call. The page is
        /// shortened when fewer than PAGE_COUNT blocks remain before FBsMax.
        /// </summary>
        private byte[] Comm_GetArrayFBsFrame(ref CCommData_Config_8901.CStructArrayFBsFrame cArrayFBsFrame, ref int step)
        {
            // 第 step 页（从 1 起）
            int first = (step - 1) * PAGE_COUNT;
            int count = Math.Min(PAGE_COUNT, CCommData_Config_8901.FBsMax - first);
            step++;
            return CUartCommDoubleMcu.RequestRead((ushort)(CCommData_Config_8901.CStructFBsFrame.ADDRESS_FB + first * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB),
                (byte)(count * CCommData_Config_8901.CStructFBsFrame.LENGTH_FB));
        }

        /// <summary>
        /// Unlike the read side, step counts from 0 here. The page is cut from GetAreaValue at the
        /// same offset it is written to, so the device area mirrors the local image byte for byte;
        /// a null frame array is replaced by a new empty one.
        /// </summary>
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

        /// <summary>
        /// A null sensor frame is replaced by one with an empty frame array, so a write request is
        /// still built when no sensors were compiled.
        /// </summary>
        private byte[] Comm_SendSensorsFrame(CCommData_Config_8901.CStructSensorsFrame cSensorsFrame, int step)
        {
            cSensorsFrame = cSensorsFrame ?? new CCommData_Config_8901.CStructSensorsFrame { frame = new CCommData_Config_8901.CStructSensorsFrame[0] };
            return CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.CStructSensorsFrame.ADDRESS_Sensors, cSensorsFrame.GetValue());
        }

        /// <summary>
        /// Basic info is read as one fixed-length area at ADDRESS_BasicInfo.
        /// </summary>
        private byte[] Comm_GetBasicInfo(ref CCommData_Config_8901.CStructBasicInfo cBasicInfo, ref int step)
        {
            return CUartCommDoubleMcu.RequestRead(CCommData_Config_8901.CStructBasicInfo.ADDRESS_BasicInfo, CCommData_Config_8901.CStructBasicInfo.LENGTH_BasicInfo);
        }

        /// <summary>
        /// A null basic-info structure is replaced by a default one, so a request is still built.
        /// </summary>
        private byte[] Comm_SendBasicInfo(CCommData_Config_8901.CStructBasicInfo cBasicInfo, int step)
        {
            return CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.CStructBasicInfo.ADDRESS_BasicInfo, (cBasicInfo ?? new CCommData_Config_8901.CStructBasicInfo()).GetValue());
        }

        private byte[] Comm_GetVerInfo(ref CCommData_Config_8901.CStructFirmwareVer cFirmwareVer, ref int step)
        {
            return CUartCommDoubleMcu.RequestRead(CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, CCommData_Config_8901.CStructFirmwareVer.LENGTH);
        }

        /// <summary>
        /// Uses the same null handling as the basic-info write.
        /// </summary>
        private byte[] Comm_SendVerInfo(CCommData_Config_8901.CStructFirmwareVer cFirmwareInfo, int step)
        {
            return CUartCommDoubleMcu.RequestWrite(CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, (cFirmwareInfo ?? new CCommData_Config_8901.CStructFirmwareVer()).GetValue());
        }
        #endregion

    }// end class CCommConfigApp
}
