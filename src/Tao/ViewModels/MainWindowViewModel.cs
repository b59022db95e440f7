/*
 * Collects image paths, shows them as a paged thumbnail list, renders a preview of one file with
 * the current options, and writes the whole list to an output folder in parallel. Added paths pass
 * through AppendFilesAsync, which expands folders, drops duplicates via _filenameSet, appends to
 * Filenames and asks LoadNextPageAsync to build FileItemViews page by page on background threads.
 * PreviewAsync and ProcessNowCommand both take an OptionsView.Snapshot() and hand it to static
 * workers (RenderPreview, ProcessBatch), so those workers never read instance fields. Filenames,
 * _filenameSet, FileItemViews and _loadedCount must be changed together, while _listGeneration and
 * _previewVersion let late async results from a cleared list or an older preview be dropped.
 */
using ImageMagick;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tao.Data;
using Tao.Helper;
using Tao.Models;
using Tao.Mvvm;
using Tao.Views;

namespace Tao.ViewModels
{
    public class MainWindowViewModel : BindableBase
    {
        private string _title = App.SoftwareName;
        public string Title
        {
            get { return this._title; }
            set { this.SetProperty(ref this._title, value); }
        }
        /// <summary>
        /// Passed to EnableCollectionSynchronization for FileItemViews, so the binding system takes
        /// this lock when it reads that collection; being static, it is shared by every instance.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// True from just after the output folder is created until the batch's finally block;
        /// blocks a second ProcessNow run and stops LoadNextPageAsync from taking over the shared
        /// progress overlay.
        /// </summary>
        private bool _processing;
        /// <summary>
        /// Exists only while a batch runs and is null otherwise; CancelPopupCommand reads it to
        /// stop the batch.
        /// </summary>
        private CancellationTokenSource _processCancellation;
        /// <summary>
        /// Bounding box in pixels for list thumbnails; CreateThumbnail also asks the JPEG reader
        /// for twice this (240x240) as a decode size hint.
        /// </summary>
        private const int ThumbnailSize = 120;
        /// <summary>
        /// Longest side of the preview bitmap; the processed dimensions are recorded before this
        /// shrink, so the info panel shows the real output size.
        /// </summary>
        private const int PreviewMaxSize = 1600;
        /// <summary>
        /// One less than the core count, capped at 4 in a 64-bit process and 2 in a 32-bit one,
        /// never below 1. Example: 8 cores, 64-bit gives min(7, 4) = 4; 2 cores gives min(1, 4) =
        /// 1; 1 core gives min(0, 4) = 0, raised to 1.
        /// </summary>
        private static readonly int BatchParallelism =
            Math.Max(1, Math.Min(Environment.ProcessorCount - 1, Environment.Is64BitProcess ? 4 : 2));
        /// <summary>
        /// How many entries at the front of Filenames have already been handed to a page load; it
        /// is advanced before the thumbnails finish, so Filenames[0.._loadedCount) are loaded or
        /// loading.
        /// </summary>
        private int _loadedCount;
        /// <summary>
        /// Set while one page load runs; a second call during that time returns false without
        /// loading.
        /// </summary>
        private bool _loadingPage;
        /// <summary>
        /// Bumped by CleanListCommand; a page load compares it after its await and throws away
        /// items that belong to a list that was cleared meanwhile.
        /// </summary>
        private int _listGeneration;
        /// <summary>
        /// Incremented by each PreviewAsync call; only the call holding the latest number applies
        /// its result or hides the loading indicator.
        /// </summary>
        private int _previewVersion;
        /// <summary>
        /// Mirrors Filenames for fast duplicate checks, using ordinal case-insensitive comparison,
        /// so "C:\A.jpg" and "c:\a.JPG" count as one file.
        /// </summary>
        private readonly HashSet<string> _filenameSet =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Sample output name bound to the rename field; RenameTextChangedCommand replaces it
        /// whenever a mask is present.
        /// </summary>
        private string _newName = "filename.jpg";

        /// <summary>
        /// Everything RenderPreview produces on a worker thread, handed back so PreviewAsync can
        /// apply it all at once.
        /// </summary>
        private sealed class PreviewResult
        {
            public ImageInfoView Original;
            public ImageInfoView Processed;
            public BitmapSource Image;
        }

        /// <summary>
        /// Outcome of one ProcessBatch run; Failed holds full source paths, and workers add to it
        /// only while holding a lock on the list itself.
        /// </summary>
        private sealed class BatchResult
        {
            /// <summary>
            /// Indices that got past the cancellation check, whether they later succeeded or
            /// failed; copied from a local Interlocked counter when the batch ends.
            /// </summary>
            public int Attempted;
            // One past the highest list index started; parallel workers start scattered indices.
            public int NextIndex;
            /// <summary>
            /// Files whose output was written without an exception.
            /// </summary>
            public int Succeeded;
            public readonly List<string> Failed = new List<string>();
        }

