/*
 * Turns the batch options into ImageMagick operations on one image: resize or crop, set the
 * density, draw a text or logo watermark, strip profiles, then set the output format and quality.
 * The constructor loads the logo once. Apply runs the steps in a fixed order, so the watermark is
 * placed on the image at its final size. Random positions and the shared logo are guarded by locks
 * because parallel workers share one instance.
 */
using System;
using System.Drawing;
using ImageMagick;
using Tao.ViewModels;

namespace Tao.Helper
{
    /// <summary>
    /// Applies the batch options to one image at a time. One instance serves all parallel workers
    /// at once: it only reads the options, and the logo is copied under a lock for each image.
    /// </summary>
    public sealed class ImageProcessor : IDisposable
    {
        /// <summary>
        /// The nine anchor points a "Random" watermark position picks from; these are also the
        /// names used as keys in the position lists.
        /// </summary>
        private static readonly Gravity[] Positions =
        {
            Gravity.Northwest, Gravity.North, Gravity.Northeast, Gravity.West, Gravity.Center,
            Gravity.East, Gravity.Southwest, Gravity.South, Gravity.Southeast
        };
        private readonly OptionsView _options;
        private readonly MagickImage _logo;
        /// <summary>
        /// System.Random is not thread-safe, so each draw takes a lock on this instance.
        /// </summary>
        private readonly Random _random = new Random();

        public ImageProcessor(OptionsView options)
        {
            _options = options;
            if (options.WatermarkChecked && options.WatermarkType == "Logo")
            {
                // The logo is read once, with its opacity applied, and disposed with the processor.
                _logo = new MagickImage(options.WatermarkImage);
                _logo.Alpha(AlphaOption.Set);
                // The alpha channel is set first so there is a channel to scale, even for a logo
                // with no transparency. Each pixel's alpha is then multiplied by the opacity
                // percent: 50 halves it and 100 leaves it as it is.
                _logo.Evaluate(Channels.Alpha, EvaluateOperator.Multiply, options.WatermarkOpacity / 100.0);
            }
        }

        public void Apply(MagickImage image)
        {
            if (_options.ResizeChecked)
            {
                Resize(image);
            }
            if (_options.ResolutionChecked)
            {
                image.Density = new Density(_options.Dpi, _options.Dpi, DensityUnit.PixelsPerInch);
            }
            if (_options.WatermarkChecked)
            {
                Watermark(image);
            }
            if (_options.OutputStripExif)
            {
                image.Strip();
            }
            // The option key is parsed by enum name, ignoring case, so "JPG" becomes
            // MagickFormat.Jpg; an unknown name throws ArgumentException.
            image.Format = (MagickFormat)Enum.Parse(typeof(MagickFormat), _options.OutputFormat, true);
            image.Quality = (uint)_options.OutputQuality;
        }

        private void Resize(MagickImage image)
        {
            int width = _options.ResizeWidth;
            int height = _options.ResizeHeight;
            if (!string.IsNullOrEmpty(_options.ResizeFilter))
            {
                image.FilterType = (FilterType)Enum.Parse(typeof(FilterType), _options.ResizeFilter, true);
            }
            if (_options.ResizeMode == "Crop")
            {
                // Fills the box, then cuts the overflow away on the side given by the gravity.
                if (width <= 0 || height <= 0) { return; }
                // FillArea scales the image until it covers the whole box: 1000×500 into 400×400
                // becomes 800×400, and the crop then keeps a 400×400 area.
                image.Resize(new MagickGeometry((uint)width, (uint)height) { FillArea = true });
                image.Crop((uint)width, (uint)height,
                    (Gravity)Enum.Parse(typeof(Gravity), _options.ResizeCropRelative, true));
                // Clears the virtual canvas offset that Crop leaves on the image.
                image.ResetPage();
                return;
            }
            switch (_options.ResizeType)
            {
                case "FixedWidth":
                    // Example: for a 4000×3000 image and width 800, height is round(3000*800/4000)
                    // = 600. Math.Max keeps at least 1 pixel for very wide images.
                    height = (int)Math.Max(1, Math.Round((double)image.Height * width / image.Width));
                    break;
                case "FixedHeight":
                    width = (int)Math.Max(1, Math.Round((double)image.Width * height / image.Height));
                    break;
            }
            // A zero or negative size skips resizing and leaves the image as it is.
            if (width <= 0 || height <= 0) { return; }
            // KeepAspect fits the image inside the box; the other types give the size computed.
            image.Resize(new MagickGeometry((uint)width, (uint)height)
            {
                IgnoreAspectRatio = _options.ResizeType != "KeepAspect"
            });
        }

        private void Watermark(MagickImage image)
        {
            Gravity gravity;
            if (_options.WatermarkPosition == "Random")
            {
                lock (_random) { gravity = Positions[_random.Next(Positions.Length)]; }
            }
            else
            {
                gravity = (Gravity)Enum.Parse(typeof(Gravity), _options.WatermarkPosition, true);
            }
            if (_logo != null)
            {
                MagickImage logo;
                // Each worker composites its own clone, so the shared logo is only touched under
                // its lock while it is being copied.
                lock (_logo) { logo = (MagickImage)_logo.Clone(); }
                using (logo)
                {
                    image.Composite(logo, gravity, CompositeOperator.Over);
                }
                return;
            }
            if (string.IsNullOrEmpty(_options.WatermarkText)) { return; }
            // A colour text that cannot be read gives white.
            Color color = MainHelper.ParseColor(_options.WatermarkFontColor);
            image.Settings.FontFamily = _options.WatermarkFontFamily;
            image.Settings.FontPointsize = _options.WatermarkFontSize;
            image.Settings.FontStyle = _options.WatermarkFontStyle == "Italic" ? FontStyleType.Italic : FontStyleType.Normal;
            image.Settings.FontWeight = _options.WatermarkFontFontWeight == "Bold" ? FontWeight.Bold : FontWeight.Normal;
            // The opacity percent becomes the fill's alpha byte: 50 gives round(127.5) = 128.
            image.Settings.FillColor = new MagickColor(color.R, color.G, color.B,
                (byte)Math.Round(255 * _options.WatermarkOpacity / 100.0));
            image.Annotate(_options.WatermarkText, gravity);
        }

        /// <summary>
        /// Frees the logo loaded in the constructor; images passed to Apply stay the caller's to
        /// dispose.
        /// </summary>
        public void Dispose()
        {
            _logo?.Dispose();
        }
    }
}
