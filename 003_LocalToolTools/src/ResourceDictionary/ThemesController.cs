using System;
using System.Collections.Generic;
using System.Linq;
using LocalTool.Tools;

namespace LocalTool.ResourceDictionary
{
    /// <summary>
    /// The program's current language and the names the language choice shows for each language.
    /// The program swaps its text dictionary when it changes the language.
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
        /// The name each language is shown and configured under, member for member as Language.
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
            get { return ((Language_DisplayName)language).GetRemark(); }
        }

        public static IEnumerable<string> list_language_displayname
        {
            get { return Enum.GetValues(typeof(Language_DisplayName)).Cast<Language_DisplayName>().Select(name => name.GetRemark()); }
        }
    }
}