        /// <summary>
        /// Number of Filenames entries LoadNextPageAsync takes per call.
        /// </summary>
        public int pageSize = 20;
        /// <summary>
        /// Creates the collections, fills the option lists from MainHelper and loads stored options
        /// through InitiDb; Filenames starts empty, so HasPendingFiles is false until files are
        /// added.
        /// </summary>
        public MainWindowViewModel()
        {
            FileItemViews = new ObservableCollection<FileItemView>();
            // Registering the lock lets WPF accept change notifications for FileItemViews raised
            // from threads other than the one that created it.
            BindingOperations.EnableCollectionSynchronization(FileItemViews, _lock);
            DefaultSizes = MainHelper.DefaultSizeInit();
            ResizeModes = MainHelper.ResizeModeInit();
            ResizeTypes = MainHelper.ResizeTypeInit();
            ResizeCropRelatives = MainHelper.ResizeCropRelativeInit();
            ResizeFilters = MainHelper.ResizeFilterInit();
            WatermarkTypes = MainHelper.WatermarkTypeInit();
            WatermarkPositions = MainHelper.WatermarkPositionInit();
            OutputFormats = MainHelper.OutputFormatInit();
            OptionsView = InitiDb();
            Filenames = new List<string>();
            ProcessedView = new ImageInfoView();
            OriginalView = new ImageInfoView();
            ProgressView = new ProgressView();
        }

        public List<KeyValueModel> DefaultSizes { get; set; }
        public List<KeyValueModel> ResizeModes { get; set; }
        public List<KeyValueModel> ResizeTypes { get; set; }
        public List<KeyValueModel> ResizeCropRelatives { get; set; }
        public List<KeyValueModel> ResizeFilters { get; set; }
        public List<KeyValueModel> WatermarkTypes { get; set; }
        public List<KeyValueModel> WatermarkPositions { get; set; }
        public List<KeyValueModel> OutputFormats { get; set; }

        public OptionsView OptionsView { get; set; }
        public ObservableCollection<FileItemView> FileItemViews { get; set; }
        public FileItemView SelectedFileView { get; set; }
        public ImageInfoView ProcessedView { get; set; }
        public ImageInfoView OriginalView { get; set; }

        private List<string> _filenames;
        public List<string> Filenames
        {
            get { return this._filenames; }
            set { this.SetProperty(ref this._filenames, value); }
        }

        private ImageSource _previewImage;
        public ImageSource PreviewImage
        {
            get { return this._previewImage; }
            set { this.SetProperty(ref this._previewImage, value); }
        }

        private string _selectedDefaultSize;
        public string SelectedDefaultSize
        {
            get { return this._selectedDefaultSize; }
            // The value is split on '_'; with exactly three parts, the second and third become
            // width and height, so "x_800_600" sets 800 x 600. Any other part count sets both to
            // 0, and a non-numeric part makes Convert.ToInt32 throw. Null or empty leaves the
            // resize size as it was.
            set
            {
                _selectedDefaultSize = value;
                RaisePropertyChanged("SelectedDefaultSize");
                if (!string.IsNullOrEmpty(value))
                {
                    string[] size = value.Split('_');
                    if (size.Count() == 3)
                    {
                        OptionsView.ResizeWidth = Convert.ToInt32(size[1]);
                        OptionsView.ResizeHeight = Convert.ToInt32(size[2]);
                    }
                    else
                    {
                        OptionsView.ResizeWidth = 0;
                        OptionsView.ResizeHeight = 0;
                    }
                }
            }
        }

        private ProgressView _progressView;
        public ProgressView ProgressView
        {
            get { return this._progressView; }
            set { this.SetProperty(ref this._progressView, value); }
        }

        private bool _loadingVisible;
        public bool LoadingVisible
        {
            get { return this._loadingVisible; }
            set { this.SetProperty(ref this._loadingVisible, value); }
        }

        public string NewName
        {
            get { return this._newName; }
            set { this.SetProperty(ref this._newName, value); }
        }
        private int _tabSelected;
        public int TabSelected
        {
            get { return _tabSelected; }
            set { SetProperty(ref _tabSelected, value); }
        }

        /// <summary>
        /// True while entries beyond _loadedCount remain, i.e. names that no page load has taken
        /// yet.
        /// </summary>
        public bool HasPendingFiles
        {
            get { return _loadedCount < Filenames.Count; }
        }

        DelegateCommand<object> _ChooseFilesCommand;
        public DelegateCommand<object> ChooseFilesCommand
        {
            get
            {
                return _ChooseFilesCommand ?? (_ChooseFilesCommand =
                    new DelegateCommand<object>(async x =>
                    {
                        OpenFileDialog fd = new OpenFileDialog();
                        fd.InitialDirectory = OptionsView.LastDirectory;
                        fd.Multiselect = true;
                        fd.CheckFileExists = true;
                        List<KeyValuePair<string, string>> filter = new List<KeyValuePair<string, string>>();
                        filter.Add(new KeyValuePair<string, string>(AppResources.Language.all_image_formats, "*.*"));
                        filter.AddRange(MainHelper.InitiFilters());
                        fd.Filter = MainHelper.BuildFileDialogFilter(filter);
                        if (fd.ShowDialog() == true)
                        {
                            await AppendFilesAsync(fd.FileNames);
                        }
                    }));
            }
        }

        DelegateCommand<object> _ChooseFolderCommand;
        public DelegateCommand<object> ChooseFolderCommand
        {
            get
            {
                return _ChooseFolderCommand ?? (_ChooseFolderCommand =
                    new DelegateCommand<object>(async x =>
                    {
                        string folder = FolderPicker.Select(AppResources.Language.pictures_location,
                            OptionsView.LastDirectory);
                        // The folder is passed as a single item; ExpandFiles replaces it with its
                        // top-level files only, not files in subfolders.
                        if (!string.IsNullOrEmpty(folder))
                        {
                            await AppendFilesAsync(new[] { folder });
                        }
                    }));
            }
        }

