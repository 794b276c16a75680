/*
 * User settings: the folder for delivery notes and the company name printed on them.
 */
namespace Lagerprogramm.Models;

public class Settings
{
    public string StoragePath { get; set; } = string.Empty;
    public string CompanyName { get; set; } = string.Empty;
}
