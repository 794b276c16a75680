/*
 * Shows the dialog modally over a parent window and returns the part the user confirms, or null if
 * it closes without one; handlers store the part before closing so the awaiting call can read it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Lagerprogramm.Models;
using Lagerprogramm.ViewModels;

namespace Lagerprogramm.Views;

public partial class PartSearchDialog : Window
{
    public Part? SelectedPart { get; private set; }

    public PartSearchDialog()
    {
        InitializeComponent();
        
        KeyDown += OnKeyDown;
    }

    public async Task<Part?> ShowPartSearch(IEnumerable<Part> parts, Window parent)
    {
        SelectedPart = null;
        
        var viewModel = new PartSearchDialogViewModel(parts);
        DataContext = viewModel;
        
        // Completes only when the window closes, so SelectedPart holds the final choice.
        await ShowDialog(parent);
        return SelectedPart;
    }

    private void OnDoubleTapped(object? sender, TappedEventArgs e)
    {
        if (PartListBox.SelectedItem is Part part)
        {
            SelectedPart = part;
            Close();
        }
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // Enter without a selected list item does nothing and keeps the dialog open.
        if (e.Key == Key.Enter && PartListBox.SelectedItem is Part part)
        {
            SelectedPart = part;
            Close();
        }
    }
}