        DelegateCommand<object> _OpenFontDialogCommand;
        public DelegateCommand<object> OpenFontDialogCommand
        {
            get
            {
                return _OpenFontDialogCommand ?? (_OpenFontDialogCommand = 
                    new DelegateCommand<object>(x =>
                    {
                        try
                        {
                            // The dialog opens on the stored watermark font: size 0 or less falls
                            // back to 30, a null family falls back to Arial, and the style flags
                            // are rebuilt from the stored strings.
                            using (System.Windows.Forms.FontDialog dialog = new System.Windows.Forms.FontDialog())
                            {
                                dialog.ShowColor = true;
                                dialog.ShowEffects = true;
                                dialog.FontMustExist = true;
                                dialog.MinSize = 10;
                                dialog.MaxSize = 100;
                                System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
                                if (OptionsView.WatermarkFontStyle == "Italic") style |= System.Drawing.FontStyle.Italic;
                                if (OptionsView.WatermarkFontFontWeight == "Bold") style |= System.Drawing.FontStyle.Bold;
                                float size = OptionsView.WatermarkFontSize > 0 ? (float)OptionsView.WatermarkFontSize : 30f;
                                dialog.Font = new Font(OptionsView.WatermarkFontFamily ?? "Arial", size, style);
                                dialog.Color = MainHelper.ParseColor(OptionsView.WatermarkFontColor);
                                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    // Style is stored as the strings "Italic"/"Normal" and
                                    // "Bold"/"Normal"; only "Italic" and "Bold" are checked when
                                    // the dialog is opened again.
                                    OptionsView.WatermarkFontFamily = dialog.Font.Name;
                                    OptionsView.WatermarkFontSize = dialog.Font.Size;
                                    OptionsView.WatermarkFontStyle = dialog.Font.Italic ? "Italic" : "Normal";
                                    OptionsView.WatermarkFontFontWeight = dialog.Font.Bold ? "Bold" : "Normal";
                                    OptionsView.WatermarkFontColor = MainHelper.ColorToString(dialog.Color);
                                }
                                // Disposes the Font held by the dialog once its values have been
                                // copied into OptionsView.
                                dialog.Font.Dispose();
                            }
                        }
                        catch (Exception e)
                        {
                            LogHelper.WriteLog(typeof(MainWindowViewModel), e);
                        }
                    }));
            }
        }

        DelegateCommand<object> _FileItemSelectedCommand;
        public DelegateCommand<object> FileItemSelectedCommand
        {
            get
            {
                return _FileItemSelectedCommand ?? (_FileItemSelectedCommand =
                    new DelegateCommand<object>(async x =>
                    {
                        // Switches to tab 1 before the preview is rendered, so the tab shows while
                        // the loading indicator is on.
                        if (SelectedFileView != null)
                        {
                            TabSelected = 1;
                            await PreviewAsync(SelectedFileView.Filename);
                        }
                    }));
            }
        }

        DelegateCommand<object> _RemoveFileCommand;
        public DelegateCommand<object> RemoveFileCommand
        {
            get
            {
                return _RemoveFileCommand ?? (_RemoveFileCommand =
                    new DelegateCommand<object>(x =>
                    {
                        // Keeps the four list structures consistent. If the removed entry sat in
                        // the loaded range, _loadedCount drops by one so Skip(_loadedCount) still
                        // lands on the first unloaded name. Example: 20 loaded, remove index 5:
                        // the count becomes 19, and the old index 20 is now index 19, which is
                        // next to load.
                        FileItemView item = SelectedFileView;
                        if (item == null) { return; }
                        int index = Filenames.IndexOf(item.Filename);
                        if (index >= 0)
                        {
                            Filenames.RemoveAt(index);
                            if (index < _loadedCount) { _loadedCount--; }
                        }
                        _filenameSet.Remove(item.Filename);
                        FileItemViews.Remove(item);
                        // List<string> raises no change events of its own, so the property is
                        // raised by hand after each change, as in AppendFilesAsync and
                        // CleanListCommand.
                        RaisePropertyChanged("Filenames");
                    }));
            }
        }

        DelegateCommand<object> _ChooseTabCommand;
        public DelegateCommand<object> ChooseTabCommand
        {
            get
            {
                return _ChooseTabCommand ?? (_ChooseTabCommand =
                    new DelegateCommand<object>(async x =>
                    {
                        int tab;
                        // The parameter is read through its string form; null or non-integer input
                        // is ignored. On tab 1 the selected file is previewed, or the first name
                        // in the list when nothing is selected.
                        if (x == null || !int.TryParse(x.ToString(), out tab)) { return; }
                        TabSelected = tab;
                        if (TabSelected == 1)
                        {
                            string filename = SelectedFileView != null
                                ? SelectedFileView.Filename
                                : Filenames.FirstOrDefault();
                            if (!string.IsNullOrEmpty(filename))
                            {
                                await PreviewAsync(filename);
                            }
                        }
                    }));
            }
        }

