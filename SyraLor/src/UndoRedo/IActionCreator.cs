namespace SyraLor.UndoRedo
{
    public interface IActionCreator
    {
        UndoableAction NewEditorAction(object Param1, object Param2);
        UndoableAction NewValueChangeAction(object _oldValue, object _newValue, object _DataSource, object _PathName, object element);
    }
}
