/*
 * Finds devices on the LAN by UDP broadcast through UdpCollectionOperation, lists them for
 * editing, and writes new network settings to one device. A BackgroundWorker sends the search
 * command and waits for replies. On completion, copies of udpTool.SearchedDeviceJsonlist are put
 * into the grid's jsonlist, so edits in the grid do not touch udpTool's records until Checkdata
 * validates them. Saving a row sends a set command to that device and waits for its
 * acknowledgement. Connecting hands the chosen IP to the owner through On_IPAddressChanged and
 * On_ConnectToRemote. Each UDP exchange follows the same order: SetJsonString, Init (which fills
 * statestr on error), Send, then StartRec.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using UDPSearch;
using UDPSearch.DataBase;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using LocalTool.Tools;
using LocalTool;

namespace SyraLor.TCP_Module
{
    /// <summary>
    /// Interaction logic for SearchDeviceWindow.xaml
    /// (搜索设备窗体)
    /// </summary>
    public partial class SearchDeviceWindow : Window
    {
        private readonly IPTool iPTool = new IPTool();
        /// <summary>
        /// Runs the search off the UI thread; it is created once in the constructor and reused for
        /// every search.
        /// </summary>
        private readonly BackgroundWorker backgroundWorker;
        private UdpCollectionOperation udpTool;
        /// <summary>
        /// Points either at a grid row (SaveBtn_Click) or at a udpTool record (Checkdata),
        /// depending on which handler ran last.
        /// </summary>
        private CJsonData m_cJsonBase;//解析到的过程传入参数

        //定义network事件类型
        public event Event_Handler On_IPAddressChanged;
        /// <summary>
        /// Raised with IP_Remote and the chosen device's IP before the owner is asked to connect.
        /// </summary>
        public delegate void Event_Handler(IPAddress_Type address_Type, string ipAddress);//修改驻地址事件函数
        //连接远程设备事件
        public event EventHandlerEx On_ConnectToRemote;
        /// <summary>
        /// Returns whether the connection worked; on failure the handler writes the message to show
        /// into strRes.
        /// </summary>
        public delegate bool EventHandlerEx(ref string strRes);
        /// <summary>
        /// 搜索设备到类目
        /// </summary>
        private readonly ObservableCollection<CJsonData> jsonlist = new ObservableCollection<CJsonData>();
        /// <summary>
        /// 搜索设备连接结束
        /// </summary>
        private string statestr = "";
        /// <summary>
        /// 本机IP
        /// </summary>
        private string _CurrentLocalIP = "";
        /// <summary>
        /// 显示详情
        /// </summary>
        private bool _details_display;
        /// <summary>
        /// 是否需要加密模式
        /// </summary>
        private bool _bIfNeedEncryption;
        /// <summary>
        /// 远程广播IP
        /// </summary>
        private string m_RemotIP = "255.255.255.255";
        /// <summary>
        /// 远程端口
        /// </summary>
        private int m_RemotePort = 8088;
        /// <summary>
        /// 监听IP
        /// </summary>
        private string m_ListenIP = "127.0.0.1";
        /// <summary>
        /// 监听端口
        /// </summary>
        private int m_ListenPort = 8089;
        /// <summary>
        /// 构造函数 获取udp搜索计算类 初始化
        /// </summary>
        /// <param name="MN"></param>
        /// <param name="localIP"></param>
        public SearchDeviceWindow(string MN, string localIP,bool _bIfNeedEncryption, bool quickly_enter = true, bool details_display = true)
        {
            //编译初始化界面
            InitializeComponent();
            // Copies the default broadcast and listen endpoints into the tool. Later,
            // HostIP_SelectionChanged replaces only the listen IP.
            udpTool = new UdpCollectionOperation(MN)
            {
                m_RemotIP = m_RemotIP,
                m_RemotePort = m_RemotePort,
                m_ListenIP = m_ListenIP,
                m_ListenPort = m_ListenPort
            };
            //窗口拖动时调整大小使能 
            PreviewMouseLeftButtonDown += delegate (object sender, MouseButtonEventArgs e)
            {
                // Turns resizing off while the left button is down, so a drag on the border moves
                // the window through DragMove instead of resizing it. It is turned back on at
                // release.
                if (e.LeftButton == MouseButtonState.Pressed)
                    this.ResizeMode = ResizeMode.NoResize;
            };
            //窗口鼠标释放时调整大小使能
            PreviewMouseLeftButtonUp += delegate
            {
                if (this.ResizeMode == ResizeMode.NoResize)
                    this.ResizeMode = ResizeMode.CanResize;
            };
            //获取主机IP地址 设置远程IP地址

            _CurrentLocalIP = localIP;
            //获取主机IP地址
            List<string> iplist = iPTool.GetLocalIPV4();
            // The list holds the local IPv4 entries. Setting Text to the given local IP decides
            // whether a selection exists, and therefore whether a search starts at once.
            HostIP.ItemsSource = iplist;
            HostIP.Text = _CurrentLocalIP;
            //加密模式
            if (_bIfNeedEncryption)
            {
                // Without this, udpTool keeps its own default encryption mode.
                udpTool.m_encryptionMode = E_EncryptionMode.FACTORY_TOOL_DEFAULT;
            }
            table.ItemsSource = jsonlist;
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            // Lets BtnCloseWindowClk call CancelAsync without throwing.
            backgroundWorker.WorkerSupportsCancellation = true;
            // With a selected host IP, the search starts automatically on open. Otherwise the
            // first address is selected, which re-inits udpTool through HostIP_SelectionChanged
            // but starts no search.
            if (HostIP.SelectedValue != null)
            {
                BtnFindDevice.IsEnabled = false;
                TextState.Text = Application.Current.TryFindResource("Searching") as string;
                Waiting.IsEnabled = true;
                Waiting.Visibility = Visibility.Visible;
                jsonlist.Clear();
                backgroundWorker.RunWorkerAsync();
            }
            else if(iplist.Count > 0) 
            {
                HostIP.SelectedIndex = 0;
            }
            _details_display = details_display;
            // The last grid column is the details column; it is hidden when details_display is
            // false.
            table.Columns.Last().Visibility = details_display ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// 保存按键按下搜索设备事件
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn)
            {
                try
                {
                    List<IPTool.CMacIp> macIpList = new List<IPTool.CMacIp>();

                    // Tag is the 1-based row number as a string, so Tag "3" reads jsonlist[2]. The
                    // Index check that follows makes sure that row still carries the same number.
                    m_cJsonBase = jsonlist[Convert.ToInt32(btn.Tag) - 1];

                    if ((string)btn.Tag == m_cJsonBase.Index)
                    {
                        macIpList = iPTool.GetAllMacAddressesAndIp();

                        //检查本机网卡是否已存在相同IP
                        for (int i = 0; i < macIpList.Count; i++)
                        {
                            // A conflict means a local adapter with a different MAC (compared
                            // case-insensitively) already has the IP being assigned. Each conflict
                            // asks the user, and No aborts the save.
                            if (!string.Equals(macIpList[i].MacAddress, m_cJsonBase.MAC, StringComparison.CurrentCultureIgnoreCase) && macIpList[i].IpAddress == m_cJsonBase.IP)
                            {
                                MessageBoxResult result = ShowMessageTool.Show(Application.Current.TryFindResource("NetWorkExistIp") as string + "：" + macIpList[i].IpAddress + "，\rMAC：" + macIpList[i].MacAddress + "，\r\n" + Application.Current.TryFindResource("IsContinueConfiIP"), Application.Current.TryFindResource("Tip") as string, MessageBoxButton.YesNo);
                                if (result != MessageBoxResult.Yes)
                                {
                                    return;
                                }
                            }
                        }

                        string totalstr = "";
                        // Builds the set command from the row's current values into totalstr.
                        udpTool.SetJsonString(ref totalstr, E_CMD.CMD_SET.GetRemark(), m_cJsonBase);
                        // Re-initialises the socket for every save; on failure statestr holds the
                        // error shown below.
                        udpTool.Init(ref statestr);
                        //端口异常，显示出错误
                        if (!udpTool.m_udpClientConnected)
                        {
                            TextState.Text = statestr;
                            return;
                        }
                        //超时 接收到报文返回正常
                        if (udpTool.Send(totalstr) == 1)
                        {
                            // After a successful send, the record's CMD changes to the
                            // acknowledgement command. StartRec then waits up to 1500 ms for a
                            // reply from this MAC and reuses totalstr, whose content is shown on
                            // failure.
                            m_cJsonBase.CMD = E_CMD.CMD_SET_ACK.GetRemark();

                            if (udpTool.StartRec(1500, m_cJsonBase.MAC, ref totalstr) != 1)
                            {
                                TextState.Text = Application.Current.TryFindResource("SetParameteFail") as string + "：" + totalstr;
                                return;
                            }

                            TextState.Text = Application.Current.TryFindResource("SetParameteSuccess") as string + "。" + Application.Current.TryFindResource("Name")+ "：" + m_cJsonBase.UN + "，IP：" + m_cJsonBase.IP + "，" + Application.Current.TryFindResource("Gateway") + "：" + m_cJsonBase.GW + "，" + Application.Current.TryFindResource("SubnetMask") + "：" + m_cJsonBase.NM;
                        }
                    }

                    //解决布局修改IP后会依然会提示IP地址重复的情况
                    if (!IsRepeat())
                    {
                        for (int i = 0; i < jsonlist.Count; i++)
                        {
                            jsonlist[i].isNotRepeat = true;
                            jsonlist[i].isRepeatErr = string.Empty;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the save ends up in the status line rather than a
                    // dialog.
                    TextState.Text = Application.Current.TryFindResource("SetParameteFail") as string + "：" + ex.Message;
                }

            }
        }
        /// <summary>
        /// 执行搜索设备事件
        /// </summary>
        private void BtnSearchClc(object sender, RoutedEventArgs e)
        {
            if (HostIP.SelectedValue != null)
            {
                BtnFindDevice.IsEnabled = false;
                Waiting.IsEnabled = true;
                Waiting.Visibility = Visibility.Visible;
                TextState.Text = Application.Current.TryFindResource("Searching") as string;
                jsonlist.Clear();
                backgroundWorker.RunWorkerAsync();
            }
            else
            {
                _ = ShowMessageTool.Show(Application.Current.TryFindResource("IPNotSet") as string);
            }
        }

        /// <summary>
        /// 通行按键按下搜索设备事件
        /// </summary>
        private void ConBtn_Click(object sender, RoutedEventArgs e)
        {
            // When the event source is not a button, no IP is passed on, but the owner is still
            // asked to connect.
            Button btn = e.Source as Button;
            if (btn != null)
            {
                if (btn.Tag as string == jsonlist[Convert.ToInt32(btn.Tag) - 1].Index)
                {
                    // Gives the owner the device's IP as the remote address before the connection
                    // attempt.
                    On_IPAddressChanged?.Invoke(IPAddress_Type.IP_Remote, jsonlist[Convert.ToInt32(btn.Tag) - 1].IP);
                }
            }
            // Without a subscriber nothing happens. A successful connect releases the UDP socket
            // and closes the window; a failure shows the owner's message.
            if (On_ConnectToRemote != null)
            {
                if (On_ConnectToRemote(ref statestr))
                {
                    udpTool.DisposeUdp();
                    base.Close();
                }
                else
                {
                    this.TextState.Text = statestr;
                }
            }
        }
        /// <summary>
        /// backgroundWorker 执行一遍udp搜索 基础数据库中获取数据
        /// </summary>

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and touches only udpTool, not UI elements. If the socket
            // cannot open, it returns early, and the completion handler shows statestr.
            string totalstr = "";
            udpTool.SetJsonString(ref totalstr, E_CMD.CMD_SEARCH.GetRemark());
            udpTool.Init(ref statestr);

            if (!udpTool.m_udpClientConnected)
            {
                return;
            }
            //超时 接收到报文返回正常
            if (udpTool.Send(totalstr) == 1)
            {
                // Collects replies for up to 6000 ms into udpTool.SearchedDeviceJsonlist.
                udpTool.StartRec(6000);
            }
        }
        /// <summary>
        /// 读取完退出后显示搜索的同类设备
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On an exception in DoWork, only the busy state is reset and the list stays empty.
            if (e.Error != null)
            {
                _ = ShowMessageTool.Show(e.Error.Message, Application.Current.TryFindResource("UnkownError") as string);
                BtnFindDevice.IsEnabled = true;
                Waiting.IsEnabled = false;
                Waiting.Visibility = Visibility.Hidden;
            }
            else
            {
                foreach (var item in udpTool.SearchedDeviceJsonlist)
                {

                    //表格行为副本，udpTool 中的对象保存各行上次合法的设置，供 Checkdata 还原
                    jsonlist.Add(new CJsonData { Index = item.Index, UN = item.UN, IP = item.IP, NM = item.NM, GW = item.GW, MAC = item.MAC, CMD = item.CMD });
                }
                //显示搜索信息
                if (jsonlist.Count != 0)
                {
                    // FindResource, unlike TryFindResource elsewhere, throws if the key is
                    // missing. The device count fills the format's first placeholder.
                    TextState.Text = string.Format(FindResource("SearchForDevice") as string, jsonlist.Count);
                }
                else
                {
                    // An empty list means either no reply or a socket that never opened; in the
                    // second case the Init error is shown.
                    TextState.Text = udpTool.m_udpClientConnected ? Application.Current.TryFindResource("SearchNoDevice") as string : statestr;
                }
                BtnFindDevice.IsEnabled = true;
                Waiting.IsEnabled = false;
                Waiting.Visibility = Visibility.Hidden;
                //解决布局修改IP后会依然会提示IP地址重复的情况
                if (!IsRepeat())
                {
                    for (int i = 0; i < jsonlist.Count; i++)
                    {
                        jsonlist[i].isNotRepeat = true;
                        jsonlist[i].isRepeatErr = string.Empty;
                    }
                }
            }

        }
        /// <summary>
        /// 判断是否有ip重复
        /// </summary>
        public bool IsRepeat()
        {
            // Compares every pair and stops at the first match. With three rows sharing one IP,
            // only rows 0 and 1 are flagged. Flags set by an earlier call are not cleared here;
            // callers reset all rows when this returns false.
            for (int i = 0; i < jsonlist.Count; i++)
            {
                for (int j = i + 1; j < jsonlist.Count; j++)
                {
                    if (jsonlist[i].IP == jsonlist[j].IP)
                    {
                        jsonlist[i].isNotRepeat = false;
                        jsonlist[j].isNotRepeat = false;
                        jsonlist[i].isRepeatErr = Application.Current.TryFindResource("SameIP") as string;
                        jsonlist[j].isRepeatErr = Application.Current.TryFindResource("SameIP") as string;
                        return true;
                    }
                }
            }
            // No two rows share an IP.
            return false;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void BtnCloseWindowClk(object sender, RoutedEventArgs e)
        {
            // The socket is released before the worker is cancelled and disposed, then the window
            // closes.
            udpTool.DisposeUdp();
            backgroundWorker.CancelAsync();
            backgroundWorker.Dispose();
            base.Close();//关闭自己
        }
        /// <summary>
        /// 拖动窗口
        /// </summary>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        /// <summary>
        /// 写入IP再判断ip格式 错误则TextBlock显示
        /// </summary>
        private void Checkdata(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the edited cell to its DataGridRow to reach the row's
            // data.
            hh.Text = null;
            var cell = sender as DataGridCell;
            DependencyObject parent = VisualTreeHelper.GetParent(cell);
            while (parent != null && parent.GetType() != typeof(DataGridRow))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            DataGridRow row = parent as DataGridRow;
            CJsonData cSetParameter = (row.DataContext as CJsonData);
            // The udpTool record with the same 1-based Index holds the last accepted values and
            // acts as the fallback for rejected input.
            m_cJsonBase = udpTool.SearchedDeviceJsonlist.ElementAt(Convert.ToInt32(cSetParameter.Index) - 1);
            string ip = JsonTool.PostalAddressCheck(cSetParameter.IP);
            string nm = JsonTool.PostalAddressCheck(cSetParameter.NM);
            string gw = JsonTool.PostalAddressCheck(cSetParameter.GW);

            hh.Text = Application.Current.TryFindResource("Device") as string + "<<" + cSetParameter.UN + ">>";

            if (JsonTool.Ipv4Ok(cSetParameter.IP) == null || ip.Split('.')[0].Equals("0"))
            {
                hh.Foreground = new SolidColorBrush(Colors.Red);
                ip = m_cJsonBase.IP;
                hh.Text += Application.Current.TryFindResource("SetIllegalIP") as string;
            }

            if (JsonTool.Ipv4Ok(cSetParameter.GW) == null || gw.Split('.')[0].Equals("0"))
            {
                hh.Foreground = new SolidColorBrush(Colors.Red);
                gw = m_cJsonBase.GW;
                hh.Text += Application.Current.TryFindResource("SetIllegalGateway") as string;
            }

            if (JsonTool.Ipv4Ok(cSetParameter.NM) == null || nm.Split('.')[0].Equals("0"))
            {
                hh.Foreground = new SolidColorBrush(Colors.Red);
                nm = m_cJsonBase.NM;
                hh.Text += Application.Current.TryFindResource("SetIllegalSubnetMask") as string;
            }

            // The result goes into both the row and the udpTool record, so accepted values become
            // the new fallback for later edits.
            cSetParameter.IP = ip;
            cSetParameter.NM = nm;
            cSetParameter.GW = gw;
            m_cJsonBase.IP = ip;
            m_cJsonBase.NM = nm;
            m_cJsonBase.GW = gw;
            row.DataContext = cSetParameter;

            // If nothing was appended after the device prefix (same length), every field passed,
            // and the default tip is shown in grey.
            if (string.IsNullOrEmpty(hh.Text) || hh.Text.Length == ((Application.Current.TryFindResource("Device") as string) + "<<" + cSetParameter.UN + ">>").Length)
            {
                hh.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6F6F6F"));
                hh.Text = Application.Current.TryFindResource("SearchDeviceFullTip") as string;
            }

        }

        /// <summary>
        /// 在下拉框中选择其它IP地址
        /// </summary>
        private void HostIP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses the text before the first '-' of the selected item as the listen IP, so an item
            // "a-b" gives "a". The socket is re-initialised on the new address.
            m_ListenIP = HostIP.SelectedItem.ToString().Split('-')[0];

            udpTool.m_ListenIP = m_ListenIP;
            udpTool.Init(ref statestr);
        }

        /// <summary>
        /// 窗体udp搜索执行读取窗体的列宽  当选择详情时显示全部列 反之隐藏详情列
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Sizes the window to the sum of the column widths, starting from -1. The result is
            // never narrower than the host-IP row plus its tip text and a 50-unit margin.
            double width = -1;
            foreach (DataGridColumn item in table.Columns)
            {
                width += item.ActualWidth;
            }
            double tipRowWidth = LocalIPAddress.ActualWidth + HostIP.ActualWidth + hh.ActualWidth + 50;

            if (width < tipRowWidth)
            {
                width = tipRowWidth;
            }

            this.Width = width;
        }

        /// <summary>
        /// Applies the details setting to every row each time the mouse moves. Rows with no
        /// generated container (virtualised) return null and are skipped.
        /// </summary>
        private void table_MouseMove(object sender, MouseEventArgs e)
        {

            foreach (var item in table.Items)//循环DataGrid行
            {
                //找到对应的DataGridRow
                var row = table.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;

                if (row != null)
                {
                    if (_details_display)
                    {
                        //显示row的详情
                        row.DetailsVisibility = Visibility.Visible;
                    }
                    else
                    {
                        //隐藏row的详情
                        row.DetailsVisibility = Visibility.Collapsed;
                    }
                }
            }
        }
    }
}
