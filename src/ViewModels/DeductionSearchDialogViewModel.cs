/*
 * Backs a search dialog over stock withdrawals. The constructor shows every deduction. Each
 * SearchText assignment refills FilteredDeductions with the deductions whose customer, comment,
 * date or any line's part number contains the text, ignoring case. The filtered collection stays
 * the same instance throughout, so a bound list keeps working.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Lagerprogramm.Models;

namespace Lagerprogramm.ViewModels
{
    public class DeductionSearchDialogViewModel : INotifyPropertyChanged
    {
        private readonly ObservableCollection<Deduction> _allDeductions;
        private readonly ObservableCollection<Deduction> _filteredDeductions;
        private Deduction? _selectedDeduction;

        public ObservableCollection<Deduction> FilteredDeductions => _filteredDeductions;

        public Deduction? SelectedDeduction
        {
            get => _selectedDeduction;
            set
            {
                _selectedDeduction = value;
                OnPropertyChanged(nameof(SelectedDeduction));
            }
        }

        private string _searchText = string.Empty;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                // Filtering runs before the change notification, so listeners already see the
                // updated results.
                FilterDeductions();
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public DeductionSearchDialogViewModel(ObservableCollection<Deduction> deductions)
        {
            // Keeps the caller's collection itself, so a later filter also sees deductions added
            // to it afterwards.
            _allDeductions = deductions;
            // Starts as a separate copy holding every deduction, so the dialog opens unfiltered.
            _filteredDeductions = new ObservableCollection<Deduction>(deductions);
        }

        private void FilterDeductions()
        {
            _filteredDeductions.Clear();

            // Blank or whitespace-only text restores the full list.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                foreach (var deduction in _allDeductions)
                    _filteredDeductions.Add(deduction);
            }
            else
            {
                // Both sides are lowered, so "bolt" matches part number "BOLT-12"; the date is
                // compared as year-month-day joined by dashes.
                var query = SearchText.ToLower();
                var matching = _allDeductions.Where(d =>
                    d.Customer.ToLower().Contains(query) ||
                    d.Comment.ToLower().Contains(query) ||
                    d.Date.ToString("yyyy-MM-dd").Contains(query) ||
                    d.Lines.Any(l => l.PartInternalNumber.ToLower().Contains(query))
                ).ToList();

                foreach (var deduction in matching)
                    _filteredDeductions.Add(deduction);
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
