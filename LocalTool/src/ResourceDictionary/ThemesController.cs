/*
 * Holds the current language and derives display names by casting it to a parallel enum whose
 * members carry [Remark] text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LocalTool.Tools;

namespace LocalTool.ResourceDictionary
{
    /// <summary>
    /// 程序的当前语言，以及语言选择中各语言显示的名称。
    /// 切换语言时程序更换其文本字典。
    /// </summary>
    public static class ThemesController
    {
        public enum Language
        {
            Chinese,
            English,
            Russian,
        }

        /// <summary>
        /// 各语言显示和配置时使用的名称，成员与 Language 一一对应。
        /// </summary>
        public enum Language_DisplayName
        {
            [Remark("中文")]
            Chinese,
            [Remark("English")]
            English,
            [Remark("Русский")]
            Russian,
        }

        public static Language language { get; set; } = Language.Chinese;

        public static string language_displayname
        {
            // The cast keeps member positions, so both enums must list the same languages in the
            // same order.
            get { return ((Language_DisplayName)language).GetRemark(); }
        }

        public static IEnumerable<string> list_language_displayname
        {
            // GetValues yields members in numeric order, so item i of this list names (Language)i.
            get { return Enum.GetValues(typeof(Language_DisplayName)).Cast<Language_DisplayName>().Select(name => name.GetRemark()); }
        }
    }
}
