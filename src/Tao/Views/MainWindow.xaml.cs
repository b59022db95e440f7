using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Tao.Data;
using Tao.Helper;
using Tao.ViewModels;

namespace Tao.Views
{
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel _viewModel = new MainWindowViewModel();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        /// <summary>
        /// A tab the user picks goes through ChooseTabCommand, so the preview renders when its tab
        /// opens; a tab the view model picks already equals TabSelected.
        /// </summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == Tabs && Tabs.SelectedIndex != _viewModel.TabSelected)
            {
                _viewModel.ChooseTabCommand.Execute(Tabs.SelectedIndex);
            }
        }

        /// <summary>
        /// Only a choice of the user's previews the file: the list also selects again when its tab
        /// is shown anew, without focus.
        /// </summary>
        private void Files_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ListBox)sender).IsKeyboardFocusWithin)
            {
                _viewModel.FileItemSelectedCommand.Execute(null);
            }
        }

        private async void Files_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeight > 0 && e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight - 1)
            {
                await _viewModel.LoadNextPageAsync();
            }
        }

        private void RenameMask_TextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.RenameTextChangedCommand.Execute(null);
        }

        private async void Window_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] items)
            {
                await _viewModel.AppendFilesAsync(items);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                using (LocalDatabase db = new LocalDatabase(App.dbConn))
                {
                    db.GetCollection<OptionsView>("Options").Update(_viewModel.OptionsView);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(typeof(MainWindow), ex);
            }
        }
    }
}
