// Stand-in for SharpVectors (not served by any registry here): reads the <path> shapes of an SVG file
// (path data, fill, stroke, stroke-width, inherited through <g>) into a WPF DrawingGroup.
// Other SVG elements and transforms are skipped.
using System.Globalization;
using System.IO;
using System.Windows.Media;
using System.Xml.Linq;
using SharpVectors.Renderers.Wpf;

namespace SharpVectors.Converters
{
    public class FileSvgReader
    {
        /// <summary>
        /// This stub ignores both arguments, whereas SharpVectors uses the drawing settings to
        /// shape the drawing it builds.
        /// </summary>
        public FileSvgReader(WpfDrawingSettings settings, bool isEmbedded)
        {
        }

        public DrawingGroup Read(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            DrawingGroup group = ReadGroup(root, Brushes.Black, null, 1);
            group.Freeze();
            return group;
        }

        private static DrawingGroup ReadGroup(XElement element, Brush fill, Brush stroke, double strokeWidth)
        {
            var group = new DrawingGroup();
            foreach (XElement child in element.Elements())
            {
                Brush childFill = ReadBrush(child, "fill", fill);
                Brush childStroke = ReadBrush(child, "stroke", stroke);
                double childWidth = double.TryParse(ReadStyle(child, "stroke-width"), NumberStyles.Float, CultureInfo.InvariantCulture, out double w) ? w : strokeWidth;
                if (child.Name.LocalName == "g")
                {
                    group.Children.Add(ReadGroup(child, childFill, childStroke, childWidth));
                }
                else if (child.Name.LocalName == "path" && child.Attribute("d") != null)
                {
                    Geometry geometry = Geometry.Parse(child.Attribute("d").Value);
                    group.Children.Add(new GeometryDrawing(childFill, childStroke == null ? null : new Pen(childStroke, childWidth), geometry));
                }
            }
            return group;
        }

        private static string ReadStyle(XElement element, string name)
        {
            string style = (string)element.Attribute("style");
            if (style != null)
            {
                foreach (string part in style.Split(';'))
                {
                    string[] pair = part.Split(':');
                    if (pair.Length == 2 && pair[0].Trim() == name)
                        return pair[1].Trim();
                }
            }
            return (string)element.Attribute(name);
        }

        private static Brush ReadBrush(XElement element, string name, Brush inherited)
        {
            string value = ReadStyle(element, name);
            if (value == null || value == "inherit")
                return inherited;
            if (value == "none")
                return null;
            try
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
            }
            catch (System.FormatException)
            {
                return inherited;
            }
        }
    }
}
