/*
 * Each fact gets a fresh temporary HOME and a new MainWindowViewModel, because xUnit creates a new
 * instance of the class for every test. The helpers switch screens by running a navigation command
 * and casting CurrentView. They then fill a form and run Save. Results are checked by reading
 * data.json back through a separate JsonDataService instead of the view models' memory, so every
 * assertion covers what was actually persisted.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Lagerprogramm.Models;
using Lagerprogramm.Services;
using Lagerprogramm.ViewModels;
using Xunit;

namespace Lagerprogramm.Tests;

/// <summary>
/// Runs each job through the view models as MainWindowViewModel joins them, with data.json under a
/// temporary HOME, and checks the rules those jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Field initializers run in textual order, so HOME already points at the new folder when _main
    /// is built on the next line and finds its data file there.
    /// </summary>
    private readonly string _home = TempHome.Create();
    private readonly MainWindowViewModel _main = new();

    /// <summary>
    /// A cast to the wrong screen type throws InvalidCastException, which fails the test at the
    /// navigation step.
    /// </summary>
    private T Show<T>(Action<MainWindowViewModel> show)
    {
        show(_main);
        return (T)_main.CurrentView;
    }

    /// <summary>
    /// Each read runs the navigation command again, so tests read the property anew after other
    /// screens were used instead of keeping an old reference.
    /// </summary>
    private PartsViewModel Parts => Show<PartsViewModel>(m => m.ShowPartsCommand.Execute(null));
    private AdditionsViewModel Additions => Show<AdditionsViewModel>(m => m.ShowAdditionsCommand.Execute(null));
    private DeductionsViewModel Deductions => Show<DeductionsViewModel>(m => m.ShowDeductionsCommand.Execute(null));

    /// <summary>
    /// Internal and static so MainWindowTests can seed parts into its own view model. Manufacturer
    /// is set because Save stays disabled without it. The "Schraube" description is what the dialog
    /// filters in MainWindowTests match on.
    /// </summary>
    internal static void AddPart(MainWindowViewModel main, string number, decimal msrp)
    {
        main.ShowPartsCommand.Execute(null);
        var parts = (PartsViewModel)main.CurrentView;
        parts.InternalPartNumber = number;
        parts.ManufacturerPartNumber = "M-" + number;
        parts.Manufacturer = "Bosch";
        parts.Description = "Schraube " + number;
        parts.Msrp = msrp;
        parts.SaveCommand.Execute(null);
    }

    /// <summary>
    /// Clearing first drops the blank line that a reset form already holds, so only the given lines
    /// are saved.
    /// </summary>
    private static void Fill(ObservableCollection<TransactionLine> form, params (string Part, int Quantity)[] lines)
    {
        form.Clear();
        foreach (var (part, quantity) in lines)
            form.Add(new TransactionLine { PartInternalNumber = part, Quantity = quantity });
    }

    /// <summary>
    /// Books a one-line receipt, which is how tests give a part stock before withdrawing it.
    /// </summary>
    private void Receive(string part, int quantity)
    {
        var additions = Additions;
        Fill(additions.Lines, (part, quantity));
        additions.SaveCommand.Execute(null);
    }

    /// <summary>
    /// Single throws if the number is missing or stored twice, so this also checks that part
    /// numbers stay unique on disk.
    /// </summary>
    private int Stock(string part) =>
        Reload().Parts.Single(p => p.InternalPartNumber == part).StockQuantity;

    /// <summary>
    /// A new service reads the file again, so the result reflects the last write rather than any
    /// cached data.
    /// </summary>
    private AppData Reload() => new JsonDataService(Path.Combine(_home, "Lagerprogramm", "data.json")).Load();

    [Fact]
    public void Parts_SaveNeedsRequiredFields_NewNumberIsAdded_ExistingNumberIsOverwrittenWithStockKept()
    {
        var parts = Parts;
        // The padding shows that the number is trimmed on save. Receive("A1") and the stored "A1"
        // below only match because of that.
        parts.InternalPartNumber = " A1 ";
        parts.ManufacturerPartNumber = "M-1";
        Assert.False(parts.SaveCommand.CanExecute(null));
        parts.Manufacturer = "Bosch";
        Assert.True(parts.SaveCommand.CanExecute(null));
        parts.SaveCommand.Execute(null);
        Assert.Equal("", parts.InternalPartNumber);
        Receive("A1", 3);

        parts = Parts;
        // Saving with a part selected overwrites it instead of adding one. Assert.Single below
        // proves there is no duplicate, and the stock of 3 survives the overwrite.
        parts.SelectedPart = parts.Parts.Single();
        parts.Description = "Neu";
        parts.SaveCommand.Execute(null);

        var stored = Assert.Single(Reload().Parts);
        Assert.Equal(("A1", "Neu", 3), (stored.InternalPartNumber, stored.Description, stored.StockQuantity));
    }

    [Fact]
    public void Parts_DeleteRemovesTheSelectedPart_NewClearsTheForm()
    {
        AddPart(_main, "A1", 1m);
        AddPart(_main, "B2", 1m);
        var parts = Parts;
        // With nothing selected, Delete does nothing, so both parts remain.
        parts.DeletePartCommand.Execute(null);
        Assert.Equal(2, parts.Parts.Count);

        parts.SelectedPart = parts.Parts[0];
        parts.DeletePartCommand.Execute(null);
        Assert.Equal("B2", Assert.Single(Reload().Parts).InternalPartNumber);

        parts.SelectedPart = parts.Parts[0];
        parts.NewPartCommand.Execute(null);
        Assert.Null(parts.SelectedPart);
        Assert.Equal("", parts.InternalPartNumber);
    }

    [Fact]
    public void Additions_SaveRaisesStockAndResetsForm_DeleteReversesIt()
    {
        AddPart(_main, "A1", 1m);
        var additions = Additions;
        // Midnight UTC on this DateTimeOffset is stored as the plain DateTime 2024-03-05, as the
        // assertion below checks.
        additions.Date = new DateTimeOffset(2024, 3, 5, 0, 0, 0, TimeSpan.Zero);
        additions.Comment = " Lieferung ";
        // Two lines name the same part, one padded. Both count toward the stock: 4 + 2 = 6.
        Fill(additions.Lines, (" A1 ", 4), ("A1", 2));
        additions.SaveCommand.Execute(null);

        Assert.Equal(6, Stock("A1"));
        var saved = Assert.Single(Reload().Additions);
        Assert.Equal(("Lieferung", new DateTime(2024, 3, 5)), (saved.Comment, saved.Date));
        // After Save the comment is cleared and the lines are reset to one blank line.
        Assert.Equal("", additions.Comment);
        Assert.Equal("", Assert.Single(additions.Lines).PartInternalNumber);

        additions = Additions;
        // The entry to delete is passed as the command parameter. Removing it takes the 6 back
        // off, leaving 0.
        additions.DeleteAdditionCommand.Execute(additions.Additions.Single());
        Assert.Equal(0, Stock("A1"));
        Assert.Empty(Reload().Additions);
    }

    [Fact]
    public void Additions_SaveRefusesNoLinesBlankPartNumberAndZeroQuantity()
    {
        AddPart(_main, "A1", 1m);
        var additions = Additions;
        // Three bad forms: no lines, a blank number beside a valid line, and a zero quantity. Each
        // is refused as a whole, so the valid A1 line in the second case adds nothing either.
        foreach (var lines in new[] { Array.Empty<(string, int)>(), new[] { ("A1", 1), (" ", 1) }, new[] { ("A1", 0) } })
        {
            Fill(additions.Lines, lines);
            additions.SaveCommand.Execute(null);
        }
        Assert.Empty(Reload().Additions);
        Assert.Equal(0, Stock("A1"));
    }

    [Fact]
    public void Deductions_SaveLowersStockAndWritesDeliveryNoteIntoStoragePath_DeleteGivesStockBack()
    {
        // Prices feed the note totals: A1 is 12.5 × 3 = 37.5 and B2 is 2 × 1 = 2, so the grand
        // total is 39.5.
        AddPart(_main, "A1", 12.5m);
        AddPart(_main, "B2", 2m);
        Receive("A1", 5);
        Receive("B2", 5);
        // Settings are saved first, so the note lands in the notes folder and carries the company
        // name.
        var settings = Show<SettingsViewModel>(m => m.ShowSettingsCommand.Execute(null));
        string notes = Path.Combine(_home, "notes");
        settings.StoragePath = notes;
        settings.CompanyName = "Muster GmbH";
        settings.SaveCommand.Execute(null);

        var deductions = Deductions;
        deductions.Date = new DateTimeOffset(2024, 3, 5, 0, 0, 0, TimeSpan.Zero);
        deductions.Customer = "Kunde Meier";
        deductions.GenerateDeliveryNote = true;
        Fill(deductions.Lines, ("A1", 3), ("B2", 1));
        deductions.SaveCommand.Execute(null);

        Assert.Equal((2, 4), (Stock("A1"), Stock("B2")));
        var saved = Assert.Single(Reload().Deductions);
        Assert.Equal(("Kunde Meier", true), (saved.Customer, saved.GenerateDeliveryNote));
        // The file name joins the deduction Id in "N" format (32 hex digits, no hyphens) with the
        // date as yyyyMMdd.
        string note = File.ReadAllText(Path.Combine(notes, $"DeliveryNote_{saved.Id:N}_20240305.txt"));
        Assert.Contains("Company: Muster GmbH", note);
        Assert.Contains("Customer: Kunde Meier", note);
        Assert.Contains("Part: A1  Qty: 3", note);
        // Expected amounts use :C in the current culture, so the check holds for whatever culture
        // the test runs under.
        Assert.Contains($"MSRP: {12.5m:C}", note);
        Assert.Contains($"Line Total: {37.5m:C}", note);
        Assert.Contains($"Grand Total: {39.5m:C}", note);
        // The flag resets after Save, so the next withdrawal writes no note unless it is set
        // again.
        Assert.False(deductions.GenerateDeliveryNote);

        deductions = Deductions;
        deductions.DeleteDeductionCommand.Execute(deductions.Deductions.Single());
        // Deleting gives the stock back: A1 goes from 2 to 5 and B2 from 4 to 5.
        Assert.Equal((5, 5), (Stock("A1"), Stock("B2")));
        Assert.Empty(Reload().Deductions);
    }

    [Fact]
    public void Deductions_DeliveryNoteFallsBackToProfileFolder_NoNoteWithoutTheFlag()
    {
        AddPart(_main, "A1", 1m);
        Receive("A1", 5);
        var deductions = Deductions;
        Fill(deductions.Lines, ("A1", 1));
        deductions.SaveCommand.Execute(null);
        // Without the flag, no note is written anywhere under HOME.
        Assert.Empty(Directory.GetFiles(_home, "DeliveryNote_*"));

        deductions.GenerateDeliveryNote = true;
        Fill(deductions.Lines, ("A1", 1));
        deductions.SaveCommand.Execute(null);
        // No StoragePath was saved, so the note is written directly into the HOME folder.
        Assert.Single(Directory.GetFiles(_home, "DeliveryNote_*.txt"));
    }

    [Fact]
    public void Deductions_SaveRefusesUnknownPartOrQuantityAboveStock_AndChangesNothing()
    {
        AddPart(_main, "A1", 1m);
        Receive("A1", 2);
        var deductions = Deductions;
        // Each bad line is paired with a valid A1 × 1. The third case fails only because 1 + 2 = 3
        // exceeds the stock of 2, which shows that lines for the same part are summed against
        // stock.
        foreach (var bad in new[] { ("X9", 1), ("A1", 3), ("A1", 2) })
        {
            Fill(deductions.Lines, ("A1", 1), bad);
            deductions.SaveCommand.Execute(null);
        }
        Assert.Empty(Reload().Deductions);
        Assert.Equal(2, Stock("A1"));
    }

    [Fact]
    public void Settings_SavedValuesAreShownOnTheNextStart()
    {
        var settings = Show<SettingsViewModel>(m => m.ShowSettingsCommand.Execute(null));
        // The padded path is trimmed on save.
        settings.StoragePath = " /tmp/notes ";
        settings.CompanyName = "Muster GmbH";
        settings.SaveCommand.Execute(null);

        // A second view model stands for the next program start and reads the same file under the
        // current HOME.
        var next = new MainWindowViewModel();
        next.ShowSettingsCommand.Execute(null);
        var shown = (SettingsViewModel)next.CurrentView;
        Assert.Equal(("/tmp/notes", "Muster GmbH"), (shown.StoragePath, shown.CompanyName));
    }

    [Fact]
    public void SearchDialogs_FilterCaseInsensitively_BlankTextShowsAll()
    {
        var a1 = new Part { InternalPartNumber = "AB-12", Manufacturer = "Bosch" };
        var b2 = new Part { InternalPartNumber = "C3", Supplier = "Wuerth" };
        // "ab" matches "AB-12" regardless of case. "WUERTH" below matches the supplier field.
        var parts = new PartSearchDialogViewModel(new[] { a1, b2 }) { SearchText = "ab" };
        Assert.Equal(a1, Assert.Single(parts.FilteredParts));
        parts.SearchText = "WUERTH";
        Assert.Equal(b2, Assert.Single(parts.FilteredParts));
        // Whitespace-only text counts as blank and shows every part.
        parts.SearchText = "  ";
        Assert.Equal(2, parts.FilteredParts.Count);

        var receipt = new Addition { Date = new DateTime(2024, 3, 5), Lines = { new TransactionLine { PartInternalNumber = "AB-12" } } };
        // The receipt search matches part numbers inside the lines, and also the date written as
        // yyyy-MM-dd.
        var additions = new AdditionSearchDialogViewModel(new() { receipt, new Addition() }) { SearchText = "ab-" };
        Assert.Equal(receipt, Assert.Single(additions.FilteredAdditions));
        additions.SearchText = "2024-03-05";
        Assert.Equal(receipt, Assert.Single(additions.FilteredAdditions));

        var withdrawal = new Deduction { Customer = "Kunde Meier" };
        // The withdrawal search matches the customer name regardless of case.
        var deductions = new DeductionSearchDialogViewModel(new() { withdrawal, new Deduction() }) { SearchText = "MEIER" };
        Assert.Equal(withdrawal, Assert.Single(deductions.FilteredDeductions));
        deductions.SearchText = "";
        Assert.Equal(2, deductions.FilteredDeductions.Count);
    }

    [Fact]
    public void JsonDataService_CreatesMissingFileWithEmptyData_AndReadsSavedDataBack()
    {
        string path = Path.Combine(_home, "new", "data.json");
        // The "new" folder does not exist yet, so Load has to create both the folder and the file.
        var service = new JsonDataService(path);
        var data = service.Load();
        Assert.True(File.Exists(path));
        Assert.Empty(data.Parts);

        data.Parts.Add(new Part { InternalPartNumber = "A1", Msrp = 4.5m });
        service.Save(data);
        Assert.Equal(4.5m, new JsonDataService(path).Load().Parts.Single().Msrp);
        // A file holding JSON null still loads as data with a non-null Settings.
        File.WriteAllText(path, "null");
        Assert.NotNull(service.Load().Settings);
    }
}
