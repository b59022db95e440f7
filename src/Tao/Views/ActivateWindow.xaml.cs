/*
 * Dialog where the user enters a name, e-mail address and licence key. Activate sends the three
 * values to the configured licence server on a background thread. An unreachable server or a
 * rejected key is reported in a message window. On acceptance, the values are stored in the shared
 * settings record, a restart is marked as needed, and the dialog closes.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Tao.Data;
using Tao.Helper;
using Tao.Models;
using Tao.ViewModels;

namespace Tao.Views
{
    public partial class ActivateWindow : Window
    {
        private readonly ActivateWindowViewModel _viewModel = new ActivateWindowViewModel();

        public ActivateWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
            TrialText.Text = string.Format(AppResources.Language.try_free_days, App.TrialDays);
        }

        /// <summary>
        /// True once a key is accepted; the new licence takes effect at the next start.
        /// </summary>
        public bool NeedRestart { get; private set; }

        private void Field_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.LicenseKeyChangedCommand.Execute(null);
        }

        private void Purchase_Click(object sender, RoutedEventArgs e)
        {
            // Opens the configured WebSite address with the shell's default handler.
            Process.Start(ConfigurationManager.AppSettings["WebSite"]);
        }

        private async void Activate_Click(object sender, RoutedEventArgs e)
        {
            // The fields are read before the await, so the background call uses the values as they
            // were at the click.
            string name = _viewModel.RegisteredName;
            string email = _viewModel.RegisteredEmailAddress;
            string key = _viewModel.LicenseKey;
            bool accepted;
            try
            {
                // Task.Run keeps the network call off the UI thread. The handler resumes on the UI
                // thread after the await, so the message windows and DialogResult run there.
                accepted = await Task.Run(() => LicenseHelper.Verify(
                    ConfigurationManager.AppSettings["LicenseServer"], name, email, key));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(typeof(ActivateWindow), ex);
                new MessageWindow(AppResources.Language.can_not_connect_host, "error").ShowDialog();
                return;
            }
            if (!accepted)
            {
                new MessageWindow(AppResources.Language.activation_verify_failed, "error").ShowDialog();
                return;
            }
            // The shared App.AppSetting is changed in memory and then written over its record, the
            // one with id 1 loaded at start-up.
            App.AppSetting.RegisteredName = name;
            App.AppSetting.RegisteredEmailAddress = email;
            App.AppSetting.LicenseKey = key;
            using (LocalDatabase db = new LocalDatabase(App.dbConn))
            {
                db.GetCollection<AppSetting>("AppSetting").Update(App.AppSetting);
            }
            new MessageWindow(AppResources.Language.activated_restart, "information").ShowDialog();
            NeedRestart = true;
            // Setting DialogResult closes the dialog, and ShowDialog returns true.
            DialogResult = true;
        }
    }
}
