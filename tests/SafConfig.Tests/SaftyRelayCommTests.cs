using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Global;
using SaftyRelay8901.CommUart;
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Complier;
using SaftyRelay8901.UartProtocal;
using SerialRelayDevice;
using Xunit;

namespace SafConfig.Tests
{
    /// <summary>
    /// SaftyRelay8901's serial download, upload, flash and monitor (R13-R15) through the plug-in's own
    /// classes (CPortApp_Uart, CUartCommDoubleMcu, CProtocalProcess, CCommConfigApp_8901,
    /// CCommMonitorApp) against the relay stand-in (stubs/SerialRelayDevice) on a pseudo-terminal.
    /// CDownloadUpload, CMonitor, the monitor data's conversion and the views hold WPF types and are
    /// followed by reading.
    /// </summary>
    public class SaftyRelayCommTests : IDisposable
    {
        private readonly TempFolder temp = new TempFolder();
        private Relay relay;
        private CPortApp_Uart port;

        public SaftyRelayCommTests()
        {
            // the port's DataReceived runs on the thread pool, which a test thread waiting for a reply
            // must not starve (two cores here: two pool threads to start with)
            ThreadPool.GetMinThreads(out int workers, out int ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 16), ports);
            // a loaded machine may keep the stand-in's answer for seconds: only a missing one waits this long
            CPortApp_Uart.ReplyTimeout = 10000;
            Global_Path.appGlobalPath = Path.Combine(temp.Path, "record.json");
        }

        // (CPortApp_Uart.ClosePort names MessageBox: the port is left to the stand-in's end closing)
        public void Dispose()
        {
            relay?.Dispose();
            temp.Dispose();
        }

        // the stand-in on a pseudo-terminal linked as <temp>/COM9, and the plug-in's port opened on it
        private string StartRelay()
        {
            string link = Path.Combine(temp.Path, "COM9");
            relay = new Relay();
            relay.ServePty(link);
            port = new CPortApp_Uart();
            port.PortName = link;
            port.OpenPort();
            return link;
        }

        // a compiled configuration: basic info, two sensors, three function blocks, firmware version
        private static CCommData_Config_8901 Image()
        {
            var cover = new CCommData_Config_8901.CStructCover();
            cover.classMainBoardBasicConfig = new CCommData_Config_8901.CStructBasicInfo { m_Password = 0x22B5, m_ConfigId = 7, m_MbSlaveAddr = 3, m_pulseDetectionGap = 20 };
            cover.arrSensorFrame = new CCommData_Config_8901.CStructSensorsFrame
            {
                frame = new[] { Sensor(0x01, 0x00), Sensor(0x02, 0x02) },
            };
            cover.headSensors = new CCommData_Config_8901.CStructHeadSensors { total = 2 };
            cover.arrFBsFrame = new CCommData_Config_8901.CStructArrayFBsFrame
            {
                frame = Enumerable.Range(0, 3).Select(i => new CCommData_Config_8901.CStructFBsFrame
                {
                    m_TypeCode = (byte)(0x10 + i), m_IndexIn1 = (byte)i, m_IndexIn2 = 1, m_IndexIn3 = 0xFF, m_IndexIn4 = 0xFF,
                    m_IndexOut = (byte)(6 + i), m_PositionX = (ushort)(300 + 80 * i), m_PositionY = 420,
                }).ToArray(),
            };
            cover.headFBs = new CCommData_Config_8901.CStructHeadFBs { total = 3 };
            cover.verInfo = new CCommData_Config_8901.CStructFirmwareVer { m_FirmwareVer = 0x12 };
            return new CCommData_Config_8901(cover);
        }

        private static CCommData_Config_8901.CStructSensorsFrame Sensor(byte type, byte address)
        {
            return new CCommData_Config_8901.CStructSensorsFrame { m_arraySensorType = new[] { type }, m_arraySensorAddr = new[] { address } };
        }

        private static CCommData_Config_8901.CStructCover Cover(ICommData_Config cData)
        {
            return (CCommData_Config_8901.CStructCover)cData.GetDataStream();
        }

        private ICommConfigApp ConfigApp()
        {
            ICommConfigApp app = new CCommConfigApp_8901();
            app.SetCommPort(port);
            return app;
        }

        [Fact]
        public void Download_UploadGivesTheImageBackAndFlashHoldsIt()
        {
            StartRelay();
            ICommConfigApp app = ConfigApp();
            CCommData_Config_8901 image = Image();

            CMD_EditDevice._CMD_DownloadConfigAll(app, image);
            ICommData_Config back = new CCommData_Config_8901();
            CMD_EditDevice._CMD_UploadConfigAll(app, ref back);

            byte[] bytes = SaftyRelayCompilerTests.DeviceImage(Cover(image));
            Assert.Equal(bytes, SaftyRelayCompilerTests.DeviceImage(Cover(back)));
            Assert.Equal(3, Cover(back).headFBs.total);
            Assert.Equal(2, Cover(back).headSensors.total);
            Assert.Equal(7, Cover(back).classMainBoardBasicConfig.m_ConfigId);
            // the download ends with the commit: both MCUs hold the image in flash
            Assert.Equal(bytes, relay.Flash[0].Take(bytes.Length));
            Assert.Equal(bytes, relay.Flash[1].Take(bytes.Length));
        }

