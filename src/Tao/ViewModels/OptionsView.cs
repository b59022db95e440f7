/*
 * Holds every batch option as a bindable property; each raises PropertyChanged through SetProperty
 * only when its value changes. The field initializers give the defaults a fresh record starts
 * with. String options such as ResizeMode, WatermarkPosition and OutputFormat hold keys from
 * MainHelper's lists, which ImageProcessor and MainHelper compare or parse by name. The default
 * output folder is a Tao folder under the user's Pictures folder.
 */
using System;
using System.IO;
using LiteDB;
using Tao.Mvvm;

namespace Tao.ViewModels
{
    /// <summary>
    /// The batch options, stored in the "Options" collection as the single record with id 1. Keys
    /// of the option lists are the values of MainHelper's lists.
    /// </summary>
    public class OptionsView : BindableBase
    {
        int _id;
        /// <summary>
        /// By LiteDB convention, a property named Id is used as the document key.
        /// </summary>
        public int Id { get { return _id; } set { SetProperty(ref _id, value); } }
        string _name;
        public string Name { get { return _name; } set { SetProperty(ref _name, value); } }
        string _lastDirectory;
        public string LastDirectory { get { return _lastDirectory; } set { SetProperty(ref _lastDirectory, value); } }
        bool _resizeChecked;
        public bool ResizeChecked { get { return _resizeChecked; } set { SetProperty(ref _resizeChecked, value); } }
        string _resizeMode = "Resize";
        /// <summary>
        /// "Resize" or "Crop". With "Crop", ResizeType is not consulted and ResizeCropRelative
        /// decides where the cut falls.
        /// </summary>
        public string ResizeMode { get { return _resizeMode; } set { SetProperty(ref _resizeMode, value); } }
        string _resizeType = "KeepAspect";
        /// <summary>
        /// "FixedWidth" uses only ResizeWidth and derives the height; "FixedHeight" does the
        /// reverse. "KeepAspect" fits inside the box, and "WidthHeight" stretches to it.
        /// </summary>
        public string ResizeType { get { return _resizeType; } set { SetProperty(ref _resizeType, value); } }
        int _resizeWidth = 800;
        public int ResizeWidth { get { return _resizeWidth; } set { SetProperty(ref _resizeWidth, value); } }
        int _resizeHeight = 600;
        public int ResizeHeight { get { return _resizeHeight; } set { SetProperty(ref _resizeHeight, value); } }
        string _resizeCropRelative = "Center";
        /// <summary>
        /// A Gravity name, parsed when cropping.
        /// </summary>
        public string ResizeCropRelative { get { return _resizeCropRelative; } set { SetProperty(ref _resizeCropRelative, value); } }
        string _resizeFilter = "Lanczos";
        /// <summary>
        /// A FilterType name; an empty value leaves ImageMagick's filter unchanged.
        /// </summary>
        public string ResizeFilter { get { return _resizeFilter; } set { SetProperty(ref _resizeFilter, value); } }
        bool _resolutionChecked;
        public bool ResolutionChecked { get { return _resolutionChecked; } set { SetProperty(ref _resolutionChecked, value); } }
        int _dpi = 96;
        /// <summary>
        /// Applied as both the horizontal and vertical density in pixels per inch when
        /// ResolutionChecked is set.
        /// </summary>
        public int Dpi { get { return _dpi; } set { SetProperty(ref _dpi, value); } }
        bool _renameChecked;
        public bool RenameChecked { get { return _renameChecked; } set { SetProperty(ref _renameChecked, value); } }
        string _renameMask = "{name}_{###}";
        /// <summary>
        /// The default mask gives the original name plus a three-digit number, for example
        /// photo_001.
        /// </summary>
        public string RenameMask { get { return _renameMask; } set { SetProperty(ref _renameMask, value); } }
        int _renameStartNo = 1;
        public int RenameStartNo { get { return _renameStartNo; } set { SetProperty(ref _renameStartNo, value); } }
        bool _watermarkChecked;
        public bool WatermarkChecked { get { return _watermarkChecked; } set { SetProperty(ref _watermarkChecked, value); } }
        string _watermarkType = "Text";
        public string WatermarkType { get { return _watermarkType; } set { SetProperty(ref _watermarkType, value); } }
        string _watermarkPosition = "Southeast";
        /// <summary>
        /// A Gravity name, or "Random", which picks one of nine positions for each image.
        /// </summary>
        public string WatermarkPosition { get { return _watermarkPosition; } set { SetProperty(ref _watermarkPosition, value); } }
        string _watermarkText = "Tao";
        public string WatermarkText { get { return _watermarkText; } set { SetProperty(ref _watermarkText, value); } }
        string _watermarkFontFamily = "Arial";
        public string WatermarkFontFamily { get { return _watermarkFontFamily; } set { SetProperty(ref _watermarkFontFamily, value); } }
        double _watermarkFontSize = 30;
        public double WatermarkFontSize { get { return _watermarkFontSize; } set { SetProperty(ref _watermarkFontSize, value); } }
        string _watermarkFontStyle = "Normal";
        /// <summary>
        /// Only "Italic" gives italic; any other text draws normal.
        /// </summary>
        public string WatermarkFontStyle { get { return _watermarkFontStyle; } set { SetProperty(ref _watermarkFontStyle, value); } }
        string _watermarkFontFontWeight = "Normal";
        /// <summary>
        /// Only "Bold" gives bold; any other text draws normal weight.
        /// </summary>
        public string WatermarkFontFontWeight { get { return _watermarkFontFontWeight; } set { SetProperty(ref _watermarkFontFontWeight, value); } }
        string _watermarkFontColor = "#FFFFFF";
        /// <summary>
        /// Read by MainHelper.ParseColor; the text's alpha comes from WatermarkOpacity, not from
        /// this value.
        /// </summary>
        public string WatermarkFontColor { get { return _watermarkFontColor; } set { SetProperty(ref _watermarkFontColor, value); } }
        string _watermarkImage;
        /// <summary>
        /// Path of the logo file, read once when the watermark type is "Logo".
        /// </summary>
        public string WatermarkImage { get { return _watermarkImage; } set { SetProperty(ref _watermarkImage, value); } }
        int _watermarkOpacity = 50;
        /// <summary>
        /// A percentage: 50 halves the logo's alpha, or gives the text an alpha of 128 out of 255.
        /// </summary>
        public int WatermarkOpacity { get { return _watermarkOpacity; } set { SetProperty(ref _watermarkOpacity, value); } }
        string _outputFormat = "JPG";
        /// <summary>
        /// A key from OutputFormatInit, parsed as a MagickFormat and also used as the file
        /// extension, cased according to OutputExtensionCase.
        /// </summary>
        public string OutputFormat { get { return _outputFormat; } set { SetProperty(ref _outputFormat, value); } }
        string _outputExtensionCase = "Lower";
        public string OutputExtensionCase { get { return _outputExtensionCase; } set { SetProperty(ref _outputExtensionCase, value); } }
        int _outputQuality = 90;
        public int OutputQuality { get { return _outputQuality; } set { SetProperty(ref _outputQuality, value); } }
        string _outputFolder = DefaultOutputFolder();
        /// <summary>
        /// Set by a static call, so every new instance starts with the Pictures\Tao path.
        /// </summary>
        public string OutputFolder { get { return _outputFolder; } set { SetProperty(ref _outputFolder, value); } }
        bool _outputOverwite;
        public bool OutputOverwite { get { return _outputOverwite; } set { SetProperty(ref _outputOverwite, value); } }
        bool _outputKeepDateTime;
        public bool OutputKeepDateTime { get { return _outputKeepDateTime; } set { SetProperty(ref _outputKeepDateTime, value); } }
        bool _outputStripExif;
        public bool OutputStripExif { get { return _outputStripExif; } set { SetProperty(ref _outputStripExif, value); } }

        /// <summary>
        /// A detached copy with no change handlers, for work that runs while the options are edited.
        /// </summary>
        public OptionsView Snapshot()
        {
            // Serialises to a BsonDocument and back, so the copy has no event subscribers and does
            // not change when the window's options are edited.
            return BsonMapper.Global.ToObject<OptionsView>(BsonMapper.Global.ToDocument(this));
        }

        public static string DefaultOutputFolder()
        {
            // Returns only the path; the folder is not created here.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Tao");
        }
    }
}
