/*
 * One line of a receipt or withdrawal: a part number and a quantity. It raises change
 * notification, since a picked part's number is written into a line already shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Lagerprogramm.Models;

public partial class TransactionLine : ObservableObject
{
    [ObservableProperty]
    private string _partInternalNumber = string.Empty;

    [ObservableProperty]
    private int _quantity;
}
