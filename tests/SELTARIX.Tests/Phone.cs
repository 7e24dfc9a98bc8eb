using System.Diagnostics;
using System.Reflection;

namespace SELTARIX.Tests;

/// <summary>The app on the device, run as a user runs it: `Device [--data DIR]`, commands on standard input.</summary>
sealed class Phone : IDisposable
{
    /// <summary>
    /// The device program's path comes from the assembly metadata entry "Device". Single throws if
    /// that entry is missing or appears twice.
    /// </summary>
    static readonly string DevicePath = typeof(Phone).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "Device").Value;
    readonly Process process;

    /// <summary>The screen the last command left.</summary>
    public string Screen { get; private set; }

    /// <summary>The device's data folder; a second Phone on it is the app started again.</summary>
    public string Data { get; }

    public Phone(string data = null)
    {
        // Each Phone gets its own temporary data folder unless it is given one, and reusing a
        // folder means the app is started again.
        Data = data ?? Directory.CreateTempSubdirectory("seltarix-phone-").FullName;
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { DevicePath, "--data", Data }) start.ArgumentList.Add(arg);
        process = Process.Start(start);
        // Standard error is drained and discarded, so the child never blocks on a full pipe.
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        // The first screen is read before any command is sent.
        Screen = Answer();
    }

    /// <summary>Runs the commands one by one and answers the screen after the last.</summary>
    public string Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            process.StandardInput.WriteLine(command);
            Screen = Answer();
            Assert.DoesNotContain("crash ", Screen);
            Assert.DoesNotContain("error: ", Screen);
        }
        return Screen;
    }

    /// <summary>Looks at the screen again until it shows the text, for what the app does on a timer.</summary>
    public string Until(string text)
    {
        // The screen is polled up to 30 times about 100 ms apart, on top of the time each answer
        // takes.
        for (var i = 0; i < 30 && !Screen.Contains(text); i++)
        {
            Thread.Sleep(100);
            Do("screen");
        }
        Assert.Contains(text, Screen);
        return Screen;
    }

    string Answer()
    {
        var lines = new List<string>();
        var reading = Task.Run(() =>
        {
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "--") lines.Add(line);
        });
        // A hanging device fails the test after 30 seconds instead of blocking the run.
        if (!reading.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("the device did not answer");
        return string.Join("\n", lines);
    }

    public void Dispose()
    {
        process.StandardInput.WriteLine("quit");
        // If the device has not quit after 5 seconds, it is killed together with its child
        // processes.
        if (!process.WaitForExit(5000)) process.Kill(true);
        process.Dispose();
    }
}
