/*
 * Operator account model holding a name, a numeric password, a removability flag and the recently
 * opened project paths. SaveFilePath puts the newest path first without duplicates. An hourly
 * timer, started by CallTimer and stopped by ShutTimer, rewrites each entry's m_TimeInterval as a
 * localized age. That text is bound to the UI, so it is always assigned through the application
 * dispatcher.
 */
using LocalTool.BaseINotify;
using LocalTool.Tools;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Media.Imaging;


namespace SafConfig.UserManage
{
    public class CUser: SafConfigExInterface.classUser.CUserBase
    {
        private string strUserName;
        public string m_StrUserName
        {
            get { return strUserName; }
            set 
            { 
                strUserName = value;
                OnPropertyChanged("m_StrUserName");
            }
        }
        /// <summary>
        /// The password is kept as a number, so "0123" and "123" are the same password at login.
        /// </summary>
        public ushort m_Password;
        public bool m_bCanBeRemoved;

        #region Timer
        /// <summary>
        /// 60 * 60 * 1000 ms is one hour; AutoReset makes the timer repeat.
        /// </summary>
        Timer m_Timer = new Timer(60  * 60  * 1000) { AutoReset = true };
        public ObservableCollection<CPath> m_PathList = new ObservableCollection<CPath>();
        /// <summary>
        /// Refreshes the labels at once and then starts the timer. Each call adds another Elapsed
        /// subscription and ShutTimer removes one, so the two calls are expected to alternate.
        /// </summary>
        public void CallTimer()
        {
            TimeUpdate();
            TimerStart();
        }
        public void ShutTimer()
        {
            m_Timer.Elapsed -= Timer_TimesUp;
            m_Timer.Stop();
        }
        /// <summary>
        /// Timer启动
        /// </summary>
        private void TimerStart()
        {
            //订阅计时事件
            m_Timer.Elapsed += Timer_TimesUp;
            //计时器设置
            m_Timer.Enabled = true;
            m_Timer.Start();
        }
        /// <summary>
        /// Timer到时处理
        /// </summary>
        private void Timer_TimesUp(object sender, ElapsedEventArgs e)
        {
            TimeUpdate();
        }
        /// <summary>
        /// Timer计时器执行内容
        /// </summary>
        private void TimeUpdate()
        {
            if (m_PathList.Count != 0)
            {
                foreach (var item in m_PathList)
                {
                    // m_DateTime was written by SaveFilePath with DateTime.ToString and is parsed
                    // back here using the current culture.
                    DateTime dateTime = Convert.ToDateTime(item.m_DateTime);
                    TimeSpan timeSpan = DateTime.Now - dateTime;
                    // Elapsed runs on a thread-pool thread, so the age is computed here but the
                    // bound property is set inside Dispatcher.Invoke.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Only whole components are compared. At 5 or more days the short date is
                        // shown; otherwise the largest whole unit of at least one: 1 day 5 hours
                        // shows 1 day, 90 seconds 1 minute, and under a minute JustNow.
                        if (timeSpan.Days > 4)
                        {
                            item.m_TimeInterval = dateTime.ToShortDateString();
                        }
                        else if (timeSpan.Days >= 1)
                        {
                            item.m_TimeInterval = timeSpan.Days.ToString() + Application.Current.TryFindResource("DaysAgo")?.ToString();
                        }
                        else if (timeSpan.Hours >= 1)
                        {
                            item.m_TimeInterval = timeSpan.Hours.ToString() + Application.Current.TryFindResource("HoursAgo")?.ToString();
                        }
                        else if (timeSpan.Minutes >= 1)
                        {
                            item.m_TimeInterval = timeSpan.Minutes.ToString() + Application.Current.TryFindResource("MinutesAgo")?.ToString();
                        }
                        else
                        {
                            item.m_TimeInterval = Application.Current.TryFindResource("JustNow") as string;
                        }
                    });
                }
            }
        }
        #endregion

        /// <summary>
        /// Collapsed by default; CUserManage.AddUser keeps m_AddVisibility collapsed and makes
        /// m_DeleteVisibility visible for the accounts it creates.
        /// </summary>
        private Visibility _addVisibility = Visibility.Collapsed;
        public Visibility m_AddVisibility
        {
            get { return _addVisibility; }
            set
            {
                _addVisibility = value;
                OnPropertyChanged("m_AddVisibility");
            }
        }

        private Visibility _deleteVisibility = Visibility.Collapsed;
        public Visibility m_DeleteVisibility
        {
            get { return _deleteVisibility; }
            set
            {
                _deleteVisibility = value;
                OnPropertyChanged("m_DeleteVisibility");
            }
        }

        /// <summary>
        /// Reopening a path moves it to the top. Earlier entries with the same string are removed,
        /// walking backwards so that RemoveAt does not shift unvisited items. A new entry stamped
        /// with the current time then goes to index 0; its m_TimeInterval stays empty until the
        /// next TimeUpdate.
        /// </summary>
        public void SaveFilePath(string strPath)
        {
            CPath cPath = new CPath();
            cPath.m_StrPath = strPath;
            cPath.m_DateTime = DateTime.Now.ToString();

            for (int i = m_PathList.Count() - 1; i >= 0; i--)
            {
                if(strPath == m_PathList[i].m_StrPath)
                {
                    m_PathList.RemoveAt(i);
                }
            }
            m_PathList.Insert(0, cPath);
        }

        public class CPath:BaseModel
        {
            public string m_StrName
            {
                // Returns the text after the last backslash, so D:\proj\a.prj gives a.prj; a path
                // without backslashes is returned unchanged.
                get { return (m_StrPath.Split('\\')).Last(); }
            }
            public string m_DateTime
            {
                get;
                set;
            }
            public string m_StrPath
            {
                get;
                set;
            }

            private string _TimeInterval;
            public string m_TimeInterval
            {
                get { return _TimeInterval; }
                set 
                {
                    _TimeInterval = value;
                    OnPropertyChanged("m_TimeInterval");
                }
            }

            public static BitmapImage m_ProjectFileLogo
            {
                // Static; the image is fetched again through CImageTool on every read.
                get { return CImageTool.GetIconImage(CSafConfig.cOdmCfgInfo.m_cInfo.ProjectFileLogo); }
            }
        }
    }
}
