/*
 * Exercises the account flows of the core's DataManager against the shared test service: device
 * registration, sign-up with a negotiation token, login, profile update, logout, barcode scans,
 * push messages and vouchers. The constructor gives every test the same start. It touches the
 * service, clears the SQLite cache and resets the static CustomerData.customerInf to null, so a
 * login from an earlier test cannot carry over. Login results are checked in two places: the
 * in-memory customer, and the cached "login_data" JSON, which CustomerData.Init parses back into
 * customerInf. Tests that need a session call LogIn first.
 */
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels;
using static SELTARIX.Tests.TestEnvironment;

namespace SELTARIX.Tests;

/// <summary>Account, profile, scans, messages and vouchers through DataManager, as the screens call it.</summary>
[Collection("core")] // the core's cache, proxy and customer are shared in this process
public class AccountTests
{
    /// <summary>
    /// Device identifier passed to every DataManager call here; the session token and vouchers are
    /// read back with this same value, so login, logout and voucher calls must agree on it.
    /// </summary>
    const string Device = "device-tests";

    public AccountTests()
    {
        // Touching Service makes sure the shared test service is set up before the cache is
        // cleared; the value itself is discarded.
        _ = Service;
        ClearCache();
        // customerInf is static, so a customer logged in by an earlier test in this collection
        // would otherwise still be visible.
        CustomerData.customerInf = null;
    }

    /// <summary>
    /// Minimal customer for registration with no email opt-ins; the address is a parameter so each
    /// run can register a fresh one.
    /// </summary>
    static Customer NewCustomer(string email) => new Customer
    {
        FirstName = "Els", LastName = "Bakker", Gender = Gender.FEMALE,
        AccountEmail = new Email { EmailAddress = email, Optins = new OptinEmail[0] },
        ProfileAddress = new Address { Street = "Dorpsstraat", HouseNumber = 1, PostalCode = "1234 AB", City = "Edam" },
    };

    /// <summary>
    /// Logs in an account the test service already knows; a nonzero ResponseCode fails the calling
    /// test right here.
    /// </summary>
    static void LogIn() => Assert.Equal(0, new DataManager().loginUser("anna.devries@example.com", "Welkom01", Device).ResponseCode);

    [Fact]
    public void A_new_customer_registers_and_the_next_start_finds_them_logged_in()
    {
        // A GUID in "N" form (32 hex digits, no dashes) makes the address unique, so registration
        // never meets an already registered email.
        var email = "els." + Guid.NewGuid().ToString("N") + "@example.com";
        var data = new DataManager();
        Assert.True(data.registerDevice(Device));
        // A token must be obtainable for the new email before createUser runs; a registered email
        // gets a null token instead.
        Assert.NotNull(NegotiationTokenService.CreateNewUserToken(email, "geheim1").NegotiationToken);
        Assert.True(data.createUser(NewCustomer(email), "geheim1", Device, false));
        Assert.Equal(0, data.loginUser(email, "geheim1", Device).ResponseCode);

        // Dropping the in-memory customer acts like an app restart, so the checks below pass only
        // if login wrote login_data to the cache.
        CustomerData.customerInf = null;
        new CustomerData().Init(new BaseViewModel().DbLoadCustomer("login_data").JsonText);
        Assert.Equal("Els", CustomerData.customerInf.FirstName);
        Assert.Equal(email, CustomerData.customerInf.AccountEmail.EmailAddress);
    }

    [Fact]
    public void A_logged_in_customer_goes_as_its_data_contract()
    {
        LogIn();
        // Round-trips the logged-in customer through DataContractSerializer XML to show that
        // gender, email opt-ins and the single preference survive serialization.
        var contract = new DataContractSerializer(typeof(Customer));
        var xml = new MemoryStream();
        contract.WriteObject(xml, CustomerData.customerInf);
        // Rewinds the stream after writing so ReadObject starts at the beginning.
        xml.Position = 0;
        var customer = (Customer)contract.ReadObject(xml);
        Assert.Equal(Gender.FEMALE, customer.Gender);
        Assert.Contains(customer.AccountEmail.Optins, o => o.OptinType == OptinTypeEmail.VIP && o.Value);
        Assert.Equal(PreferenceType.FAVORITE_SHOP, customer.Preferences.Single().PreferenceType);
    }

