/*
 * Handles two search-button clicks by opening modal search dialogs and copying the chosen result
 * into the view model. A picked part fills in the row whose Search button was clicked. A picked
 * past addition replaces the date, the comment and every line.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Lagerprogramm.ViewModels;
using Lagerprogramm.Models;

namespace Lagerprogramm.Views;

public partial class AdditionsView : UserControl
{
    public AdditionsView()
    {
        InitializeComponent();
    }

    private AdditionsViewModel? ViewModel => DataContext as AdditionsViewModel;

    private async void OnSearchPart(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null) return;
        var button = sender as Button;
        // The row's TransactionLine arrives through the button's CommandParameter, which the view
        // binds to the template item; without it there is no row to update.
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

    private async void OnSearchAddition(object? sender, RoutedEventArgs e)
    {
        if (ViewModel == null) return;
        var window = TopLevel.GetTopLevel(this) as Window;
        if (window == null) return;

        var dialog = new AdditionSearchDialog();
        var selectedAddition = await dialog.ShowAdditionSearch(ViewModel.Additions, window);
        if (selectedAddition != null)
        {
            ViewModel.Date = selectedAddition.Date;
            ViewModel.Comment = selectedAddition.Comment;

            // Replace lines
            ViewModel.Lines.Clear();
            // New TransactionLine objects are built, so edits in the form never touch the history
            // entry's own line objects.
            foreach (var l in selectedAddition.Lines)
                ViewModel.Lines.Add(new TransactionLine { PartInternalNumber = l.PartInternalNumber, Quantity = l.Quantity });
        }
    }
}
