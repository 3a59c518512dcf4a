/*
 * Text block whose automation peer always reports itself as a control element.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// 自动化文本块
    /// 为了实现CModuleOption的自动化测试
    /// </summary>
    public class AutomationTextBlock : TextBlock
    {
        class CustomTextBlockAutomationPeer : TextBlockAutomationPeer
        {
            public CustomTextBlockAutomationPeer(TextBlock textBlock) : base(textBlock) { }

            /// <summary>
            /// TextBlockAutomationPeer leaves a text block out of the control view when it sits
            /// inside a control template; returning true keeps it in that view so UI Automation
            /// tools can find it.
            /// </summary>
            protected override bool IsControlElementCore()
            {
                return true;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomTextBlockAutomationPeer(this);
        }
    }
}
