/*
 * Backs the design preview screen; it holds no state and exposes no commands.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Media;

namespace Lagerprogramm.ViewModels
{
    public partial class DesignPreviewViewModel : ObservableObject
    {
        public DesignPreviewViewModel()
        {
        }
    }
}
