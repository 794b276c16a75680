/*
 * Makes xUnit run each Avalonia test headlessly with the real App, one test at a time, since the
 * tests change the process-wide HOME.
 */
using Avalonia;
using Avalonia.Headless;
using Lagerprogramm;
using Lagerprogramm.Tests;

[assembly: AvaloniaTestApplication(typeof(TestAppBuilder))]
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lagerprogramm.Tests;

public class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
