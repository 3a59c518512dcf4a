using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Linq;

namespace SaftyRelay8901.Database
{
    public partial class CModCollection : LocalTool.BaseINotify.BaseModel
    {
        public event EventHandler<EventArgs> OnModuleContentChanged;

        public int m_NumMaxFBs;

        private int _numFBs;

        public int m_NumFBs
        {
            get { return _numFBs; }
            set { _numFBs = value; }
        }

        public string m_StrNumFBs
        {
            get { return _strNumFBs; }
            set { _strNumFBs = value; }
        }

        private ObservableCollection<CModuleBase> _listModule;

        public ObservableCollection<CModuleBase> m_listModule
        {
            get { return _listModule; }
            set { _listModule = value; }
        }

        public bool m_bFlagContentChanged;

        private CModCreator cModuleCreator;

        private string _strNumFBs;

        public ObservableCollection<ModuleModel> m_SensorsModel;
        public ObservableCollection<ModuleModel> m_FBsModel;
        public ObservableCollection<ModuleModel> m_OtherModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModCollection(Product.CProductBase cProduct)
        {
            m_listModule = new ObservableCollection<CModuleBase>();
            m_NumMaxFBs = cProduct.NumOfMaxFBs;
            cModuleCreator = new CModCreator();
            cModuleCreator.CreateModuleList(cProduct.m_ListStrSensors, cProduct.m_ListStrFBs, cProduct.m_ListStrOthers, ref m_SensorsModel, ref m_FBsModel, ref m_OtherModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetAllSensorFBsClassName(out List<string> listSensorClassName, out List<string> listSensorDisplayName, out List<string> listFBsClassName, out List<string> listFBsDisplayName, out List<string> listPortClassName, out List<string> listPortDisplayName)
        {
            listSensorClassName = null;
            listSensorDisplayName = null;
            listFBsClassName = null;
            listFBsDisplayName = null;
            listPortClassName = null;
            listPortDisplayName = null;
        }

        /// <summary>
        /// 检查功能模块数量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CheckNumOfFBs()
        {
            return default(string);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase CreateNewModuleByTypeCode(int typeCode)
        {
            return default(CModuleBase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase CreateNewModuleByTypeName(string typeName)
        {
            return default(CModuleBase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase CreateNewModuleByClassName(string className)
        {
            return default(CModuleBase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase.CSubPin GetModulePinSelected()
        {
            return default(CModuleBase.CSubPin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CreateNewRelationship(CModuleBase cLine, CModuleBase.CSubOutPin cPinOut, CModuleBase.CSubInPin cPinIn)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DeleteModule(CModuleBase cModDel)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int RecoverModule(CModuleBase cModDel)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DeleteModuleFromCollection(CModuleBase cModDel)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddModuleToCollection(CModuleBase cModAdd)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearModuleCollection()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearModuleAllSelected()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetModuleAllSelected()
        {
            return m_listModule.Where(m => m.IsSelected).ToList();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearIcoAllSelected()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetModuleList_FBs()
        {
            return default(List<CModuleBase>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetModuleList_Sensor()
        {
            return default(List<CModuleBase>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetModuleList_OutputPort()
        {
            return default(List<CModuleBase>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetModuleList_InputPort()
        {
            return default(List<CModuleBase>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetModuleList_Line()
        {
            return m_listModule.Where(m => m is CModuleLine).ToList();
        }

        /// <summary>
        /// 擦除正在拖出的临时连线
        /// </summary>
        public void EraseLineTmp(CModuleLine cLineTmp)
        {
            m_listModule.Remove(cLineTmp);
        }

        /// <summary>
        /// 刷新ModuleIndex序号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshIndexCalculate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetAllInputPort()
        {
            return default(List<CModuleBase>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CModuleBase> GetAllOutputPort()
        {
            return default(List<CModuleBase>);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int TranslateFromJsonRecord(List<CJsonModuleObject> listJsonMod)
        {
            return default(int);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int TranslateToJsonRecord(ref List<CJsonModuleObject> listJsonMod)
        {
            return default(int);
        }

    }
}
