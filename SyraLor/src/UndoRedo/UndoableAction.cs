/*
 * An action that Undo reverses and Redo applies again.
 */
namespace SyraLor.UndoRedo
{
    public interface UndoableAction
    {
        void Redo();
        void Undo();
    }
}
