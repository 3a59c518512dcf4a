/*
 * Adds no members to CCtrlConfigBase; CCtrlConfig_Switch derives from it.
 */
namespace SyraLor.EntryDataBase
{
    public class CCtrlConfigBaseSwitch : CCtrlConfigBase
    {
    }
}
