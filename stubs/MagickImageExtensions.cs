// Stand-in for ToBitmapSource of the package Magick.NET.SystemWindowsMedia, which is not served
// here: it copies the image's pixels into a WPF BitmapSource.
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ImageMagick
{
    public static class MagickImageExtensions
    {
        public static BitmapSource ToBitmapSource(this IMagickImage<byte> image)
        {
            int width = (int)image.Width;
            int height = (int)image.Height;
            byte[] pixels;
            using (IPixelCollection<byte> collection = image.GetPixels())
            {
                pixels = collection.ToByteArray(PixelMapping.BGRA);
            }
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, pixels, width * 4);
        }
    }
}