    [Fact]
    public void The_email_and_password_of_a_login_stay_out_of_the_url()
    {
        // Port 0 lets the OS pick a free loopback port; the listener takes the service's place and
        // captures the first line of the request.
        var proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        try
        {
            // Redirects the core's calls to the listener; the finally block restores Service.Url
            // so later tests reach the test service again.
            PointAt("http://" + proxy.LocalEndpoint);
            // The login runs on another task because AcceptTcpClient blocks until the core
            // connects.
            var login = Task.Run(() => new DataManager().loginUser("anna.devries@example.com", "Welkom01", Device));
            string line;
            // Only the HTTP request line (method, path, query) is read; the connection is closed
            // without a response, so the login ends with a nonzero code.
            using (var request = proxy.AcceptTcpClient())
                line = new StreamReader(request.GetStream()).ReadLine();
            proxy.Stop();
            Assert.NotEqual(0, login.Result.ResponseCode);
            // The call must still go to LoginUser with a query string, yet neither the email nor
            // the password may appear in that line.
            Assert.Contains("/LoginUser?", line);
            Assert.DoesNotContain("anna.devries", line);
            Assert.DoesNotContain("Welkom01", line);
        }
        finally
        {
            proxy.Stop();
            PointAt(Service.Url);
        }
    }

    [Fact]
    public void A_wrong_password_is_refused_and_nobody_is_kept()
    {
        // A refused login must leave neither an in-memory customer nor a cached login_data entry
        // behind.
        var response = new DataManager().loginUser("anna.devries@example.com", "fout", Device);
        Assert.NotEqual(0, response.ResponseCode);
        Assert.Null(CustomerData.customerInf);
        Assert.Null(new BaseViewModel().DbLoadCustomer("login_data"));
    }

    [Fact]
    public void A_registered_email_gets_no_token()
    {
        // An email the test service already has gets a response whose NegotiationToken is null.
        Assert.Null(NegotiationTokenService.CreateNewUserToken("jan.jansen@example.com", "geheim1").NegotiationToken);
    }

    [Fact]
    public void A_profile_update_is_kept_and_read_back()
    {
        LogIn();
        var customer = CustomerData.customerInf;
        customer.PhoneNumber = "0612345678";
        Assert.True(new DataManager().updateProfile(customer, true, Device));

        // Reloading from login_data shows the update reached the cache; the fresh login that
        // follows shows the service kept it too.
        new CustomerData().Init(new BaseViewModel().DbLoadCustomer("login_data").JsonText);
        Assert.Equal("0612345678", CustomerData.customerInf.PhoneNumber);
        new DataManager().loginUser("anna.devries@example.com", "Welkom01", Device);
        Assert.Equal("0612345678", CustomerData.customerInf.PhoneNumber);
    }

    [Fact]
    public void Logging_out_ends_the_session_and_forgets_the_customer()
    {
        LogIn();
        var data = new DataManager();
        // A token must exist after login so that its absence after logout shows logoutUser removed
        // it.
        var token = data.getSessionTokenFromProfile(Device);
        Assert.False(string.IsNullOrEmpty(token));

        // Logout has to clear four things at once: the static customer, the cached login_data, the
        // stored session token and access to vouchers, which then come back null.
        data.logoutUser(Device);
        Assert.Null(CustomerData.customerInf);
        Assert.Null(new BaseViewModel().DbLoadCustomer("login_data"));
        Assert.True(string.IsNullOrEmpty(data.getSessionTokenFromProfile(Device)));
        Assert.Null(data.getVouchers(Device));
    }

    [Fact]
    public void Scans_of_a_gift_card_and_an_article_are_kept_in_order_and_an_unknown_code_is_not()
    {
        var data = new DataManager();
        // Each scan resolves to a typed result: a gift card with its balance, an article with
        // exactly one match, and null for a code the service does not know.
        var giftCard = data.getScannedItem("6064361000000017");
        Assert.Equal(BarcodeType.GIFTCARD, giftCard.BarcodeType);
        Assert.Equal(25.00m, giftCard.GiftCardResult.Saldo);
        var article = data.getScannedItem("8712345000011");
        Assert.Equal(BarcodeType.ARTICLE, article.BarcodeType);
        Assert.Single(article.FredHopperResult.Articles);
        Assert.Null(data.getScannedItem("0000000000000"));

        // Entries with the unknown code are filtered out before TakeLast(2), so the last two kept
        // scans must be the gift card and then the article, in scan order; earlier scans may come
        // before them.
        Assert.Equal(new[] { "6064361000000017", "8712345000011" },
            new ScannerResult().GetImportedFileList().Select(s => s.Id).Where(id => id != "0000000000000").TakeLast(2));
    }

    [Fact]
    public void A_device_reads_its_messages_and_a_customer_their_vouchers()
    {
        // Messages are read by device alone, without a login, and an unknown device gets an empty
        // list rather than null; vouchers need a logged-in customer and are null before LogIn.
        Assert.Equal(3, new DataManager().readPushMessages("device-anna").Count);
        Assert.Empty(new DataManager().readPushMessages("device-nobody"));
        Assert.Null(new DataManager().getVouchers(Device));
        LogIn();
        Assert.Contains("VD10-ANNA", new DataManager().getVouchers(Device).Select(v => v.HybrisVoucherCode));
    }
}
