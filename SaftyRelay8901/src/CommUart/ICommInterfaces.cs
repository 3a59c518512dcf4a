/*
 * Defines how serial-port code exchanges data with a project. ICommData_Config is the data area
 * that gets passed around: a structured stream, raw data and a graph count. The monitor status and
 * online operation areas extend it. ICommConfigApp performs the transfers on a port and reports
 * Percent, and CMD_EditDevice wraps those calls as named device commands.
 */
using SaftyRelay8901.CommUart.CSerialPort;

namespace SaftyRelay8901.CommUart
{
    /// <summary>
    /// 串口数据区：编译结果、监控数据都经由此接口在串口与工程之间传递
    /// </summary>
    public interface ICommData_Config
    {
        object GetDataStream();
        void SetData(object data);
        void SetDataStream(object data);
        ushort GetGraphCount();
    }

    /// <summary>
    /// 监控状态数据区
    /// </summary>
    public interface ICommData_MonitorStatus : ICommData_Config
    {
    }

    /// <summary>
    /// 在线操作数据区
    /// </summary>
    public interface ICommData_MonitorOperate : ICommData_Config
    {
    }

    /// <summary>
    /// 与串口交互的配置模式App（下载、上传、写入Flash）
    /// </summary>
    public interface ICommConfigApp
    {
        int Percent { get; set; }
        void SetCommPort(CPortApp_Uart cPort);
        void CommUpload(ref ICommData_Config cData);
        void CommDownload(ICommData_Config cData);
        void Comm_WriteIntoFlash();
    }

    /// <summary>
    /// 编辑设备的串口命令：CommUpload 写入设备，CommDownload 从设备读出
    /// </summary>
    public static class CMD_EditDevice
    {
        /// <summary>
        /// Reading the whole configuration back from the device goes through CommDownload, the call
        /// that reads from the device, so this command reads rather than writes.
        /// </summary>
        public static void _CMD_UploadConfigAll(ICommConfigApp cApp, ref ICommData_Config cData)
        {
            cApp.CommDownload(cData);
        }

        /// <summary>
        /// Sending the configuration uses CommUpload, the call that writes to the device. cData is
        /// passed by ref because CommUpload takes it that way.
        /// </summary>
        public static void _CMD_DownloadConfigAll(ICommConfigApp cApp, ICommData_Config cData)
        {
            cApp.CommUpload(ref cData);
        }

        public static void _CMD_DeviceConfigFlash(ICommConfigApp cApp)
        {
            cApp.Comm_WriteIntoFlash();
        }
    }
}
