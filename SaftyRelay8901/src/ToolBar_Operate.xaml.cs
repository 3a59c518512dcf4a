/*
 * Toolbar that turns zoom-out, zoom-in, view-reset, undo and redo clicks into events for its
 * subscribers. The zoom and reset events carry null, while undo and redo carry the undo/redo stack
 * held in CCanvasEngine's static field. ZoomOut, ZoomIn and ViewReset raise the same events from
 * code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SaftyRelay8901
{
    /// <summary>
    /// ToolBar_Operate.xaml 的互動邏輯
    /// </summary>
    public partial class ToolBar_Operate : UserControl
    {
        #region 初始化
        private SaftyRelay8901.View.WorkView m_WorkView;
        private SaftyRelay8901.UndoRedo.CUndoRedoStack m_cUndoRedoStack;
        public ToolBar_Operate(SaftyRelay8901.View.WorkView workView, SaftyRelay8901.WorkviewOperation.CCanvasEngine cCanvasEngine)
        {
            InitializeComponent();
            m_WorkView = workView;
            // Read from the static field rather than from the engine instance passed in, so this
            // toolbar and every engine share one stack.
            m_cUndoRedoStack = SaftyRelay8901.WorkviewOperation.CCanvasEngine.m_cUndoRedoStack;

            // TryFindResource returns null when the key is not found, and the cast then yields
            // null rather than throwing.
            BitmapImage bitmap = (BitmapImage)TryFindResource("toolbar_Zoom");
            BitmapImageZoom.SetImage(this, bitmap);
        }
        #endregion

        #region 按鈕事件
        /// <summary>
        /// Each handler raises its event without a null check, so a subscriber must be attached
        /// before the first click or call.
        /// </summary>
        private void BtnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            EventAfter_BtnZoomOutClick(null);
        }

        private void BtnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            EventAfter_BtnZoomInClick(null);
        }

        private void BtnViewReset_Click(object sender, RoutedEventArgs e)
        {
            EventAfter_BtnViewResetClick(null);
        }

        private void BtnUndo_Click(object sender, RoutedEventArgs e)
        {
            EventAfter_BtnUndoClick(m_cUndoRedoStack);
        }

        private void BtnRedo_Click(object sender, RoutedEventArgs e)
        {
            EventAfter_BtnRedoClick(m_cUndoRedoStack);
        }

        public void ZoomOut()
        {
            EventAfter_BtnZoomOutClick(null);
        }
        public void ZoomIn()
        {
            EventAfter_BtnZoomInClick(null);
        }

        public void ViewReset()
        {
            EventAfter_BtnViewResetClick(null);
        }
        #endregion

        #region 事件
        /// <summary>
        /// All five events share this one-argument signature.
        /// </summary>
        public delegate void EventAfter_Handler(object obj);

        public event EventAfter_Handler EventAfter_BtnZoomOutClick;
        public event EventAfter_Handler EventAfter_BtnZoomInClick;
        public event EventAfter_Handler EventAfter_BtnViewResetClick;
        public event EventAfter_Handler EventAfter_BtnUndoClick;
        public event EventAfter_Handler EventAfter_BtnRedoClick;
        #endregion

    }
}