        DelegateCommand<object> _ChooseLogoCommand;
        public DelegateCommand<object> ChooseLogoCommand
        {
            get
            {
                return _ChooseLogoCommand ?? (_ChooseLogoCommand =
                    new DelegateCommand<object>(x =>
                    {
                        OpenFileDialog fd = new OpenFileDialog();
                        // Opens in the folder of the current watermark image with that file
                        // preselected when it still exists; otherwise in the last used folder.
                        if (File.Exists(OptionsView.WatermarkImage))
                        {
                            fd.InitialDirectory = Path.GetDirectoryName(OptionsView.WatermarkImage);
                            fd.FileName = Path.GetFileName(OptionsView.WatermarkImage);
                        }
                        else
                        {
                            fd.InitialDirectory = OptionsView.LastDirectory;
                        }
                        fd.Multiselect = false;
                        fd.CheckFileExists = true;
                        List<KeyValuePair<string, string>> filter = new List<KeyValuePair<string, string>>();
                        filter.Add(new KeyValuePair<string, string>("Portable Network Graphics", "*.PNG;*.PNG8;*.PNG00;*.PNG24;*.PNG32;*.PNG48;*.PNG64"));
                        filter.Add(new KeyValuePair<string, string>("Joint Photographic Experts Group JFIF format", "*.JPEG;*.JPG"));
                        filter.Add(new KeyValuePair<string, string>("Multiple-image Network Graphics", "*.JNG;*.MNG"));
                        filter.Add(new KeyValuePair<string, string>("JPEG-2000 JP2 File Format Syntax", "*.JP2"));
                        filter.Add(new KeyValuePair<string, string>("JPEG-2000 Code Stream Syntax", "*.JPT;*.J2C;*.J2K"));
                        filter.Add(new KeyValuePair<string, string>("JPEG extended range", "*.JXR;*.WDP"));
                        filter.Add(new KeyValuePair<string, string>("Portable anymap", "*.PNM"));
                        filter.Add(new KeyValuePair<string, string>("CompuServe Graphics Interchange Format", "*.GIF"));
                        filter.Add(new KeyValuePair<string, string>("WebP image format", "*.WEBP"));
                        fd.Filter = MainHelper.BuildFileDialogFilter(filter);
                        if (fd.ShowDialog() == true)
                        {
                            OptionsView.WatermarkImage = fd.FileName;
                        }
                    }));
            }
        }

        DelegateCommand<object> _ChooseOutputCommand;
        public DelegateCommand<object> ChooseOutputCommand
        {
            get
            {
                return _ChooseOutputCommand ?? (_ChooseOutputCommand =
                    new DelegateCommand<object>(x =>
                    {
                        // Starts at the current output folder if it exists, otherwise at the last
                        // used input folder; cancelling the picker keeps the old value.
                        string start = Directory.Exists(OptionsView.OutputFolder)
                            ? OptionsView.OutputFolder
                            : OptionsView.LastDirectory;
                        string folder = FolderPicker.Select(AppResources.Language.save_location, start);
                        if (!string.IsNullOrEmpty(folder))
                        {
                            OptionsView.OutputFolder = folder;
                        }
                    }));
            }
        }

        DelegateCommand<object> _ChooseProcessCommand;
        public DelegateCommand<object> ChooseProcessCommand
        {
            get
            {
                return _ChooseProcessCommand ?? (_ChooseProcessCommand =
                    new DelegateCommand<object>(x =>
                    {
                        // Only switches to tab 3; processing itself starts from ProcessNowCommand.
                        TabSelected = 3;
                    }));
            }
        }

        DelegateCommand<object> _CleanListCommand;
        public DelegateCommand<object> CleanListCommand
        {
            get
            {
                return _CleanListCommand ?? (_CleanListCommand =
                    new DelegateCommand<object>(x =>
                    {
                        // Incrementing _listGeneration makes a page load that is still awaiting
                        // discard its results instead of adding them to the emptied collection.
                        Filenames.Clear();
                        _filenameSet.Clear();
                        FileItemViews.Clear();
                        _loadedCount = 0;
                        _listGeneration++;
                        RaisePropertyChanged("Filenames");
                    }));
            }
        }

        DelegateCommand<object> _CancelPopupCommand;
        public DelegateCommand<object> CancelPopupCommand
        {
            get
            {
                return _CancelPopupCommand ?? (_CancelPopupCommand = 
                    new DelegateCommand<object>(x =>
                    {
                        // A local copy is taken because the batch's finally block sets the field
                        // to null. Cancelling stops Parallel.For from starting new indices, while
                        // files already in progress finish. With no batch running, this only hides
                        // the popup.
                        CancellationTokenSource cts = _processCancellation;
                        if (cts != null)
                        {
                            cts.Cancel();
                        }
                        ProgressView.Showing = false;
                    }));
            }
        }

