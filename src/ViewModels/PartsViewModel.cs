/*
 * Backs the part editing form. The constructor mirrors the shared AppData part list into Parts,
 * and choosing a part copies its values into the form fields. Save either updates the stored part
 * with the same internal number or appends a new one with zero stock. Parts and _appData.Parts
 * hold the same Part objects, so every add or remove is done on both, and each change is written
 * at once through JsonDataService.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lagerprogramm.Models;
using Lagerprogramm.Services;

namespace Lagerprogramm.ViewModels;

public partial class PartsViewModel : ObservableObject
{
    private readonly JsonDataService _dataService;
    private readonly AppData _appData;

    /// <summary>
    /// Display list for binding, kept in step with _appData.Parts by hand, since adding to one does
    /// not touch the other.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<Part> _parts = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSave))]
    private Part? _selectedPart;

    /// <summary>
    /// These four fields feed CanSave, so each change re-raises CanSave and makes SaveCommand
    /// re-query whether it can run.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSave))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _internalPartNumber = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSave))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _manufacturerPartNumber = string.Empty;

    [ObservableProperty]
    private string _ean = string.Empty;

    [ObservableProperty]
    private string _supplierPartNumber = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSave))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private string _manufacturer = string.Empty;

    [ObservableProperty]
    private string _supplier = string.Empty;

    [ObservableProperty]
    private string _storageLocation = string.Empty;

    [ObservableProperty]
    private string _storageLocationReserve = string.Empty;

    [ObservableProperty]
    private string _description = string.Empty;

    [ObservableProperty]
    private string _partComment = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSave))]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private decimal _purchasePrice;

    [ObservableProperty]
    private decimal _msrp;

    /// <summary>
    /// Shown only: Save never writes this back, so stock on an existing part is left as it is and
    /// new parts get 0.
    /// </summary>
    [ObservableProperty]
    private int _stockQuantity;

    /// <summary>
    /// Example: an internal number of "  " fails IsNullOrWhiteSpace, so the command stays disabled;
    /// Msrp is not checked.
    /// </summary>
    public bool CanSave => !string.IsNullOrWhiteSpace(InternalPartNumber)
                        && !string.IsNullOrWhiteSpace(ManufacturerPartNumber)
                        && !string.IsNullOrWhiteSpace(Manufacturer)
                        && PurchasePrice >= 0;

    public PartsViewModel(JsonDataService dataService, AppData appData)
    {
        _dataService = dataService;
        _appData = appData;

        // The same Part references go into Parts, so edits that Save makes to an existing part are
        // seen through both lists.
        foreach (var part in appData.Parts)
            Parts.Add(part);
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private void Save()
    {
        // Matching compares the trimmed input exactly and case-sensitively; a new part stores its
        // number trimmed, so " A1 " later finds "A1".
        var existing = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == InternalPartNumber.Trim());

        if (existing != null)
        {
            // Update existing part
            existing.ManufacturerPartNumber = ManufacturerPartNumber;
            existing.Ean = Ean;
            existing.SupplierPartNumber = SupplierPartNumber;
            existing.Manufacturer = Manufacturer;
            existing.Supplier = Supplier;
            existing.StorageLocation = StorageLocation;
            existing.StorageLocationReserve = StorageLocationReserve;
            existing.Description = Description;
            existing.Comment = PartComment;
            existing.PurchasePrice = PurchasePrice;
            existing.Msrp = Msrp;
        }
        else
        {
            // New part — stock starts at 0
            var newPart = new Part
            {
                InternalPartNumber = InternalPartNumber.Trim(),
                ManufacturerPartNumber = ManufacturerPartNumber.Trim(),
                Ean = Ean.Trim(),
                SupplierPartNumber = SupplierPartNumber.Trim(),
                Manufacturer = Manufacturer.Trim(),
                Supplier = Supplier.Trim(),
                StorageLocation = StorageLocation.Trim(),
                StorageLocationReserve = StorageLocationReserve.Trim(),
                Description = Description.Trim(),
                Comment = PartComment.Trim(),
                PurchasePrice = PurchasePrice,
                Msrp = Msrp,
                StockQuantity = 0
            };
            _appData.Parts.Add(newPart);
            Parts.Add(newPart);
        }

        // Writes the whole AppData, not just this part, to the JSON file.
        _dataService.Save(_appData);
        // Setting null runs OnSelectedPartChanged, which clears the fields; if it was already null
        // no change fires, so ClearFields is also called directly.
        SelectedPart = null;
        ClearFields();
    }

    [RelayCommand]
    private void NewPart()
    {
        SelectedPart = null;
        ClearFields();
    }

    [RelayCommand]
    private void DeletePart()
    {
        if (SelectedPart == null) return;
        // The part is removed from both lists before SelectedPart is cleared, because that
        // reference is what identifies it.
        _appData.Parts.Remove(SelectedPart);
        Parts.Remove(SelectedPart);
        _dataService.Save(_appData);
        SelectedPart = null;
    }

    [RelayCommand]
    private void SearchPart()
    {
    }

    /// <summary>
    /// Each assignment below fires its own change notification, which also refreshes CanSave and
    /// SaveCommand.
    /// </summary>
    partial void OnSelectedPartChanged(Part? value)
    {
        if (value == null)
        {
            ClearFields();
            return;
        }

        InternalPartNumber = value.InternalPartNumber;
        ManufacturerPartNumber = value.ManufacturerPartNumber;
        Ean = value.Ean;
        SupplierPartNumber = value.SupplierPartNumber;
        Manufacturer = value.Manufacturer;
        Supplier = value.Supplier;
        StorageLocation = value.StorageLocation;
        StorageLocationReserve = value.StorageLocationReserve;
        Description = value.Description;
        PartComment = value.Comment;
        PurchasePrice = value.PurchasePrice;
        Msrp = value.Msrp;
        StockQuantity = value.StockQuantity;
    }

    private void ClearFields()
    {
        InternalPartNumber = string.Empty;
        ManufacturerPartNumber = string.Empty;
        Ean = string.Empty;
        SupplierPartNumber = string.Empty;
        Manufacturer = string.Empty;
        Supplier = string.Empty;
        StorageLocation = string.Empty;
        StorageLocationReserve = string.Empty;
        Description = string.Empty;
        PartComment = string.Empty;
        PurchasePrice = 0;
        Msrp = 0;
        StockQuantity = 0;
    }
}
