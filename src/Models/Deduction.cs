/*
 * Records one stock issue like Addition, plus the customer, whether a delivery note was asked for,
 * and an optional work order number and employee, left null when not given.
 */
using System;
using System.Collections.Generic;

namespace Lagerprogramm.Models;

public class Deduction
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public List<TransactionLine> Lines { get; set; } = new();
    public DateTime Date { get; set; } = DateTime.Now;
    public string Comment { get; set; } = string.Empty;
    public string Customer { get; set; } = string.Empty;
    public bool GenerateDeliveryNote { get; set; }

    public string? WorkOrderNumber { get; set; }
    public string? Employee { get; set; }
}
