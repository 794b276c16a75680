/*
 * Code-behind for the parts screen that puts dialogs in front of the view-model commands. Each
 * handler reads the PartsViewModel from DataContext, and most also need the owning Window to show
 * a dialog. Search selects the matching entry in Parts. Save asks before overwriting an existing
 * internal number, and delete asks before running the delete command.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Lagerprogramm.Models;
using Lagerprogramm.ViewModels;
using System;
using System.Linq;

namespace Lagerprogramm.Views;

public partial class PartsView : UserControl
{
    public PartsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This is null when DataContext is not a PartsViewModel, and then every handler returns early.
    /// </summary>
    private PartsViewModel? ViewModel => DataContext as PartsViewModel;

    private async void OnSearchPart(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null) return;

        var window = TopLevel.GetTopLevel(this) as Window;
        if (window == null) return;

        var dialog = new PartSearchDialog();
        var selectedPart = await dialog.ShowPartSearch(ViewModel.Parts, window);

        if (selectedPart != null)
        {
            // Matching by InternalPartNumber sets SelectedPart to the instance held in Parts. With
            // no match, the selection stays as it was.
            var existingPart = ViewModel.Parts.FirstOrDefault(p => p.InternalPartNumber == selectedPart.InternalPartNumber);
            if (existingPart != null)
                ViewModel.SelectedPart = existingPart;
        }
    }

    private async void OnSavePart(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null || !ViewModel.CanSave) return;

        var existing = ViewModel.Parts.FirstOrDefault(p => p.InternalPartNumber == ViewModel.InternalPartNumber);
        if (existing != null)
        {
            var window = TopLevel.GetTopLevel(this) as Window;
            // Without a window no confirmation can be shown, so the save is dropped rather than
            // overwriting without asking.
            if (window == null) return;

            var confirmed = await ConfirmDialog.Show(window, $"Part '{ViewModel.InternalPartNumber}' already exists. Overwrite?");
            if (!confirmed) return;
        }

        ViewModel.SaveCommand.Execute(null);
    }

    private void OnNewPart(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null) return;
        ViewModel.NewPartCommand.Execute(null);
    }

    private async void OnDeletePart(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null || ViewModel.SelectedPart == null) return;

        var window = TopLevel.GetTopLevel(this) as Window;
        if (window == null) return;

        var confirmed = await ConfirmDialog.Show(window, $"Delete part '{ViewModel.SelectedPart.InternalPartNumber}' permanently?");
        // Cancelling leaves the part untouched.
        if (confirmed)
        {
            ViewModel.DeletePartCommand.Execute(null);
        }
    }
}
