/*
 * Supplies the key and text lists behind the option choices, the open-file filter and the matching
 * extension check, and the rules that build an output file name and extension from the options.
 * The position, filter and format keys handed out here are the strings ImageProcessor parses by
 * enum name, so any changed key must still name a Gravity, FilterType or MagickFormat member. The
 * colour helpers convert between "#RRGGBB" text and Color for the watermark settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ImageMagick;
using Tao.AppResources;
using Tao.Models;
using Tao.ViewModels;

namespace Tao.Helper
{
    public static class MainHelper
    {
        /// <summary>
        /// Matches {name}, {date}, {time} or one or more #, in any case; any other text in braces
        /// is left as written.
        /// </summary>
        private static readonly Regex MaskToken = new Regex(@"\{(name|date|time|#+)\}", RegexOptions.IgnoreCase);
        // The characters Windows refuses in a file name, whatever system this runs on.
        private static readonly char[] InvalidNameChars =
            Path.GetInvalidFileNameChars().Concat("<>:\"/\\|?*").Distinct().ToArray();
        /// <summary>
        /// Built from the filter list: "*.JPG;*.JPEG;*.JPE" yields .JPG, .JPEG and .JPE. Case is
        /// ignored, so photo.jpg matches.
        /// </summary>
        private static readonly HashSet<string> SupportedExtensions = new HashSet<string>(
            InitiFilters().SelectMany(x => x.Value.Split(';')).Select(x => x.TrimStart('*')),
            StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Pairs consecutive arguments as Key, then Value, so the arguments must come in pairs.
        /// </summary>
        private static List<KeyValueModel> List(params string[] keysAndValues)
        {
            List<KeyValueModel> list = new List<KeyValueModel>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                list.Add(new KeyValueModel { Key = keysAndValues[i], Value = keysAndValues[i + 1] });
            }
            return list;
        }

        /// <summary>
        /// Keys are name_width_height; "no_resize" has no sizes and sets both to 0.
        /// </summary>
        public static List<KeyValueModel> DefaultSizeInit()
        {
            return List("avatar_128_128", Language.size_avatar, "thumbnail_320_240", Language.size_thumbnail,
                "webemail_640_480", Language.size_web_email, "messageboard_800_600", Language.size_message_board,
                "monitor15_1024_768", Language.size_15_monitor, "monitor17_1280_1024", Language.size_17_monitor,
                "monitor19_1440_900", Language.size_19_monitor, "monitor21_1680_1050", Language.size_21_monitor,
                "no_resize", Language.size_no_resize);
        }

        public static List<KeyValueModel> ResizeModeInit()
        {
            return List("Resize", Language.mode_resizing, "Crop", Language.mode_crop);
        }

        public static List<KeyValueModel> ResizeTypeInit()
        {
            return List("WidthHeight", Language.type_width_height, "FixedHeight", Language.type_fixed_height,
                "FixedWidth", Language.type_fixed_width, "KeepAspect", Language.type_keep_aspect);
        }

        public static List<KeyValueModel> ResizeCropRelativeInit()
        {
            return List("Northwest", Language.pos_top_left, "North", Language.pos_top_center,
                "Northeast", Language.pos_top_right, "West", Language.pos_middle_left, "Center", Language.pos_center,
                "East", Language.pos_middle_right, "Southwest", Language.pos_bottom_left,
                "South", Language.pos_bottom_center, "Southeast", Language.pos_bottom_right);
        }

        public static List<KeyValueModel> ResizeFilterInit()
        {
            // Every FilterType name except Undefined, shown as itself; ImageProcessor parses the
            // chosen key back by name.
            return Enum.GetNames(typeof(FilterType)).Where(x => x != "Undefined")
                .Select(x => new KeyValueModel { Key = x, Value = x }).ToList();
        }

        public static List<KeyValueModel> WatermarkTypeInit()
        {
            return List("Text", Language.wm_text, "Logo", Language.wm_logo);
        }

        public static List<KeyValueModel> WatermarkPositionInit()
        {
            // "Random" comes first, followed by the nine anchor positions shared with the crop
            // list.
            List<KeyValueModel> list = List("Random", Language.pos_randomize);
            list.AddRange(ResizeCropRelativeInit());
            return list;
        }

        /// <summary>
        /// Each key parses as a MagickFormat, ignoring case.
        /// </summary>
        public static List<KeyValueModel> OutputFormatInit()
        {
            return List("JPG", "JPG", "PNG", "PNG", "BMP", "BMP", "GIF", "GIF", "TIFF", "TIFF", "WEBP", "WEBP");
        }

        /// <summary>
        /// The readable formats as (description, "*.EXT;*.EXT") pairs.
        /// </summary>
        public static List<KeyValuePair<string, string>> InitiFilters()
        {
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Joint Photographic Experts Group JFIF format", "*.JPG;*.JPEG;*.JPE"),
                new KeyValuePair<string, string>("Portable Network Graphics", "*.PNG"),
                new KeyValuePair<string, string>("CompuServe Graphics Interchange Format", "*.GIF"),
                new KeyValuePair<string, string>("Microsoft Windows bitmap image", "*.BMP;*.DIB"),
                new KeyValuePair<string, string>("Tagged Image File Format", "*.TIF;*.TIFF"),
                new KeyValuePair<string, string>("WebP image format", "*.WEBP"),
                new KeyValuePair<string, string>("JPEG-2000 File Format Syntax", "*.JP2;*.J2K"),
                new KeyValuePair<string, string>("High Efficiency Image Format", "*.HEIC;*.HEIF;*.AVIF"),
                new KeyValuePair<string, string>("Microsoft icon", "*.ICO"),
                new KeyValuePair<string, string>("Adobe Photoshop bitmap", "*.PSD"),
                new KeyValuePair<string, string>("Truevision Targa image", "*.TGA"),
                new KeyValuePair<string, string>("Portable anymap", "*.PNM;*.PBM;*.PGM;*.PPM")
            };
        }

        public static string BuildFileDialogFilter(IEnumerable<KeyValuePair<string, string>> filters)
        {
            // Produces the "text|pattern|text|pattern" form a file dialog Filter expects, for
            // example "Portable Network Graphics|*.PNG".
            return string.Join("|", filters.Select(x => x.Key + "|" + x.Value));
        }

        public static bool IsSupportedFile(string path)
        {
            // A path with no extension gives an empty string, which is not in the set.
            return SupportedExtensions.Contains(Path.GetExtension(path));
        }

        /// <summary>
        /// The new name, without extension, from options.RenameMask: {name} is the original name
        /// without extension, {#}, {##}, ... the number padded to that many digits, {date} and
        /// {time} the EXIF DateTimeOriginal, else fileTime. Other text stays; characters not
        /// allowed in file names become '_'.
        /// </summary>
        public static string ChangeFilename(string originalName, OptionsView options, IExifProfile exifProfile,
            int number, DateTime fileTime)
        {
            DateTime time = fileTime;
            // EXIF stores DateTimeOriginal as "yyyy:MM:dd HH:mm:ss". A missing profile, a missing
            // tag, or text that does not parse keeps fileTime.
            IExifValue<string> original = exifProfile?.GetValue(ExifTag.DateTimeOriginal);
            DateTime taken;
            if (original != null && DateTime.TryParseExact(original.Value, "yyyy:MM:dd HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out taken))
            {
                time = taken;
            }
            // Example: mask "{name}_{###}" with photo.jpg and number 7 gives "photo_007". {#} with
            // 1234 gives "1234", because padding never shortens a number.
            string name = MaskToken.Replace(options.RenameMask, m =>
            {
                switch (m.Groups[1].Value.ToLowerInvariant())
                {
                    case "name": return Path.GetFileNameWithoutExtension(originalName);
                    case "date": return time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    case "time": return time.ToString("HH-mm-ss", CultureInfo.InvariantCulture);
                    // The count of # sets the zero padding: "##" becomes the number format "00".
                    default: return number.ToString(new string('0', m.Groups[1].Length));
                }
            });
            // Characters are replaced after substitution, so a ':' or '/' typed in the mask also
            // becomes '_'. The date and time formats use '-' and pass through unchanged.
            return string.Concat(name.Select(c => InvalidNameChars.Contains(c) ? '_' : c));
        }

        public static string GetOutputExtension(OptionsView options)
        {
            // A null format gives an empty extension. Any case value other than Upper or Lower
            // keeps the key as it is, for example "JPG".
            string ext = options.OutputFormat ?? string.Empty;
            switch (options.OutputExtensionCase)
            {
                case "Upper": return ext.ToUpperInvariant();
                case "Lower": return ext.ToLowerInvariant();
                default: return ext;
            }
        }

        /// <summary>
        /// Reads "#RRGGBB" or a colour name; anything else gives white.
        /// </summary>
        public static Color ParseColor(string value)
        {
            try
            {
                // Null or empty text, and any text ColorTranslator rejects, both give white.
                return string.IsNullOrEmpty(value) ? Color.White : ColorTranslator.FromHtml(value);
            }
            catch (Exception)
            {
                return Color.White;
            }
        }

        public static string ColorToString(Color color)
        {
            // Writes only red, green and blue, two hex digits each, for example #FF8000; alpha is
            // dropped. ParseColor reads this form back.
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }
    }
}
