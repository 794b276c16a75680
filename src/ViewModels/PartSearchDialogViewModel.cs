/*
 * Backs the part search dialog. It keeps a fixed copy of the parts and one filtered list that is
 * refilled whenever SearchText is set. It raises property change events itself through
 * INotifyPropertyChanged rather than using the toolkit's base class.
 */
using Lagerprogramm.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Lagerprogramm.ViewModels
{
    public class PartSearchDialogViewModel : INotifyPropertyChanged
    {
        private readonly ObservableCollection<Part> _allParts;
        private readonly ObservableCollection<Part> _filteredParts;
        private Part? _selectedPart;
        private string _searchText = string.Empty;

        /// <summary>
        /// Always the same collection instance, so bindings follow its Clear and Add events instead
        /// of needing a property change.
        /// </summary>
        public ObservableCollection<Part> FilteredParts => _filteredParts;

        public Part? SelectedPart
        {
            get => _selectedPart;
            set
            {
                // Filtering does not reset this, so it can point to a part that is no longer in
                // FilteredParts.
                _selectedPart = value;
                OnPropertyChanged();
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                // Refills the list before raising the change event for SearchText.
                FilterParts();
                OnPropertyChanged();
            }
        }

        public PartSearchDialogViewModel(IEnumerable<Part> parts)
        {
            // Copies the given sequence, so later changes to the caller's collection are not seen
            // here.
            _allParts = new ObservableCollection<Part>(parts);
            _filteredParts = new ObservableCollection<Part>(_allParts);
        }

        private void FilterParts()
        {
            _filteredParts.Clear();
            // Empty or whitespace-only text shows all parts again.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                foreach (var p in _allParts)
                    _filteredParts.Add(p);
                return;
            }

            // Both sides are lowercased for a case-insensitive substring match across seven
            // fields; for example "ab" matches "AB-12". The query is not trimmed, so leading or
            // trailing spaces must match too.
            string query = SearchText.ToLower();
            var matches = _allParts.Where(p =>
                p.InternalPartNumber.ToLower().Contains(query) ||
                p.ManufacturerPartNumber.ToLower().Contains(query) ||
                p.Ean.ToLower().Contains(query) ||
                p.SupplierPartNumber.ToLower().Contains(query) ||
                p.Manufacturer.ToLower().Contains(query) ||
                p.Supplier.ToLower().Contains(query) ||
                p.Description.ToLower().Contains(query)).ToList();

            foreach (var m in matches)
                _filteredParts.Add(m);
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string? name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
