/*
 * Builds small icon images and turns WPF bitmaps into byte arrays. CreateBitmapFromLetter draws
 * one letter on a 16x16 render target, encodes it as PNG and reloads it as a BitmapImage.
 * ImageToByte re-encodes a BitmapImage as BMP, loads it into a GDI+ bitmap, makes white and black
 * transparent, and returns the converter's bytes. The two methods share no state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.Utils.UI
{
    public class BitMapImageUtils
    {
        public BitMapImageUtils()
        {

        }

        /// <summary>
        /// The WPF image reaches GDI+ as BMP bytes in a MemoryStream, and the Bitmap reads from
        /// that stream, so the conversion to bytes happens inside the using block while the stream
        /// is still open.
        /// </summary>
        public byte[] ImageToByte(BitmapImage bitmapImage)
        {

            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            using (MemoryStream ms = new MemoryStream())
            {

                encoder.Save(ms);

                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ms);
                // After these two calls every pure white pixel and every pure black pixel is
                // transparent in the returned bytes.
                bitmap.MakeTransparent(System.Drawing.Color.White);
                bitmap.MakeTransparent(System.Drawing.Color.Black);

                System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
                return (byte[])converter.ConvertTo(bitmap, typeof(byte[]));
            }
        }

        public BitmapImage CreateBitmapFromLetter(string letter)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                Typeface tf = new Typeface("HelveticaNeue");
                System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(letter, System.Globalization.CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, tf, 14,
                    System.Windows.Media.Brushes.Black, 96);
                // Only an exact, case-sensitive "M" or "L" is recolored, to blue or green; every
                // other string stays black.
                if (letter.Equals("M")) { formattedText.SetForegroundBrush(System.Windows.Media.Brushes.Blue); }
                if (letter.Equals("L")) { formattedText.SetForegroundBrush(System.Windows.Media.Brushes.Green); }
                drawingContext.DrawText(formattedText, new System.Windows.Point(5, 0));
            }

            // Anything drawn beyond 16x16 pixels at 96 DPI is cut off, and the text starts at x=5.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(
                16, 16 // width, height
                    , 96, 96 //  dpiX, dpiY
                    , PixelFormats.Pbgra32); // pixelformat

            bitmap.Render(drawingVisual);

            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(bitmap));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                pngBitmapEncoder.Save(memoryStream);
                // Save leaves the position at the end, so the stream is rewound for BitmapImage to
                // read the PNG from its start.
                long l = memoryStream.Seek(0, SeekOrigin.Begin);
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                // OnLoad decodes the whole stream during EndInit, so the image stays usable after
                // the using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }
    }
}
