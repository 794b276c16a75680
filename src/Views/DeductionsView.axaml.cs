/*
 * Opens search dialogs from the deductions screen and writes the chosen result back into the view
 * model. Part search fills the part number of the row whose Search button was clicked, and history
 * search replaces the form fields and every line with copies from an earlier deduction. Both
 * handlers need a view model and an owning Window, and do nothing without either.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Lagerprogramm.Models;
using Lagerprogramm.ViewModels;

namespace Lagerprogramm.Views;

public partial class DeductionsView : UserControl
{
    public DeductionsView()
    {
        InitializeComponent();
    }

    private DeductionsViewModel? ViewModel => DataContext as DeductionsViewModel;

    private async void OnSearchPart(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null) return;

        var button = sender as Button;
        // The item template binds each Search button's CommandParameter to its row's
        // TransactionLine, so this finds the line to fill.
        var line = button?.CommandParameter as TransactionLine;
        if (line == null) return;

        var window = TopLevel.GetTopLevel(this) as Window;
        if (window == null) return;

        var dialog = new PartSearchDialog();
        var selectedPart = await dialog.ShowPartSearch(ViewModel.AppData.Parts, window);
        if (selectedPart != null)
        {
            line.PartInternalNumber = selectedPart.InternalPartNumber;
        }
    }

    private async void OnSearchDeduction(object sender, RoutedEventArgs e)
    {
        if (ViewModel == null) return;

        var window = TopLevel.GetTopLevel(this) as Window;
        if (window == null) return;

        var dialog = new DeductionSearchDialog();
        var selectedDeduction = await dialog.ShowDeductionSearch(ViewModel.Deductions, window);
        if (selectedDeduction != null)
        {
            ViewModel.Date = selectedDeduction.Date;
            ViewModel.Customer = selectedDeduction.Customer;
            ViewModel.Comment = selectedDeduction.Comment;
            ViewModel.GenerateDeliveryNote = selectedDeduction.GenerateDeliveryNote;
            ViewModel.Lines.Clear();
            foreach (var line in selectedDeduction.Lines)
            {
                // New line objects are added instead of the stored ones, so edits in the form
                // change copies rather than the selected deduction's lines.
                ViewModel.Lines.Add(new TransactionLine
                {
                    PartInternalNumber = line.PartInternalNumber,
                    Quantity = line.Quantity
                });
            }
        }
    }
}
