/*
 * Code-behind for the theme preview screen; it only loads the XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Lagerprogramm.Views;

public partial class DesignPreviewView : UserControl
{
    public DesignPreviewView()
    {
        // The controls described in the XAML exist only after this call.
        InitializeComponent();
    }
}
