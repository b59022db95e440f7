/*
 * Backs the activation window. The constructor copies the stored registration name, email address
 * and license key, plus the activation flag, from App. It then opens tab 0 when the app is already
 * activated and tab 1 otherwise. Two commands refresh CanActivate and switch to tab 2.
 */
using System;
using System.Collections.Generic;
using Tao.Mvvm;
using Tao.Models;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Tao.AppResources;

namespace Tao.ViewModels
{
    public class ActivateWindowViewModel : BindableBase
    {
        int _tabSelected;
        public string Title { get { return _title; } set { SetProperty(ref _title, value); } }
        string _title = Language.activate;
        public ActivateWindowViewModel()
        {
            RegisteredName = App.AppSetting.RegisteredName;
            RegisteredEmailAddress = App.AppSetting.RegisteredEmailAddress;
            LicenseKey = App.AppSetting.LicenseKey;
            // Formats the version with exactly one decimal place, so a version of 3 shows as 3.0.
            Version = string.Format(Language.latest_version,App.CurrentVersion.ToString("0.0"));
            IsActivated = App.HasActivated;
            if (IsActivated)
                TabSelected = 0;
            else
                TabSelected = 1;
        }
        public List<KeyValueModel> OptionsItems { get; set; }
        /// <summary>
        /// True only when the name, email and key are all non-empty. Because the value is computed,
        /// bindings learn of a change only through LicenseKeyChangedCommand.
        /// </summary>
        public bool CanActivate { get {
                return !string.IsNullOrEmpty(RegisteredName) &&
                    !string.IsNullOrEmpty(RegisteredEmailAddress) &&
                    !string.IsNullOrEmpty(LicenseKey);
            } }
        /// <summary>
        /// These plain auto-properties raise no change notification, so values assigned after
        /// construction do not refresh bound views.
        /// </summary>
        public string RegisteredName { get; set; }
        public string RegisteredEmailAddress { get; set; }
        public string LicenseKey { get; set; }
        public string Version { get; set; }
        public bool IsActivated { get; set; }

        public string ResultMessage { get; set; }
        public int TabSelected { get { return _tabSelected; } set { SetProperty(ref _tabSelected, value); } }
        DelegateCommand<object> _LicenseKeyChangedCommand;
        /// <summary>
        /// Created on first access and then reused. It ignores its parameter and only re-raises the
        /// change for CanActivate.
        /// </summary>
        public DelegateCommand<object> LicenseKeyChangedCommand =>
            _LicenseKeyChangedCommand ??
            (_LicenseKeyChangedCommand = new DelegateCommand<object>(x => {
                this.RaisePropertyChanged(nameof(CanActivate));
            }));
        DelegateCommand<object> _ReactivateCommand;
        /// <summary>
        /// Switches to the third tab, index 2, and ignores its parameter.
        /// </summary>
        public DelegateCommand<object> ReactivateCommand =>
            _ReactivateCommand ??
            (_ReactivateCommand = new DelegateCommand<object>(x => {
                TabSelected = 2;
            }));
    }

}
