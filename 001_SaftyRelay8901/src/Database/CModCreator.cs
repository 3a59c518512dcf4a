using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace SaftyRelay8901.Database
{
    public class CModCreator
    {
        public Dictionary<string, Type> DictModuleByTypeName;
        public Dictionary<int, Type> DictModuleByTypeCode;
        public Dictionary<string, Type> DictModuleByClassName;
        public List<Dictionary<string, Type>> m_listDicSubClass;

        private Dictionary<string, DrawingImage> DicSvgImageByName;
        private string svgPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModCreator()
        {
            // 本程序集中所有可创建的模块类；类型码为其在按类名排序后的序号
            List<Type> listType = typeof(CModuleBase).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(CModuleBase)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.Name, StringComparer.Ordinal).ToList();
            DictModuleByClassName = listType.ToDictionary(t => t.Name);
            DictModuleByTypeCode = listType.Select((t, i) => new { t, i }).ToDictionary(x => x.i, x => x.t);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateModuleList(ref ObservableCollection<ModuleModel> SensorsModel, ref ObservableCollection<ModuleModel> FBsModel, ref ObservableCollection<ModuleModel> OtherModel)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateModuleList(List<string> listModuleList_Sensors, List<string> listModuleList_FBsModel, List<string> listModuleList_OtherModel, ref ObservableCollection<ModuleModel> SensorsModel, ref ObservableCollection<ModuleModel> FBsModel, ref ObservableCollection<ModuleModel> OtherModel)
        {
            SensorsModel = CreateModuleModels(listModuleList_Sensors);
            FBsModel = CreateModuleModels(listModuleList_FBsModel);
            OtherModel = CreateModuleModels(listModuleList_OtherModel);
        }

        /// <summary>
        /// 由类名列表生成模块列表项（名称为去掉前缀 CMod_ 的类名）
        /// </summary>
        private ObservableCollection<ModuleModel> CreateModuleModels(List<string> listClassName)
        {
            ObservableCollection<ModuleModel> models = new ObservableCollection<ModuleModel>();
            foreach (string className in listClassName ?? new List<string>())
            {
                Type type = DictModuleByClassName[className];
                models.Add(new ModuleModel
                {
                    ClassName = className,
                    Name = className.Replace("CMod_", ""),
                    CategoryCode = DictModuleByTypeCode.First(x => x.Value == type).Key,
                });
            }
            return models;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase CreateModuleByTypeCode(int typeCode)
        {
            return default(CModuleBase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase CreateModuleByTypeName(string typeName)
        {
            return default(CModuleBase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase CreateModuleByClassName(string className)
        {
            return default(CModuleBase);
        }

    }
}
