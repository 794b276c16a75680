/*
 * Shows a modal picker over a list of deductions and returns the one the user chose, or null if
 * the window closes without a choice. ShowDeductionSearch clears the last result, binds a new view
 * model built from the given collection and awaits the dialog. The double-tap and Enter handlers
 * store the list box's current selection and close the window, which ends that await.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Lagerprogramm.Models;
using Lagerprogramm.ViewModels;

namespace Lagerprogramm.Views;

public partial class DeductionSearchDialog : Window
{
    public Deduction? SelectedDeduction { get; private set; }
    
    public DeductionSearchDialog()
    {
        InitializeComponent();
        KeyDown += OnKeyDown;
    }
    
    public async Task<Deduction?> ShowDeductionSearch(ObservableCollection<Deduction> deductions, Window parent)
    {
        // Reset so that reusing this window returns null unless a new pick is made.
        SelectedDeduction = null;
        var viewModel = new DeductionSearchDialogViewModel(deductions);
        DataContext = viewModel;
        
        await ShowDialog(parent);
        
        return SelectedDeduction;
    }
    
    private void OnDoubleTapped(object? sender, TappedEventArgs e)
    {
        if (DeductionListBox.SelectedItem is Deduction deduction)
        {
            SelectedDeduction = deduction;
            Close();
        }
    }
    
    private void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // Enter with nothing selected leaves the dialog open.
        if (e.Key == Key.Enter && DeductionListBox.SelectedItem is Deduction deduction)
        {
            SelectedDeduction = deduction;
            Close();
        }
    }
}
