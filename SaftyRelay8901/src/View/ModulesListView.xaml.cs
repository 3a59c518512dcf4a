/*
 * Lists the available modules in three bound lists and turns mouse gestures on them into shared
 * drag state in HandlerInfo, which the work view reads. A press on an item records it as
 * ToolboxSelectedItem. A move with the left button held shows a move cursor and switches
 * MouseState to the toolbox-drag state, which the work view continues in its own mouse-move
 * handler. A release clears the drag flags, and a lock mask can cover the whole list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SaftyRelay8901.Database;
using SaftyRelay8901.WorkviewOperation;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// ModulesListView.xaml 的交互逻辑
    /// </summary>
    public partial class ModulesListView : UserControl
    {
        private CCanvasEngine m_cCanvasEngine;
        public ModulesListView(CCanvasEngine cCanvasEngine)
        {
            InitializeComponent();
            m_cCanvasEngine = cCanvasEngine;
            // The lists bind directly to the engine's collections, so changes there appear here as
            // far as those collections raise change notifications.
            SensorsList.ItemsSource = cCanvasEngine.m_cModuleCollection.m_SensorsModel;
            FBsList.ItemsSource = cCanvasEngine.m_cModuleCollection.m_FBsModel;
            OtherList.ItemsSource = cCanvasEngine.m_cModuleCollection.m_OtherModel;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the toolbox drops the drag cursor and sets IsLeaveToolBox, which blocks the
            // create branch in Grid_MouseUp.
            Mouse.OverrideCursor = null;
            HandlerInfo.IsLeaveToolBox = true;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            HandlerInfo.IsLeaveToolBox = false;
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.LeftButton == MouseButtonState.Pressed) && (HandlerInfo.ToolboxSelectedItem != null))
            {
                Mouse.OverrideCursor = Cursors.SizeAll;
                HandlerInfo.MouseState = MouseState.OnMouseLeftBtnDown_MouseMove_Over_Toolbox;
            }
        }

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {

            if ((Mouse.OverrideCursor == Cursors.SizeAll) && HandlerInfo.IsEnterWorkPanel &&
                HandlerInfo.IsCreateNewItem && (!HandlerInfo.IsLeaveToolBox) && (HandlerInfo.IsCompleteCreateNewItem == 0))
            {
                if (HandlerInfo.ToolboxSelectedItem != null)
                {
                    m_cCanvasEngine.m_WorkView.CreateNewModByIndex(HandlerInfo.ToolboxSelectedItem.CategoryCode);
                }
                else
                {
                    HandlerInfo.MouseState = MouseState.Normal;
                }
            }

            // Every release resets all drag flags, whatever branch ran, so the next press starts
            // clean.
            HandlerInfo.IsLeaveToolBox = true;
            Mouse.OverrideCursor = null;
            HandlerInfo.IsCreateNewItem = false;
            HandlerInfo.IsEnterWorkPanel = false;
            HandlerInfo.IsEnterDeleteBase = false;
            HandlerInfo.IsLeaveDeleteBase = true;
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This tunnelling preview runs before any bubbling MouseLeftButtonDown, so the flags
            // are cleared first and then set again by an item press.
            HandlerInfo.IsCreateNewItem = false;
            HandlerInfo.IsEnterWorkPanel = false;
            HandlerInfo.IsEnterDeleteBase = false;
            HandlerInfo.IsLeaveDeleteBase = true;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null) { return; }
            // Only a Grid whose DataContext is a ModuleModel changes the selection; the flags
            // below are set for any Grid.
            if (grid.DataContext is ModuleModel)
            {
                HandlerInfo.ToolboxSelectedItem = (ModuleModel)grid.DataContext;
            }

            HandlerInfo.IsCreateNewItem = true;
            HandlerInfo.IsLeaveDeleteBase = false;
            HandlerInfo.IsEnterDeleteBase = true;
        }
        private void ModulesControl_Lock()
        {
            // Hidden keeps the mask's layout slot while it is not shown.
            m_LockMask.Visibility = Visibility.Visible;
        }

        private void ModulesControl_Unock()
        {
            m_LockMask.Visibility = Visibility.Hidden;
        }

        //锁
        public void LockMaskSwitchFull()
        {
            ModulesControl_Lock();
        }
        public void LockMaskSwitchNone()
        {
            ModulesControl_Unock();
        }
    }
}
