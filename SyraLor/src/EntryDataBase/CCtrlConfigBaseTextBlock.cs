/*
 * Adds no members; it is only a separately named subtype of CCtrlConfigBase.
 */
namespace SyraLor.EntryDataBase
{
    public class CCtrlConfigBaseTextBlock : CCtrlConfigBase
    {
    }
}
