/*
 * Code-behind that loads the settings layout declared in the matching markup.
 */
using Avalonia.Controls;

namespace Lagerprogramm.Views;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