        DelegateCommand<object> _ProcessNowCommand;
        public DelegateCommand<object> ProcessNowCommand
        {
            get
            {
                return _ProcessNowCommand ?? (_ProcessNowCommand = new DelegateCommand<object>(async x =>
                {
                    // The trial check runs before any other step, so an expired trial never
                    // reaches the batch code.
                    if (App.IsTrialExpired)
                    {
                        new UnregisteredWindow().ShowDialog();
                        return;
                    }
                    if (_processing) { return; }
                    // The batch works on a copy, so removing or adding files during processing
                    // does not change which files the workers see.
                    List<string> files = Filenames.ToList();
                    if (files.Count < 1) { return; }
                    // A blank output folder is filled on the live options before the snapshot is
                    // taken, so both the UI and the batch use the default folder.
                    if (string.IsNullOrWhiteSpace(OptionsView.OutputFolder))
                    {
                        OptionsView.OutputFolder = OptionsView.DefaultOutputFolder();
                    }
                    // Workers receive this Snapshot result rather than the bound OptionsView.
                    OptionsView options = OptionsView.Snapshot();
                    try
                    {
                        // If the folder cannot be created, a message is shown and the command
                        // returns before _processing is set, so nothing is left marked as running.
                        Directory.CreateDirectory(options.OutputFolder);
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog(typeof(MainWindowViewModel), e);
                        new MessageWindow(e.Message, "error").ShowDialog();
                        return;
                    }

                    _processing = true;
                    _processCancellation = new CancellationTokenSource();
                    int total = files.Count;
                    // Only a rename mask containing "{#" uses the counter, so only then is
                    // RenameStartNo moved forward after the batch.
                    bool numbered = options.RenameChecked
                        && !string.IsNullOrEmpty(options.RenameMask)
                        && options.RenameMask.Contains("{#");
                    ProgressView.IsIndeterminate = false;
                    ProgressView.Value = 0;
                    ProgressView.Max = total;
                    ProgressView.Label = string.Format("0 / {0}", total);
                    ProgressView.Showing = true;
                    // Workers report concurrently, so counts can arrive out of order; the done >
                    // Value check keeps the bar from moving backwards. Example: reports of 5 and
                    // then 4 leave the bar at 5.
                    Progress<int> progress = new Progress<int>(done =>
                    {
                        if (done > ProgressView.Value)
                        {
                            ProgressView.Value = done;
                            ProgressView.Label = string.Format("{0} / {1}", done, total);
                        }
                    });
                    try
                    {
                        CancellationToken token = _processCancellation.Token;
                        BatchResult result = await Task.Run(() =>
                            ProcessBatch(files, options, token, progress));
                        // Example: RenameStartNo 1, with indices 0 to 6 started before a cancel,
                        // gives NextIndex 7; index i used number 1 + i, so the stored start
                        // becomes 8.
                        if (numbered)
                        {
                            // The counter moves past the highest index tried, not by Succeeded.
                            // Every index that was tried has used up its number, so the next run
                            // does not reuse a number that already went to a file.
                            OptionsView.RenameStartNo = options.RenameStartNo + result.NextIndex;
                        }
                        ProgressView.Showing = false;
                        // Lists at most 10 file names and adds "..." below them when more failed;
                        // the message also gets the failure count and the total.
                        if (result.Failed.Count > 0)
                        {
                            string names = string.Join(Environment.NewLine,
                                result.Failed.Take(10).Select(Path.GetFileName));
                            if (result.Failed.Count > 10) { names += Environment.NewLine + "..."; }
                            new MessageWindow(
                                string.Format(AppResources.Language.process_failed,
                                    result.Failed.Count, total,
                                    names),
                                "error").ShowDialog();
                        }
                        // The output folder path is passed to the shell only when at least one
                        // file was written.
                        if (result.Succeeded > 0)
                        {
                            Process.Start(options.OutputFolder);
                        }
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog(typeof(MainWindowViewModel), e);
                    }
                    finally
                    {
                        // The label is reset to the generic text because page loads reuse the same
                        // ProgressView and show its label.
                        ProgressView.Label = AppResources.Language.processing;
                        ProgressView.Showing = false;
                        _processCancellation.Dispose();
                        _processCancellation = null;
                        _processing = false;
                    }
                }));
            }
        }

        DelegateCommand<object> _RenameTextChangedCommand;
        public DelegateCommand<object> RenameTextChangedCommand
        {
            get
            {
                return _RenameTextChangedCommand ?? (_RenameTextChangedCommand =
                    new DelegateCommand<object>(x =>
                    {
                        // With an empty mask the sample name stays as it was; otherwise a fixed
                        // sample filename, no EXIF data, the current start number and the current
                        // time are run through the mask, and the output extension is added.
                        if (string.IsNullOrEmpty(OptionsView.RenameMask))
                        {
                            return;
                        }
                        NewName = MainHelper.ChangeFilename("filename.jpg", OptionsView, null,
                            OptionsView.RenameStartNo, DateTime.Now) + "." + MainHelper.GetOutputExtension(OptionsView);
                    }));
            }
        }

        DelegateCommand<object> _SettingCommand;
        public DelegateCommand<object> SettingCommand
        {
            get
            {
                return _SettingCommand ?? (_SettingCommand = 
                    new DelegateCommand<object>(x =>
                    {
                        ActivateWindow window = new ActivateWindow();
                        // The application shuts down only when the dialog returns true and also
                        // reports that a restart is needed.
                        if (window.ShowDialog() == true && window.NeedRestart)
                        {
                            App.Current.Shutdown();
                        }
                    }));
            }
        }

