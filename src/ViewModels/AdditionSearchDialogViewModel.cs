/*
 * Filters a caller-supplied list of stock additions for a search dialog. Setting SearchText
 * rebuilds FilteredAdditions in place. An addition matches if the lowercased query occurs in its
 * comment, its yyyy-MM-dd date text or any line's part number. Blank or whitespace text shows
 * every addition again.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Lagerprogramm.Models;

namespace Lagerprogramm.ViewModels;

public class AdditionSearchDialogViewModel : INotifyPropertyChanged
{
    private readonly ObservableCollection<Addition> _allAdditions;
    private readonly ObservableCollection<Addition> _filteredAdditions;
    private Addition? _selectedAddition;
    private string _searchText = string.Empty;

    public ObservableCollection<Addition> FilteredAdditions => _filteredAdditions;

    public Addition? SelectedAddition
    {
        get => _selectedAddition;
        set { _selectedAddition = value; OnPropertyChanged(); }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            _searchText = value;
            // Filtering runs before the notification, so listeners see the list already updated.
            FilterAdditions();
            OnPropertyChanged();
        }
    }

    public AdditionSearchDialogViewModel(ObservableCollection<Addition> additions)
    {
        _allAdditions = additions;
        // Every addition is shown at first, in a separate collection, so filtering never changes
        // the source list.
        _filteredAdditions = new ObservableCollection<Addition>(additions);
    }

    private void FilterAdditions()
    {
        // The list is cleared and refilled rather than replaced, so bindings keep the same
        // collection instance.
        _filteredAdditions.Clear();

        if (string.IsNullOrWhiteSpace(SearchText))
        {
            foreach (var a in _allAdditions)
                _filteredAdditions.Add(a);
        }
        else
        {
            string query = SearchText.ToLower();
            // The date is matched as text, so typing only a year-month prefix matches every
            // addition from that month.
            var filtered = _allAdditions.Where(a =>
                a.Comment.ToLower().Contains(query) ||
                a.Date.ToString("yyyy-MM-dd").Contains(query) ||
                a.Lines.Any(l => l.PartInternalNumber.ToLower().Contains(query))
            ).ToList();

            foreach (var a in filtered)
                _filteredAdditions.Add(a);
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged([CallerMemberName] string? name = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
