/*
 * Polls a running relay over the serial protocol for two kinds of monitor data: the operate
 * values, and the status of function blocks and sensors. The constructor binds a dual-MCU protocol
 * object to the given port. Before each status read, CommMonitor compares the CRC of the
 * configuration held in m_Data_Config with the one the device reports, and skips the update when
 * they differ.
 */
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Complier;
using SaftyRelay8901.UartProtocal;
using System;
using System.Runtime.InteropServices;

namespace SaftyRelay8901.CommUart
{
    // 与串口交互的 Monitor模式 App
    public class CCommMonitorApp
    {
        //  串口信息 全局
        public CPortApp_Uart m_portApp;
        // 工程编译出的配置：设备中的配置与它不同时不刷新监控状态
        public ICommData_Config m_Data_Config;
        UartProtocal.CUartCommDoubleMcu cUartCommDoubleMcu;
        public CCommMonitorApp(CPortApp_Uart portApp) // Monitor模式通讯
        {
            m_portApp = portApp;
            cUartCommDoubleMcu = new CUartCommDoubleMcu();
            cUartCommDoubleMcu.SetPort(m_portApp);

        }

        /// <summary>
        /// Sends an operate request with Property(0), then returns the local configuration's 78
        /// CRC. When cData is null or not an 8901 cover, it returns the device's own value instead,
        /// so the caller's comparison always matches and monitoring proceeds without a compiled
        /// configuration.
        /// </summary>
        public UInt16 CommMonitor_GetDataCRC(ICommData_Config cData)
        {
           
            CCommData_MonitorOperate_8901 cData_Operate = new CCommData_MonitorOperate_8901();
            cData_Operate.Property(0);

            cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_Operate);

            CCommData_Config_8901.CStructCover cStructCover = cData?.GetDataStream() as CCommData_Config_8901.CStructCover;
            return cStructCover == null ? cUartCommDoubleMcu.GetOpponentsCRC78() : cStructCover.Get78CRC();

        }

        public void CommMonitor(ref ICommData_MonitorStatus cData)
        {
            UInt16 crcConfig = CommMonitor_GetDataCRC(m_Data_Config);
            UInt16 crcDevice = cUartCommDoubleMcu.GetOpponentsCRC78();
            if (crcConfig != crcDevice) // 监视过程中文件更改的话，停止监视
            {
                // On a mismatch cData keeps its previous status, so the display goes on showing
                // the last accepted values.
                return;
            }
            var cDataStruct = cData.GetDataStream() as CCommData_MonitorStatus_8901.CCommDataStruct;
            CCommData_MonitorStatus_8901.CStructCover cStatus = new CCommData_MonitorStatus_8901.CStructCover();

            ICommData_Config cRequest = new CCommData_MonitorStatus_8901();

            cRequest.SetData(cDataStruct);
            CCommData_MonitorStatus_8901 cReply = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cRequest).Item2 as CCommData_MonitorStatus_8901;

            cStatus = cReply.GetDataStream() as CCommData_MonitorStatus_8901.CStructCover;

            int lenFBStatus = Marshal.SizeOf(typeof(CCommData_MonitorStatus_8901.CStructFBsStatus));
            int lenSensorStatus = Marshal.SizeOf(typeof(CCommData_MonitorStatus_8901.CStructSensorStatus));

            // This is the byte size of the reported entries: the FB count times the marshalled
            // size of one FB status, plus the sensor count times one sensor status. Above 496
            // bytes the arrays are trimmed to exactly the reported totals; at or below that, the
            // reply's arrays are passed on as they are.
            int len = (lenFBStatus * cStatus.headFBsStatus.total + lenSensorStatus * cStatus.headSensorStatus.total);

            if (len > 496)
            {
                CCommData_MonitorStatus_8901.CStructFBsStatus[] arrFBsStatus = cStatus.classFBsStatus.frame;
                CCommData_MonitorStatus_8901.CStructSensorStatus[] arrSensorStatus = cStatus.classSensorStatus.frame;

                CCommData_MonitorStatus_8901.CStructFBsStatus[] arrFBsStatusCut = new CCommData_MonitorStatus_8901.CStructFBsStatus[cStatus.headFBsStatus.total];
                CCommData_MonitorStatus_8901.CStructSensorStatus[] arrSensorStatusCut = new CCommData_MonitorStatus_8901.CStructSensorStatus[cStatus.headSensorStatus.total];
                Array.Copy(arrFBsStatus, 0, arrFBsStatusCut, 0, cStatus.headFBsStatus.total);
                Array.Copy(arrSensorStatus, 0, arrSensorStatusCut, 0, cStatus.headSensorStatus.total);

                cStatus.classFBsStatus.frame = arrFBsStatusCut;
                cStatus.classSensorStatus.frame = arrSensorStatusCut;
            }

            cData.SetDataStream(cStatus);

        } // end method CommMonitor

        /// <summary>
        /// Property(1) selects the operate values, and the reply's data stream is copied into cData
        /// through SetData.
        /// </summary>
        public void CommMonitor(ref ICommData_MonitorOperate cData)
        {
            CCommData_MonitorOperate_8901 cData_Operate = new CCommData_MonitorOperate_8901();
            cData_Operate.Property(1);

            CCommData_MonitorOperate_8901 cReply = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_Operate).Item2 as CCommData_MonitorOperate_8901;

            cData.SetData(cReply.GetDataStream());
        } // end method CommMonitor
        
    }// end class CCommMonitorApp
}
