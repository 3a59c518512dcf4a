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

        public UInt16 CommMonitor_GetDataCRC(ICommData_Config cData)
        {
           
            CCommData_MonitorOperate_8901 cData_Operate = new CCommData_MonitorOperate_8901();
            cData_Operate.Property(0);

            var res = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_Operate);
            ICommData_Config cTemp_2 = res.Item2 as CCommData_Config_8901;

            CCommData_Config_8901.CStructCover cStructCover = cData?.GetDataStream() as CCommData_Config_8901.CStructCover;
            return cStructCover == null ? cUartCommDoubleMcu.GetOpponentsCRC78() : cStructCover.Get78CRC();

        }

        public void CommMonitor(ref ICommData_MonitorStatus cData)
        {
            UInt16 cCRC = CommMonitor_GetDataCRC(m_Data_Config);
            UInt16 cCRC1 = cUartCommDoubleMcu.GetOpponentsCRC78();
            if (cCRC != cCRC1) // 监视过程中文件更改的话，停止监视
            {
                return;
            }
            var cStructCover = cData.GetDataStream() as CCommData_MonitorStatus_8901.CCommDataStruct;
            CCommData_MonitorStatus_8901.CStructCover cStruct_2 = new CCommData_MonitorStatus_8901.CStructCover();

            ICommData_Config cData_tmp = new CCommData_MonitorStatus_8901();

            cData_tmp.SetData(cStructCover);
            var res = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_tmp);
            CCommData_MonitorStatus_8901 cTemp_2 = res.Item2 as CCommData_MonitorStatus_8901;

            cStruct_2 = cTemp_2.GetDataStream() as CCommData_MonitorStatus_8901.CStructCover;

            int len_1 = Marshal.SizeOf(typeof(CCommData_MonitorStatus_8901.CStructFBsStatus));
            int len_2 = Marshal.SizeOf(typeof(CCommData_MonitorStatus_8901.CStructSensorStatus));

            int len = (len_1 * cStruct_2.headFBsStatus.total + len_2 * cStruct_2.headSensorStatus.total);

            if (len > 496)
            {
                CCommData_MonitorStatus_8901.CStructFBsStatus[] tmp_1 = cStruct_2.classFBsStatus.frame;
                CCommData_MonitorStatus_8901.CStructSensorStatus[] tmp_2 = cStruct_2.classSensorStatus.frame;

                CCommData_MonitorStatus_8901.CStructFBsStatus[] tmp_3 = new CCommData_MonitorStatus_8901.CStructFBsStatus[cStruct_2.headFBsStatus.total];
                CCommData_MonitorStatus_8901.CStructSensorStatus[] tmp_4 = new CCommData_MonitorStatus_8901.CStructSensorStatus[cStruct_2.headSensorStatus.total];
                Array.Copy(tmp_1, 0, tmp_3, 0, (int)cStruct_2.headFBsStatus.total);
                Array.Copy(tmp_2, 0, tmp_4, 0, (int)cStruct_2.headSensorStatus.total);

                cStruct_2.classFBsStatus.frame = tmp_3;
                cStruct_2.classSensorStatus.frame = tmp_4;
            }

            cData.SetDataStream(cStruct_2);

        } // end method CommMonitor

        public void CommMonitor(ref ICommData_MonitorOperate cData)
        {
            CCommData_MonitorOperate_8901 cData_Operate = new CCommData_MonitorOperate_8901();
            cData_Operate.Property(1);

            var res = cUartCommDoubleMcu.Dual_单播消息(CUartCommDoubleMcu.EMcu.SafeMcu, cData_Operate);
            CCommData_MonitorOperate_8901 cTemp_1 = res.Item2 as CCommData_MonitorOperate_8901;

            cData.SetData(cTemp_1.GetDataStream());
        } // end method CommMonitor
        
    }// end class CCommMonitorApp
}
