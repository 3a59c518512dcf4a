/*
 * Keeps undo and redo history on two stacks of UndoableAction, with one instance shared
 * statically. AddNewRecord runs an action and pushes it for undo. Undo and Redo move the top
 * action between the stacks, running the matching method. CActionBlock lets several actions move
 * as one entry.
 */
using System.Collections.Generic;

namespace SyraLor.UndoRedo
{
    /// <summary>
    /// 配置行记录其编辑的撤销/重做栈。
    /// </summary>
    public static class CParameterChangeEngine
    {
        public static CUndoRedoStack m_cUndoRedoStack = new CUndoRedoStack();
    }

    public class CUndoRedoStack
    {
        private readonly Stack<UndoableAction> undoStack = new Stack<UndoableAction>();
        private readonly Stack<UndoableAction> redoStack = new Stack<UndoableAction>();

        /// <summary>
        /// 执行操作并记录以便撤销；新记录会清空可重做的内容。
        /// 执行失败的操作不记录。
        /// </summary>
        public void AddNewRecord(UndoableAction action)
        {
            action.Redo();
            undoStack.Push(action);
            // Clearing after the push drops every undone action, since they no longer follow from
            // the current state.
            redoStack.Clear();
        }

        public void Undo()
        {
            if (undoStack.Count == 0)
                return;
            UndoableAction action = undoStack.Pop();
            action.Undo();
            redoStack.Push(action);
        }

        public void Redo()
        {
            if (redoStack.Count == 0)
                return;
            UndoableAction action = redoStack.Pop();
            action.Redo();
            undoStack.Push(action);
        }
    }

    /// <summary>
    /// 作为一次编辑一起撤销和重做的多个操作。
    /// </summary>
    public class CActionBlock : UndoableAction
    {
        private readonly UndoableAction[] actions;

        public CActionBlock(params UndoableAction[] actions)
        {
            this.actions = actions;
        }

        public void Redo()
        {
            for (int i = 0; i < actions.Length; i++)
                actions[i].Redo();
        }

        public void Undo()
        {
            // Undoing in reverse restores each state an earlier action relied on: for actions A
            // then B, B.Undo runs before A.Undo.
            for (int i = actions.Length - 1; i >= 0; i--)
                actions[i].Undo();
        }
    }
}
