/*
 * Root object serialized to the JSON file, holding parts, receipts, issues and settings.
 */
using System.Collections.Generic;

namespace Lagerprogramm.Models;

public class AppData
{
    public List<Part> Parts { get; set; } = new();
    public List<Addition> Additions { get; set; } = new();
    public List<Deduction> Deductions { get; set; } = new();
    public Settings Settings { get; set; } = new();
}
