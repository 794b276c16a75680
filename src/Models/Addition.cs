/*
 * Records one stock receipt as a set of lines; Id and Date get fresh defaults that values loaded
 * from JSON replace.
 */
using System;
using System.Collections.Generic;

namespace Lagerprogramm.Models;

/// <summary>
/// Represents a stock addition transaction (Zugang).
/// </summary>
public class Addition
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public List<TransactionLine> Lines { get; set; } = new();
    public DateTime Date { get; set; } = DateTime.Now;
    public string Comment { get; set; } = string.Empty;
}
