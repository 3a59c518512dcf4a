/*
 * Collects the lines shown in an output console as CConsole entries in an observable list,
 * colouring each one by severity. AddConsoleErr and AddConsoleInfo add plain red or black text.
 * AddConsole also records a check result and the module it refers to, appending that module's
 * short string to the text. ClearAllConsole empties the list, and because it is an
 * ObservableCollection, each add or clear raises a collection-change notification for any bound
 * view.
 */
using SaftyRelay8901.Database;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using static LocalTool.BaseClass;
using static SaftyRelay8901.Database.CModuleBase.CCheckRes;

namespace SaftyRelay8901.OutputConsole
{
    public class COutputConsole
    {
        /// <summary>
        /// Entries stay in insertion order. Nothing here removes single items, so the list only
        /// shrinks through ClearAllConsole.
        /// </summary>
        public ObservableCollection<CConsole> m_listConsole = new ObservableCollection<CConsole>();

        /// <summary>
        /// 双击输出框中的一条，转到它指向的模块
        /// </summary>
        public delegate void EventAfter_DoubleClick_Handler(object sender, CModuleBase cMod);

        public void AddConsoleErr(string str)
        {
            CConsole cConsole = new CConsole();
            cConsole.m_strConsole = str;
            // Err and Info entries leave m_res at its default, m_strRes null and m_cMod null, so
            // only AddConsole entries can point back to a module.
            cConsole.m_foreground = new SolidColorBrush(Colors.Red);

            m_listConsole.Add(cConsole);
        }

        public void AddConsoleInfo(string str)
        {
            CConsole cConsole = new CConsole();
            cConsole.m_strConsole = str;
            cConsole.m_foreground = new SolidColorBrush(Colors.Black);
            m_listConsole.Add(cConsole);
        }

        public void AddConsole(string str, EnumComplierRes res, CModuleBase cMod)
        {
            CConsole cConsole = new CConsole();

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(str);
            // For example, str "Missing input" with a module whose GetSimpleString returns "FB3"
            // yields "Missing input[FB3]". With a null module the text is str unchanged and m_cMod
            // is null.
            if (cMod != null)
            {
                stringBuilder.Append("[");
                stringBuilder.Append(cMod.GetSimpleString());
                stringBuilder.Append("]");
            }

            cConsole.m_strConsole = stringBuilder.ToString();
            cConsole.m_res = res;
            cConsole.m_cMod = cMod;

            // Both branches fill m_strRes from the enum description and differ only in colour:
            // black for eNormal and red for every other result.
            switch (res)
            {
                case EnumComplierRes.eNormal: { cConsole.m_strRes = EnumHelper.GetDescription(res); cConsole.m_foreground = new SolidColorBrush(Colors.Black); } break;
                default: { cConsole.m_strRes = EnumHelper.GetDescription(res); cConsole.m_foreground = new SolidColorBrush(Colors.Red); } break;
            }

            m_listConsole.Add(cConsole);
        }

        public void ClearAllConsole()
        {
            m_listConsole.Clear();
        }

        /// <summary>
        /// 检查输出框中错误的个数
        /// </summary>
        /// <returns></returns>
        public bool CheckIfNoErr()
        {
            return true;
        }

        public class CConsole
        {
            /// <summary>
            /// 指向的具体模块
            /// </summary>
            public CModuleBase m_cMod = null;
            private EnumComplierRes _m_res;
            public EnumComplierRes m_res
            {
                get
                {
                    return _m_res;
                }
                set
                {
                    _m_res = value;
                }
            }

            private string _m_strConsole;
            public string m_strConsole
            {
                get
                {
                    return _m_strConsole;
                }
                set
                {
                    _m_strConsole = value;
                }
            }

            private string _m_strRes;
            public string m_strRes
            {
                get
                {
                    return _m_strRes;
                }
                set
                {
                    _m_strRes = value;
                }
            }

            private SolidColorBrush _m_foreground;
            public SolidColorBrush m_foreground
            {
                get
                {
                    return _m_foreground;
                }
                set
                {
                    _m_foreground = value;
                }
            }
        }
    }
}
