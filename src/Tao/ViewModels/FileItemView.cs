/*
 * Holds one file's display data: its file name, name, dimension and size text, a thumbnail, and a
 * converted flag. Every setter raises change notification, so bound views refresh.
 */
using System.Windows.Media.Imaging;
using Tao.Mvvm;

namespace Tao.ViewModels
{
    public class FileItemView : BindableBase
    {
        string _filename;
        public string Filename { get { return _filename; } set { SetProperty(ref _filename, value); } }
        string _name;
        public string Name { get { return _name; } set { SetProperty(ref _name, value); } }
        string _dimension;
        public string Dimension { get { return _dimension; } set { SetProperty(ref _dimension, value); } }
        string _filesize;
        public string Filesize { get { return _filesize; } set { SetProperty(ref _filesize, value); } }
        BitmapSource _thumb;
        public BitmapSource Thumb { get { return _thumb; } set { SetProperty(ref _thumb, value); } }
        /// <summary>
        /// Starts false and changes only when set from outside this class.
        /// </summary>
        bool _converted;
        public bool Converted { get { return _converted; } set { SetProperty(ref _converted, value); } }
    }
}
