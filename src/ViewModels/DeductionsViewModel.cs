/*
 * Records parts leaving stock and lets staff undo those removals. Save checks the whole form first
 * and changes nothing if any check fails. It then stores a copy of the lines in the shared
 * AppData, lowers each part's stock, writes the data out, optionally writes a text delivery note
 * and resets the form. DeleteDeduction adds the quantities back and writes the data out again. The
 * displayed Deductions list and AppData.Deductions are kept in step by hand.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lagerprogramm.Models;
using Lagerprogramm.Services;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace Lagerprogramm.ViewModels
{
    public partial class DeductionsViewModel : ObservableObject
    {
        private readonly JsonDataService _dataService;
        private readonly AppData _appData;

        public AppData AppData => _appData;

        /// <summary>
        /// List shown on screen, separate from AppData.Deductions; it is filled newest first at
        /// construction, and new entries go to the top.
        /// </summary>
        [ObservableProperty] private ObservableCollection<Deduction> _deductions = new();
        [ObservableProperty] private ObservableCollection<TransactionLine> _lines = new();
        [ObservableProperty] private DateTimeOffset _date = DateTime.Now;
        [ObservableProperty] private string _comment = string.Empty;
        [ObservableProperty] private string _customer = string.Empty;
        [ObservableProperty] private bool _generateDeliveryNote;

        /// <summary>
        /// Sorted internal part numbers offered for the line inputs; rebuilt after every save or
        /// delete.
        /// </summary>
        public ObservableCollection<string> PartNumbers { get; } = new();

        public DeductionsViewModel(JsonDataService dataService, AppData appData)
        {
            _dataService = dataService;
            _appData = appData;
            RefreshPartNumbers();
            foreach (var d in appData.Deductions.OrderByDescending(d => d.Date))
                Deductions.Add(d);
            // Starts the form with one empty row to fill in.
            Lines.Add(new TransactionLine());
        }

        [RelayCommand]
        private void AddLine() => Lines.Add(new TransactionLine());

        [RelayCommand]
        private void RemoveLine(TransactionLine? line)
        {
            if (line == null) return;
            // If every row is removed, Save does nothing until a row is added again.
            Lines.Remove(line);
        }

        [RelayCommand]
        private void SearchPart(TransactionLine? line)
        {
        }

        [RelayCommand]
        private void SearchDeduction()
        {
        }

        [RelayCommand]
        private void Save()
        {
            // Save returns without saving or giving any feedback if there are no rows, a row has a
            // blank part number, or a quantity is zero or less.
            if (Lines.Count == 0) return;
            if (Lines.Any(l => string.IsNullOrWhiteSpace(l.PartInternalNumber) || l.Quantity <= 0)) return;

            // Checks every row before anything changes, so one unknown part or short stock leaves
            // all stock and records untouched; rows naming the same part count against its stock
            // together.
            foreach (var line in Lines)
            {
                var part = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == line.PartInternalNumber.Trim());
                if (part == null || part.StockQuantity < Lines.Where(l => l.PartInternalNumber.Trim() == part.InternalPartNumber).Sum(l => l.Quantity)) return;
            }

            // Rows are copied into new TransactionLine objects with trimmed part numbers, so
            // clearing the form later does not change the stored record.
            var deduction = new Deduction
            {
                Date = Date.DateTime,
                Comment = Comment.Trim(),
                Customer = Customer.Trim(),
                GenerateDeliveryNote = GenerateDeliveryNote,
                Lines = Lines.Select(l => new TransactionLine
                {
                    PartInternalNumber = l.PartInternalNumber.Trim(),
                    Quantity = l.Quantity
                }).ToList()
            };

            _appData.Deductions.Add(deduction);
            Deductions.Insert(0, deduction);

            foreach (var line in deduction.Lines)
            {
                var part = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == line.PartInternalNumber);
                if (part != null) part.StockQuantity -= line.Quantity;
            }

            // Data is written after the stock change and before the delivery note, so a failing
            // note write happens after the removal is already stored.
            _dataService.Save(_appData);

            // Reads the flag before the form reset further down sets it back to false.
            if (GenerateDeliveryNote)
                WriteDeliveryNote(deduction);

            Comment = string.Empty;
            Customer = string.Empty;
            GenerateDeliveryNote = false;
            Date = DateTime.Now;
            Lines.Clear();
            Lines.Add(new TransactionLine());
            RefreshPartNumbers();
        }

        [RelayCommand]
        private void DeleteDeduction(Deduction? deduction)
        {
            if (deduction == null) return;
            // Undoes a removal by adding each line's quantity back; lines whose part no longer
            // exists are skipped.
            foreach (var line in deduction.Lines)
            {
                var part = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == line.PartInternalNumber);
                if (part != null) part.StockQuantity += line.Quantity;
            }
            _appData.Deductions.Remove(deduction);
            Deductions.Remove(deduction);
            _dataService.Save(_appData);
            RefreshPartNumbers();
        }

        private void RefreshPartNumbers()
        {
            PartNumbers.Clear();
            foreach (var p in _appData.Parts.OrderBy(p => p.InternalPartNumber))
                PartNumbers.Add(p.InternalPartNumber);
        }

        private void WriteDeliveryNote(Deduction deduction)
        {
            // Falls back to the user's profile folder when no storage path is configured.
            string folder = string.IsNullOrWhiteSpace(_appData.Settings.StoragePath)
                ? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)
                : _appData.Settings.StoragePath;

            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            // The name joins the deduction Id in "N" format and its date as an eight-digit
            // year-month-day; WriteAllText below overwrites a file with the same name.
            string fileName = $"DeliveryNote_{deduction.Id:N}_{deduction.Date:yyyyMMdd}.txt";
            string path = Path.Combine(folder, fileName);

            var sb = new StringBuilder();
            sb.AppendLine("Delivery Note");
            sb.AppendLine($"Company: {_appData.Settings.CompanyName}");
            sb.AppendLine($"Date: {deduction.Date:yyyy-MM-dd}");
            sb.AppendLine($"Customer: {deduction.Customer}");
            sb.AppendLine();
            foreach (var line in deduction.Lines)
            {
                var part = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == line.PartInternalNumber);
                sb.AppendLine($"Part: {line.PartInternalNumber}  Qty: {line.Quantity}");
                if (part != null)
                {
                    sb.AppendLine($"  Description: {part.Description}");
                    // Prices use the current culture's currency format.
                    sb.AppendLine($"  MSRP: {part.Msrp:C}");
                    // Example: an MSRP of 12.50 and a quantity of 3 give a line total of 37.50.
                    sb.AppendLine($"  Line Total: {part.Msrp * line.Quantity:C}");
                }
                sb.AppendLine();
            }
            // Parts that cannot be found add 0 to the grand total, and their lines show only the
            // part number and quantity.
            decimal total = deduction.Lines.Sum(l =>
            {
                var p = _appData.Parts.FirstOrDefault(x => x.InternalPartNumber == l.PartInternalNumber);
                return (p?.Msrp ?? 0) * l.Quantity;
            });
            sb.AppendLine($"Grand Total: {total:C}");
            sb.AppendLine();
            sb.AppendLine($"Comment: {deduction.Comment}");

            File.WriteAllText(path, sb.ToString());
        }
    }
}
