/*
 * Keeps the serial-port settings offered to the user, opens and closes the port through
 * CPortModel, and runs one request–reply exchange at a time. UnicastMessage holds a lock while it
 * sends a frame, waits for the first received bytes, and then waits until the line has been quiet
 * for ReplyGap before taking the reply. Received bytes arrive on the serial port's event thread
 * through ComReceiveDataEvent, which appends them to a shared buffer and sets IsRxBack; both sides
 * lock that buffer. Settings are loaded from and saved to a JSON record, and the save happens only
 * after a successful open. CPortModel wraps SerialPort and forwards open and receive events to a
 * single handler each.
 */
using Global;
using LocalTool.BaseINotify;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;

namespace SaftyRelay8901.CommUart.CSerialPort
{
    // 与串口交互的 MVVM的逻辑应用层
    public class CPortApp_Uart : BaseModel
    {
        // 串口发送/接受互斥量
        private readonly object _syncLock = new object();

        /// <summary>
        /// Set by the receive thread and polled by the sending thread; volatile makes each poll
        /// read the current value.
        /// </summary>
        private volatile bool IsRxBack;

        // 等待应答的时限（毫秒，缺省与端口的 ReadTimeout 相同）；应答在串口上静默 ReplyGap 即算收完
        public static int ReplyTimeout = 500;
        private const int ReplyGap = 20;

        /// <summary>
        /// Shared between the caller thread and the receive thread; every add, clear and copy locks
        /// the list itself.
        /// </summary>
        private List<byte> m_listBytesRecv; 


        // 串口参数
        string _portName; string _baudRate; string _dataBits; string _stopBits; string _parity;
        public ObservableCollection<String> PortNameCollect;
        public ObservableCollection<String> BaudRateCollect;
        public ObservableCollection<String> DataBitsCollect;
        public ObservableCollection<String> StopBitsCollect;
        public ObservableCollection<String> ParityCollect;

        private CPortModel port;


        public bool IsOpend = false;

        public void UnicastMessage(byte[] bytesSend, ref byte[] bytesRecv)
        {
            // _syncLock serialises whole exchanges, so a second caller waits until the first reply
            // has been collected and cannot mix its bytes into it.
            lock (this._syncLock)
            {
                // The flag and buffer are reset before sending, so bytes left from an earlier
                // reply are discarded.
                this.IsRxBack = false;
                lock (m_listBytesRecv)
                    this.m_listBytesRecv.Clear();

                // After a send failure bytesRecv is null, while a timeout with no bytes gives an
                // empty array, so callers can tell the two apart.
                if (!this.port.Send(bytesSend))
                {
                    bytesRecv = null;
                    MessageDialog.Show("【ERROR!】 发送数据错误", DialogButtons.OK);
                    return;
                }
                // Builds decimal byte values joined by spaces, used only for the log line below.
                List<int> num_list = new List<int>();
                for (int i = 0; i < bytesSend.Length; i++)
                {
                    num_list.Add(bytesSend[i]);
                }
                var str = string.Join(" ", num_list);

                // 等应答，超时则无应答（bytesRecv 为空）；应答分几次到达时收到静默为止
                DateTime timeEnd = DateTime.Now.AddMilliseconds(ReplyTimeout);
                // Example with the defaults: a reply starting 30 ms after sending ends this wait
                // at once, while a silent device ends it after 500 ms.
                while (!this.IsRxBack && DateTime.Now < timeEnd)
                    Thread.Sleep(1);
                int count;
                // Each pass sleeps ReplyGap ms and stops once the count did not grow over that
                // gap, so a reply arriving in several chunks is collected whole; when nothing
                // arrived, the loop runs a single 20 ms pass.
                do
                {
                    count = m_listBytesRecv.Count;
                    Thread.Sleep(ReplyGap);
                } while (m_listBytesRecv.Count != count);

                lock (m_listBytesRecv)
                    bytesRecv = m_listBytesRecv.ToArray();

                Log.WriteLog("[send] " + str);

                num_list.Clear();
                for (int i = 0; i < bytesRecv.Length; i++)
                {
                    num_list.Add(bytesRecv[i]);
                }
                str = string.Join(" ", num_list);
                Log.WriteLog("[recv] " + str);
            }

            return;
        }

