using System.Collections.Generic;

namespace SyraLor.UndoRedo
{
    /// <summary>
    /// The undo/redo stack that the config rows record their edits on.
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
        /// Does the action and records it for undo; a new record drops what could be redone.
        /// An action that fails is not recorded.
        /// </summary>
        public void AddNewRecord(UndoableAction action)
        {
            action.Redo();
            undoStack.Push(action);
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
    /// Several actions undone and redone as one edit.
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
            for (int i = actions.Length - 1; i >= 0; i--)
                actions[i].Undo();
        }
    }
}
