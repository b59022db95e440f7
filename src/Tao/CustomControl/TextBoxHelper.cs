/*
 * Adds attached watermark and clear-button properties for text boxes, and a ClearText command
 * bound for every TextBox. The two properties only store values; nothing in this class reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Tao.CustomControl
{
    /// <summary>
    /// Numbers means whole numbers only; Decimal allows fractions. NumericUpDown reads this for
    /// both parsing and rounding.
    /// </summary>
    public enum NumericInput
    {
        Numbers,
        Decimal,
    }

    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached(
                "Watermark",
                typeof(string),
                typeof(TextBoxHelper),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Defaults to false, so a text box shows no clear button unless the property is set.
        /// </summary>
        public static readonly DependencyProperty ClearTextButtonProperty =
            DependencyProperty.RegisterAttached(
                "ClearTextButton",
                typeof(bool),
                typeof(TextBoxHelper),
                new FrameworkPropertyMetadata(false));

        public static string? GetWatermark(DependencyObject obj) =>
            (string?)obj.GetValue(WatermarkProperty);

        public static void SetWatermark(DependencyObject obj, string? value) =>
            obj.SetValue(WatermarkProperty, value);

        public static bool GetClearTextButton(DependencyObject obj) =>
            (bool)obj.GetValue(ClearTextButtonProperty);

        public static void SetClearTextButton(DependencyObject obj, bool value) =>
            obj.SetValue(ClearTextButtonProperty, value);

        static TextBoxHelper()
        {
            // The static constructor runs the first time TextBoxHelper is used. Until then, no
            // text box can execute ClearText. Field initializers run before this body, including
            // ClearTextCommand declared below, so the command is never null here.
            CommandManager.RegisterClassCommandBinding(
                typeof(TextBox),
                new CommandBinding(
                    ClearTextCommand,
                    OnClearText,
                    OnCanClearText));
        }

        /// <summary>
        /// Class bindings also cover TextBox subclasses. A button in a template can target this
        /// command.
        /// </summary>
        public static readonly RoutedCommand ClearTextCommand =
            new RoutedCommand("ClearText", typeof(TextBoxHelper));

        private static void OnCanClearText(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any sender that is not a TextBox cannot clear.
            if (sender is not TextBox textBox)
            {
                e.CanExecute = false;
                return;
            }

            // A read-only or disabled box cannot be cleared.
            e.CanExecute = !textBox.IsReadOnly && textBox.IsEnabled;
        }

        private static void OnClearText(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is not TextBox textBox)
                return;

            // Focus moves back to the box so the user can type again at once.
            textBox.Clear();
            textBox.Focus();
        }
    }
}
