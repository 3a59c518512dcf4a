// Stand-in for 3DTools (not served by any registry here): only the members the program calls.
// The decorator hosts a Viewport3D as its content.
using System.Windows;
using System.Windows.Controls;

namespace _3DTools
{
    public class TrackballDecorator : Decorator
    {
        public UIElement Content
        {
            get { return Child; }
            set { Child = value; }
        }
    }
}