        #region Methods
        /// <summary>
        /// Reads record Id 1 from the "Options" collection and inserts a new default record when
        /// none exists. It then adjusts the loaded object in memory only: a missing LastDirectory
        /// becomes My Pictures, "JPEG" becomes "JPG", and an unusable output folder becomes the
        /// default. On any exception it logs and returns a fresh OptionsView whose Id is not set.
        /// </summary>
        public OptionsView InitiDb()
        {
            try
            {
                OptionsView options;
                using (LocalDatabase db = new LocalDatabase(App.dbConn))
                {
                    var options_v = db.GetCollection<OptionsView>("Options");
                    options = options_v.FindById(1);
                    if (options == null)
                    {
                        options = new OptionsView();
                        options.Id = 1;
                        options_v.Insert(options);
                    }
                }
                if (string.IsNullOrEmpty(options.LastDirectory) || !Directory.Exists(options.LastDirectory))
                {
                    options.LastDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                }
                if (string.Equals(options.OutputFormat, "JPEG", StringComparison.OrdinalIgnoreCase))
                {
                    options.OutputFormat = "JPG";
                }
                if (!IsUsableFolder(options.OutputFolder))
                {
                    options.OutputFolder = OptionsView.DefaultOutputFolder();
                }
                return options;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), e);
            }
            return new OptionsView
            {
                Name = DateTime.Now.ToString(),
                LastDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)
            };
        }

        /// <summary>
        /// Rejects blank and relative paths and requires only that the drive or share root exists,
        /// since ProcessNowCommand creates the folder itself. Example: "D:\out\x" is accepted when
        /// D:\ exists. Malformed paths that make the Path calls throw give false.
        /// </summary>
        private static bool IsUsableFolder(string folder)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(folder) || !Path.IsPathRooted(folder)) { return false; }
                return Directory.Exists(Path.GetPathRoot(folder));
            }
            catch { return false; }
        }

        /// <summary>
        /// Expands folders on the thread pool, then filters and dedups: _filenameSet.Add returns
        /// false for a known path, so each path is kept once even when it appears twice in one
        /// call. LastDirectory follows the first accepted file. Only one page is loaded; errors are
        /// logged and not rethrown.
        /// </summary>
        public async Task AppendFilesAsync(IEnumerable<string> items)
        {
            try
            {
                List<string> expanded = await Task.Run(() => ExpandFiles(items));
                List<string> accepted = new List<string>();
                foreach (string item in expanded)
                {
                    if (MainHelper.IsSupportedFile(item) && _filenameSet.Add(item))
                    {
                        accepted.Add(item);
                    }
                }
                if (accepted.Any())
                {
                    Filenames.AddRange(accepted);
                    RaisePropertyChanged("Filenames");
                    OptionsView.LastDirectory = Path.GetDirectoryName(accepted[0]);
                    // If a page load is already running this returns false and loads nothing, so
                    // the remaining names wait for a later call.
                    await LoadNextPageAsync();
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), e);
            }
        }

        /// <summary>
        /// Each folder is replaced by its top-level files, sorted by ordinal case-insensitive name,
        /// and other entries pass through unchanged. A null sequence gives an empty list, empty
        /// entries are skipped, and a folder that cannot be listed is logged and skipped.
        /// </summary>
        private static List<string> ExpandFiles(IEnumerable<string> items)
        {
            List<string> result = new List<string>();
            foreach (string item in items ?? Enumerable.Empty<string>())
            {
                if (string.IsNullOrEmpty(item)) { continue; }
                if (Directory.Exists(item))
                {
                    try
                    {
                        string[] files = Directory.GetFiles(item);
                        Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                        result.AddRange(files);
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog(typeof(MainWindowViewModel), e);
                    }
                    continue;
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Returns true only when a page was added. The page is claimed by advancing _loadedCount
        /// before the await; the indeterminate overlay is shown only when no batch is running, so
        /// it never replaces the batch's progress.
        /// </summary>
        public async Task<bool> LoadNextPageAsync()
        {
            if (_loadingPage || !HasPendingFiles)
            {
                return false;
            }

            _loadingPage = true;
            int generation = _listGeneration;
            // Example: 45 names, _loadedCount 40, pageSize 20 gives a batch of 5, _loadedCount
            // becomes 45 and HasPendingFiles turns false.
            List<string> batch = Filenames.Skip(_loadedCount).Take(pageSize).ToList();
            _loadedCount += batch.Count;

            if (!_processing)
            {
                ProgressView.IsIndeterminate = true;
                ProgressView.Label = AppResources.Language.processing;
                ProgressView.Showing = true;
            }
            try
            {
                // At most 4 files at a time and at least 1; this is separate from
                // BatchParallelism, which is used when writing files.
                int parallelism = Math.Max(1, Math.Min(Environment.ProcessorCount, 4));
                // AsOrdered keeps the items in list order even though they load in parallel;
                // LoadFileView catches its own errors, so a bad file produces a placeholder item
                // instead of failing the page.
                List<FileItemView> loaded = await Task.Run(() =>
                    batch.AsParallel().AsOrdered()
                        .WithDegreeOfParallelism(parallelism)
                        .Select(LoadFileView)
                        .ToList());
                // The list was cleared during the await, so these items belong to names that are
                // gone; _loadedCount is not advanced again here.
                if (generation != _listGeneration)
                {
                    return false;
                }
                foreach (FileItemView item in loaded)
                {
                    FileItemViews.Add(item);
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), e);
                return false;
            }
            finally
            {
                _loadingPage = false;
                if (!_processing)
                {
                    ProgressView.Showing = false;
                    ProgressView.IsIndeterminate = false;
                }
            }
        }

        private async Task PreviewAsync(string filename)
        {
            // The number is taken before the first await, so a call made later always holds a
            // higher number than any call still running.
            int version = ++_previewVersion;
            OptionsView options = OptionsView.Snapshot();
            LoadingVisible = true;
            try
            {
                PreviewResult result = await Task.Run(() => RenderPreview(filename, options));
                // A newer preview was requested meanwhile; this result is dropped so the newer
                // file's result is not overwritten.
                if (version != _previewVersion)
                {
                    return;
                }
                OriginalView = result.Original;
                ProcessedView = result.Processed;
                PreviewImage = result.Image;
                RaisePropertyChanged("OriginalView");
                RaisePropertyChanged("ProcessedView");
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), e);
                // On failure, placeholder info is shown only if this is still the latest request;
                // the file name is kept and the other fields show "-".
                if (version == _previewVersion)
                {
                    PreviewImage = null;
                    OriginalView = new ImageInfoView
                    {
                        Name = Path.GetFileName(filename),
                        Dimension = "-",
                        Format = "-",
                        Filesize = "-"
                    };
                    ProcessedView = new ImageInfoView();
                    RaisePropertyChanged("OriginalView");
                    RaisePropertyChanged("ProcessedView");
                }
            }
            finally
            {
                // Only the latest request hides the indicator, so an older call finishing late
                // does not switch it off while a newer one still renders.
                if (version == _previewVersion)
                {
                    LoadingVisible = false;
                }
            }
        }

        /// <summary>
        /// The EXIF profile is read before AutoOrient and processing change the image. Original
        /// dimensions are taken after AutoOrient, so a rotated photo shows its displayed width and
        /// height. Processed dimensions and the size estimate come from the processed image before
        /// the preview shrink. The preview name always uses RenameStartNo, the number the first
        /// file would get.
        /// </summary>
        private static PreviewResult RenderPreview(string filename, OptionsView options)
        {
            PreviewResult result = new PreviewResult();
            using (MagickImage image = new MagickImage(filename))
            using (ImageProcessor processor = new ImageProcessor(options))
            {
                IExifProfile exifProfile = image.GetExifProfile();
                image.AutoOrient();
                result.Original = new ImageInfoView
                {
                    Name = Path.GetFileName(filename),
                    Dimension = string.Format("{0} x {1}", image.Width, image.Height),
                    Format = Path.GetExtension(filename).TrimStart('.').ToUpperInvariant(),
                    Filesize = FileHelper.ToFileSize(FileHelper.GetFileSize(filename))
                };
                processor.Apply(image);
                string ext = MainHelper.GetOutputExtension(options);
                string newFilename = options.RenameChecked && !string.IsNullOrEmpty(options.RenameMask)
                    ? MainHelper.ChangeFilename(Path.GetFileName(filename), options, exifProfile,
                        options.RenameStartNo, File.GetLastWriteTime(filename))
                    : Path.GetFileNameWithoutExtension(filename);
                result.Processed = new ImageInfoView
                {
                    Name = newFilename + "." + ext,
                    Dimension = string.Format("{0} x {1}", image.Width, image.Height),
                    Format = (options.OutputFormat ?? string.Empty).ToUpperInvariant(),
                    Filesize = EstimateOutputSize(image, options.OutputFormat)
                };
                // Resize(1600, 1600) keeps the aspect ratio, so the longer side becomes 1600;
                // images that already fit are left at full size.
                if (image.Width > PreviewMaxSize || image.Height > PreviewMaxSize)
                {
                    image.Resize(PreviewMaxSize, PreviewMaxSize);
                }
                BitmapSource bitmap = image.ToBitmapSource();
                // A frozen bitmap can be used from threads other than the one that created it, so
                // it can be handed back from Task.Run to the UI.
                bitmap.Freeze();
                result.Image = bitmap;
            }
            return result;
        }

        /// <summary>
        /// Encodes a clone in memory in the target format and returns its byte count, so the
        /// preview image is not changed by the encode. The format string is parsed to MagickFormat
        /// ignoring case, e.g. "jpg" becomes Jpg; an unknown name or an encoding error gives "-".
        /// </summary>
        private static string EstimateOutputSize(MagickImage image, string outputFormat)
        {
            try
            {
                MagickFormat format;
                if (Enum.TryParse(outputFormat, true, out format))
                {
                    using (MagickImage clone = (MagickImage)image.Clone())
                    {
                        return FileHelper.ToFileSize(clone.ToByteArray(format).Length);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), e);
            }
            return "-";
        }

        /// <summary>
        /// Runs on a worker thread. A 10x10 image is made and resized once before the parallel loop
        /// starts. After that, one ImageProcessor and one OutputNameAllocator are shared by every
        /// worker. Each index loads, orients, processes, names and writes one file. Counts use
        /// Interlocked, and NextIndex and Failed are updated under locks. Cancellation ends the
        /// loop early and still returns the partial result.
        /// </summary>
        private static BatchResult ProcessBatch(IList<string> files, OptionsView options,
            CancellationToken token, IProgress<int> progress)
        {
            BatchResult result = new BatchResult();
            string ext = MainHelper.GetOutputExtension(options);
            bool rename = options.RenameChecked && !string.IsNullOrEmpty(options.RenameMask);
            OutputNameAllocator allocator = new OutputNameAllocator(options.OutputFolder, options.OutputOverwite);
            int attempted = 0;
            int succeeded = 0;
            int done = 0;

            using (MagickImage warmup = new MagickImage(MagickColors.Red, 10, 10))
            {
                warmup.Resize(5, 5);
            }

            using (ImageProcessor processor = new ImageProcessor(options))
            {
                ParallelOptions parallelOptions = new ParallelOptions
                {
                    MaxDegreeOfParallelism = BatchParallelism,
                    CancellationToken = token
                };
                try
                {
                    Parallel.For(0, files.Count, parallelOptions, index =>
                    {
                        // An index that starts after cancellation returns before it is counted, so
                        // it does not show up in Attempted or NextIndex and uses no rename number.
                        if (token.IsCancellationRequested) { return; }
                        // Counted before any work starts, so Attempted and NextIndex also include
                        // files that later fail. The caller moves the rename counter to NextIndex.
                        Interlocked.Increment(ref attempted);
                        // Workers finish in any order, so NextIndex keeps the maximum of index + 1
                        // instead of a running count.
                        lock (result) { result.NextIndex = Math.Max(result.NextIndex, index + 1); }
                        string filename = files[index];
                        try
                        {
                            using (MagickImage image = new MagickImage(filename))
                            {
                                IExifProfile exifProfile = image.GetExifProfile();
                                image.AutoOrient();
                                processor.Apply(image);
                                // The number comes from the list index, not from completion order,
                                // so numbers follow the list order. Example: start 1, index 4
                                // gives 5. Without a rename mask the source name without its
                                // extension is kept.
                                string newFilename = rename
                                    ? MainHelper.ChangeFilename(Path.GetFileName(filename), options,
                                        exifProfile, options.RenameStartNo + index,
                                        File.GetLastWriteTime(filename))
                                    : Path.GetFileNameWithoutExtension(filename);
                                // The shared allocator turns the name and extension into a path
                                // inside the output folder, taking the overwrite option into
                                // account.
                                string target = allocator.Allocate(newFilename, ext);
                                image.Write(target);
                                // Times are copied after Write, since writing the file sets its
                                // own times.
                                if (options.OutputKeepDateTime)
                                {
                                    CopyFileTimes(filename, target);
                                }
                            }
                            Interlocked.Increment(ref succeeded);
                        }
                        catch (Exception e)
                        {
                            LogHelper.WriteLog(typeof(MainWindowViewModel),
                                filename + Environment.NewLine + e);
                            lock (result.Failed) { result.Failed.Add(filename); }
                        }
                        // Runs after success and after failure alike, so the bar reaches the total
                        // when every started file has finished.
                        progress.Report(Interlocked.Increment(ref done));
                    });
                }
                catch (OperationCanceledException)
                {
                }
            }
            result.Attempted = attempted;
            result.Succeeded = succeeded;
            return result;
        }

        /// <summary>
        /// Copies creation and last-write times only, not last-access time; a failure is logged and
        /// the written file is kept.
        /// </summary>
        private static void CopyFileTimes(string source, string target)
        {
            try
            {
                FileInfo info = new FileInfo(source);
                File.SetCreationTime(target, info.CreationTime);
                File.SetLastWriteTime(target, info.LastWriteTime);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), e);
            }
        }

        /// <summary>
        /// Starts from placeholder values, so any failure still returns an item showing "-". Ping
        /// reads only the header to get size and orientation, and dimensions are shown as they
        /// appear after rotation. The thumbnail is made last, so a thumbnail error keeps the size
        /// already found.
        /// </summary>
        private static FileItemView LoadFileView(string filename)
        {
            FileItemView fileItemView = new FileItemView
            {
                Filename = filename,
                Name = Path.GetFileName(filename),
                Dimension = "Dim: -",
                Filesize = "-",
                Converted = false
            };
            try
            {
                fileItemView.Filesize = FileHelper.ToFileSize(FileHelper.GetFileSize(filename));
                using (MagickImage tmp = new MagickImage())
                {
                    tmp.Ping(filename);
                    int width = (int)tmp.Width;
                    int height = (int)tmp.Height;
                    // Example: a 4000 x 3000 file tagged RightTop is listed as 3000 x 4000,
                    // matching the way AutoOrient will turn it.
                    if (IsTransposed(tmp.Orientation))
                    {
                        int swap = width;
                        width = height;
                        height = swap;
                    }
                    fileItemView.Dimension = string.Format("Dim: {0} x {1}", width, height);
                }
                fileItemView.Thumb = CreateThumbnail(filename);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(typeof(MainWindowViewModel), filename + Environment.NewLine + e);
            }
            return fileItemView;
        }

        /// <summary>
        /// The JPEG "size" define lets the reader decode large JPEGs at reduced scale, at no less
        /// than 240x240; AutoOrient turns the image upright, then Thumbnail fits it into 120x120
        /// keeping its aspect ratio.
        /// </summary>
        private static BitmapSource CreateThumbnail(string filename)
        {
            using (MagickImage image = new MagickImage())
            {
                image.Settings.SetDefine(MagickFormat.Jpeg, "size",
                    string.Format("{0}x{1}", ThumbnailSize * 2, ThumbnailSize * 2));
                image.Read(filename);
                image.AutoOrient();
                image.Thumbnail(ThumbnailSize, ThumbnailSize);
                BitmapSource bitmap = image.ToBitmapSource();
                bitmap.Freeze();
                return bitmap;
            }
        }

        /// <summary>
        /// LeftTop through LeftBottom are the four EXIF orientations, 5 to 8, that rotate by 90
        /// degrees and so swap width and height; the range check depends on the enum's numeric
        /// order.
        /// </summary>
        private static bool IsTransposed(OrientationType orientation)
        {
            return orientation >= OrientationType.LeftTop && orientation <= OrientationType.LeftBottom;
        }
        #endregion
    }
}
