/*
 * Edits the storage path and company name held in the shared AppData settings. The constructor
 * copies them into bindable fields, and Save trims them back in and writes the whole AppData
 * through JsonDataService.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lagerprogramm.Models;
using Lagerprogramm.Services;

namespace Lagerprogramm.ViewModels;

public partial class SettingsViewModel : ObservableObject
{
    private readonly JsonDataService _dataService;
    private readonly AppData _appData;

    [ObservableProperty]
    private string _storagePath = string.Empty;

    [ObservableProperty]
    private string _companyName = string.Empty;

    public SettingsViewModel(JsonDataService dataService, AppData appData)
    {
        _dataService = dataService;
        _appData = appData;
        StoragePath = appData.Settings.StoragePath;
        CompanyName = appData.Settings.CompanyName;
    }

    [RelayCommand]
    private void Save()
    {
        // Only Save writes edits back; until then the settings object keeps its old values.
        _appData.Settings.StoragePath = StoragePath.Trim();
        _appData.Settings.CompanyName = CompanyName.Trim();
        _dataService.Save(_appData);
    }
}
