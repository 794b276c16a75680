/*
 * Empty base class adding nothing to ObservableObject's change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Lagerprogramm.ViewModels;

public class ViewModelBase : ObservableObject
{
}
