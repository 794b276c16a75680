/*
 * Manages the goods-receipt form and its list. The constructor loads saved receipts newest first
 * and opens the form with one blank line. Save checks the entered lines, stores a trimmed receipt,
 * raises the stock of each matching part and persists everything. DeleteAddition reverses a
 * receipt's stock changes before removing it and persisting. Each change goes both to the shared
 * AppData and to the bound Additions collection, so the two stay in step. PartNumbers is rebuilt
 * from AppData.Parts on construction and after each save or delete.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Lagerprogramm.Models;
using Lagerprogramm.Services;

namespace Lagerprogramm.ViewModels
{
    public partial class AdditionsViewModel : ObservableObject
    {
        private readonly JsonDataService _dataService;
        private readonly AppData _appData;

        [ObservableProperty]
        private ObservableCollection<Addition> _additions = new();

        [ObservableProperty]
        private ObservableCollection<TransactionLine> _lines = new();

        [ObservableProperty]
        private DateTimeOffset _date = DateTime.Now;

        [ObservableProperty]
        private string _comment = string.Empty;

        public AppData AppData => _appData;

        public ObservableCollection<string> PartNumbers { get; } = new();

        public AdditionsViewModel(JsonDataService dataService, AppData appData)
        {
            _dataService = dataService;
            _appData = appData;

            RefreshPartNumbers();

            // Sort additions by date descending
            var sortedAdditions = appData.Additions.OrderByDescending(a => a.Date).ToList();
            foreach (var addition in sortedAdditions)
            {
                Additions.Add(addition);
            }

            // Start the form with one empty line to type into.
            Lines.Add(new TransactionLine());
        }

        [RelayCommand]
        private void AddLine() => Lines.Add(new TransactionLine());

        [RelayCommand]
        private void RemoveLine(TransactionLine? line)
        {
            if (line is null) return;
            Lines.Remove(line);
        }

        [RelayCommand]
        private void SearchPart(TransactionLine? line)
        {
        }

        [RelayCommand]
        private void SearchAddition()
        {
        }


        [RelayCommand]
        private void Save()
        {
            // Nothing is stored for an empty form, and a single line with a blank part number or a
            // quantity not above zero rejects the whole save without any message.
            if (Lines.Count == 0) return;

            // Einfache Validierung: keine leere PartNr und Menge > 0
            if (Lines.Any(l => string.IsNullOrWhiteSpace(l.PartInternalNumber) || l.Quantity <= 0))
                return;

            // Copies are stored so the saved receipt shares no line objects with the form, which
            // is cleared afterwards.
            var normalized = Lines.Select(l => new TransactionLine
            {
                PartInternalNumber = l.PartInternalNumber.Trim(),
                Quantity = l.Quantity
            }).ToList();

            var addition = new Addition
            {
                Date = Date.DateTime,
                Comment = Comment.Trim(),
                Lines = normalized
            };

            _appData.Additions.Add(addition);
            // Inserted at the top whatever its date, so it is shown first even if other receipts
            // have later dates; sorting by date happens only in the constructor.
            Additions.Insert(0, addition);

            // Buchen: Bestand der Teile erhöhen
            foreach (var line in addition.Lines)
            {
                // Part numbers must match exactly, including case. A line whose number matches no
                // part is still saved but changes no stock. Example: stock 5 and a line quantity
                // of 3 give 8.
                var part = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == line.PartInternalNumber);
                if (part != null)
                {
                    part.StockQuantity += line.Quantity;
                }
            }

            // The whole AppData, including the changed stock, is written in one call.
            _dataService.Save(_appData);

            // Reset UI
            Comment = string.Empty;
            Date = DateTime.Now;
            Lines.Clear();
            Lines.Add(new TransactionLine());
            RefreshPartNumbers();
        }
        [RelayCommand]
        private void DeleteAddition(Addition? addition)
        {
            if (addition is null) return;

            // Bestand zurückbuchen
            foreach (var line in addition.Lines)
            {
                // Subtracts what Save added, e.g. stock 8 minus a line of 3 gives 5; lines for
                // unknown parts are skipped just as in Save.
                var part = _appData.Parts.FirstOrDefault(p => p.InternalPartNumber == line.PartInternalNumber);
                if (part != null)
                {
                    part.StockQuantity -= line.Quantity;
                }
            }

            _appData.Additions.Remove(addition);
            Additions.Remove(addition);

            _dataService.Save(_appData);
            RefreshPartNumbers();
        }
        private void RefreshPartNumbers()
        {
            // Rebuilt from scratch in part-number order so the suggestion list mirrors
            // AppData.Parts.
            PartNumbers.Clear();
            foreach (var part in _appData.Parts.OrderBy(p => p.InternalPartNumber))
            {
                PartNumbers.Add(part.InternalPartNumber);
            }
        }
    }
}
