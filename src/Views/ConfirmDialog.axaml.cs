/*
 * Shows a modal question over an owner window and returns true when Yes is clicked, false when No
 * is clicked, through the value passed to Close.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Lagerprogramm.Views;

public partial class ConfirmDialog : Window
{
    public ConfirmDialog()
    {
        InitializeComponent();
    }

    public static async Task<bool> Show(Window owner, string message)
    {
        // The nested initializer runs after the constructor, so InitializeComponent has already
        // created MessageText and its default text is replaced.
        var dialog = new ConfirmDialog { MessageText = { Text = message } };
        // Closing the window without either button gives default(bool), so it reads as No.
        return await dialog.ShowDialog<bool>(owner);
    }

    private void OnYes(object sender, RoutedEventArgs e) => Close(true);
    private void OnNo(object sender, RoutedEventArgs e) => Close(false);
}
