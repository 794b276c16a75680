/*
 * Root view model that opens the stored data once and switches the main screen between sections.
 * The constructor loads AppData from data.json in a Lagerprogramm folder under the user's profile.
 * Each Show command builds a new view model for its section and passes in the same data service
 * and AppData, so changes made in one section show in the others.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lagerprogramm.Models;
using Lagerprogramm.Services;
using System;
using System.IO;

namespace Lagerprogramm.ViewModels
{
    public partial class MainWindowViewModel : ObservableObject
    {
        private readonly JsonDataService _dataService;
        private readonly AppData _appData;

        /// <summary>
        /// Stays null until a Show command runs, because the constructor does not set it.
        /// </summary>
        [ObservableProperty] private object _currentView;
        [ObservableProperty] private string _currentViewName = string.Empty;

        public MainWindowViewModel()
        {
            string dataPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                "Lagerprogramm",
                "data.json");
            _dataService = new JsonDataService(dataPath);
            _appData = _dataService.Load();
        }

        [RelayCommand]
        private void ShowParts()
        {
            // A fresh view model is created on every switch, so unsaved form input in the previous
            // section is lost.
            CurrentView = new PartsViewModel(_dataService, _appData);
            CurrentViewName = "Parts";
        }

        [RelayCommand]
        private void ShowAdditions()
        {
            CurrentView = new AdditionsViewModel(_dataService, _appData);
            CurrentViewName = "Additions";
        }

        [RelayCommand]
        private void ShowDeductions()
        {
            CurrentView = new DeductionsViewModel(_dataService, _appData);
            CurrentViewName = "Deductions";
        }

        [RelayCommand]
        private void ShowSettings()
        {
            CurrentView = new SettingsViewModel(_dataService, _appData);
            CurrentViewName = "Settings";
        }

        [RelayCommand]
        private void ShowDesignPreview()
        {
            CurrentView = new DesignPreviewViewModel();
            CurrentViewName = "Design Preview";
        }
    }
}
