// Replacement of the retailer's StoreService web API for running the app off-line (a stand-in, not the real service).
// Reached as the app's HTTP proxy on 127.0.0.1, it ignores the host and routes by path ("//StoreService/1.5/GetStores/"
// counts as "/StoreService/1.5/GetStores"), answering with the contract classes in JSON (Newtonsoft.Json: DataMember names).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v14;
using Rallara.StoreLocator.DataExport.v20;

namespace StoreService;

public static class Program
{
    /// <summary>Runs the service until the process is stopped (Ctrl+C); an argument names another data file.</summary>
    public static void Main(string[] args)
    {
        var server = StoreServiceServer.Start(args.FirstOrDefault());
        Console.WriteLine(server.Url);
        Thread.Sleep(Timeout.Infinite);
    }
}

public sealed class StoreServiceServer : IDisposable
{
    public const string DataFileName = "StoreServiceData.json";

    readonly WebApplication app;
    readonly Catalogue catalogue;
    readonly Accounts accounts;
    int inFlight, stopped;

    /// <summary>The address to give the app as its proxy, e.g. "http://127.0.0.1:41234".</summary>
    public string Url { get; }

    /// <summary>The number of requests being handled now.</summary>
    public int InFlight => Volatile.Read(ref inFlight);

    /// <summary>Whether the device token is registered by 1.4 RegisterDeviceAndUser (and not unregistered since).</summary>
    public bool IsRegistered(string deviceToken) => accounts.IsRegistered(deviceToken);

    /// <summary>Sends a push message to the registered devices: it is kept for ReadMessages.</summary>
    public void Push(string text) => accounts.Push(text);

    /// <summary>Starts the service on a free port of 127.0.0.1, with the given data file or the one beside this assembly.</summary>
    public static StoreServiceServer Start(string dataFile = null) => new StoreServiceServer(dataFile
        ?? Path.Combine(Path.GetDirectoryName(typeof(StoreServiceServer).Assembly.Location), DataFileName));

    StoreServiceServer(string dataFile)
    {
        var data = ServiceData.Load(dataFile);
        catalogue = new Catalogue(data);
        accounts = new Accounts(data);

        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(StoreServiceServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.ClearProviders();
        builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0));
        app = builder.Build();