        private byte[] m_bytesLastRecv;

        /// <summary>
        /// 发送一帧，并收下它的应答（由 ReadData 取出）
        /// </summary>
        public void WriteData(byte[] bytesSend)
        {
            // Cleared first, so ReadData returns null after a failed send instead of the previous
            // reply.
            m_bytesLastRecv = null;
            UnicastMessage(bytesSend, ref m_bytesLastRecv);
        }

        /// <summary>
        /// Returns the reply to the last WriteData; callers on different threads share this one
        /// field.
        /// </summary>
        public byte[] ReadData()
        {
            return m_bytesLastRecv;
        }

        public String PortName
        {
            get
            {
                return this._portName;
            }
            set
            {
                this._portName = value;
                OnPropertyChanged("PortName");
            }
        }

        public String BaudRate
        {
            get
            {
                return this._baudRate;
            }
            set
            {
                this._baudRate = value;
                OnPropertyChanged("BaudRate");
            }
        }

        public String DataBits
        {
            get
            {
                return this._dataBits;
            }
            set
            {
                this._dataBits = value;
                OnPropertyChanged("DataBits");
            }
        }

        public String StopBits
        {
            get
            {
                return this._stopBits;
            }
            set
            {
                this._stopBits = value;
                OnPropertyChanged("StopBits");
            }
        }

        public String Parity
        {
            get
            {
                return this._parity;
            }
            set
            {
                this._parity = value;
                OnPropertyChanged("Parity");
            }
        }

        /// <summary>
        /// Order matters here: the collections and the receive buffer must exist before the port
        /// events are hooked, and InitCommParam loads the saved settings before UpdatePortName
        /// checks the saved port name against the ports present.
        /// </summary>
        public CPortApp_Uart()
        {
            PortNameCollect = new ObservableCollection<string>();
            BaudRateCollect = new ObservableCollection<string>();
            DataBitsCollect = new ObservableCollection<string>();
            StopBitsCollect = new ObservableCollection<string>();
            ParityCollect = new ObservableCollection<string>();

            // 接收
            this.m_listBytesRecv = new List<byte>();

            port = new CPortModel();

            port.comOpenEvent += OpenComEvent;
            port.comReceiveDataEvent += ComReceiveDataEvent;
            

            InitCommParam();
            UpdatePortName();
        }

        /// <summary>
        /// The defaults are 115200 baud, 8 data bits, 1 stop bit and no parity; ReadRecordFile then
        /// replaces any value that was saved.
        /// </summary>
        public void InitCommParam()
        {

            BaudRateCollect.Add("1200");
            BaudRateCollect.Add("2400");
            BaudRateCollect.Add("9600");
            BaudRateCollect.Add("115200");
            BaudRateCollect.Add("921600");
            BaudRateCollect.Add("1228800");
            BaudRateCollect.Add("1382400");

            DataBitsCollect.Add("4");
            DataBitsCollect.Add("5");
            DataBitsCollect.Add("6");
            DataBitsCollect.Add("7");
            DataBitsCollect.Add("8");

            StopBitsCollect.Add("1");
            StopBitsCollect.Add("1.5");
            StopBitsCollect.Add("2");

            ParityCollect.Add("None");
            ParityCollect.Add("Odd");
            ParityCollect.Add("Even");

            BaudRate = BaudRateCollect[3];
            DataBits = DataBitsCollect[4];
            StopBits = StopBitsCollect[0];
            Parity = ParityCollect[0];

            ReadRecordFile();
        }

        /// <summary>
        /// Syncs PortNameCollect with the ports the system reports and keeps existing entries in
        /// place; ToList makes a copy so entries can be removed while iterating. The selected
        /// PortName stays when it is still present; otherwise the first port is chosen, and with no
        /// ports at all it is left as it was.
        /// </summary>
        public void UpdatePortName()
		{
            String[] portNameArray = SerialPort.GetPortNames();

            {
                // 移除无效端口
                foreach (var str in PortNameCollect.ToList())
                {

                    int index = Array.FindIndex(portNameArray, p => p == str);
                    if (index == -1)
                    {
                        PortNameCollect.Remove(str);
                    }
                }
            }

            {
                // 添加端口
                foreach (var str in portNameArray)
                {
                    int index = PortNameCollect.IndexOf(str);
                    if (index == -1)
                    {
                        PortNameCollect.Add(str);
                    }
                }
            }

            if (PortName == null || PortName == "" || PortNameCollect.IndexOf(PortName) == -1)
            {
                if (PortNameCollect.Count != 0)
                    PortName = PortNameCollect[0];
            }
		}

