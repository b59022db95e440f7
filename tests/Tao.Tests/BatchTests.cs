/*
 * Calls the private static batch methods of MainWindowViewModel through reflection on images
 * written to a temporary folder, then checks the returned counts and the files written.
 * ProcessBatch takes the file list, options, a cancellation token and a progress sink, and returns
 * an object whose public fields are read by name. xUnit builds a new instance for each test, so
 * each test gets its own folder, and Dispose deletes it recursively afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ImageMagick;
using Tao.ViewModels;
using Xunit;

namespace Tao.Tests
{
    public class BatchTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("tao-batch").FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes a plain sky-blue image of the given size; ImageMagick picks the format from the
        /// name's extension, so "tall.bmp" becomes a BMP.
        /// </summary>
        private string MakeImage(string name, uint width, uint height)
        {
            string path = Path.Combine(_folder, name);
            using (MagickImage image = new MagickImage(MagickColors.SkyBlue, width, height))
            {
                image.Write(path);
            }
            return path;
        }

        /// <summary>
        /// Looks the method up as non-public and static and invokes it with no instance, so only
        /// static private members of MainWindowViewModel can be reached this way.
        /// </summary>
        private static object Invoke(string method, params object[] args)
        {
            return typeof(MainWindowViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, args);
        }

        /// <summary>
        /// Reads a public instance field of the result by name, because its type is not referenced
        /// directly; the cast fails if the field is not of type T.
        /// </summary>
        private static T Field<T>(object result, string name)
        {
            return (T)result.GetType().GetField(name).GetValue(result);
        }

        [Fact]
        public void ProcessBatchResizesRenamesWatermarksAndConvertsEveryReadableFile()
        {
            // The middle path gets a .png name but is filled with text below, so one undecodable
            // file sits between two good ones.
            List<string> files = new List<string>
            {
                MakeImage("wide.png", 400, 200),
                Path.Combine(_folder, "broken.png"),
                MakeImage("tall.bmp", 100, 300)
            };
            File.WriteAllText(files[1], "not an image");
            string output = Path.Combine(_folder, "out");
            Directory.CreateDirectory(output);
            OptionsView options = new OptionsView
            {
                OutputFolder = output,
                OutputFormat = "JPG",
                OutputExtensionCase = "Lower",
                ResizeChecked = true,
                ResizeMode = "Resize",
                ResizeType = "KeepAspect",
                ResizeWidth = 200,
                ResizeHeight = 200,
                RenameChecked = true,
                RenameMask = "photo_{##}",
                RenameStartNo = 5,
                WatermarkChecked = true,
                WatermarkType = "Text",
                WatermarkText = "Tao",
                WatermarkFontFamily = "DejaVu Sans",
                WatermarkFontColor = "#000000",
                WatermarkOpacity = 100,
                WatermarkPosition = "Center"
            };

            // Runs on the test thread; the Progress<int> has no handler, so its reports go
            // nowhere.
            object result = Invoke("ProcessBatch", files, options, CancellationToken.None, new Progress<int>());

            // All three files are attempted and NextIndex points past the last, but only the two
            // decodable ones succeed and the broken path alone is listed in Failed.
            Assert.Equal(3, Field<int>(result, "Attempted"));
            Assert.Equal(3, Field<int>(result, "NextIndex"));
            Assert.Equal(2, Field<int>(result, "Succeeded"));
            Assert.Equal(new[] { files[1] }, Field<List<string>>(result, "Failed"));
            // The counter follows the file's position, not the success count: starting at 5, index
            // 0 gets 05 and index 2 gets 07, while 06 belonged to the broken file; {##} pads to
            // two digits and Lower gives ".jpg".
            Assert.Equal(new[] { "photo_05.jpg", "photo_07.jpg" },
                Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(x => x));
            using (MagickImage wide = new MagickImage(Path.Combine(output, "photo_05.jpg")))
            using (MagickImage tall = new MagickImage(Path.Combine(output, "photo_07.jpg")))
            {
                Assert.Equal(MagickFormat.Jpeg, wide.Format);
                // KeepAspect into a 200x200 box: 400x200 scales by 0.5 to 200x100.
                Assert.Equal((200u, 100u), (wide.Width, wide.Height));
                // 100x300 scales by 200/300 to 66.7x200, which rounds to 67 wide.
                Assert.Equal((67u, 200u), (tall.Width, tall.Height));
                // The black text darkens the middle of the sky-blue image.
                Assert.Contains(wide.Histogram().Keys, c => c.R < 60 && c.G < 60 && c.B < 60);
            }
        }

        /// <summary>
        /// Runs with and without EXIF stripping, so the upright result must not depend on the
        /// orientation tag surviving in the output.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ProcessBatchWritesAPhotoTurnedByItsExifOrientationUpright(bool stripExif)
        {
            // Stored 64x48, shown upright as 48x64; RightTop puts the stored top edge on the right.
            string photo = Path.Combine(_folder, "phone.jpg");
            using (MagickImage image = new MagickImage(MagickColors.SkyBlue, 64, 48))
            using (MagickImage band = new MagickImage(MagickColors.Red, 64, 8))
            {
                // The red band marks the stored top edge, so the test can see where that edge lies
                // after the turn.
                image.Composite(band, Gravity.North, CompositeOperator.Over);
                ExifProfile exif = new ExifProfile();
                exif.SetValue(ExifTag.Orientation, (ushort)OrientationType.RightTop);
                image.SetProfile(exif);
                image.Orientation = OrientationType.RightTop;
                image.Write(photo);
            }
            string output = Path.Combine(_folder, "out");
            Directory.CreateDirectory(output);
            // FixedWidth 30 is applied to the upright 48x64 size, so the height is 64 * 30 / 48 =
            // 40; the stored 64x48 would instead give about 30x22.
            OptionsView options = new OptionsView
            {
                OutputFolder = output, OutputFormat = "JPG", OutputStripExif = stripExif,
                ResizeChecked = true, ResizeMode = "Resize", ResizeType = "FixedWidth", ResizeWidth = 30
            };

            Invoke("ProcessBatch", new List<string> { photo }, options, CancellationToken.None, new Progress<int>());

            using (MagickImage written = new MagickImage(Path.Combine(output, "phone.jpg")))
            {
                Assert.Equal((30u, 40u), (written.Width, written.Height));
                // The written file must no longer claim a 90-degree orientation, or a viewer would
                // turn the already upright pixels again.
                Assert.False((bool)Invoke("IsTransposed", written.Orientation));
                // After the turn the 8-pixel band becomes the rightmost 8 * 30 / 48 = 5 of 30
                // columns, so x=28 is red (channel 0 high, channel 2 low) and x=1 keeps sky-blue's
                // strong blue channel.
                IPixel<byte> right = written.GetPixels().GetPixel(28, 20);
                IPixel<byte> left = written.GetPixels().GetPixel(1, 20);
                Assert.True(right.GetChannel(0) > 200 && right.GetChannel(2) < 80);
                Assert.True(left.GetChannel(2) > 200);
            }
        }

        [Fact]
        public void ACancelledBatchStartsNoFileAndStillReturnsItsCounts()
        {
            List<string> files = new List<string> { MakeImage("a.png", 10, 10), MakeImage("b.png", 10, 10) };
            string output = Path.Combine(_folder, "out");
            Directory.CreateDirectory(output);
            OptionsView options = new OptionsView { OutputFolder = output };

            // The token is cancelled before the call, so no file is attempted or written, yet a
            // result object still comes back with its counts.
            object result = Invoke("ProcessBatch", files, options, new CancellationToken(true), new Progress<int>());

            Assert.Equal(0, Field<int>(result, "Attempted"));
            Assert.Empty(Directory.GetFiles(output));
        }

        /// <summary>
        /// TopLeft and BottomLeft keep rows and columns, while LeftTop and LeftBottom exchange
        /// them, so only those two must swap width and height.
        /// </summary>
        [Theory]
        [InlineData(OrientationType.TopLeft, false)]
        [InlineData(OrientationType.LeftTop, true)]
        [InlineData(OrientationType.LeftBottom, true)]
        [InlineData(OrientationType.BottomLeft, false)]
        public void FileListSwapsTheSizeOnlyForOrientationsTurnedByNinetyDegrees(OrientationType orientation, bool swapped)
        {
            Assert.Equal(swapped, (bool)Invoke("IsTransposed", orientation));
        }
    }
}
