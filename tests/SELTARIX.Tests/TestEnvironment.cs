using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SELTARIX.Tests;

static class TestEnvironment
{
    /// <summary>The core's SQLite cache lives in SpecialFolder.Personal: give the tests a fresh one.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        var home = Path.Combine(Path.GetTempPath(), "seltarix-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
    }

    /// <summary>Waits for a value that a view model hands over on another thread.</summary>
    public static T Await<T>(Func<T> value, int seconds = 10) where T : class
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (DateTime.UtcNow < until)
        {
            var v = value();
            if (v != null) return v;
            Thread.Sleep(20);
        }
        throw new TimeoutException("no answer from the view model");
    }
}
