/*
 * Runs the real MainWindow on Avalonia's headless platform and drives it with simulated mouse
 * clicks and typed text. Each test seeds parts through JobTests.AddPart, then works through
 * buttons, confirmation dialogs and search dialogs found among the owner's OwnedWindows. Click
 * flushes the UI dispatcher before and after each input, so bindings, layout and newly opened
 * dialogs have settled before the next step or assertion.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Lagerprogramm.Models;
using Lagerprogramm.ViewModels;
using Lagerprogramm.Views;
using Xunit;

namespace Lagerprogramm.Tests;

/// <summary>
/// Drives the started main window the way a user does: navigation buttons, forms, history lists
/// and the modal dialogs they open.
/// </summary>
public class MainWindowTests
{
    private static (MainWindow, MainWindowViewModel) Open()
    {
        // HOME is redirected before the view model is built. The folder path is not needed, since
        // assertions read the in-memory AppData.
        TempHome.Create();
        var vm = new MainWindowViewModel();
        var window = new MainWindow { DataContext = vm };
        window.Show();
        return (window, vm);
    }

    private static void Click(TopLevel top, Control control, int times = 1)
    {
        // Pending layout and binding jobs run first; otherwise Bounds and dialog content may not
        // be current yet.
        Dispatcher.UIThread.RunJobs();
        // Bounds.Center minus Bounds.Position gives the center in the control's own coordinates.
        // For example, bounds at (10,20) with size 100×30 give (60,35) − (10,20) = (50,15), which
        // is then translated into the top level.
        var point = control.TranslatePoint(control.Bounds.Center - control.Bounds.Position, top)!.Value;
        // Repeated presses at the same point with no pause count as a double-click.
        for (int i = 0; i < times; i++)
        {
            top.MouseDown(point, MouseButton.Left);
            // A double-click closes a dialog on the second press, before its release.
            if (!top.IsVisible) break;
            top.MouseUp(point, MouseButton.Left);
        }
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Returns the first matching descendant in tree order and throws if there is none.
    /// </summary>
    private static T Find<T>(Visual root, Func<T, bool>? match = null) where T : Visual =>
        root.GetVisualDescendants().OfType<T>().First(c => match?.Invoke(c) ?? true);

    /// <summary>
    /// The match is an exact string comparison, so buttons whose content is not that string never
    /// match.
    /// </summary>
    private static Button ButtonNamed(Visual root, string content) =>
        Find<Button>(root, b => content.Equals(b.Content));

    /// <summary>
    /// Single requires exactly one open dialog of that type.
    /// </summary>
    private static T Dialog<T>(Window owner) where T : Window => owner.OwnedWindows.OfType<T>().Single();

    private static void Answer(Window owner, string answer)
    {
        var dialog = Dialog<ConfirmDialog>(owner);
        Click(dialog, ButtonNamed(dialog, answer));
    }

    /// <summary>Picks the first list entry left after typing the filter, by double-click.</summary>
    private static void Pick(Window dialog, string filter)
    {
        Dispatcher.UIThread.RunJobs();
        Find<TextBox>(dialog).Focus();
        // Text goes into the first TextBox, which is the dialog's filter. The first remaining
        // ListBoxItem is then double-clicked.
        dialog.KeyTextInput(filter);
        Click(dialog, Find<ListBoxItem>(dialog), times: 2);
    }

    [AvaloniaFact]
    public void MainWindow_OpensAndEachNavigationButtonShowsItsScreen()
    {
        var (window, vm) = Open();
        Assert.IsType<MainWindowViewModel>(window.DataContext);

        // Each button label is also the CurrentViewName its screen sets.
        var screens = new (string Button, Type ViewModel, Type View)[]
        {
            ("Parts", typeof(PartsViewModel), typeof(PartsView)),
            ("Additions", typeof(AdditionsViewModel), typeof(AdditionsView)),
            ("Deductions", typeof(DeductionsViewModel), typeof(DeductionsView)),
            ("Settings", typeof(SettingsViewModel), typeof(SettingsView)),
            ("Design Preview", typeof(DesignPreviewViewModel), typeof(DesignPreviewView)),
        };
        foreach (var (button, viewModel, view) in screens)
        {
            Click(window, ButtonNamed(window, button));
            Assert.IsType(viewModel, vm.CurrentView);
            Assert.Equal(button, vm.CurrentViewName);
            // Exactly one view of the type must be present, so the previous screen was replaced
            // rather than stacked.
            Assert.Single(window.GetVisualDescendants(), v => v.GetType() == view);
        }
        Assert.Contains(window.GetVisualDescendants().OfType<TextBlock>(), t => t.Classes.Contains("captionMuted"));
    }

    [AvaloniaFact]
    public void PartsView_SearchLoadsPart_OverwriteAndDeleteOnlyAfterYes()
    {
        var (window, vm) = Open();
        // Seeding runs through commands and leaves the Parts screen as CurrentView.
        JobTests.AddPart(vm, "A1", 4m);
        JobTests.AddPart(vm, "B2", 1m);
        Dispatcher.UIThread.RunJobs();
        var parts = (PartsViewModel)vm.CurrentView;

        Click(window, ButtonNamed(window, "Search"));
        // "schraube a" matches only "Schraube A1", not "Schraube B2".
        Pick(Dialog<PartSearchDialog>(window), "schraube a");
        Assert.Equal("Schraube A1", parts.Description);

        parts.Description = "Changed";
        // Saving an existing number asks first. Answering No keeps the stored description.
        Click(window, ButtonNamed(window, "Save"));
        Answer(window, "No");
        Assert.Equal("Schraube A1", parts.Parts[0].Description);

        Click(window, ButtonNamed(window, "Save"));
        Answer(window, "Yes");
        Assert.Equal("Changed", parts.Parts[0].Description);
        // The confirmed overwrite leaves the count at two.
        Assert.Equal(2, parts.Parts.Count);

        parts.SelectedPart = parts.Parts[0];
        Click(window, ButtonNamed(window, "Delete"));
        Answer(window, "No");
        Assert.Equal(2, parts.Parts.Count);
        Click(window, ButtonNamed(window, "Delete"));
        Answer(window, "Yes");
        Assert.Equal("B2", Assert.Single(parts.Parts).InternalPartNumber);
    }

    [AvaloniaFact]
    public void AdditionsView_DatePickerReachesSavedEntry_HistoryPickLoadsIt_ListDeleteReversesStock()
    {
        var (window, vm) = Open();
        JobTests.AddPart(vm, "A1", 4m);
        Click(window, ButtonNamed(window, "Additions"));
        var additions = (AdditionsViewModel)vm.CurrentView;

        // Setting the picker directly tests that the binding carries the date into the view model.
        Find<DatePicker>(window).SelectedDate = new DateTimeOffset(2024, 3, 5, 0, 0, 0, TimeSpan.Zero);
        Click(window, ButtonNamed(window, "Search"));
        // Picking a part fills the number into the form's first line.
        Pick(Dialog<PartSearchDialog>(window), "a1");
        additions.Lines[0].Quantity = 4;
        additions.Comment = "Lieferung";
        Click(window, ButtonNamed(window, "Save"));
        var saved = Assert.Single(additions.AppData.Additions);
        Assert.Equal(new DateTime(2024, 3, 5), saved.Date.Date);
        Assert.Equal("A1", saved.Lines[0].PartInternalNumber);
        Assert.Equal(4, additions.AppData.Parts[0].StockQuantity);

        Click(window, ButtonNamed(window, "Search History"));
        Pick(Dialog<AdditionSearchDialog>(window), "liefer");
        Assert.Equal("Lieferung", additions.Comment);
        Assert.Equal(4, additions.Lines.Single().Quantity);

        // The "X" button inside the history list deletes its entry. No confirmation is answered
        // here, yet the entry and its stock are gone.
        Click(window, ButtonNamed(Find<ListBox>(window), "X"));
        Assert.Empty(additions.AppData.Additions);
        Assert.Empty(additions.Additions);
        Assert.Equal(0, additions.AppData.Parts[0].StockQuantity);
    }

    [AvaloniaFact]
    public void DeductionsView_LineSearchAndHistoryPickFillTheForm_ListDeleteGivesStockBack()
    {
        var (window, vm) = Open();
        JobTests.AddPart(vm, "A1", 4m);
        JobTests.AddPart(vm, "B2", 1m);
        // The receipt is booked through commands, so B2 has 5 in stock before any withdrawal.
        vm.ShowAdditionsCommand.Execute(null);
        var receipt = (AdditionsViewModel)vm.CurrentView;
        receipt.Lines[0].PartInternalNumber = "B2";
        receipt.Lines[0].Quantity = 5;
        receipt.SaveCommand.Execute(null);

        Click(window, ButtonNamed(window, "Deductions"));
        var deductions = (DeductionsViewModel)vm.CurrentView;
        Click(window, ButtonNamed(window, "Search"));
        Pick(Dialog<PartSearchDialog>(window), "B2");
        deductions.Lines[0].Quantity = 2;
        deductions.Customer = "Kunde Meier";
        Click(window, ButtonNamed(window, "Save"));
        // B2 was added second, so it is Parts[1]: 5 − 2 = 3.
        Assert.Equal(3, deductions.AppData.Parts[1].StockQuantity);

        Click(window, ButtonNamed(window, "Search History"));
        Pick(Dialog<DeductionSearchDialog>(window), "meier");
        Assert.Equal("Kunde Meier", deductions.Customer);
        Assert.Equal("B2", deductions.Lines.Single().PartInternalNumber);

        Click(window, ButtonNamed(Find<ListBox>(window), "X"));
        Assert.Empty(deductions.AppData.Deductions);
        Assert.Empty(deductions.Deductions);
        // Deleting the withdrawal returns B2 from 3 to 5.
        Assert.Equal(5, deductions.AppData.Parts[1].StockQuantity);
    }
}