        [Fact]
        public void WrongCrc_IsRefused_InAFrame_InTheUploadedConfiguration_AndByTheFlash()
        {
            StartRelay();
            ICommConfigApp app = ConfigApp();

            // a frame whose data no longer matches its CRC: the device answers with an error
            var process = new CProtocalProcess();
            process.SetParam(1, CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, 1, 0);
            byte[] tx = process.GenerateTxBytes_Write(new byte[] { 0x33 });
            tx[CProtocalProcess.LENGTH_HEAD] ^= 0xFF;
            byte[] rx = null;
            port.UnicastMessage(tx, ref rx);
            Assert.False(process.ParseRxBytes_Write(rx));
            // a reply damaged on the line is refused by the tool
            process.SetParam(1, CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, 1, 0);
            port.UnicastMessage(process.GenerateTxBytes_Read(), ref rx);
            rx[CProtocalProcess.LENGTH_HEAD] ^= 0x01;
            Assert.Null(process.ParseRxBytes_Read(rx));

            // the second MCU ends up with another function block than the first
            CMD_EditDevice._CMD_DownloadConfigAll(app, Image());
            var mcu = new CUartCommDoubleMcu();
            mcu.SetPort(port);
            mcu.WriteData(CCommData_Config_8901.CStructFBsFrame.ADDRESS_FB, new byte[] { 0x11, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, 2);

            ICommData_Config back = new CCommData_Config_8901();
            Assert.Equal("校验错误！", Assert.Throws<IOException>(() => CMD_EditDevice._CMD_UploadConfigAll(app, ref back)).Message);
            Assert.Null(Cover(back).arrFBsFrame);
            byte[] flash = (byte[])relay.Flash[1].Clone();
            Assert.Throws<IOException>(() => CMD_EditDevice._CMD_DeviceConfigFlash(app));
            Assert.Equal(flash, relay.Flash[1]);
        }

        [Fact]
        public void MissingReply_EndsTheExchangeAfterTheTimeOut()
        {
            StartRelay();
            // frames for an MCU id the device does not have are not answered
            var mcu = new CUartCommDoubleMcu();
            mcu.SetPort(port);
            CPortApp_Uart.ReplyTimeout = 500;
            var watch = Stopwatch.StartNew();
            Assert.Equal(CUartCommDoubleMcu.ERR_REPLY, Assert.Throws<IOException>(() => mcu.WriteData(0x00CE, new byte[] { 1 }, 9)).Message);
            Assert.InRange(watch.ElapsedMilliseconds, 400, 3000);
        }

        // the monitor's operate data object converts into WPF brushes; this one keeps what it is given
        private class OperateReceived : ICommData_MonitorOperate
        {
            public byte[] bytes;
            public object GetDataStream() => bytes;
            public void SetData(object data) => bytes = (byte[])data;
            public void SetDataStream(object data) => bytes = (byte[])data;
            public ushort GetGraphCount() => 0;
        }

        [Fact]
        public void MonitorPoll_ReadsTheDeviceIoIntoTheMonitorData()
        {
            StartRelay();
            byte[] io = Enumerable.Range(0, CCommData_MonitorOperate_8901.LENGTH_Monitor).Select(i => (byte)(0x40 + i)).ToArray();
            lock (relay.Ram)
                Array.Copy(io, 0, relay.Ram[0], CCommData_MonitorOperate_8901.ADDRESS_Monitor, io.Length);

            var monitor = new CCommMonitorApp(port);
            ICommData_MonitorOperate operate = new OperateReceived();
            monitor.CommMonitor(ref operate);

            Assert.Equal(io, ((OperateReceived)operate).bytes);
        }

        [Fact]
        public void PortSettings_AreKeptWhenThePortOpens_AndReadBackNextTime()
        {
            var fresh = new CPortApp_Uart();
            Assert.Equal(new[] { "115200", "8", "1", "None" }, new[] { fresh.BaudRate, fresh.DataBits, fresh.StopBits, fresh.Parity });

            string link = StartRelay();
            port.BaudRate = "9600";
            port.DataBits = "7";
            port.StopBits = "2";
            port.Parity = "Even";
            port.OpenPort();

            var again = new CPortApp_Uart();
            Assert.Equal(new[] { "9600", "7", "2", "Even" }, new[] { again.BaudRate, again.DataBits, again.StopBits, again.Parity });
            // the port name comes back too when the system still lists the port
            Assert.Equal(link, new CJsonFileOper(Global_Path.appGlobalPath).GetData("PortName"));
        }
    }
}
