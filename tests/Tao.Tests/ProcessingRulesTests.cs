/*
 * Checks the per-image rules of ImageProcessor and the naming helpers of MainHelper without
 * running a batch. Images are built in memory, passed through ImageProcessor.Apply with an
 * OptionsView that sets only the options under test, and then their size, pixels, histogram,
 * format or metadata are inspected. The naming tests call ChangeFilename, GetOutputExtension and
 * OutputNameAllocator directly. Each test instance has its own temporary folder for logos and
 * written files, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ImageMagick;
using Tao.Helper;
using Tao.Models;
using Tao.ViewModels;
using Xunit;

namespace Tao.Tests
{
    public class ProcessingRulesTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("tao-rules").FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Apply changes the given image in place; the processor is disposed right away, and the
        /// same instance is returned so the caller can wrap it in using.
        /// </summary>
        private static MagickImage Apply(OptionsView options, MagickImage image)
        {
            using (ImageProcessor processor = new ImageProcessor(options))
            {
                processor.Apply(image);
            }
            return image;
        }

        /// <summary>Left half red, right half blue.</summary>
        private static MagickImage RedBlue(uint width, uint height)
        {
            MagickImage image = new MagickImage(MagickColors.Red, width, height);
            // width / 2 is integer division, so an odd width leaves the red half one column wider.
            using (MagickImage blue = new MagickImage(MagickColors.Blue, width / 2, height))
            {
                // East gravity pins the blue block to the right edge, over the red.
                image.Composite(blue, Gravity.East, CompositeOperator.Over);
            }
            return image;
        }

        /// <summary>
        /// Every resize test aims at the same 100x100 box, so the expected sizes differ only by
        /// mode and type.
        /// </summary>
        private static OptionsView Resize(string mode, string type) => new OptionsView
        {
            ResizeChecked = true, ResizeMode = mode, ResizeType = type, ResizeWidth = 100, ResizeHeight = 100
        };

        /// <summary>
        /// From 400x200: WidthHeight forces 100x100, FixedWidth scales by 100/400 to 100x50,
        /// FixedHeight scales by 100/200 to 200x100, KeepAspect fits inside the box as 100x50, and
        /// Crop fills the box and trims the rest to exactly 100x100.
        /// </summary>
        [Theory]
        [InlineData("Resize", "WidthHeight", 100, 100)]
        [InlineData("Resize", "FixedWidth", 100, 50)]
        [InlineData("Resize", "FixedHeight", 200, 100)]
        [InlineData("Resize", "KeepAspect", 100, 50)]
        [InlineData("Crop", "KeepAspect", 100, 100)]
        public void ResizeTypesAndCropGiveTheirSizes(string mode, string type, int width, int height)
        {
            using (MagickImage image = Apply(Resize(mode, type), new MagickImage(MagickColors.Red, 400, 200)))
            {
                Assert.Equal(((uint)width, (uint)height), (image.Width, image.Height));
            }
        }

        [Fact]
        public void CropKeepsTheSideItsGravityNames()
        {
            // The side named by the crop gravity is kept: the West result stays red even at x=90
            // near its right edge, and the East result stays blue even at x=10 near its left edge.
            OptionsView options = Resize("Crop", "WidthHeight");
            options.ResizeCropRelative = "West";
            using (MagickImage west = Apply(options, RedBlue(400, 200)))
            {
                options.ResizeCropRelative = "East";
                using (MagickImage east = Apply(options, RedBlue(400, 200)))
                {
                    Assert.Equal(MagickColors.Red, west.GetPixels().GetPixel(90, 50).ToColor());
                    Assert.Equal(MagickColors.Blue, east.GetPixels().GetPixel(10, 50).ToColor());
                }
            }
        }

        [Fact]
        public void TextWatermarkDrawsTheTextInItsColourAndOpacity()
        {
            OptionsView options = new OptionsView
            {
                WatermarkChecked = true, WatermarkType = "Text", WatermarkText = "TAO", WatermarkFontSize = 40,
                WatermarkFontFamily = "DejaVu Sans", WatermarkFontFontWeight = "Bold", WatermarkFontColor = "#000000",
                WatermarkOpacity = 100, WatermarkPosition = "Center", OutputFormat = "PNG"
            };
            // At full opacity the black text adds a pure black histogram entry, while the corner
            // pixel stays white because the centred text does not reach it.
            using (MagickImage image = Apply(options, new MagickImage(MagickColors.White, 200, 100)))
            {
                Assert.Contains(image.Histogram().Keys, c => c.R == 0 && c.G == 0 && c.B == 0);
                Assert.Equal(MagickColors.White, image.GetPixels().GetPixel(2, 2).ToColor());
            }
        }

        [Fact]
        public void LogoWatermarkBlendsTheLogoAtItsPositionAndOpacity()
        {
            string logo = Path.Combine(_folder, "logo.png");
            using (MagickImage image = new MagickImage(MagickColors.Red, 20, 20))
            {
                image.Write(logo);
            }
            OptionsView options = new OptionsView
            {
                WatermarkChecked = true, WatermarkType = "Logo", WatermarkImage = logo,
                WatermarkOpacity = 50, WatermarkPosition = "Northwest", OutputFormat = "PNG"
            };
            using (MagickImage image = Apply(options, new MagickImage(MagickColors.White, 100, 100)))
            {
                // Red at 50% over white keeps R at 255 and moves G toward 255 * 0.5 ≈ 128, so the
                // 120-135 range allows for rounding; (50,50) lies outside the 20x20 Northwest logo
                // and stays white.
                IMagickColor<byte> corner = image.GetPixels().GetPixel(5, 5).ToColor();
                Assert.Equal(255, corner.R);
                Assert.InRange(corner.G, 120, 135);
                Assert.Equal(MagickColors.White, image.GetPixels().GetPixel(50, 50).ToColor());
            }
        }

        [Fact]
        public void ResolutionStripAndFormatReachTheWrittenFile()
        {
            string path = Path.Combine(_folder, "out.tiff");
            OptionsView options = new OptionsView
            {
                ResolutionChecked = true, Dpi = 300, OutputStripExif = true, OutputFormat = "TIFF"
            };
            using (MagickImage image = new MagickImage(MagickColors.Green, 10, 10))
            {
                // An Artist tag gives the image an EXIF profile, so stripping has something to
                // remove.
                ExifProfile exif = new ExifProfile();
                exif.SetValue(ExifTag.Artist, "someone");
                image.SetProfile(exif);
                Apply(options, image).Write(path);
            }
            using (MagickImage written = new MagickImage(path))
            {
                Assert.Equal(MagickFormat.Tiff, written.Format);
                // The 300 dpi setting has to survive the TIFF write, not just stay on the
                // in-memory image.
                Assert.Equal(300, written.Density.X);
                Assert.Null(written.GetExifProfile());
            }
        }

        [Fact]
        public void EveryKeyOfEveryOptionListIsUnderstood()
        {
            // A real logo file lets the Logo watermark type load while every list entry is tried.
            string logo = Path.Combine(_folder, "logo.png");
            using (MagickImage image = new MagickImage(MagickColors.Red, 4, 4))
            {
                image.Write(logo);
            }
            foreach (KeyValueModel size in MainHelper.DefaultSizeInit())
            {
                // Size keys are split on '_': a key of exactly two parts passes, and any other key
                // needs every part after the first to parse as an integer.
                string[] parts = size.Key.Split('_');
                Assert.True(parts.Length == 2 || parts.Skip(1).All(x => int.TryParse(x, out _)), size.Key);
            }
            // Each dictionary key is used as the name of the OptionsView property to set, so it
            // must match that property name exactly.
            var lists = new Dictionary<string, List<KeyValueModel>>
            {
                ["ResizeMode"] = MainHelper.ResizeModeInit(), ["ResizeType"] = MainHelper.ResizeTypeInit(),
                ["ResizeCropRelative"] = MainHelper.ResizeCropRelativeInit(), ["ResizeFilter"] = MainHelper.ResizeFilterInit(),
                ["WatermarkType"] = MainHelper.WatermarkTypeInit(), ["WatermarkPosition"] = MainHelper.WatermarkPositionInit(),
                ["OutputFormat"] = MainHelper.OutputFormatInit()
            };
            foreach (var list in lists)
            {
                foreach (KeyValueModel item in list.Value)
                {
                    // Every entry needs a display value, and setting its key must let Apply finish
                    // without throwing.
                    Assert.False(string.IsNullOrEmpty(item.Value), item.Key);
                    OptionsView options = Resize("Resize", "FixedWidth");
                    options.WatermarkChecked = true;
                    options.WatermarkImage = logo;
                    options.WatermarkFontFamily = "DejaVu Sans";
                    typeof(OptionsView).GetProperty(list.Key).SetValue(options, item.Key);
                    using (MagickImage image = Apply(options, new MagickImage(MagickColors.White, 200, 100)))
                    {
                        // The image format must match OutputFormat, ignoring case, with Jpeg
                        // compared as "JPG"; for the lists other than OutputFormat this checks
                        // whatever OutputFormat the options already hold.
                        Assert.Equal(options.OutputFormat, image.Format == MagickFormat.Jpeg ? "JPG" : image.Format.ToString(),
                            StringComparer.OrdinalIgnoreCase);
                    }
                }
            }
        }

        [Fact]
        public void MaskTokensTakeTheNameCounterAndPhotoDate()
        {
            // {name} takes the file name without its extension, {###} pads the counter to three
            // digits, and {date} and {time} become dash-separated parts; the ':' in ":x" comes out
            // as '_'.
            OptionsView options = new OptionsView { RenameMask = "{name}-{###}-{date}_{time}:x" };
            ExifProfile exif = new ExifProfile();
            exif.SetValue(ExifTag.DateTimeOriginal, "2021:03:04 05:06:07");
            DateTime fileTime = new DateTime(2024, 12, 31, 23, 59, 58);

            // With a DateTimeOriginal tag the photo's time is used (2021:03:04 05:06:07 gives
            // 2021-03-04_05-06-07); without a profile the passed file time is used, and a counter
            // longer than the mask, 1234 for {###}, is kept in full.
            Assert.Equal("beach-007-2021-03-04_05-06-07_x",
                MainHelper.ChangeFilename("beach.jpg", options, exif, 7, fileTime));
            Assert.Equal("beach-1234-2024-12-31_23-59-58_x",
                MainHelper.ChangeFilename("beach.jpg", options, null, 1234, fileTime));
        }

        [Fact]
        public void OutputNamesNeverCollideAndStepPastFilesOnlyWithoutOverwrite()
        {
            // An empty a.jpg already on disk is the name the allocators compete with.
            File.WriteAllText(Path.Combine(_folder, "a.jpg"), "");
            OutputNameAllocator keep = new OutputNameAllocator(_folder, false);
            OutputNameAllocator overwrite = new OutputNameAllocator(_folder, true);

            // Without overwrite the existing file pushes the first request to "a (1)", and the
            // allocator remembers what it handed out, so the next request gets "a (2)".
            Assert.Equal("a (1).jpg", Path.GetFileName(keep.Allocate("a", "jpg")));
            Assert.Equal("a (2).jpg", Path.GetFileName(keep.Allocate("a", "jpg")));
            // With overwrite the file on disk no longer counts, so "a.jpg" is returned, yet names
            // from the same allocator still clash regardless of case: "A" after "a" becomes "A
            // (1)".
            Assert.Equal("a.jpg", Path.GetFileName(overwrite.Allocate("a", "jpg")));
            Assert.Equal("A (1).jpg", Path.GetFileName(overwrite.Allocate("A", "jpg")));
        }

        [Theory]
        [InlineData("Leave", "Jpg")]
        [InlineData("Upper", "JPG")]
        [InlineData("Lower", "jpg")]
        public void ExtensionCaseIsApplied(string extensionCase, string expected)
        {
            // Leave keeps the OutputFormat text exactly as written, here the mixed-case "Jpg".
            OptionsView options = new OptionsView { OutputFormat = "Jpg", OutputExtensionCase = extensionCase };
            Assert.Equal(expected, MainHelper.GetOutputExtension(options));
        }
    }
}
