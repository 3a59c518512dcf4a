/*
 * Shows short notices as separate windows and keeps every open one in a static list shared by all
 * instances. A window is built on the UI thread, given a free vertical slot from GetTopFrom, then
 * listed and shown. Its Closed handler takes it off the list again, which frees both a place in
 * the count and its slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SyraLor.EntryDataBase
{
    public class NotificationWindowApp
    {
        /// <summary>
        /// 消息面板显示集合
        /// </summary>
        public static List<NotificationWindow> _dialogs = new List<NotificationWindow>();

        /// <summary>
        /// 增加消息窗口
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        /// <param name="residenceTime">停留显示时间</param>
        public void AddNotification(string title, string content, int residenceTime = 3)
        {
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(content))
            {
                // At most six notices are listed at once. A request made while six are open is
                // dropped, not queued.
                if (_dialogs.Count<6)
                {
                    // Invoke runs the creation on the UI thread and blocks the caller until it is
                    // done, so notices can be requested from any thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (_dialogs.Count >= 6) return;
                        NotificationWindow information = new NotificationWindow()
                        {
                            m_Title = title,
                            m_Content = content,
                            m_ResidenceTime = residenceTime,
                    };

                        EventHandler closed = (sender, e) =>
                        {
                            NotificationWindow window = sender as NotificationWindow;
                            RemoveNotification(window);
                        };
                        information.Closed += closed;
                        information.TopFrom = GetTopFrom();
                        AddNotification(information);
                        information.Show();
                    });
                }
               
            }
        }

        /// <summary>
        /// 增加集合
        /// </summary>
        public bool AddNotification(NotificationWindow dialog)
        {
            _dialogs.Add(dialog);
            return true;
        }

        /// <summary>
        /// 移除集合
        /// </summary>
        public bool RemoveNotification(NotificationWindow dialog)
        {
            _dialogs.Remove(dialog);
            return true;
        }

        /// <summary>
        /// 获取距离顶部高度
        /// </summary>
        public double GetTopFrom()
        {
            double topFrom = SystemParameters.WorkArea.Bottom - 10;
            // Slots start 10 above the work-area bottom and step up by 110 until one is unused.
            // For example, with Bottom at 1040 the first slot is 1030, and if 1030 and 920 are
            // taken the result is 810. Once stepping reaches zero or below, the bottom slot is
            // reused even if it is taken.
            while (_dialogs.Any(o => o.TopFrom == topFrom))
            {
                topFrom = topFrom - 110;
            }
            if (topFrom <= 0)
            {
                topFrom = SystemParameters.WorkArea.Bottom - 10;
            }
            return topFrom;
        }
    }
}
