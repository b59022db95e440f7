/*
 * Holds the state of a progress display, with each setter raising change notification.
 */
using Tao.Mvvm;

namespace Tao.ViewModels
{
    public class ProgressView : BindableBase
    {
        bool _showing;
        public bool Showing { get { return _showing; } set { SetProperty(ref _showing, value); } }
        /// <summary>
        /// Shows "Processing..." until a caller sets another label.
        /// </summary>
        string _label = "Processing...";
        public string Label { get { return _label; } set { SetProperty(ref _label, value); } }
        bool _isIndeterminate;
        public bool IsIndeterminate { get { return _isIndeterminate; } set { SetProperty(ref _isIndeterminate, value); } }
        double _value;
        public double Value { get { return _value; } set { SetProperty(ref _value, value); } }
        /// <summary>
        /// The range defaults to 0 to 100, so Value reads as a percentage unless Min or Max change.
        /// Nothing here clamps Value to the range.
        /// </summary>
        double _max = 100;
        public double Max { get { return _max; } set { SetProperty(ref _max, value); } }
        double _min;
        public double Min { get { return _min; } set { SetProperty(ref _min, value); } }
    }
}
