/*
 * Display text about one image: its name, pixel size, format and formatted file size.
 */
namespace Tao.ViewModels
{
    public class ImageInfoView
    {
        public string Name { get; set; }
        public string Dimension { get; set; }
        public string Format { get; set; }
        public string Filesize { get; set; }
    }
}
