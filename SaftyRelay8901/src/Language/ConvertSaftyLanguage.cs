/*
 * Gives the Chinese and English display names of the thirteen function-block kinds through one
 * shared instance. Both lookups read the same table, in which index 0 of each array is the Chinese
 * name and index 1 is the English one.
 */
using System.Collections.Generic;

namespace SaftyRelay8901.Language
{
    public enum ESaftyModule
    {
        eDelayOn,
        eDelayOff,
        eAnd2,
        eAnd3,
        eOr2,
        eOr3,
        eNot,
        eXor2,
        eXnor2,
        eDoubleHand,
        eResetLogicRising,
        eResetLogicFalling,
        eResetLogicAutomatic,
    }

    /// <summary>
    /// 功能块的显示名称（中文 / 英文）
    /// </summary>
    public class ConvertSaftyLanguage
    {
        /// <summary>
        /// Created once when the type is first used; Instance returns this object.
        /// </summary>
        private static readonly ConvertSaftyLanguage m_Instance = new ConvertSaftyLanguage();

        public static ConvertSaftyLanguage Instance()
        {
            return m_Instance;
        }

        /// <summary>
        /// Every ESaftyModule member has an entry. A value outside the enum, such as one cast from
        /// 13, makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ESaftyModule, string[]> m_DicNames = new Dictionary<ESaftyModule, string[]>
        {
            { ESaftyModule.eDelayOn, new[] { "延时接通", "Delay ON" } },
            { ESaftyModule.eDelayOff, new[] { "延时断开", "Delay OFF" } },
            { ESaftyModule.eAnd2, new[] { "与(2)", "AND 2" } },
            { ESaftyModule.eAnd3, new[] { "与(3)", "AND 3" } },
            { ESaftyModule.eOr2, new[] { "或(2)", "OR 2" } },
            { ESaftyModule.eOr3, new[] { "或(3)", "OR 3" } },
            { ESaftyModule.eNot, new[] { "非", "NOT" } },
            { ESaftyModule.eXor2, new[] { "异或", "XOR" } },
            { ESaftyModule.eXnor2, new[] { "同或", "XNOR" } },
            { ESaftyModule.eDoubleHand, new[] { "双手控制", "Two-hand" } },
            { ESaftyModule.eResetLogicRising, new[] { "上升沿复位", "Reset (rising)" } },
            { ESaftyModule.eResetLogicFalling, new[] { "下降沿复位", "Reset (falling)" } },
            { ESaftyModule.eResetLogicAutomatic, new[] { "自动复位", "Reset (automatic)" } },
        };

        public string GetModuleLanguage(ESaftyModule module)
        {
            return m_DicNames[module][0];
        }

        public string GetModuleEngLanguage(ESaftyModule module)
        {
            return m_DicNames[module][1];
        }
    }
}
