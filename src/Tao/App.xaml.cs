/*
 * On start-up, makes sure the user data folder exists, opens the local LiteDB file there, and
 * loads the single settings record with id 1, creating it on the first run. When a licence key is
 * stored, it then asks the licence server whether the key is valid. The connection string and the
 * settings stay in static properties for the windows to reuse. The trial state is derived from the
 * first-run date and the activation result.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows;
using Tao.AppResources;
using Tao.Data;
using Tao.Helper;
using Tao.Models;

namespace Tao
{
    public partial class App : Application
    {
        public const int TrialDays = 15;
        public static readonly string SoftwareName = Language.app_name;
        public const double CurrentVersion = 1.0;
        /// <summary>
        /// Set once in OnStartup, before the base start-up runs, to a Filename= connection string
        /// for Tao.db in LogHelper.DataFolder.
        /// </summary>
        public static string dbConn { get; private set; }
        public static AppSetting AppSetting { get; private set; }
        /// <summary>
        /// True only when the licence server accepted the stored key at start.
        /// </summary>
        public static bool HasActivated { get; private set; }
        public static bool IsTrialExpired
        {
            // Example: if the app is not activated, 15.5 days after the first run TotalDays is
            // 15.5, which is above 15, so the trial has expired; at exactly 15 days it has not.
            // This reads AppSetting, so it only holds after OnStartup.
            get { return !HasActivated && (DateTime.Now - AppSetting.FirstRunDate).TotalDays > TrialDays; }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The folder must exist before LiteDB can create the database file inside it.
            Directory.CreateDirectory(LogHelper.DataFolder);
            dbConn = "Filename=" + Path.Combine(LogHelper.DataFolder, "Tao.db");
            using (LocalDatabase db = new LocalDatabase(dbConn))
            {
                var settings = db.GetCollection<AppSetting>("AppSetting");
                AppSetting = settings.FindById(1);
                // On the first run the record is created with the current time, which starts the
                // trial clock.
                if (AppSetting == null)
                {
                    AppSetting = new AppSetting { Id = 1, FirstRunDate = DateTime.Now };
                    settings.Insert(AppSetting);
                }
            }
            if (!string.IsNullOrEmpty(AppSetting.LicenseKey))
            {
                try
                {
                    HasActivated = LicenseHelper.Verify(ConfigurationManager.AppSettings["LicenseServer"],
                        AppSetting.RegisteredName, AppSetting.RegisteredEmailAddress, AppSetting.LicenseKey);
                }
                catch (Exception ex)
                {
                    // A server that cannot be reached is logged and leaves HasActivated false, so
                    // start-up continues in trial mode.
                    LogHelper.WriteLog(typeof(App), ex);
                }
            }
            base.OnStartup(e);
        }
    }
}
