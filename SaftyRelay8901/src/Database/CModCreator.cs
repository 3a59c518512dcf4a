/*
 * Finds, by reflection, each concrete CModuleBase subclass in the module assembly that has a
 * parameterless constructor, and indexes these classes by class name, by type name and by a
 * numeric type code. It also loads the SVG icon of each class found in a folder next to the
 * assembly, builds palette entries from class name lists, and creates fully initialised modules
 * whose pins are laid out by module kind. The lookups are filled once in the constructor, and
 * every created module and palette entry takes its type code, names and icon from them.
 */
using LocalTool.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace SaftyRelay8901.Database
{
    public class CModCreator
    {
        /// <summary>
        /// Three lookups onto the same set of module classes, filled once by the constructor.
        /// </summary>
        public Dictionary<string, Type> DictModuleByTypeName;
        public Dictionary<int, Type> DictModuleByTypeCode;
        public Dictionary<string, Type> DictModuleByClassName;
        public List<Dictionary<string, Type>> m_listDicSubClass;

        /// <summary>
        /// Icons keyed by class name; classes without an SVG file have no entry.
        /// </summary>
        private Dictionary<string, DrawingImage> DicSvgImageByName;
        private string svgPath;

        /// <summary>
        /// 各功能块的输入管脚名（未列出的功能块为两个输入）；功能块的输出管脚均为 Y（是）、X（否）
        /// </summary>
        private static readonly Dictionary<string, string[]> DicFBInputTitles = new Dictionary<string, string[]>
        {
            { "CMod_DelayON", new[] { "IN" } },
            { "CMod_DelayOFF", new[] { "IN" } },
            { "CMod_Not", new[] { "IN" } },
            { "CMod_Frequency_Monitor", new[] { "IN" } },
            { "CMod_And3", new[] { "IN1", "IN2", "IN3" } },
            { "CMod_Or3", new[] { "IN1", "IN2", "IN3" } },
            { "CMod_DoubleHandLogic", new[] { "H1", "H2" } },
            { "CMod_ResetLogic_Rising", new[] { "IN", "RST", "EDM" } },
            { "CMod_ResetLogic_Falling", new[] { "IN", "RST", "EDM" } },
            { "CMod_ResetLogic_Automatic", new[] { "IN", "EDM" } },
        };

        public CModCreator()
        {
            // 本程序集中所有可创建的模块类；类型码为其在按类名排序后的序号
            List<Type> listType = typeof(CModuleBase).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(CModuleBase)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.Name, StringComparer.Ordinal).ToList();
            DictModuleByClassName = listType.ToDictionary(t => t.Name);
            // Codes depend on the whole sorted set, so adding or renaming a class can shift the
            // codes of classes that sort after it: classes A, B and C get 0, 1 and 2, and adding
            // AB moves B to 2 and C to 3.
            DictModuleByTypeCode = listType.Select((t, i) => new { t, i }).ToDictionary(x => x.i, x => x.t);
            // ToDictionary throws if two classes reduce to the same type name, such as CMod_X and
            // X.
            DictModuleByTypeName = listType.ToDictionary(t => GetTypeName(t.Name));

            // 模块图标：插件目录下 SaftyRelay8901\Icons\<类名>.svg
            svgPath = Path.Combine(Path.GetDirectoryName(typeof(CModCreator).Assembly.Location), "SaftyRelay8901", "Icons") + Path.DirectorySeparatorChar;
            DicSvgImageByName = new Dictionary<string, DrawingImage>();
            foreach (string className in DictModuleByClassName.Keys)
                if (File.Exists(svgPath + className + ".svg"))
                    DicSvgImageByName[className] = CImageTool.ReadSvgImage(svgPath, className);
        }

        /// <summary>
        /// 类型名：类名去掉前缀 CMod_（工程文件中的 m_TypeName）
        /// </summary>
        public static string GetTypeName(string className)
        {
            // CMod_And3 gives And3; a name without the prefix, such as CModuleLine, is returned
            // unchanged.
            return className.StartsWith("CMod_") ? className.Substring("CMod_".Length) : className;
        }

        public void CreateModuleList(ref ObservableCollection<ModuleModel> SensorsModel, ref ObservableCollection<ModuleModel> FBsModel, ref ObservableCollection<ModuleModel> OtherModel)
        {
        }

        public void CreateModuleList(List<string> listModuleList_Sensors, List<string> listModuleList_FBsModel, List<string> listModuleList_OtherModel, ref ObservableCollection<ModuleModel> SensorsModel, ref ObservableCollection<ModuleModel> FBsModel, ref ObservableCollection<ModuleModel> OtherModel)
        {
            // Each palette list is rebuilt from its class name list, and a null list gives an
            // empty palette.
            SensorsModel = CreateModuleModels(listModuleList_Sensors);
            FBsModel = CreateModuleModels(listModuleList_FBsModel);
            OtherModel = CreateModuleModels(listModuleList_OtherModel);
        }

        /// <summary>
        /// 由类名列表生成模块列表项（名称为类型名）
        /// </summary>
        private ObservableCollection<ModuleModel> CreateModuleModels(List<string> listClassName)
        {
            ObservableCollection<ModuleModel> models = new ObservableCollection<ModuleModel>();
            foreach (string className in listClassName ?? new List<string>())
            {
                // The indexer throws for a class name that the constructor did not find, unlike
                // the Create methods, which return null. The category code is the type code, found
                // by a reverse lookup over the code table.
                Type type = DictModuleByClassName[className];
                models.Add(new ModuleModel
                {
                    Name = GetTypeName(className),
                    CategoryCode = DictModuleByTypeCode.First(x => x.Value == type).Key,
                    Icon = DicSvgImageByName.TryGetValue(className, out DrawingImage image) ? image : null,
                });
            }
            return models;
        }

        public CModuleBase CreateModuleByTypeCode(int typeCode)
        {
            // Unknown codes and names, and null names, return null instead of throwing.
            return DictModuleByTypeCode.TryGetValue(typeCode, out Type type) ? CreateModule(type) : null;
        }

        public CModuleBase CreateModuleByTypeName(string typeName)
        {
            return typeName != null && DictModuleByTypeName.TryGetValue(typeName, out Type type) ? CreateModule(type) : null;
        }

        public CModuleBase CreateModuleByClassName(string className)
        {
            return className != null && DictModuleByClassName.TryGetValue(className, out Type type) ? CreateModule(type) : null;
        }

        /// <summary>
        /// 新建一个模块：类型信息、管脚、参数的默认值与画面
        /// </summary>
        private CModuleBase CreateModule(Type type)
        {
            // Relies on the parameterless constructor that the constructor's filter required.
            CModuleBase cMod = (CModuleBase)Activator.CreateInstance(type);
            // The type code is found by a reverse lookup of the type and stored as a byte.
            cMod.m_TypeCode = (byte)DictModuleByTypeCode.First(x => x.Value == type).Key;
            cMod.m_TypeName = GetTypeName(type.Name);
            cMod.m_IcoName = type.Name;
            // The display name falls back to the type name when the module's English name is null
            // or empty.
            cMod.m_DisplayName = string.IsNullOrEmpty(cMod.fillKeyValue.sFBEngName) ? cMod.m_TypeName : cMod.fillKeyValue.sFBEngName;
            cMod.SetImageDictionary(DicSvgImageByName);

            List<string> listIn = new List<string>();
            List<string> listOut = new List<string>();
            // The first matching kind decides the pins, and a module of none of these kinds gets
            // no pins.
            if (cMod is CModuleBase_FBControl)
            {
                // Function blocks not listed in DicFBInputTitles get IN1 and IN2; CMod_And3, for
                // example, gets IN1, IN2 and IN3, with outputs Y and X.
                listIn.AddRange(DicFBInputTitles.TryGetValue(type.Name, out string[] titles) ? titles : new[] { "IN1", "IN2" });
                listOut.AddRange(new[] { "Y", "X" });
            }
            else if (cMod is CModuleLine)
            {
                listIn.Add("IN");
                listOut.Add("OUT");
            }
            else if (cMod is CModuleOutputPort)
                listIn.Add("IN");
            else if (cMod is CModuleInputPort || cMod is CModuleBase_Sensor)
                listOut.Add("OUT");
            // 输入管脚没有初值：其值来自所连的输出管脚
            cMod.PinInitData(listIn.Select(s => new CModuleBase.CPinInit { title = s }).ToList(),
                             listOut.Select(s => new CModuleBase.CPinInit { cValue = CModuleBase.cValueLow, title = s }).ToList());

            // Value setup, content parameters (given null here) and Init run only after the pins
            // exist.
            cMod.ValueInit();
            cMod.SetContentParam(null);
            cMod.Init();
            return cMod;
        }
    }
}
