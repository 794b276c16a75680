/*
 * Code-behind for a modal window that lets a caller pick one addition. ShowAdditionSearch binds
 * the given collection through a view model, shows the window over the parent, and returns what a
 * double-tap or Enter stored, or null if the window closed another way.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Lagerprogramm.ViewModels;
using System.Collections.ObjectModel;
using Lagerprogramm.Models;
using System.Threading.Tasks;

namespace Lagerprogramm.Views;

public partial class AdditionSearchDialog : Window
{
    public Addition? SelectedAddition { get; private set; }

    public AdditionSearchDialog()
    {
        InitializeComponent();
        KeyDown += OnKeyDown;
    }

    public async Task<Addition?> ShowAdditionSearch(ObservableCollection<Addition> additions, Window parent)
    {
        // Cleared first so a pick from an earlier showing is not returned.
        SelectedAddition = null;

        var viewModel = new AdditionSearchDialogViewModel(additions);
        DataContext = viewModel;

        await ShowDialog(parent);

        return SelectedAddition;
    }

    private void OnDoubleTapped(object? sender, TappedEventArgs e)
    {
        if (AdditionListBox.SelectedItem is Addition addition)
        {
            SelectedAddition = addition;
            Close();
        }
    }

    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // Enter with nothing selected leaves the dialog open.
        if (e.Key == Key.Enter && AdditionListBox.SelectedItem is Addition addition)
        {
            SelectedAddition = addition;
            Close();
        }
    }
}
