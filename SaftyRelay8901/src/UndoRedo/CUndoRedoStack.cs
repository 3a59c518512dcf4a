/*
 * Keeps undo and redo as stacks of JSON snapshots of the whole module list. Push serializes every
 * module and stacks the result unless it equals the top. The top of the undo stack is always the
 * current canvas, so Undo moves the top to redo and restores the one below. Restore rebuilds the
 * collection from the snapshot and raises EventAfter_UndoRedo.
 */
using Newtonsoft.Json;
using SaftyRelay8901.Database;
using System.Collections.Generic;
using System.Linq;

namespace SaftyRelay8901.UndoRedo
{
    /// <summary>
    /// 画布快照栈：每次编辑后压入画布的快照（全部模块与连线的记录，同工程文件中的格式），
    /// 栈顶为当前画布；撤销/重做在快照间移动，并按快照重建画布
    /// </summary>
    public class CUndoRedoStack
    {
        public delegate void EventAfter_Handler();

        /// <summary>
        /// 撤销或重做之后
        /// </summary>
        public event EventAfter_Handler EventAfter_UndoRedo;

        private readonly Stack<string> m_stackUndo = new Stack<string>();
        private readonly Stack<string> m_stackRedo = new Stack<string>();

        /// <summary>
        /// 压入编辑后的画布；连线也在模块列表中，listConnect 只是其中的连线。
        /// 与栈顶相同（没有改变）时不压
        /// </summary>
        public void Push(List<CModuleBase> listModule, List<CModuleBase> listConnect)
        {
            string strSnapshot = JsonConvert.SerializeObject(listModule.Select(CModCollection.TransModuleToJson).ToList());
            // String comparison of the whole snapshot drops pushes that changed nothing.
            if (m_stackUndo.Count > 0 && m_stackUndo.Peek() == strSnapshot)
                return;
            m_stackUndo.Push(strSnapshot);
            // A new edit discards the redo branch.
            m_stackRedo.Clear();
        }

        /// <summary>
        /// 回到上一快照；没有时返回 false
        /// </summary>
        public bool Undo(CModCollection cModCollection)
        {
            // At least two entries are needed because the top is the current canvas; the first
            // snapshot can never be undone past. For example, [A, B, C] moves C to redo and
            // restores B.
            if (m_stackUndo.Count < 2)
                return false;
            m_stackRedo.Push(m_stackUndo.Pop());
            Restore(cModCollection, m_stackUndo.Peek());
            return true;
        }

        /// <summary>
        /// 重做被撤销的快照；没有时返回 false
        /// </summary>
        public bool Redo(CModCollection cModCollection)
        {
            if (m_stackRedo.Count == 0)
                return false;
            // The redone snapshot becomes the current top again and is restored.
            m_stackUndo.Push(m_stackRedo.Pop());
            Restore(cModCollection, m_stackUndo.Peek());
            return true;
        }

        public void Clear()
        {
            // After clearing, the next Push becomes the base that Undo cannot go past.
            m_stackUndo.Clear();
            m_stackRedo.Clear();
        }

        private void Restore(CModCollection cModCollection, string strSnapshot)
        {
            cModCollection.TranslateFromJsonRecord(JsonConvert.DeserializeObject<List<CJsonModuleObject>>(strSnapshot));
            EventAfter_UndoRedo?.Invoke();
        }
    }
}
