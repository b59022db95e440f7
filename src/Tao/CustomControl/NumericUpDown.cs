/*
 * Numeric spinner control that keeps a nullable double Value in step with a text box and two
 * repeat buttons taken from its template. Typing, arrow keys, the mouse wheel and the buttons all
 * end by setting Value. CoerceValue rounds Value in Numbers mode and clamps it to Minimum and
 * Maximum. Every accepted change runs OnValueChanged, which rewrites the box through FormatValue
 * and raises the bubbling ValueChanged event. The _updatingText flag keeps the parse path and the
 * write path from feeding back into each other. Text sync needs OnApplyTemplate to have run,
 * because the text box is only found there.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Tao.CustomControl
{
    [TemplatePart(Name = PartTextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PartUp, Type = typeof(RepeatButton))]
    [TemplatePart(Name = PartDown, Type = typeof(RepeatButton))]
    public class NumericUpDown : Control
    {
        /// <summary>
        /// The control template must use these names for its parts. A part that is missing or has
        /// the wrong type is skipped, and the control then works without it.
        /// </summary>
        private const string PartTextBox = "PART_TextBox";
        private const string PartUp = "PART_Up";
        private const string PartDown = "PART_Down";

        /// <summary>
        /// Null until OnApplyTemplate finds the part. Every text path checks it first.
        /// </summary>
        private TextBox? _textBox;
        /// <summary>
        /// Re-entrancy guard shared by UpdateText and OnTextChanged. Whichever path holds it makes
        /// the other return at once.
        /// </summary>
        private bool _updatingText;

        /// <summary>
        /// A null Value shows as an empty box. Coercion also turns NaN and infinities into null
        /// rather than throwing.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(double?),
                typeof(NumericUpDown),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnValueChanged,
                    CoerceValue));

        /// <summary>
        /// The default of double.MinValue means no lower bound. Step tests for exactly this value
        /// to decide whether a bound was set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(
                nameof(Minimum),
                typeof(double),
                typeof(NumericUpDown),
                new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(
                nameof(Maximum),
                typeof(double),
                typeof(NumericUpDown),
                new PropertyMetadata(double.MaxValue, OnRangeChanged));

        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register(
                nameof(Interval),
                typeof(double),
                typeof(NumericUpDown),
                new PropertyMetadata(1.0));

        /// <summary>
        /// A null or empty format falls back to a mode-based default in FormatValue.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty =
            DependencyProperty.Register(
                nameof(StringFormat),
                typeof(string),
                typeof(NumericUpDown),
                new PropertyMetadata(null, OnFormatChanged));

        /// <summary>
        /// In Numbers mode, text is parsed as integers and Value is rounded to a whole number
        /// during coercion.
        /// </summary>
        public static readonly DependencyProperty NumericInputModeProperty =
            DependencyProperty.Register(
                nameof(NumericInputMode),
                typeof(NumericInput),
                typeof(NumericUpDown),
                new PropertyMetadata(NumericInput.Decimal));

        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register(
                nameof(TextAlignment),
                typeof(TextAlignment),
                typeof(NumericUpDown),
                new PropertyMetadata(TextAlignment.Left));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent(
                nameof(ValueChanged),
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double?>),
                typeof(NumericUpDown));

        static NumericUpDown()
        {
            // Points the control at its own theme style, which supplies the template and its named
            // parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Interval
        {
            get => (double)GetValue(IntervalProperty);
            set => SetValue(IntervalProperty, value);
        }

        public string? StringFormat
        {
            get => (string?)GetValue(StringFormatProperty);
            set => SetValue(StringFormatProperty, value);
        }

        public NumericInput NumericInputMode
        {
            get => (NumericInput)GetValue(NumericInputModeProperty);
            set => SetValue(NumericInputModeProperty, value);
        }

        public TextAlignment TextAlignment
        {
            get => (TextAlignment)GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<double?> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template can be applied again. The old text box is unhooked first so it can no
            // longer drive Value.
            if (_textBox != null)
            {
                _textBox.TextChanged -= OnTextChanged;
                _textBox.LostFocus -= OnTextBoxLostFocus;
                _textBox.PreviewKeyDown -= OnTextBoxPreviewKeyDown;
            }

            _textBox = GetTemplateChild(PartTextBox) as TextBox;

            if (_textBox != null)
            {
                _textBox.TextChanged += OnTextChanged;
                _textBox.LostFocus += OnTextBoxLostFocus;
                _textBox.PreviewKeyDown += OnTextBoxPreviewKeyDown;
            }

            // Each step is one Interval, and the result goes through coercion like any other set.
            if (GetTemplateChild(PartUp) is ButtonBase up)
                up.Click += (_, _) => Step(Interval);

            if (GetTemplateChild(PartDown) is ButtonBase down)
                down.Click += (_, _) => Step(-Interval);

            // Value may have been set before the template existed, so the new box is filled at
            // once.
            UpdateText();
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            // Wheel events over an unfocused control are left alone, so scrolling past it does not
            // change its value. Marking the event handled stops a parent scroller from also
            // scrolling.
            if (!IsKeyboardFocusWithin)
                return;

            // Only the sign of Delta counts. Each wheel event moves exactly one Interval, however
            // far the wheel turned.
            Step(e.Delta > 0 ? Interval : -Interval);
            e.Handled = true;
        }

        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled in the preview phase, so the text box never moves its caret for these keys.
            if (e.Key == Key.Up)
            {
                Step(Interval);
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                Step(-Interval);
                e.Handled = true;
            }
        }

        private void Step(double delta)
        {
            // An empty control steps from Minimum if a lower bound was set, otherwise from 0. With
            // Minimum 5, Interval 1 and no Value, Up gives 6; with no bound it gives 1.
            double current = Value ?? (Minimum > double.MinValue ? Minimum : 0);
            // Coercion stops a step at the bounds. With Value 9.5, Interval 1 and Maximum 10, the
            // result is 10.
            Value = current + delta;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updatingText || _textBox == null)
                return;

            string text = _textBox.Text;
            // Empty text or a lone minus sign counts as unfinished input. Value keeps its last
            // parsed number instead of turning null.
            if (string.IsNullOrWhiteSpace(text) || text == "-")
                return;

            // The flag is held while Value is set, so a clamped or rounded result does not
            // rewrite the box mid-typing; leaving the box shows it.
            if (TryParse(text, out double result))
            {
                _updatingText = true;
                try
                {
                    Value = result;
                }
                finally
                {
                    _updatingText = false;
                }
            }
        }

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            UpdateText();
        }

        private bool TryParse(string text, out double result)
        {
            // Integer style accepts an optional sign and surrounding spaces but no decimal point,
            // so "2.5" fails and leaves Value as it was. Float style also allows a decimal point
            // and an exponent. Both use the current culture's separators.
            var styles = NumericInputMode == NumericInput.Numbers
                ? NumberStyles.Integer
                : NumberStyles.Float;

            return double.TryParse(text, styles, CultureInfo.CurrentCulture, out result);
        }

        /// <summary>
        /// The flag is reset in finally so an exception while formatting cannot leave text parsing
        /// switched off. While the flag is held the box keeps what the user typed.
        /// </summary>
        private void UpdateText()
        {
            // While typing, OnTextChanged holds the flag when it sets Value. The UpdateText call
            // from OnValueChanged then returns here and leaves the typed text alone.
            if (_textBox == null || _updatingText)
                return;

            _updatingText = true;
            try
            {
                _textBox.Text = FormatValue(Value);
            }
            finally
            {
                _updatingText = false;
            }
        }

        private string FormatValue(double? value)
        {
            if (!value.HasValue)
                return string.Empty;

            string format = StringFormat;
            // Defaults are "0" in Numbers mode and "0.##" otherwise. For example, 3.14159 shows as
            // "3.14" and 2.0 shows as "2".
            if (string.IsNullOrEmpty(format))
                format = NumericInputMode == NumericInput.Numbers ? "0" : "0.##";

            return value.Value.ToString(format, CultureInfo.CurrentCulture);
        }

        private static object? CoerceValue(DependencyObject d, object? baseValue)
        {
            var control = (NumericUpDown)d;
            // Any value that is not a double, including null, becomes null.
            if (baseValue is not double value)
                return null;

            if (double.IsNaN(value) || double.IsInfinity(value))
                return null;

            // Rounding happens before clamping. With Minimum 0 and Maximum 10, an input of 12.5
            // rounds to 13 and is then clamped to 10.
            if (control.NumericInputMode == NumericInput.Numbers)
                value = Math.Round(value, MidpointRounding.AwayFromZero);

            // Minimum is checked before Maximum. If Minimum is greater than Maximum, the result is
            // Maximum.
            if (value < control.Minimum)
                value = control.Minimum;
            if (value > control.Maximum)
                value = control.Maximum;

            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDown)d;
            // The box is rewritten before the event is raised, so handlers see the new text,
            // except while the user is typing.
            control.UpdateText();
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<double?>(
                (double?)e.OldValue,
                (double?)e.NewValue,
                ValueChangedEvent));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-applies coercion to the current Value. Lowering Maximum from 100 to 50 with a
            // Value of 80 sets Value to 50, which runs OnValueChanged.
            d.CoerceValue(ValueProperty);
        }

        /// <summary>
        /// Only the display changes; Value stays as it was.
        /// </summary>
        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown)d).UpdateText();
        }
    }
}
