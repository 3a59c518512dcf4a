/*
 * Adds no members to CCtrlConfigBase; CCtrlConfig_FillTitleTip derives from it.
 */
namespace SyraLor.EntryDataBase
{
    public class CCtrlConfigBaseFillTitleTip : CCtrlConfigBase
    {
    }
}