        /// <summary>
        /// Called only from OpenComEvent, so the record holds the last settings with which a port
        /// actually opened.
        /// </summary>
        private void WriteRecordFile()
        {
            //↓↓↓↓---写数据---↓↓↓↓↓↓
            CJsonFileOper file_oper = new CJsonFileOper(Global_Path.appGlobalPath);
            file_oper.WriteData("PortName", PortName);
            file_oper.WriteData("BaudRate", BaudRate);
            file_oper.WriteData("DataBits", DataBits);
            file_oper.WriteData("StopBits", StopBits);
            file_oper.WriteData("Parity", Parity);
        }

        private void ReadRecordFile()
        {
            //↓↓↓↓---读数据---↓↓↓↓↓↓
            CJsonFileOper file_oper = new CJsonFileOper(Global_Path.appGlobalPath);
            // 没有记录的项保留缺省值
            PortName = file_oper.GetData("PortName") ?? PortName;
            BaudRate = file_oper.GetData("BaudRate") ?? BaudRate;
            DataBits = file_oper.GetData("DataBits") ?? DataBits;
            StopBits = file_oper.GetData("StopBits") ?? StopBits;
            Parity = file_oper.GetData("Parity") ?? Parity;
        }

        /// <summary>
        /// Returns true whether or not the port opened, and IsOpend is set from the open event
        /// instead; exceptions from parsing or opening propagate to the caller.
        /// </summary>
        public bool OpenPort()
        {
            port.Open(PortName, BaudRate, DataBits, StopBits, Parity);
            return true;
        }

        public bool ClosePort()
        {
            port.Close();
            IsOpend = false;
            return true;
        }

        /// <summary>
        /// Runs synchronously inside CPortModel.Open, right after port.Open.
        /// </summary>
        private void OpenComEvent(object sender, SerialPortEventArgs e)
        {
            IsOpend = e.isOpend;
            if (e.isOpend)
            {
                // 记录串口的一些信息
                WriteRecordFile();

                // 成功打开
            }
        }

        private void CloseComEvent(object sender, SerialPortEventArgs e)
        {
            if (e.isOpend)
            {
                // 成功关闭
            }
        }

        /// <summary>
        /// Copies the bytes in arrival order and sets IsRxBack only after they are in the buffer,
        /// so the waiting thread never sees the flag without data.
        /// </summary>
        private void ComReceiveDataEvent(object sender, SerialPortEventArgs e)
        {
            byte[] ReDatas = e.receivedBytes;
            uint i = 0;

            #region 串口接受的硬件流
            try //防止断开串口后，在dataReceive中胡乱取值
            {
                uint len = (uint)ReDatas.Length;

                lock (m_listBytesRecv)
                while (len > 0)
                {
                    this.m_listBytesRecv.Add(ReDatas[i]);

                    ++i;
                    --len;
                }

                this.IsRxBack = true;
            }
            catch (Exception er)
            {
                throw er;
            }
            #endregion 

        }

    }// end class CPortApp_Uart

}// end namespace CSerialPort

/********************************************************************/
/********************************************************************/
/********************************************************************/
namespace SaftyRelay8901.CommUart.CSerialPort
{
    public delegate void SerialPortEventHandler(object sender, SerialPortEventArgs e);

    //串口事件自定义参数
    public class SerialPortEventArgs : EventArgs
    {
        public bool isOpend;
        public byte[] receivedBytes;
    }

    // 串口Model
    public class CPortModel
    {
        /// <summary>
        /// Each field holds a single handler: adding replaces the previous one, and removing clears
        /// it whatever was passed.
        /// </summary>
        private SerialPortEventHandler comRecEventHandler;		 		//接收数据事件句柄
        private SerialPortEventHandler comOpenEventHandler;				//串口打开事件句柄

