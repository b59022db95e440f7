/*
 * Offers an unregistered user two ways forward: Purchase opens the WebSite address from the app
 * settings, and Activate runs the activation dialog modally.
 */
using System.Configuration;
using System.Diagnostics;
using System.Windows;

namespace Tao.Views
{
    public partial class UnregisteredWindow : Window
    {
        public UnregisteredWindow()
        {
            InitializeComponent();
        }

        private void Purchase_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(ConfigurationManager.AppSettings["WebSite"]);
        }

        private void Activate_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow window = new ActivateWindow();
            // ShowDialog returns bool?, so the == true test treats a cancelled or closed dialog as
            // no activation; the app shuts down only when activation succeeded and the dialog asks
            // for a restart.
            if (window.ShowDialog() == true && window.NeedRestart)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
