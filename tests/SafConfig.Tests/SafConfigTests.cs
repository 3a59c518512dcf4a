/*
 * Covers the parts of SafConfig's start-up that run without WPF. These are the settings file read
 * from the current directory, the language list from OemCfgFrame.json checked against
 * ThemesController's enums, and the resource keys found in the sources checked against every
 * language's XAML file. The texts and language tests read the repository's files directly, located
 * from this source file's compile-time path. Tests in the CurrentDirectory collection run one at a
 * time because the current directory is process-wide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using LocalTool.ResourceDictionary;
using LocalTool.Tools;
using Newtonsoft.Json.Linq;
using SafConfig.ODM_Info;
using Xunit;

namespace SafConfig.Tests
{
    /// <summary>
    /// SafConfig (005) as far as it runs without WPF: CUserManage and CUser name WPF types
    /// (Visibility, Application), so CUserManage cannot load here and neither the login and user
    /// rules nor the user file run here; the start-up settings, the language choice and the texts can.
    /// </summary>
    [Collection(nameof(CurrentDirectory))]
    public class SafConfigTests
    {
        /// <summary>
        /// The static constructor runs before any test in the class, so
        /// Encoding.GetEncoding("gb2312") in the language test finds the code page. Without the
        /// provider, .NET Core offers only a few built-in encodings and that call throws.
        /// </summary>
        static SafConfigTests()
        {
            // As App does at start: the OEM and default-setting files are gb2312.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// CallerFilePath fills in this file's path at compile time, so the result is the test
        /// project's source folder and the tests need the sources present there when they run.
        /// </summary>
        private static string SourceDir([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Two levels up from tests/SafConfig.Tests is the repository root, which holds the
        /// SafConfig and SafConfigExInterface folders the scans below read.
        /// </summary>
        private static readonly string RepoDir = Path.GetFullPath(Path.Combine(SourceDir(), "..", ".."));
        private static readonly string AppDir = Path.Combine(RepoDir, "SafConfig");

        [Fact]
        public void StartSettings_TheSettingsFileInTheProgramFolderCanSkipLoginAndPicker()
        {
            // Saved so the finally block can put the process-wide directory back for later tests.
            string current = Directory.GetCurrentDirectory();
            using (TempFolder temp = new TempFolder())
            {
                // App starts in the program's folder; DefaultSettingInfo reads Json\DefaultSettingInfo.json from there.
                new FileSystem().WriteFile(Path.Combine(temp.Path, "Json", "DefaultSettingInfo.json"), "{\"bIfDonotShowLogin\":true,\"bifDonotShowSelect\":true,\"DefaultSelectProduct\":\"8901-2A\"}");
                try
                {
                    // DefaultSettingInfo reads a relative path, so the directory must be switched
                    // before it is constructed.
                    Directory.SetCurrentDirectory(temp.Path);
                    DefaultSettingInfo settings = new DefaultSettingInfo();
                    Assert.True(settings.m_cInfo.bIfDonotShowLogin);
                    Assert.True(settings.m_cInfo.bifDonotShowSelect);
                    Assert.Equal("8901-2A", settings.m_cInfo.DefaultSelectProduct);
                }
                finally
                {
                    Directory.SetCurrentDirectory(current);
                }
            }
        }

        [Fact]
        public void LanguageChoice_EveryConfiguredLanguageIsOfferedAndMapsBack()
        {
            string oem = "";
            new FileSystem().ReadFile(Path.Combine(AppDir, "Json", "OemCfgFrame.json"), ref oem, Encoding.GetEncoding("gb2312"));
            // LanguageSpecies is read as the list of display names the login screen offers.
            List<string> species = JObject.Parse(oem)["LanguageSpecies"].ToObject<List<string>>();

            // Login.LanguageInit stops with an error at a configured name ThemesController lacks.
            Assert.All(species, name => Assert.Contains(name, ThemesController.list_language_displayname));
            try
            {
                // Setting the static language changes language_displayname, so every enum member
                // is tried in turn.
                foreach (ThemesController.Language language in Enum.GetValues(typeof(ThemesController.Language)))
                {
                    ThemesController.language = language;
                    Assert.Contains(ThemesController.language_displayname, species);
                    // The Language_DisplayName member whose remark matches must carry the same
                    // identifier as the Language member. Single fails if no member matches or if
                    // two do.
                    Assert.Equal(language.ToString(), Enum.GetValues(typeof(ThemesController.Language_DisplayName)).Cast<ThemesController.Language_DisplayName>()
                        .Single(name => name.GetRemark() == ThemesController.language_displayname).ToString());
                }
            }
            finally
            {
                // Restored to Chinese so other tests do not inherit the last enum member this loop
                // set.
                ThemesController.language = ThemesController.Language.Chinese;
            }
        }

        [Fact]
        public void Texts_EveryLanguageDefinesEveryKeyTheViewsAndCodeLookUp()
        {
            string resources = Path.Combine(AppDir, "src", "Resources");
            // Collects the x:Key of each top-level element; an element without one adds null to
            // the set.
            Func<string, HashSet<string>> keys = file => new HashSet<string>(XDocument.Load(file).Root.Elements()
                .Select(element => (string)element.Attribute(XName.Get("Key", "http://schemas.microsoft.com/winfx/2006/xaml"))));
            HashSet<string> styles = keys(Path.Combine(resources, "Styles.xaml"));

            HashSet<string> used = new HashSet<string>();
            foreach (string part in new[] { "SafConfigExInterface", "SafConfig" })
            {
                // Only .cs and .xaml files are read; matching is case-sensitive on the extension.
                foreach (string file in Directory.GetFiles(Path.Combine(RepoDir, part), "*.*", SearchOption.AllDirectories).Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml")))
                {
                    string text = File.ReadAllText(file);
                    // Group 1 takes the key from FindResource("Key") or
                    // SetResourceReference(SomeProperty, "Key") in code. Group 2 takes it from
                    // {StaticResource Key} or {DynamicResource Key} in markup.
                    foreach (Match match in Regex.Matches(text, "(?:FindResource|SetResourceReference\\(\\w+Property,)\\s*\\(?\"(\\w+)\"|(?:Static|Dynamic)Resource (\\w+)"))
                    {
                        used.Add(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
                    }
                }
            }
            // Defined in ProductSelect.xaml's own resources.
            used.Remove("BoolToVisibilityConverter");
            // Guards against a scan that finds nothing, such as a wrong RepoDir, which would
            // otherwise let the checks below pass trivially.
            Assert.Contains("Confirmed_Button", used);

            foreach (string language in Enum.GetNames(typeof(ThemesController.Language)))
            {
                HashSet<string> texts = keys(Path.Combine(resources, "Language", language + ".xaml"));
                // The keys found neither in this language file nor in Styles.xaml are listed. The
                // list must be empty, so a failure names the missing keys.
                Assert.Equal(new string[0], used.Where(key => !texts.Contains(key) && !styles.Contains(key)).ToArray());
                // Each language must define exactly Chinese.xaml's keys, compared in sorted order;
                // for Chinese this compares the file with itself.
                Assert.Equal(keys(Path.Combine(resources, "Language", "Chinese.xaml")).OrderBy(key => key), texts.OrderBy(key => key));
            }
        }
    }

    /// <summary>
    /// Tests that move the current directory (the start-up files are read relative to it) run alone.
    /// </summary>
    [CollectionDefinition(nameof(CurrentDirectory), DisableParallelization = true)]
    public class CurrentDirectory
    {
    }
}
