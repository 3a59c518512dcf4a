/*
 * Holds static drag and mouse state shared by the module list and the work view. It stores the
 * current MouseState, the module picked in the toolbox, and flags that the mouse handlers set and
 * test to decide whether a release creates a module. Every value is a plain static field or
 * property, read and written directly by those handlers.
 */
using SaftyRelay8901.Database;
using System.Windows.Controls;

namespace SaftyRelay8901.WorkviewOperation
{
    public static class HandlerInfo
    {
        public static MouseState MouseState = MouseState.Normal;

        private static bool isLeaveToolBox = false;
        /// <summary>
        /// isEnterWorkPanel and isCreateNewItem start true; the module list's preview press sets
        /// both to false before each gesture.
        /// </summary>
        private static bool isEnterWorkPanel = true;
        private static bool isCreateNewItem = true;
        private static bool isEnterDeleteBase = false;
        private static bool isLeaveDeleteBase = false;
        private static bool isDeleteKeyDown = false;
        private static bool isDeleteAll = false;
        private static bool isDoubleClick = false;
        /// <summary>
        /// An int rather than a bool; the module list's Grid_MouseUp only creates a module when it
        /// equals 0.
        /// </summary>
        private static int isCompleteCreateNewItem = 0;
        private static bool isLining = false;
        private static bool isLeaveWindow = false;

        //是否允许离开模块区域
        public static bool IsLeaveToolBox
        {
            get { return isLeaveToolBox; }
            set { isLeaveToolBox = value; }
        }
        //是否允许进入工作面版
        public static bool IsEnterWorkPanel
        {
            get { return isEnterWorkPanel; }
            set { isEnterWorkPanel = value; }
        }
        //是否允许进行创建新项模块拖拽
        public static bool IsCreateNewItem
        {
            get { return isCreateNewItem; }
            set { isCreateNewItem = value; }
        }
        //是否允许进行删除工作面版拖拽
        public static bool IsEnterDeleteBase
        {
            get { return isEnterDeleteBase; }
            set { isEnterDeleteBase = value; }
        }
        //是否允许离开删除模块拖拽
        public static bool IsLeaveDeleteBase
        {
            get { return isLeaveDeleteBase; }
            set { isLeaveDeleteBase = value; }
        }
        public static bool IsDeleteKeyDown
        {
            get { return isDeleteKeyDown; }
            set { isDeleteKeyDown = value; }
        }
        public static bool IsDeleteAll
        {
            get { return isDeleteAll; }
            set { isDeleteAll = value; }
        }
        public static bool IsDoubleClick
        {
            get { return isDoubleClick; }
            set { isDoubleClick = value; }
        }

        public static int IsCompleteCreateNewItem
        {
            get { return isCompleteCreateNewItem; }
            set { isCompleteCreateNewItem = value; }
        }

        public static bool IsLining
        {
            get { return isLining; }
            set { isLining = value; }
        }
        public static bool IsLeaveWindow
        {
            get { return isLeaveWindow; }
            set { isLeaveWindow = value; }
        }
        /// <summary>
        /// Set by a press on a toolbox item and never cleared by the module list. The work view
        /// starts module or attribute drags only while it is non-null.
        /// </summary>
        public static ModuleModel ToolboxSelectedItem;
    }


}