        private object thisLock = new object();

        private SerialPort port = new SerialPort();

        //串口接收数据事件
        public event SerialPortEventHandler comReceiveDataEvent
        {
            add
            {
                this.comRecEventHandler = new SerialPortEventHandler(value);
            }
            remove
            {
                this.comRecEventHandler = null;
            }
        }
        //串口打开事件
        public event SerialPortEventHandler comOpenEvent
        {
            add
            {
                this.comOpenEventHandler = new SerialPortEventHandler(value);
            }
            remove
            {
                this.comOpenEventHandler = null;
            }
        }

        //串口接收事件处理
        private void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the thread SerialPort uses for its events; the thread name is set only once.
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = "DataReceived";

            SerialPortEventArgs comArg = new SerialPortEventArgs();
            comArg.isOpend = port.IsOpen;
            // When the port is closed, receivedBytes stays null; Read then throws, and the catch
            // returns without raising the receive event.
            if (port.IsOpen) //串口打开
            {
                comArg.receivedBytes = new byte[port.BytesToRead];
            }

            //process raw received data   
            try
            {
                port.Read(comArg.receivedBytes, 0, comArg.receivedBytes.Length);
            }
            catch
            {
                // 串口已关闭或读取失败：本次没有可取的数据
                return;
            }

            //触发接收数据事件
            this.comRecEventHandler(this, comArg);
        }

        /// <summary>
        /// Sending on a closed port also calls Close and reports false, which UnicastMessage turns
        /// into an error dialog.
        /// </summary>
        public bool Send(byte[] bytes)
        {
            if (port.IsOpen)
            {
                port.Write(bytes, 0, bytes.Length);
                return true;
            }
            else
            {
                port.Close();
                return false;
            }
        }

        /// <summary>
        /// Example: "COM3" parses to 3 and opens "COM3" on Windows, while elsewhere the name is
        /// used as given. A name that leaves no number after removing "COM" makes int.Parse throw
        /// FormatException before the current port is touched.
        /// </summary>
        public void Open(String portName, String baudRate, String dataBits, String stopBits, String parity)
        {
            // 端口名须为 COMn；非 Windows 上也可是名为 COMn 的路径（如指向串口设备的链接）
            int portNumber = int.Parse(Path.GetFileName(portName).Replace("COM", ""));
            if (port.IsOpen)
                port.Close();
            // Enum.Parse accepts "1" and "2" as the numeric values of StopBits.One and
            // StopBits.Two, but "1.5" is neither an enum name nor an integer, so it is mapped by
            // hand. The parity strings match the Parity enum names.
            StopBits stopBitsValue = stopBits == "1.5" ? StopBits.OnePointFive : (StopBits)Enum.Parse(typeof(StopBits), stopBits);
            string portPath = OperatingSystem.IsWindows() ? "COM" + portNumber : portName;
            // A new SerialPort is created on every open, and the receive handler is attached to
            // that new instance.
            port = new SerialPort(portPath, int.Parse(baudRate), (Parity)Enum.Parse(typeof(Parity), parity), int.Parse(dataBits), stopBitsValue);


            //设置同步方式读取数据
            port.ReadTimeout = 500;
            port.DtrEnable = false;
            port.RtsEnable = false;
            // A threshold of 1 raises DataReceived as soon as any byte is buffered.
            port.ReceivedBytesThreshold = 1;

            port.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
            port.Open();

            //端口号、波特率、校验位、数据位、停止位
            SerialPortEventArgs SerialPortEventdtArgs = new SerialPortEventArgs();
            SerialPortEventdtArgs.isOpend = port.IsOpen;

            // Requires a handler on comOpenEvent; CPortApp_Uart adds one in its constructor.
            this.comOpenEventHandler(this, SerialPortEventdtArgs);
        }

        /// <summary>
        /// Returns true only when an open port was closed; an error while closing is shown in a
        /// message box and returns false.
        /// </summary>
        public bool Close()
        {
            try
            {
                if (port.IsOpen)
                {
                    port.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("CSerialPort.Close.port.close or port.Read ERROR !\r\n" + er.Message, "ERROR", MessageBoxButton.OK);
                return false;
            }
        }
    } // end class CPortModel
}
