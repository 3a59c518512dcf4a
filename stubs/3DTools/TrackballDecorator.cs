// Stand-in for 3DTools (not served by any registry here): only the members the program calls.
// The decorator hosts a Viewport3D as its content; dragging with the left button rotates the
// scene's camera about the origin, as a trackball.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace _3DTools
{
    public class Viewport3DDecorator : Decorator
    {
        public UIElement Content
        {
            get { return Child; }
            set { Child = value; }
        }
    }

    public class TrackballDecorator : Viewport3DDecorator
    {
        private Point lastPosition;
        private readonly QuaternionRotation3D rotation = new QuaternionRotation3D();

        public TrackballDecorator()
        {
            // A transparent background makes the whole area take the mouse.
            Background = Brushes.Transparent;
        }

        public Brush Background { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            lastPosition = e.GetPosition(this);
            CaptureMouse();
            if ((Content as Viewport3D)?.Camera is Camera camera)
            {
                camera.Transform = new RotateTransform3D(rotation);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured || ActualWidth == 0 || ActualHeight == 0)
            {
                return;
            }
            Point position = e.GetPosition(this);
            Vector delta = position - lastPosition;
            lastPosition = position;
            if (delta.Length == 0)
            {
                return;
            }
            // The drag turns the scene about the axis at right angles to it, 180 degrees across
            // the whole width.
            Vector3D axis = new Vector3D(-delta.Y, -delta.X, 0);
            double angle = 180 * delta.Length / Math.Max(ActualWidth, ActualHeight);
            rotation.Quaternion = new Quaternion(axis, angle) * rotation.Quaternion;
        }
    }
}
