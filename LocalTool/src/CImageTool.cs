/*
 * Turns WPF elements and SVG files into images for PDF output built with iTextSharp. SVG files are
 * parsed into DrawingImage objects and cached by path. A FrameworkElement is laid out if needed
 * and rendered into a RenderTargetBitmap. That bitmap is then saved to disk, stored as an
 * iTextSharp Image in a static dictionary keyed by file name, or cut into landscape A4-sized tiles
 * with blank tiles dropped. The Create/TryCreate methods later read those files or cached images
 * back and apply scale, rotation and position. The instance field dpi sets the pixel density of
 * every render and tile size, and some save methods lower it to 96 for later calls on the same
 * instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SharpVectors.Converters;
using SharpVectors.Renderers.Wpf;
using Color = System.Drawing.Color;
using Drawing = System.Windows.Media.Drawing;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Windows.Size;
using Brushes = System.Windows.Media.Brushes;
using iTextSharp;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Image = iTextSharp.text.Image;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Threading;
using System.Drawing;

namespace LocalTool.Tools
{
    public class CImageTool
    {
        /// <summary>
        /// Shared across all instances and filled only by SaveImage with ifSavingByMemoryCache set.
        /// It is created on first use by SaveImage, SaveImageOld or SaveImageCop, so TryCreateImage
        /// and the cached branch of CreateImage need one of those to have run first. It is emptied
        /// by ClearImageCache.
        /// </summary>
        private static ConcurrentDictionary<string, Image> images;

        /// <summary>
        /// Joins the parts with no separator, so path must end with one: "icons/" and "logo" give
        /// "icons/logo.svg".
        /// </summary>
        public static DrawingImage ReadSvgImage(string path, string name)
        {
            return ReadSvgImage(path + name + ".svg");
        }

        /// <summary>
        /// Cache of parsed SVGs, searched linearly by exact path string; entries are never removed.
        /// </summary>
        private static List<ProductIntroduction> productIntroductionImage = new List<ProductIntroduction>();

        public static DrawingImage ReadSvgImage(string pathName)
        {
            // A cache hit returns the same DrawingImage object that earlier callers received, so
            // the file is read only once per distinct path string.
            var matchedItems = productIntroductionImage.Where(c => c.DrawingImagePath == pathName).ToList();
            if (matchedItems.Count > 0) return matchedItems[0].DrawingImageObj;

            string path = pathName;
            DrawingImage img = new DrawingImage();
            // IncludeRuntime adds SharpVectors runtime information to the produced drawing.
            FileSvgReader FSR = new FileSvgReader(new WpfDrawingSettings() { IncludeRuntime = true }, false);
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                DrawingGroup DG = FSR.Read(fs);
                img.Drawing = DG;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            // The entry is added even when opening or parsing failed, so a missing or bad file is
            // cached as an empty DrawingImage and is never retried for that path.
            productIntroductionImage.Add(new ProductIntroduction()
            {
                DrawingImagePath = pathName,
                DrawingImageObj = img
            });
            return img;
        }

        /// <summary>
        /// Returns null on any read or decode failure.
        /// </summary>
        public static BitmapImage GetIconImage(string path)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, (int)fs.Length);
                var bitmapImage = new BitmapImage();
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    bitmapImage.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the MemoryStream can be
                    // disposed when the using block ends and the returned BitmapImage stays
                    // usable.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = ms;
                    bitmapImage.EndInit();
                }

                return bitmapImage;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        ///加载图片
        /// </summary>
        public static Image TryCreateImage(string path, float percentage = 1f, float rotationDegrees = 0f, float width = 0f, float height = 0f, float x = 0f, float y = 0f)
        {
            // The Image is the instance held in the dictionary, not a copy, so the scale, rotation
            // and position set below stay on it for later lookups of the same key. An unknown key
            // returns null.
            images.TryGetValue(path, out var image);
            if (image == null)
            {
                return null;
            }

            // percentage is a fraction; 0.5 becomes ScalePercent(50).
            image.ScalePercent(percentage * 100f);
            // The absolute size applies only when both limits are positive and the image is larger
            // than both. It then replaces the percentage scale, and the aspect ratio is not kept.
            if (width > 0f && height > 0f && image.Width > width && image.Height > height)
            {
                image.ScaleAbsolute(width, height);
            }

            image.Alignment = Image.MIDDLE_ALIGN;
            image.RotationDegrees = rotationDegrees;
            // Both coordinates must be positive; if either is 0 the image keeps flow layout
            // instead of a fixed position.
            if (x > 0f && y > 0f)
            {
                image.SetAbsolutePosition(x, y);
            }

            return image;
        }


        /// <summary>
        /// 从磁盘加载图片
        /// </summary>
        public static Image TryCreateImageFromLocal(string path, float percentage = 1f, float rotationDegrees = 0f, float width = 0f, float height = 0f, float x = 0f, float y = 0f)
        {
            Image image = null;
            try
            {
                 // Loads a new instance from the file on every call, and returns null when loading
                 // throws. Sizing and placement then follow the same rules as TryCreateImage.
                 image =Image.GetInstance(path);
                if (image == null)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

            image.ScalePercent(percentage * 100f);
            if (width > 0f && height > 0f && image.Width > width && image.Height > height)
            {
                image.ScaleAbsolute(width, height);
            }

            image.Alignment = Image.MIDDLE_ALIGN;
            image.RotationDegrees = rotationDegrees;
            if (x > 0f && y > 0f)
            {
                image.SetAbsolutePosition(x, y);
            }

            return image;
        }


        /// <summary>
        ///创建图片
        /// </summary>
        /// <param name="ifSavingByMemoryCache">是否将内存数据写入PDF。最近出现内存映射释放问题，导致生成PDF异常</param>
        public static Image CreateImage(string path, float percentage = 1f, float rotationDegrees = 0f, float width = 0f, float height = 0f, float x = 0f, float y = 0f, bool ifSavingByMemoryCache = false)
        {
            Image image = null;
            // With the flag set, path is the fileName key used by SaveImage and nothing is read
            // from disk. Without it, the file is loaded, and a load failure throws instead of
            // returning null.
            if (ifSavingByMemoryCache)
            {
                images.TryGetValue(path, out image);
            }
            else
            {
                image = Image.GetInstance(path);
            }
            if (image == null)
            {
                return null;
            }

            image.ScalePercent(percentage * 100f);
            if (width > 0f && height > 0f && image.Width > width && image.Height > height)
            {
                image.ScaleAbsolute(width, height);
            }

            image.Alignment = Image.MIDDLE_ALIGN;
            image.RotationDegrees = rotationDegrees;
            if (x > 0f && y > 0f)
            {
                image.SetAbsolutePosition(x, y);
            }

            return image;
        }


        /// <summary>
        /// Render resolution. 96 makes one pixel equal one WPF unit. At 300, an 800-unit-wide
        /// element gives a 2500-pixel-wide bitmap.
        /// </summary>
        private int dpi = 300;
        public static void ClearImageCache()
        {
            images?.Clear();
        }
        private object _lock = new object();

        /// <summary>
        /// Renders item once at full size. With ifSavingByMemoryCache it stores a BMP-backed
        /// iTextSharp Image under fileName for CreateImage to fetch. Otherwise it writes a file at
        /// fileName.
        /// </summary>
        public void SaveImage(FrameworkElement item, string fileName, bool ForcedRendering = false, double MatrixTransform = 1, bool ifSavingByMemoryCache = false)
        {
            var stopwatch = Stopwatch.StartNew();

            if (ifSavingByMemoryCache)
            {
                // This sets the instance-wide dpi. Every later render on this instance, including
                // calls without the flag, stays at 96 until dpi is assigned again.
                dpi = 96;
                if (images == null)
                {
                    images = new ConcurrentDictionary<string, Image>();
                }
            }

            // An element that has never been laid out reports 0×0, so Refactoring measures and
            // arranges it first. ForcedRendering does this even when a size exists.
            if (item.ActualWidth == 0 && item.ActualHeight == 0 || ForcedRendering)
            {
                Refactoring(item);
            }

            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S0 " + stopwatch.ElapsedMilliseconds.ToString()));

            // MatrixTransform scales these two values, but the render size below is taken from
            // bigX and bigY, which use the unscaled actual size.
            int imageWidth = (int)(MatrixTransform * item.ActualWidth);
            int imageHeitht = (int)(MatrixTransform * item.ActualHeight);
            int bigX = Math.Max((int)item.ActualWidth, (int)item.ActualWidth);
            int bigY = Math.Max((int)item.ActualHeight, (int)item.ActualHeight);
            stopwatch.Restart();
            var datasourceValue = UISaveToImage(item, bigX, bigY, imageWidth, imageHeitht);
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S0.1 " + stopwatch.ElapsedMilliseconds.ToString()));

            if (datasourceValue != null)
            {
                stopwatch.Restart();
                // The GDI+ Bitmap is disposed at the end of the block in both branches. The
                // iTextSharp Image is built from encoded bytes, not from the Bitmap.
                using (Bitmap bitmap = ImageSourceToBitmap(datasourceValue))
                {
                    if (ifSavingByMemoryCache)
                    {
                        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S1 " + stopwatch.ElapsedMilliseconds.ToString()));
                        stopwatch.Restart();
                        var image = Image.GetInstance(ConvertBitmapToByteArray(bitmap));

                        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S2 " + stopwatch.ElapsedMilliseconds.ToString()));
                        stopwatch.Restart();
                        // TryAdd leaves an existing entry in place, so saving again under the same
                        // fileName keeps the first image until ClearImageCache runs.
                        images.TryAdd(fileName, image);
                    }
                    else
                    {
                        bitmap.Save(fileName); //直接保存图片给PDF用了
                        Thread.Sleep(100);
                    }
                    Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S3 " + stopwatch.ElapsedMilliseconds.ToString()));
                }
            }

        }

        /// <summary>
        /// Encodes as uncompressed BMP so that Image.GetInstance(byte[]) can read the bytes as an
        /// image.
        /// </summary>
        public static byte[] ConvertBitmapToByteArray(Bitmap bitmap)
        {
            using (var memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Bmp);
                return memoryStream.ToArray();
            }
        }


        /// <summary>
        /// 旧的有bug的实现
        /// </summary>
        public void SaveImageOld(FrameworkElement item, string fileName, bool ForcedRendering = false, double MatrixTransform = 1)
        {
            // Always writes the bitmap to fileName and never uses the dictionary, although the
            // dictionary is still created here.
            if (images == null)
            {
                images = new ConcurrentDictionary<string, Image>();
            }

            if (item.ActualWidth == 0 && item.ActualHeight == 0 || ForcedRendering)
            {
                Refactoring(item);
            }

            int imageWidth = (int)(MatrixTransform * item.ActualWidth);
            int imageHeitht = (int)(MatrixTransform * item.ActualHeight);
            int bigX = Math.Max((int)item.ActualWidth, (int)item.ActualWidth);
            int bigY = Math.Max((int)item.ActualHeight, (int)item.ActualHeight);
            var datasourceValue = UISaveToImage(item, bigX, bigY, imageWidth, imageHeitht);

            if (datasourceValue != null)
            {
                Bitmap bitmap = ImageSourceToBitmap(datasourceValue);
                bitmap.Save(fileName);
                Thread.Sleep(100);
                bitmap.Dispose();
            }
        }


        /// <summary>
        /// Throws ArgumentNullException for a null source. Otherwise it encodes the source's first
        /// frame as BMP and returns the bytes.
        /// </summary>
        public static byte[] ConvertBitmapSourceToByteArray(BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
            {
                throw new ArgumentNullException(nameof(bitmapSource));
            }

            BitmapEncoder encoder = new BmpBitmapEncoder(); // 或使用其他编码器类，如PngBitmapEncoder或JpegBitmapEncoder
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher, so a caller on a worker thread blocks until layout is done.
        /// </summary>
        public void Refactoring(FrameworkElement item)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                item.InvalidateArrange();
                item.UpdateLayout();
                Size desiredSize = RetrieveDesiredSize(item);
                Rect rect = new Rect(0.0, 0.0, desiredSize.Width, desiredSize.Height);
                // Measuring with infinite space gives the element its natural size. Arrange with
                // that size updates ActualWidth and ActualHeight for the caller. An element under
                // 1×1 is not arranged here.
                if (rect.Width >= 1.0 && rect.Height >= 1.0)
                {
                    RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)desiredSize.Width, (int)desiredSize.Height, dpi, dpi, PixelFormats.Pbgra32);
                    item.Arrange(rect);
                    renderTarget.Render(item);
                }
            });
        }

        /// <summary>
        /// imageSource must be a BitmapSource, or the cast throws. Pbgra32 and Format32bppPArgb use
        /// the same premultiplied BGRA byte order, so the pixels are copied straight into the
        /// locked GDI+ memory without conversion.
        /// </summary>
        public Bitmap ImageSourceToBitmap(ImageSource imageSource)
        {
            BitmapSource bitmapSource = (BitmapSource)imageSource;
            Bitmap bmp = null;
             
            Application.Current.Dispatcher.Invoke(() =>
                { 
                    bmp = new Bitmap(
                          bitmapSource.PixelWidth,
                        bitmapSource.PixelHeight,
                          System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                      System.Drawing.Imaging.BitmapData data = bmp.LockBits(
                          new Rectangle(System.Drawing.Point.Empty, bmp.Size),
                          System.Drawing.Imaging.ImageLockMode.WriteOnly,
                          System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                      // Int32Rect.Empty copies the whole source. The buffer size and stride come
                      // from the locked GDI+ data, so the rows line up with the Bitmap's layout.
                      bitmapSource.CopyPixels(
                          Int32Rect.Empty,
                          data.Scan0,
                          data.Height * data.Stride,
                          data.Stride);
                      bmp.UnlockBits(data);
                });
            return bmp;
        }

        /// <summary>
        /// Returns null only when both sizes are zero or negative. A white background is drawn
        /// unless isNeedDrawBackground is false, in which case uncovered areas stay transparent.
        /// </summary>
        public RenderTargetBitmap UISaveToImage(FrameworkElement ui, int bigX, int BigY, int width, int height, bool isNeedDrawBackground = true)
        {
            if (bigX <= 0 && BigY <= 0)
            {
                return null;
            }

            // Converts WPF units to pixels at the current dpi. At dpi 300, bigX 800 gives 2500
            // pixels, and the bitmap's dpi makes those 2500 pixels span exactly 800 units again.
            int pixelWidth = (int)((double)bigX * dpi / 96.0);
            int pixelHeight = (int)((double)BigY * dpi / 96.0);
            RenderTargetBitmap renderTarget = null;
            Application.Current.Dispatcher.Invoke(() =>
            {
                renderTarget = new RenderTargetBitmap(pixelWidth, pixelHeight, dpi, dpi,
                    PixelFormats.Pbgra32);
                DrawingVisual drawingVisual = new DrawingVisual();
                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    if (isNeedDrawBackground)
                    {
                        // This rectangle is given in pixels but drawn in WPF units, so at dpi
                        // above 96 it reaches past the bitmap and still covers all of it.
                        drawingContext.DrawRectangle(Brushes.White, null,
                            new Rect(0.0, 0.0, pixelWidth, pixelHeight));
                    }
                    // The VisualBrush stretches the element's current appearance over bigX×BigY
                    // units, which fills the bitmap completely.
                    drawingContext.DrawRectangle(new VisualBrush(ui), null,
                        new Rect(0.0, 0.0, bigX, BigY));
                }

                renderTarget.Render(drawingVisual);
            });
            return renderTarget;
        }

        /// <summary>
        /// Infinite available space lets the control report its unconstrained natural size.
        /// </summary>
        private static Size RetrieveDesiredSize(FrameworkElement control)
        {
            control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return control.DesiredSize;
        }


        #region 分页处理图片保存

        /// <summary>
        /// 分页处理图片保存，会加载所有的图片到内存，大内存
        /// </summary>
        public List<Image> SaveVisualToImages(FrameworkElement item, string fileName, bool ForcedRendering = false, double MatrixTransform = 1)
        {
            // This local list shadows the static dictionary, so this method caches nothing. Every
            // tile stays in memory as an iTextSharp Image in the returned list.
            var images = new List<Image>();
            var stopwatch = Stopwatch.StartNew();
            if (item.ActualWidth == 0 && item.ActualHeight == 0 || ForcedRendering)
            {
                Refactoring(item);
            }
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S0 " + stopwatch.ElapsedMilliseconds.ToString()));
            int imageWidth = (int)(MatrixTransform * item.ActualWidth);
            int imageHeitht = (int)(MatrixTransform * item.ActualHeight);

            // The element is measured and arranged again on the UI thread, so the actual size read
            // next reflects its unconstrained natural size.
            Application.Current.Dispatcher.Invoke(() =>
            {
                item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                item.Arrange(new Rect(new Size(item.DesiredSize.Width, item.DesiredSize.Height)));
            });
            int bigX = Math.Max((int)item.ActualWidth, (int)item.ActualWidth);
            int bigY = Math.Max((int)item.ActualHeight, (int)item.ActualHeight);

            stopwatch.Restart();
            Size SourceSize = new Size(item.ActualWidth, item.ActualHeight);
            Size zoomSize;
            // With the same size passed as source and target, Zoom returns that size unchanged;
            // see the trace at Zoom.
            Zoom(SourceSize, SourceSize, out zoomSize);
            bigX = (int)zoomSize.Width;
            bigY = (int)zoomSize.Height;
            // Rendered without a background, so areas the element does not paint stay transparent.
            // IsBitmapEmpty then treats those tiles as black and drops them.
            var datasourceValue = UISaveToImage(item, bigX, bigY, imageWidth, imageHeitht, false);
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S0.1 " + stopwatch.ElapsedMilliseconds.ToString()));
            if (datasourceValue != null)
            {
                // The tile split uses pixel dimensions, because the render is dpi/96 times larger
                // than the element's units.
                images = SaveVisualAsImages(new Size(datasourceValue.PixelWidth, datasourceValue.PixelHeight), datasourceValue);
            }

            return images;
        }


        /// <summary>
        /// 分页条件下，因为每次会生成较大图片，先切割成小片，然后保存  内存效率较高，但是比较耗时
        /// </summary>
        public List<Image> SaveVisualToLocalImages(FrameworkElement item, string fileName, bool ForcedRendering = false, double MatrixTransform = 1)
        {
            // Renders tile by tile straight from the element instead of one large bitmap, and
            // writes each non-blank tile to disk. The returned list stays empty, so tiles reach
            // callers only as files.
            var images = new List<Image>();
            var stopwatch = Stopwatch.StartNew();
            if (item.ActualWidth == 0 && item.ActualHeight == 0 || ForcedRendering)
            {
                Refactoring(item);
            }
            int imageWidth = (int)(MatrixTransform * item.ActualWidth);
            int imageHeitht = (int)(MatrixTransform * item.ActualHeight);
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S0 " + stopwatch.ElapsedMilliseconds.ToString()));
              
            int bigX = Math.Max((int)item.ActualWidth, (int)item.ActualWidth);
            int bigY = Math.Max((int)item.ActualHeight, (int)item.ActualHeight);

            stopwatch.Restart();
            Size SourceSize = new Size(item.ActualWidth, item.ActualHeight);
            Size zoomSize;
            // Zoom keeps the element's size here; the bigX and bigY produced are passed on but the
            // tiling overload reads the element's RenderSize itself.
            Zoom(SourceSize, SourceSize, out zoomSize);
            bigX = (int)zoomSize.Width;
            bigY = (int)zoomSize.Height;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S0.1 " + stopwatch.ElapsedMilliseconds.ToString()));
            var all =   SaveVisualAsCropBitmaps(new Size(bigX, bigY), item);
            if (all!=null)
            {
                stopwatch.Restart();
                for (int i = 0; i < all.Count; i++)
                {
                    using (Bitmap bitmap = ImageSourceToBitmap(all[i]))
                    {
                        // Names drop the last extension and add the tile index: "out/report.png"
                        // becomes "out/report_0.Png", "out/report_1.Png" and so on. Blank tiles
                        // were already removed, so the indexes have no gaps.
                        string filenametemp = $"{RemoveLastExtension(fileName)}_{i}.Png";
                        bitmap.Save(filenametemp); //直接保存图片给PDF用了 
                        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss:ffff 生成图片S3 " + stopwatch.ElapsedMilliseconds.ToString()));
                    }
                }
            }
            return images;
        }

        /// <summary>
        /// Cuts at the last dot anywhere in the string, so "dir.v2/report" becomes "dir". A path
        /// with no dot is returned unchanged.
        /// </summary>
        public string RemoveLastExtension(string path)
        {
            int lastDotIndex = path.LastIndexOf('.');
            if (lastDotIndex > -1)
            {
                return path.Substring(0, lastDotIndex);
            }
            return path;
        }

        /// <summary>
        ///     A源大小 targetSize目标大小
        /// </summary>
        public void Zoom(Size sourceSize, Size targetSize, out Size zoomSize)
        {
            double width = 0;
            double height = 0;
            double maxHeidth = targetSize.Height;
            double maxWidth = targetSize.Width;
            // The outer test compares width with both limits. Tracing 800×600 passed as both
            // sizes: 800 > 600 enters, 800*600 > 800*800 is false, so height = 600 and width =
            // 800*600/600 = 800. The size comes back unchanged.
            if (sourceSize.Width > maxHeidth || sourceSize.Width > maxWidth)
            {
                if (sourceSize.Width * maxHeidth > sourceSize.Width * maxWidth)
                {
                    width = maxWidth;
                    height = maxWidth * sourceSize.Height / sourceSize.Width;
                }
                else
                {
                    height = maxHeidth;
                    width = sourceSize.Width * maxHeidth / sourceSize.Height;
                }
            }
            else
            {
                width = sourceSize.Width;
                height = sourceSize.Height;
            }

            zoomSize = new Size(width, height);
        }

        #endregion

        #region 将矢量和画布转换为图片完美解决方案

        /// <summary>
        /// v将矢量和画布转换为图片
        /// </summary>
        public void SaveImageCop(FrameworkElement item, string fileName, bool ForcedRendering = false, double MatrixTransform = 1)
        {
            // Ensures the static dictionary exists, renders at 96 dpi and writes tile files
            // through SaveVisualToLocalImages. The dpi change stays on this instance afterwards.
            try
            {
                if (images == null)
                {
                    images = new ConcurrentDictionary<string, Image>();
                }
                var stopwatch = Stopwatch.StartNew();
                dpi = 96;
                SaveVisualToLocalImages(item, fileName, ForcedRendering, MatrixTransform);
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Splits an already rendered bitmap into tiles the size of a landscape A4 page at the
        /// current dpi. Tiles are visited row by row, left to right. Each non-blank tile becomes a
        /// BMP-encoded iTextSharp Image.
        /// </summary>
        public List<Image> SaveVisualAsImages(Size sourceSize, BitmapSource renderTargetBitmap)
        {
            var images = new List<Image>();

            // A4 in iTextSharp is 595×842 points, used here with its long side as the tile width.
            // At dpi 300 the tiles are 2631×1859 pixels.
            int chunkWidth = (int)(PageSize.A4.Height * dpi / 96);
            int chunkHeight = (int)(PageSize.A4.Width * dpi / 96);

            // 计算图像需要分割成多少块
            int chunksHorizontal = (int)Math.Ceiling(sourceSize.Width / chunkWidth);
            // A 5000×3000 source at dpi 300 gives 2 columns and 2 rows. The right column is 5000 -
            // 2631 = 2369 pixels wide and the bottom row 3000 - 1859 = 1141 high.
            int chunksVertical = (int)Math.Ceiling(sourceSize.Height / chunkHeight);

            // 循环遍历每一小块
            for (int i = 0; i < chunksVertical; i++)
            {
                for (int j = 0; j < chunksHorizontal; j++)
                {
                    int offsetX = j * chunkWidth;
                    int offsetY = i * chunkHeight;

                    // 计算当前块的实际大小
                    int width = Math.Min(chunkWidth, (int)sourceSize.Width - offsetX);
                    int height = Math.Min(chunkHeight, (int)sourceSize.Height - offsetY);

                    // Cropping and the emptiness check run on the UI thread, because the rendered
                    // bitmap belongs to the dispatcher that created it.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // 创建裁剪后的位图
                        CroppedBitmap croppedBitmap = null;
                        croppedBitmap = new CroppedBitmap(renderTargetBitmap, new Int32Rect(offsetX, offsetY, width, height));

                        // 删除空白页面==================================================================
                        if (!IsBitmapEmpty(croppedBitmap))
                        {
                            var image = Image.GetInstance(ConvertBitmapSourceToByteArray(croppedBitmap));
                            images.Add(image);
                        }
                    });
                }
            }
            return images;
        }


        /// <summary>
        /// Same row-major tiling as SaveVisualAsImages, but it keeps the cropped BitmapSource
        /// objects and uses tiles twice as large.
        /// </summary>
        public List<BitmapSource> SaveVisualAsCropBitmaps(Size sourceSize, BitmapSource renderTargetBitmap)
        {
            var images = new List<BitmapSource>();

            // The doubling is applied after truncation. At dpi 96 the tiles are 842*2 = 1684 by
            // 595*2 = 1190 pixels.
            int chunkWidth = (int)((PageSize.A4.Height ) * dpi / 96) * 2;
            int chunkHeight = (int)((PageSize.A4.Width ) * dpi / 96) * 2;

            // 计算图像需要分割成多少块
            int chunksHorizontal = (int)Math.Ceiling(sourceSize.Width / chunkWidth);
            int chunksVertical = (int)Math.Ceiling(sourceSize.Height / chunkHeight);

            // 循环遍历每一小块
            for (int i = 0; i < chunksVertical; i++)
            {
                for (int j = 0; j < chunksHorizontal; j++)
                {
                    int offsetX = j * chunkWidth;
                    int offsetY = i * chunkHeight;

                    // 计算当前块的实际大小
                    int width = Math.Min(chunkWidth, (int)sourceSize.Width - offsetX);
                    int height = Math.Min(chunkHeight, (int)sourceSize.Height - offsetY);

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // 创建裁剪后的位图
                        CroppedBitmap croppedBitmap = null;
                        croppedBitmap = new CroppedBitmap(renderTargetBitmap, new Int32Rect(offsetX, offsetY, width, height));

                        // 删除空白页面==================================================================
                        if (!IsBitmapEmpty(croppedBitmap))
                        {
                            images.Add(croppedBitmap);
                        }
                    });
                }
            }
            return images;
        }

        /// <summary>
        /// Renders each tile directly from the live element, so only one tile-sized bitmap exists
        /// at a time. The size comes from the element's RenderSize, not from the sourceSize
        /// argument.
        /// </summary>
        public List<BitmapSource> SaveVisualAsCropBitmaps(Size sourceSize, FrameworkElement item)
        {
            var images = new List<BitmapSource>();

            // The A4 sides are reduced by 48 and 120 before doubling. At dpi 96 this gives
            // 1588×950-pixel tiles.
            int chunkWidth = (int)((PageSize.A4.Height - 48f) * dpi / 96 * 2);
            int chunkHeight = (int)((PageSize.A4.Width - 120f) * dpi / 96 * 2);

            // Pixel size of the whole element. At dpi 96 a 2000×1200 element gives 2 columns and 2
            // rows, with tiles 1588 and 412 wide and 950 and 250 high.
            int totalWidth = (int)(item.RenderSize.Width * dpi / 96);
            int totalHeight = (int)(item.RenderSize.Height * dpi / 96);

            // 计算图像需要分割成多少块
            int chunksHorizontal = (int)Math.Ceiling((double)totalWidth / chunkWidth);
            int chunksVertical = (int)Math.Ceiling((double)totalHeight / chunkHeight);

            // 循环遍历每一小块
            for (int i = 0; i < chunksVertical; i++)
            {
                for (int j = 0; j < chunksHorizontal; j++)
                {
                    int offsetX = j * chunkWidth;
                    int offsetY = i * chunkHeight;

                    // 计算当前块的实际大小
                    int width = Math.Min(chunkWidth, totalWidth - offsetX);
                    int height = Math.Min(chunkHeight, totalHeight - offsetY);

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        RenderTargetBitmap renderTargetBitmap=new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32);

                        // 创建Drawing对象并渲染矢量图
                        DrawingVisual vBitmapSource = new DrawingVisual();
                        // The translation, converted from pixels back to WPF units, shifts the
                        // full-size brush so this tile's window lands at the bitmap origin.
                        // Content outside the window falls off the bitmap.
                        using (DrawingContext drawingContext = vBitmapSource.RenderOpen())
                        {
                            // 设置偏移量，将vectorVisual绘制到指定位置
                            drawingContext.PushTransform(new TranslateTransform(-offsetX * 96.0 / dpi, -offsetY * 96.0 / dpi));
                            // No background is drawn, so unpainted areas are transparent and count
                            // as black in IsBitmapEmpty.
                            drawingContext.DrawRectangle(new VisualBrush(item), null, new Rect(new Size(totalWidth * 96.0 / dpi, totalHeight * 96.0 / dpi)));
                        }
                        renderTargetBitmap.Render(vBitmapSource);

                        // 删除空白页面==================================================================
                        if (!IsBitmapEmpty(renderTargetBitmap))
                        {
                            images.Add(renderTargetBitmap);
                        }
                    });
                }
            }
            return images;
        }


        /// <summary>
        /// Treats a bitmap as empty when every byte, alpha included, is at least 200 (near white)
        /// or every byte is at most 50 (near black or fully transparent).
        /// </summary>
        public bool IsBitmapEmpty(BitmapSource bitmap)
        {
            // For Pbgra32 this is 4 bytes per pixel. The stride assumes tightly packed rows.
            int bytesPerPixel = (bitmap.Format.BitsPerPixel + 7) / 8;
            int stride = bitmap.PixelWidth * bytesPerPixel;
            byte[] pixels = new byte[bitmap.PixelHeight * stride];
            bitmap.CopyPixels(pixels, stride, 0);

            bool allBlack = true;
            bool allWhite = true;

            // A single pixel can clear both flags. A pixel with channel 100 is neither white nor
            // black, and a white pixel followed by a black one also clears both. Either way the
            // scan stops early with false.
            for (int i = 0; i < pixels.Length; i += bytesPerPixel)
            {
                for (int j = 0; j < bytesPerPixel; j++)
                {
                    if (pixels[i + j] < 200)
                    {
                        allWhite = false;
                    }

                    if (pixels[i + j] > 50)
                    {
                        allBlack = false;
                    }
                }
                if (!allBlack && !allWhite)
                {
                    return false;
                }
            }

            // Reached only when the scan found no reason to stop, so one of the flags is still
            // set. A bitmap with no pixels is treated as empty.
            return allBlack || allWhite;
        }

        #endregion

    }

    /// <summary>
    /// Cache entry pairing the exact path string given to ReadSvgImage with the DrawingImage parsed
    /// from it.
    /// </summary>
    public class ProductIntroduction
    {
        public string DrawingImagePath { get; set; }
        public DrawingImage DrawingImageObj { get; set; }
    }
}
