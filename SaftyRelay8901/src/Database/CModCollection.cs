/*
 * Keeps the modules and connecting lines of one drawing in an observable collection and keeps them
 * consistent as they are added and removed. A collection-change handler gives each incoming module
 * with ID 0 the next free ID and subscribes to its content changes, which are passed on through
 * the changed flag and OnModuleContentChanged. Modules are built through a CModCreator, wired pin
 * to pin through a line module, deleted together with their lines, ordered for calculation by how
 * their inputs depend on each other, and converted to and from CJsonModuleObject records in which
 * each input pin stores the ID and output index that feeds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace SaftyRelay8901.Database
{
    public partial class CModCollection : LocalTool.BaseINotify.BaseModel
    {
        /// <summary>
        /// Raised with the changed module as sender, after m_bFlagContentChanged has been set.
        /// </summary>
        public event EventHandler<EventArgs> OnModuleContentChanged;

        /// <summary>
        /// Upper limit of function blocks, taken from the product; here it is used only in the
        /// count text built by CheckNumOfFBs.
        /// </summary>
        public int m_NumMaxFBs;

        /// <summary>
        /// Function block count as last refreshed by CheckNumOfFBs; adding or removing modules does
        /// not update it.
        /// </summary>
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

        /// <summary>
        /// Every module on the drawing, lines included; the change handler attached in the
        /// constructor is on this instance only, so a collection assigned through the setter has no
        /// such handler.
        /// </summary>
        private ObservableCollection<CModuleBase> _listModule;

        public ObservableCollection<CModuleBase> m_listModule
        {
            get { return _listModule; }
            set { _listModule = value; }
        }

        /// <summary>
        /// Set whenever a module in the collection reports a content change; this class never
        /// resets it.
        /// </summary>
        public bool m_bFlagContentChanged;

        /// <summary>
        /// Builds new modules from type codes, type names or class names, and fills the palette
        /// lists below.
        /// </summary>
        private CModCreator cModuleCreator;

        private string _strNumFBs;

        /// <summary>
        /// Palette entries for sensors, function blocks and other modules, built by the creator
        /// from the product's class name lists.
        /// </summary>
        public ObservableCollection<ModuleModel> m_SensorsModel;
        public ObservableCollection<ModuleModel> m_FBsModel;
        public ObservableCollection<ModuleModel> m_OtherModel;

        public CModCollection(Product.CProductBase cProduct)
        {
            m_listModule = new ObservableCollection<CModuleBase>();
            // Subscribed before any module is added, so that every module gets an ID and has its
            // content changes passed on.
            m_listModule.CollectionChanged += ListModule_CollectionChanged;
            m_NumMaxFBs = cProduct.NumOfMaxFBs;
            m_cProduct = cProduct;
            cModuleCreator = new CModCreator();
            // The three palette lists are replaced through ref, so they hold their entries only
            // after this call returns.
            cModuleCreator.CreateModuleList(cProduct.m_ListStrSensors, cProduct.m_ListStrFBs, cProduct.m_ListStrOthers, ref m_SensorsModel, ref m_FBsModel, ref m_OtherModel);
        }

        /// <summary>
        /// 模块进入集合：没有编号的给一个新编号，并转告它的内容变化；离开时不再转告
        /// </summary>
        private void ListModule_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (CModuleBase cMod in e.NewItems)
                {
                    // The handler runs after the add, so Max already includes the new module: with
                    // IDs 1, 2 and 5 present, a new module with ID 0 gets 6, and a first module on
                    // its own gets 0 + 1 = 1.
                    if (cMod.m_ID == 0)
                        cMod.m_ID = m_listModule.Max(m => m.m_ID) + 1;
                    cMod.OnContentDataChanged += Module_OnContentDataChanged;
                }
            }
            // A Reset raised by Clear carries no OldItems, which is why ClearModuleCollection
            // unsubscribes the modules itself before clearing.
            if (e.OldItems != null)
                foreach (CModuleBase cMod in e.OldItems)
                    cMod.OnContentDataChanged -= Module_OnContentDataChanged;
        }

        private void Module_OnContentDataChanged(object sender, EventArgs e)
        {
            // The flag is set before the event is raised, so listeners already see it set.
            m_bFlagContentChanged = true;
            OnModuleContentChanged?.Invoke(sender, e);
        }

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
        public string CheckNumOfFBs()
        {
            // 刷新功能块数，返回“数量/上限”
            m_NumFBs = GetModuleList_FBs().Count;
            // With 3 function blocks and a limit of 16 the text is "3/16"; the same string is also
            // stored in m_StrNumFBs.
            m_StrNumFBs = m_NumFBs + "/" + m_NumMaxFBs;
            return m_StrNumFBs;
        }

        public CModuleBase CreateNewModuleByTypeCode(int typeCode)
        {
            // These three creation methods return null when the code or name is unknown to the
            // creator.
            return cModuleCreator.CreateModuleByTypeCode(typeCode);
        }

        public CModuleBase CreateNewModuleByTypeName(string typeName)
        {
            return cModuleCreator.CreateModuleByTypeName(typeName);
        }

        public CModuleBase CreateNewModuleByClassName(string className)
        {
            return cModuleCreator.CreateModuleByClassName(className);
        }

        public CModuleBase.CSubPin GetModulePinSelected()
        {
            return null;
        }

        /// <summary>
        /// 用连线 cLine 把输出管脚接到输入管脚：输出 → 连线输入，连线输出 → 输入；
        /// 输入管脚已被占用时不接，返回 -1
        /// </summary>
        public int CreateNewRelationship(CModuleBase cLine, CModuleBase.CSubOutPin cPinOut, CModuleBase.CSubInPin cPinIn)
        {
            // All three arguments must be non-null and the target input must still be free; on
            // success the line joins the collection, which gives it an ID if it still has 0, and
            // the method returns 0.
            if (cLine == null || cPinOut == null || cPinIn == null || cPinIn.m_cPinConnected != null)
                return -1;
            // The line must have at least one input pin and one output pin; only the first of each
            // is used.
            CModuleBase.CSubInPin cLineIn = cLine.m_ListInput[0];
            CModuleBase.CSubOutPin cLineOut = cLine.m_ListOutput[0];
            // Each link is recorded on both ends, so the output pin lists its targets and the
            // input pin knows its source; TransModuleToJson reads both sides.
            cPinOut.AddOutput(cLineIn);
            cLineIn.AddInput(cPinOut);
            cLineOut.AddOutput(cPinIn);
            cPinIn.AddInput(cLineOut);
            (cLine as CModuleLine)?.LineManage();
            // Adding a line that is already in the collection has no effect.
            AddModuleToCollection(cLine);
            return 0;
        }

        /// <summary>
        /// 删除模块，与它相连的连线一并删除；返回删除的模块数，不在集合中时返回 -1
        /// </summary>
        public int DeleteModule(CModuleBase cModDel)
        {
            // Returns the number of modules removed: a module with two attached lines gives 3.
            if (!m_listModule.Contains(cModDel))
                return -1;
            // A null result from DeleteRelationship is treated as no attached modules; once the
            // module leaves the collection, the collection handler removes its content-change
            // subscription.
            List<CModuleBase> listLinked = cModDel.DeleteRelationship() ?? new List<CModuleBase>();
            DeleteModuleFromCollection(cModDel);
            int nDeleted = 1;
            // Only lines are deleted along with the module, and modules at the far ends of those
            // lines stay. The Contains check stops a line that is reached twice from being removed
            // or counted again.
            foreach (CModuleBase cLine in listLinked.OfType<CModuleLine>().Distinct().ToList())
                if (m_listModule.Contains(cLine))
                    nDeleted += DeleteModule(cLine);
            return nDeleted;
        }

        public int RecoverModule(CModuleBase cModDel)
        {
            return 0;
        }

        private bool DeleteModuleFromCollection(CModuleBase cModDel)
        {
            return m_listModule.Remove(cModDel);
        }

        private void AddModuleToCollection(CModuleBase cModAdd)
        {
            // Duplicates are ignored, so a module is never listed or subscribed twice.
            if (!m_listModule.Contains(cModAdd))
                m_listModule.Add(cModAdd);
        }
        public void ClearModuleCollection()
        {
            // Unsubscribing first is needed because Clear raises a Reset without the removed
            // items, so the collection handler cannot detach them.
            foreach (CModuleBase cMod in m_listModule)
                cMod.OnContentDataChanged -= Module_OnContentDataChanged;
            m_listModule.Clear();
        }

        public void ClearModuleAllSelected()
        {
            foreach (CModuleBase cMod in m_listModule)
                cMod.IsSelected = false;
        }
        public List<CModuleBase> GetModuleAllSelected()
        {
            return m_listModule.Where(m => m.IsSelected).ToList();
        }
        public void ClearIcoAllSelected()
        {
        }

        public List<CModuleBase> GetModuleList_FBs()
        {
            // These lists are snapshots in collection order; later changes to the collection do
            // not change them.
            return m_listModule.Where(m => m.IsFb()).ToList();
        }

        public List<CModuleBase> GetModuleList_Sensor()
        {
            return m_listModule.Where(m => m.IsSensor()).ToList();
        }

        public List<CModuleBase> GetModuleList_OutputPort()
        {
            return m_listModule.Where(m => m is CModuleOutputPort).ToList();
        }

        public List<CModuleBase> GetModuleList_InputPort()
        {
            return m_listModule.Where(m => m is CModuleInputPort).ToList();
        }

        public List<CModuleBase> GetModuleList_Line()
        {
            return m_listModule.Where(m => m is CModuleLine).ToList();
        }

        /// <summary>
        /// 擦除正在拖出的临时连线
        /// </summary>
        public void EraseLineTmp(CModuleLine cLineTmp)
        {
            // Removing a line that is not in the collection, or one whose parent is not a Panel,
            // does nothing for that part.
            m_listModule.Remove(cLineTmp);
            (cLineTmp.Parent as Panel)?.Children.Remove(cLineTmp);
        }

        /// <summary>
        /// 刷新ModuleIndex序号
        /// </summary>
        public void RefreshIndexCalculate()
        {
            // 计算顺序：输入都已算过的模块在前（端口、传感器最先）；环路中的模块按集合顺序排在最后
            List<CModuleBase> listRest = m_listModule.Where(m => !(m is CModuleBase_Comment)).ToList();
            List<CModuleBase> listOrder = new List<CModuleBase>();
            HashSet<CModuleBase> setDone = new HashSet<CModuleBase>();
            // Each pass over a snapshot of the remaining modules places every module whose
            // connected inputs all come from modules already placed. A placement counts at once
            // within the same pass, so an input port followed by its line in the collection can
            // both be placed in one pass. The loop stops when a pass places nothing. Comment
            // modules are left out, so their index is not changed.
            bool bProgress = true;
            while (listRest.Count > 0 && bProgress)
            {
                bProgress = false;
                foreach (CModuleBase cMod in listRest.ToList())
                {
                    if (cMod.m_ListInput.All(p => p.m_cPinConnected == null || setDone.Contains(p.m_cPinConnected.m_Parent)))
                    {
                        listOrder.Add(cMod);
                        setDone.Add(cMod);
                        listRest.Remove(cMod);
                        bProgress = true;
                    }
                }
            }
            // Modules that could never be placed, such as those in a loop, keep their collection
            // order at the end.
            listOrder.AddRange(listRest);
            for (int i = 0; i < listOrder.Count; i++)
                listOrder[i].m_IndexCalculate = (byte)i;
        }

        public List<CModuleBase> GetAllInputPort()
        {
            // Ports are returned sorted by ascending ID, not by their position in the collection.
            return GetModuleList_InputPort().OrderBy(m => m.m_ID).ToList();
        }

        public List<CModuleBase> GetAllOutputPort()
        {
            return GetModuleList_OutputPort().OrderBy(m => m.m_ID).ToList();
        }

        /// <summary>
        /// 按记录重建全部模块（编号、参数、位置），再按各输入管脚的记录恢复连接；
        /// 返回没能重建的模块数
        /// </summary>
        public int TranslateFromJsonRecord(List<CJsonModuleObject> listJsonMod)
        {
            // 端口的通道名不在记录中：取自重建前的同类端口
            Dictionary<string, string> dicTopTitle = m_listModule.Where(m => m.m_TopTitlevalue != null)
                .GroupBy(m => m.m_TypeName).ToDictionary(g => g.Key, g => g.First().m_TopTitlevalue);
            // The titles are captured before this clear, keeping the first title found for each
            // type name.
            ClearModuleCollection();
            int nFailed = 0;
            List<Tuple<CJsonModuleObject, CModuleBase>> listMod = new List<Tuple<CJsonModuleObject, CModuleBase>>();
            Dictionary<int, CModuleBase> dicModById = new Dictionary<int, CModuleBase>();
            // The first pass creates every module so that links in the second pass can refer to
            // modules later in the list. A null list gives no modules, and each type name the
            // creator does not know is counted as failed.
            foreach (CJsonModuleObject cJsonMod in listJsonMod ?? new List<CJsonModuleObject>())
            {
                CModuleBase cMod = CreateNewModuleByTypeName(cJsonMod.m_TypeName);
                if (cMod == null)
                {
                    nFailed++;
                    continue;
                }
                // The recorded ID is kept. With a duplicate ID, only the last module with that ID
                // can be reached for links, and a recorded 0 is replaced by a new ID when the
                // module enters the collection.
                cMod.m_ID = cJsonMod.m_ID;
                if (dicTopTitle.TryGetValue(cMod.m_TypeName, out string strTopTitle))
                    cMod.m_TopTitlevalue = strTopTitle;
                if (cJsonMod.m_listParam != null && cJsonMod.m_listParam.Count > 0)
                    cMod.ParamTransFromStringArray(cJsonMod.m_listParam);
                cMod.SetPosition(cJsonMod.m_Left, cJsonMod.m_Top);
                if (cJsonMod.Points != null)
                    cMod.Points = new PointCollection(cJsonMod.Points);
                listMod.Add(Tuple.Create(cJsonMod, cMod));
                dicModById[cMod.m_ID] = cMod;
            }

            // Only the input-pin records are read, and each one sets both ends of its link, so the
            // output-pin records are not needed here.
            foreach (Tuple<CJsonModuleObject, CModuleBase> item in listMod)
            {
                List<CJsonModuleObject.CSubInPort> listInPort = item.Item1.m_ListSubInPort ?? new List<CJsonModuleObject.CSubInPort>();
                // Recorded inputs beyond the module's own pin count are ignored.
                for (int i = 0; i < listInPort.Count && i < item.Item2.m_ListInput.Count; i++)
                {
                    // A link is skipped if its source ID was not rebuilt or its output index is
                    // out of range; this also skips the unconnected record, whose index is -1.
                    if (!dicModById.TryGetValue(listInPort[i].m_ID, out CModuleBase cModFrom)
                        || listInPort[i].m_indexTgtOutPin < 0 || listInPort[i].m_indexTgtOutPin >= cModFrom.m_ListOutput.Count)
                        continue;
                    CModuleBase.CSubOutPin cPinOut = cModFrom.m_ListOutput[listInPort[i].m_indexTgtOutPin];
                    cPinOut.AddOutput(item.Item2.m_ListInput[i]);
                    item.Item2.m_ListInput[i].AddInput(cPinOut);
                }
            }

            // Lines are managed only after all links are restored, and then each module joins the
            // collection in record order.
            foreach (Tuple<CJsonModuleObject, CModuleBase> item in listMod)
            {
                (item.Item2 as CModuleLine)?.LineManage();
                AddModuleToCollection(item.Item2);
            }
            return nFailed;
        }

        /// <summary>
        /// 全部模块（含连线）的记录；返回记录数
        /// </summary>
        public int TranslateToJsonRecord(ref List<CJsonModuleObject> listJsonMod)
        {
            // Every module is written, comments and lines included.
            listJsonMod = m_listModule.Select(TransModuleToJson).ToList();
            return listJsonMod.Count;
        }

        /// <summary>
        /// 一个模块的记录：类型、位置、参数，以及每个输入管脚接自哪个模块的第几个输出、
        /// 每个输出管脚接到哪些模块的第几个输入（编号 0 表示未接）
        /// </summary>
        public static CJsonModuleObject TransModuleToJson(CModuleBase cMod)
        {
            // An auto-sized control reports NaN for Width or Height, which is written as 0. An
            // unconnected input is written as ID 0 with output index -1, and the points are copied
            // into a new collection.
            return new CJsonModuleObject
            {
                m_ID = cMod.m_ID,
                m_TypeName = cMod.m_TypeName,
                m_DisplayName = cMod.m_DisplayName,
                m_width = double.IsNaN(cMod.Width) ? 0 : cMod.Width,
                m_height = double.IsNaN(cMod.Height) ? 0 : cMod.Height,
                m_Left = cMod.Left,
                m_Top = cMod.Top,
                m_listParam = cMod.ParamTransToStringArray(),
                Points = cMod.Points == null ? null : new PointCollection(cMod.Points),
                m_ListSubInPort = cMod.m_ListInput.Select(p => new CJsonModuleObject.CSubInPort
                {
                    m_ID = p.m_cPinConnected == null ? 0 : p.m_cPinConnected.m_Parent.m_ID,
                    m_indexTgtOutPin = p.m_cPinConnected == null ? -1 : p.m_cPinConnected.m_index,
                }).ToList(),
                m_ListSubOutPort = cMod.m_ListOutput.Select(p => new CJsonModuleObject.CSubOutPort
                {
                    m_ListId = p.m_ListPinConnected.Select(q => new CJsonModuleObject.CSubOutPort.CModWithIndex { m_ID = q.m_Parent.m_ID, m_indexTgtInPin = q.m_index }).ToList(),
                }).ToList(),
            };
        }

    }
}
