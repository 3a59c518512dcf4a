// Stand-in for SharpVectors (not served by any registry here): only the members LocalTool's CImageTool calls.
namespace SharpVectors.Renderers.Wpf
{
    public class WpfDrawingSettings
    {
        public bool IncludeRuntime { get; set; }
    }
}