        app.Use(async (context, next) =>
        {
            Interlocked.Increment(ref inFlight);
            try
            {
                context.Request.Path = "/" + string.Join("/", context.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries));
                // A login's or sign-up's e-mail and password come as Basic credentials; the calls read them as parameters.
                if (AuthenticationHeaderValue.TryParse(context.Request.Headers.Authorization, out var auth) && auth.Scheme == "Basic")
                {
                    var login = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Parameter ?? "")).Split(':', 2);
                    context.Request.QueryString = context.Request.QueryString.Add("email", login[0]).Add("password", login.ElementAtOrDefault(1) ?? "");
                }
                try
                {
                    await next(context);
                }
                catch (Exception ex) when (!context.Response.HasStarted)
                {
                    await Answer(context, Codes.Fail(new Response(), Codes.Failed, ex.GetType().Name + ": " + ex.Message));
                }
                await context.Response.CompleteAsync();
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        });
        app.UseRouting();
        MapCalls();
        app.MapFallback("{*path}", context => Answer(context,
            Codes.Fail(new Response(), Codes.NotFound, "Unknown call " + context.Request.Method + " " + context.Request.Path)));

        Task.Run(() => app.StartAsync()).GetAwaiter().GetResult();
        Url = app.Urls.First().TrimEnd('/');
    }

    void MapCalls()
    {
        const string V14 = "/StoreService/1.4/", V15 = "/StoreService/1.5/", V20 = "/StoreService/2.0/";

        Call(V15 + "GetFredHopperPage", q => catalogue.GetPage(Int(q, "id", -1), Int(q, "page", 1)));
        Call(V15 + "SearchFredHopper", q => catalogue.Search(q["search"], Int(q, "page", 1)));
        Call(V15 + "GetActiveFolders", q => catalogue.GetActiveFolders());
        Call(V15 + "GetStores", q => catalogue.GetStores());
        Call(V15 + "GetStoreById", q => catalogue.GetStoreById(Int(q, "id", 0)));
        Call(V15 + "GetStoreBrands", q => catalogue.GetStoreBrands());
        Call(V15 + "GetStoreBrandById", q => catalogue.GetStoreBrandById(Int(q, "id", 0)));
        Call(V15 + "SocialMediaLinks", q => catalogue.GetSocialMediaLinks());

        // 1.4 messages are a bare array; "hash", "lastSendDate", "platform" and "appVersion" are not checked.
        Call(V14 + "ReadMessages", q => Catalogue.Fill(new PushMessages(), accounts.ReadMessages(q["deviceToken"])));
        Call(V14 + "DeleteMessages", q => Catalogue.Fill(new PushMessages(), accounts.DeleteMessages(q["deviceToken"], q["ids"])));
        Call(V14 + "RegisterDeviceAndUser", q => accounts.RegisterDevice(q["deviceToken"]));
        Call(V14 + "UnRegisterDeviceAndUser", q => accounts.UnregisterDevice(q["deviceToken"]));

        Call(V20 + "CreateNewUserToken", q => accounts.CreateNewUserToken(q["email"], q["password"]));
        CallWithCustomer(V20 + "CreateUser", (q, c) => accounts.CreateUser(q["negotiationToken"], q["password"], Bool(q, "becomeVip"), c));
        Call(V20 + "LoginUser", q => accounts.LoginUser(q["email"], q["password"]));
        Call(V20 + "GetProfileWithToken", q => accounts.GetProfileWithToken(q["sessionToken"]));
        CallWithCustomer(V20 + "UpdateProfile", (q, c) => accounts.UpdateProfile(q["sessionToken"], Bool(q, "isVip"), c));
        Call(V20 + "LogoutUser", q => accounts.LogoutUser(q["sessionToken"]));
        Call(V20 + "GetVouchersForCustomer", q => accounts.GetVouchersForCustomer(q["sessionToken"]));
        Call(V20 + "ReadMessages", q => string.IsNullOrEmpty(q["deviceToken"])
            ? Codes.Fail(new ReadMessagesResponse(), Codes.Missing, "deviceToken is required")
            : new ReadMessagesResponse { Messages = accounts.ReadMessages(q["deviceToken"]) });
        Call(V20 + "BarcodeScan", q => catalogue.ScanBarcode(q["barcode"]));
    }

    // A call answers from its query parameters, whatever the method (the app sends GET).
    void Call(string path, Func<IQueryCollection, object> answer) =>
        app.Map(path, context => Answer(context, answer(context.Request.Query)));

    // A call that also has a Customer as its JSON body (POST); a missing or unreadable body gives null.
    void CallWithCustomer(string path, Func<IQueryCollection, Customer, object> answer) =>
        app.Map(path, async context =>
        {
            Customer customer;
            try
            {
                customer = JsonConvert.DeserializeObject<Customer>(await new StreamReader(context.Request.Body).ReadToEndAsync());
            }
            catch (JsonException)
            {
                customer = null;
            }
            await Answer(context, answer(context.Request.Query, customer));
        });

    // What the contract has no error form for (an unknown store or brand) is not found, as a web service answers it.
    static Task Answer(HttpContext context, object answer)
    {
        context.Response.StatusCode = answer == null ? 404 : 200;
        context.Response.ContentType = "application/json; charset=utf-8";
        return context.Response.WriteAsync(JsonConvert.SerializeObject(answer));
    }

    static int Int(IQueryCollection q, string name, int otherwise) => int.TryParse(q[name], out var value) ? value : otherwise;

    static bool Bool(IQueryCollection q, string name) => bool.TryParse(q[name], out var value) && value;

    public void Stop() => Dispose();

    public void Dispose()
    {
        if (Interlocked.Exchange(ref stopped, 1) == 0)
        {
            Task.Run(async () => { await app.StopAsync(); await app.DisposeAsync(); }).GetAwaiter().GetResult();
        }
    }

    // No Ctrl+C or SIGTERM handling: the process's owner (a test, the device) decides when it ends.
    sealed class QuietLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
