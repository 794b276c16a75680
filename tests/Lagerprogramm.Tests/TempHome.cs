using System;
using System.IO;

namespace Lagerprogramm.Tests;

/// <summary>
/// Points HOME at a fresh temporary folder, so MainWindowViewModel and delivery notes never touch
/// the user's real data.
/// </summary>
public static class TempHome
{
    public static string Create()
    {
        string home = Path.Combine(Path.GetTempPath(), "lager-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        return home;
    }
}
