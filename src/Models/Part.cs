/*
 * One stock item with its numbers, sources, storage places, prices and current stock quantity.
 */
namespace Lagerprogramm.Models;

public class Part
{
    /// <summary>
    /// Receipts and withdrawals refer to parts by this number, and it is stored trimmed.
    /// </summary>
    public string InternalPartNumber { get; set; } = string.Empty;
    public string ManufacturerPartNumber { get; set; } = string.Empty;
    public string Ean { get; set; } = string.Empty;
    public string SupplierPartNumber { get; set; } = string.Empty;
    public string Manufacturer { get; set; } = string.Empty;
    public string Supplier { get; set; } = string.Empty;
    public string StorageLocation { get; set; } = string.Empty;
    public string StorageLocationReserve { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;
    public decimal PurchasePrice { get; set; }
    /// <summary>
    /// A delivery-note line total is Msrp times quantity, for example 12.5 × 3 = 37.5.
    /// </summary>
    public decimal Msrp { get; set; }
    /// <summary>
    /// Receipts raise this and withdrawals lower it. Overwriting the part from the parts form keeps
    /// it.
    /// </summary>
    public int StockQuantity { get; set; }
}
