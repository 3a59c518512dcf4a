using SaftyRelay8901.Database;
using System;
using System.Collections.Generic;

namespace SaftyRelay8901.UndoRedo
{
    /// <summary>
    /// 画布快照栈：每次编辑后压入 (模块列表, 连线列表) 的快照，撤销/重做在快照间移动
    /// </summary>
    public class CUndoRedoStack
    {
        public delegate void EventAfter_Handler();

        /// <summary>
        /// 撤销或重做之后
        /// </summary>
        public event EventAfter_Handler EventAfter_UndoRedo;

        private readonly Stack<Tuple<List<CModuleBase>, List<CModuleBase>>> m_stackUndo = new Stack<Tuple<List<CModuleBase>, List<CModuleBase>>>();
        private readonly Stack<Tuple<List<CModuleBase>, List<CModuleBase>>> m_stackRedo = new Stack<Tuple<List<CModuleBase>, List<CModuleBase>>>();

        public void Push(List<CModuleBase> listModule, List<CModuleBase> listConnect)
        {
            m_stackUndo.Push(Tuple.Create(listModule, listConnect));
            m_stackRedo.Clear();
        }

        /// <summary>
        /// 回到上一快照；没有时返回 null
        /// </summary>
        public Tuple<List<CModuleBase>, List<CModuleBase>> Undo()
        {
            if (m_stackUndo.Count < 2)
                return null;
            m_stackRedo.Push(m_stackUndo.Pop());
            EventAfter_UndoRedo?.Invoke();
            return m_stackUndo.Peek();
        }

        /// <summary>
        /// 重做被撤销的快照；没有时返回 null
        /// </summary>
        public Tuple<List<CModuleBase>, List<CModuleBase>> Redo()
        {
            if (m_stackRedo.Count == 0)
                return null;
            m_stackUndo.Push(m_stackRedo.Pop());
            EventAfter_UndoRedo?.Invoke();
            return m_stackUndo.Peek();
        }
    }
}
