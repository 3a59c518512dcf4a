using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateModuleList(ref ObservableCollection<ModuleModel> SensorsModel, ref ObservableCollection<ModuleModel> FBsModel, ref ObservableCollection<ModuleModel> OtherModel)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateModuleList(List<string> listModuleList_Sensors, List<string> listModuleList_FBsModel, List<string> listModuleList_OtherModel, ref ObservableCollection<ModuleModel> SensorsModel, ref ObservableCollection<ModuleModel> FBsModel, ref ObservableCollection<ModuleModel> OtherModel)
        {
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
