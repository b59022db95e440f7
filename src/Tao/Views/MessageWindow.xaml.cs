using System.Windows;
using System.Windows.Media;

namespace Tao.Views
{
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// type "error" shows the message as an error; any other type as information.
        /// </summary>
        public MessageWindow(string message, string type)
        {
            InitializeComponent();
            MessageText.Text = message;
            Title = type == "error" ? AppResources.Language.message : AppResources.Language.information;
            if (type == "error")
            {
                MessageText.Foreground = Brushes.DarkRed;
            }
        }
    }
}
