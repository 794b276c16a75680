/*
 * Code-behind for the main window; it only loads the XAML layout.
 */
using Avalonia.Controls;

namespace Lagerprogramm.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
