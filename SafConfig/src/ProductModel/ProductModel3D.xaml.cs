/*
 * Shows a 3D model whose Viewport3D is parsed from XAML bytes into m_Trackball. The buttons
 * rebuild the viewport from the stored bytes, and two of them then apply a fixed camera and
 * rotation preset. Ctrl plus the mouse wheel zooms the control's 2D render transform around the
 * cursor.
 */
using _3DTools;
using LocalTool.Tools;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace SafConfig.ProductModel
{
    /// <summary>
    /// ProductModel3D.xaml 的交互逻辑
    /// </summary>

    public partial class ProductModel3D : UserControl
  
    {
        public ProductModel3D()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets m_bytes, which every button handler reloads from.
        /// </summary>
        public ProductModel3D(byte[] viewportXaml)
        {
            InitializeComponent();
            m_bytes = viewportXaml;
            Reset(m_bytes);
        }

        private void Reset(byte[] viewportXaml)
        {
            // Parsing anew each time gives a fresh viewport, dropping any rotation made with the
            // trackball.
            Stream strm = new MemoryStream(viewportXaml);
            m_Trackball.Content = (Viewport3D)System.Windows.Markup.XamlReader.Load(strm);
            strm.Dispose();
        }
        byte[] m_bytes;
        private void M_ProductInfo_Click(object sender, RoutedEventArgs e)
        {
            Reset(m_bytes);
            Viewport3D viewport3D = m_Trackball.Content as Viewport3D;
            // The loaded XAML must use an OrthographicCamera, and its first child must be a
            // ModelVisual3D whose transform is a RotateTransform3D holding an AxisAngleRotation3D;
            // otherwise these casts fail.
            var _v3dCamera = viewport3D.Camera as OrthographicCamera;
            _v3dCamera.LookDirection = new Vector3D() { X = -0.577382, Y = -0.077288, Z = -0.577382 };
            _v3dCamera.Position = new Point3D() { X = 0.158318, Y = 0.043167, Z = 0.166007 };
            ((AxisAngleRotation3D)((RotateTransform3D)(viewport3D.Children[0] as ModelVisual3D).Transform).Rotation).Angle = 45;
        }

        private void M_PortInfo_Click(object sender, RoutedEventArgs e)
        {
            Reset(m_bytes);
            Viewport3D viewport3D = m_Trackball.Content as Viewport3D;
            var _v3dCamera = viewport3D.Camera as OrthographicCamera;
            // Differs from the product preset only in the Y of direction and position and in the
            // angle, -45 instead of 45.
            _v3dCamera.LookDirection = new Vector3D() { X = -0.577382, Y = -1, Z = -0.577382 };
            _v3dCamera.Position = new Point3D() { X = 0.158318, Y = 0.243167, Z = 0.166007 };
            ((AxisAngleRotation3D)((RotateTransform3D)(viewport3D.Children[0] as ModelVisual3D).Transform).Rotation).Angle = -45;
        }

        private void M_Reset_Click(object sender, RoutedEventArgs e)
        {
            Reset(m_bytes);
        }

        private void TrackballDecorator_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var point = e.GetPosition(this);
            Point LS_point;
            Point RS_point;
            double dx;
            double dy;
            // Without Ctrl the wheel does nothing here. Scrolling up scales by 1.05 and down by
            // 0.95, so one step each way leaves 0.9975, not 1.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Delta > 0)
                {
                    point.X = point.X - View_originOffsetX;
                    point.Y = point.Y - View_originOffsetY;

                    LS_point = new Point(sfr.CenterX, sfr.CenterY);
                    // Scaling about a center leaves that center fixed, so RS_point equals LS_point
                    // and dx reduces to Screen_point.X minus View_point.X.
                    RS_point = sfr.Transform(LS_point);

                    // View_point is the cursor mapped back through the current render transform.
                    // Making it the new scale center and shifting by dx keeps it under the cursor:
                    // a cursor at X 200 that maps back to 190 gives tlt.X 10.
                    Point View_point = m_Trackball.RenderTransform.Inverse.Transform(point);
                    Point Screen_point = point;
                    dx = Screen_point.X - RS_point.X - View_point.X + LS_point.X;
                    dy = Screen_point.Y - RS_point.Y - View_point.Y + LS_point.Y;
                    tlt.X = dx;
                    tlt.Y = dy;

                    sfr.CenterX = View_point.X;
                    sfr.CenterY = View_point.Y;
                    sfr.ScaleX = sfr.ScaleX * 1.05;
                    sfr.ScaleY = sfr.ScaleY * 1.05;
                }
                else
                {
                    // Same steps as the zoom-in branch, with the smaller factor.
                    point.X = point.X - View_originOffsetX;
                    point.Y = point.Y - View_originOffsetY;

                    LS_point = new Point(sfr.CenterX, sfr.CenterY);
                    RS_point = sfr.Transform(LS_point);

                    Point View_point = m_Trackball.RenderTransform.Inverse.Transform(point);
                    Point Screen_point = point;
                    dx = Screen_point.X - RS_point.X - View_point.X + LS_point.X;
                    dy = Screen_point.Y - RS_point.Y - View_point.Y + LS_point.Y;
                    tlt.X = dx;
                    tlt.Y = dy;

                    sfr.CenterX = View_point.X;
                    sfr.CenterY = View_point.Y;
                    sfr.ScaleX = sfr.ScaleX * 0.95;
                    sfr.ScaleY = sfr.ScaleY * 0.95;
                }

            }

        }
        double View_originOffsetX;
        double View_originOffsetY;
    }
}
