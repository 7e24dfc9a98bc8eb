using System.Net;
using System.Runtime.CompilerServices;
using SELTARIX.Core;
using SELTARIX.Core.Models.Cache;
using SELTARIX.Core.ViewModels;
using StoreService;

namespace SELTARIX.Tests;

static class TestEnvironment
{
    /// <summary>The core's SQLite cache lives in SpecialFolder.Personal (XDG_DOCUMENTS_DIR here): give the tests a fresh one.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // A GUID folder per run keeps runs from sharing a cache.
        var home = Path.Combine(Path.GetTempPath(), "seltarix-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", home);
    }

    /// <summary>
    /// Lazy starts one server on first use and points the proxy at it before handing it out.
    /// </summary>
    static readonly Lazy<StoreServiceServer> service = new(() =>
    {
        var server = StoreServiceServer.Start();
        PointAt(server.Url);
        return server;
    });

    /// <summary>The StoreService replacement on 127.0.0.1, which the app reaches as its HTTP proxy.</summary>
    public static StoreServiceServer Service => service.Value;

    /// <summary>Points the app's web calls at a proxy, as a run points them at the replacement service.</summary>
    public static void PointAt(string proxy)
    {
        // HttpClient and WebRequest each keep their own default proxy, so both are set.
        HttpClient.DefaultProxy = new WebProxy(proxy);
        WebRequest.DefaultWebProxy = new WebProxy(proxy);
    }

    /// <summary>Empties the app's JSON cache.</summary>
    public static void ClearCache()
    {
        var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
        // Creating the table first lets a fresh database be cleared.
        db.CreateTable<JsonCacheObject>();
        db.DeleteAll<JsonCacheObject>();
    }

    /// <summary>Waits for a value that a view model hands over on another thread.</summary>
    public static T Await<T>(Func<T> value, int seconds = 10) where T : class
    {
        // With zero or negative seconds it throws without polling once.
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
