/*
 * Factory for undoable actions: one for an editor action, one for a value change with its old and
 * new values.
 */
namespace SyraLor.UndoRedo
{
    public interface IActionCreator
    {
        UndoableAction NewEditorAction(object param, object element);
        UndoableAction NewValueChangeAction(object _oldValue, object _newValue, object _DataSource, object _PathName, object element);
    }
}
