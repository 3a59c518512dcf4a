/*
 * The config row gets its undo actions from ActionCreator and its text from a binding to settings,
 * so undo and redo change DeviceName and the box follows. The search dialog reports addresses
 * through events, which the window copies into ConnectedIP and quotes in a notice on connect. The
 * Undo and Redo buttons drive the shared stack and report the resulting name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LocalTool.BaseINotify;
using LocalTool.Tools;
using SyraLor.EntryDataBase;
using SyraLor.TCP_Module;
using SyraLor.UndoRedo;

namespace SyraLorExample
{
    /// <summary>
    /// Hosts SyraLor's device search, one config row whose edits can be undone, and notices.
    /// Start the UDP device stand-in (stubs/UdpDevice) to have a device to find.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly DeviceSettings settings = new DeviceSettings { DeviceName = "Device1" };
        private readonly NotificationWindowApp notices = new NotificationWindowApp();

        public MainWindow()
        {
            InitializeComponent();
            var row = new CCtrlConfig_TextBlock(new ActionCreator()) { txtBlockTitle = "Device name: " };
            // Binding by Source rather than DataContext ties the box to this one settings object.
            row.txtBoxContent.SetBinding(TextBox.TextProperty, new Binding(nameof(DeviceSettings.DeviceName)) { Source = settings });
            Rows.Children.Add(row);
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            var search = new SearchDeviceWindow("DEMO", "", false) { Owner = this };
            // Each address event overwrites ConnectedIP, so the connect notice quotes the latest
            // one.
            search.On_IPAddressChanged += (type, ip) => ConnectedIP.Text = ip;
            search.On_ConnectToRemote += (ref string state) =>
            {
                notices.AddNotification("Connect", "Connected to " + ConnectedIP.Text);
                return true;
            };
            search.ShowDialog();
        }

        private void Undo_Click(object sender, RoutedEventArgs e)
        {
            CParameterChangeEngine.m_cUndoRedoStack.Undo();
            // The notice reads DeviceName after Undo, so it shows the restored value. With nothing
            // to undo it still appears, with the current name.
            notices.AddNotification("Undo", "Device name: " + settings.DeviceName);
        }

        private void Redo_Click(object sender, RoutedEventArgs e)
        {
            CParameterChangeEngine.m_cUndoRedoStack.Redo();
            notices.AddNotification("Redo", "Device name: " + settings.DeviceName);
        }
    }

    public class DeviceSettings : BaseModel
    {
        private string deviceName;
        public string DeviceName
        {
            get => deviceName;
            // OnPropertyChanged from BaseModel lets the bound text box show a value set by undo or
            // redo.
            set { deviceName = value; OnPropertyChanged(); }
        }
    }

    /// <summary>
    /// The undo actions the config rows ask for: an edit puts a new parameter on the row, a value
    /// change sets a model property.
    /// </summary>
    public class ActionCreator : IActionCreator
    {
        public UndoableAction NewEditorAction(object param, object element)
        {
            // These casts throw InvalidCastException if the row passes anything but a
            // CCtrlConfigBase and its CParam.
            return new EditorAction((CCtrlConfigBase)element, (CCtrlConfigBase.CParam)param);
        }

        public UndoableAction NewValueChangeAction(object _oldValue, object _newValue, object _DataSource, object _PathName, object element)
        {
            // element goes unused here: the value is written back through the data source and path
            // name alone.
            return new ValueChangeAction(_oldValue, _newValue, _DataSource, (string)_PathName);
        }

        private class EditorAction : UndoableAction
        {
            private readonly CCtrlConfigBase row;
            private readonly CCtrlConfigBase.CParam oldParam, newParam;

            public EditorAction(CCtrlConfigBase row, CCtrlConfigBase.CParam newParam)
            {
                this.row = row;
                // The old parameter is whatever the row holds when the action is built, so the
                // action must be created before the row switches to newParam.
                this.oldParam = row.m_Param;
                this.newParam = newParam;
            }

            public void Redo() => row.SetContentParamDeepCopy(newParam);
            public void Undo() => row.SetContentParamDeepCopy(oldParam);
        }

        private class ValueChangeAction : UndoableAction
        {
            private readonly object oldValue, newValue, model;
            private readonly string name;

            public ValueChangeAction(object oldValue, object newValue, object model, string name)
            {
                this.oldValue = oldValue;
                this.newValue = newValue;
                this.model = model;
                this.name = name;
            }

            /// <summary>
            /// Redo and Undo differ only in which captured value they write to the named property
            /// on model.
            /// </summary>
            public void Redo() => ModelValueOperator.SetModelValue(name, newValue, model);
            public void Undo() => ModelValueOperator.SetModelValue(name, oldValue, model);
        }
    }
}
