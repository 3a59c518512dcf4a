using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using SaftyRelay8901.Database;
using Xunit;

namespace SafConfig.Tests
{
    /// <summary>
    /// SaftyRelay8901's editor (001) as far as it runs without WPF: every module, the collection and
    /// the project are WPF controls or hold WPF types (the JSON record's Points is a PointCollection),
    /// so placing, linking, undo and the save/reopen round trip cannot run here. What can: the shipped
    /// product data the palette is built from, and the sensor value's device form.
    /// </summary>
    public class SaftyRelayEditorTests
    {
        private static string SourceDir([CallerFilePath] string path = "")
        {
            return Path.GetDirectoryName(path);
        }

        private static readonly string PluginDir = Path.GetFullPath(Path.Combine(SourceDir(), "..", "..", "001_SaftyRelay8901"));

        [Fact]
        public void Palette_EveryListedModuleIsAModuleClassWithAnIcon()
        {
            // CModCreator looks each listed class name up among the plug-in's module classes (an
            // unknown name stops the new project) and loads Icons\<class>.svg for the palette.
            string source = string.Join("\n", Directory.GetFiles(Path.Combine(PluginDir, "src", "Database"), "*.cs").Select(File.ReadAllText));
            JObject info = JObject.Parse(File.ReadAllText(Path.Combine(PluginDir, "SaftyRelay8901", "ProductInfo.json")));
            var listProduct = info["listProductInfo"].ToList();
            Assert.NotEmpty(listProduct);
            foreach (JToken product in listProduct)
            {
                JToken setting = product["cUserSetting"];
                var listClass = new[] { "Listsensors", "ListFBs", "ListOther" }.SelectMany(key => setting[key].Values<string>()).ToList();
                Assert.Contains("CMod_Comment", listClass);
                foreach (string className in listClass)
                {
                    Assert.Matches(new Regex(@"public class " + className + @"\s*:\s*C\w+"), source);
                    Assert.True(File.Exists(Path.Combine(PluginDir, "SaftyRelay8901", "Icons", className + ".svg")), className);
                }
            }
        }

        [Fact]
        public void SensorValue_IsKeptAsTheHexOfItsFloat()
        {
            CJsonData data = new CJsonData();
            Assert.Equal("41480000", data.E_JsonToByteArray("12.5"));
            Assert.Equal("C2F60000", data.E_JsonToByteArray("-123"));
            Assert.Equal("", data.E_JsonToByteArray("12cm"));
        }
    }
}
