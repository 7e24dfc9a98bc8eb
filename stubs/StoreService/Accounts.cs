// Replacement of the retailer's StoreService web API for running the app off-line (a stand-in, not the real service):
// customers, negotiation and session tokens, vouchers, registered devices and push messages, which start from the
// data file and are kept in memory while the service runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v14;
using Rallara.StoreLocator.DataExport.v20;

namespace StoreService;

// The ResponseCode of a failure (0 is success).
static class Codes
{
    public const int Missing = 1, NotFound = 2, Exists = 3, Refused = 4, Failed = 5;

    public static T Fail<T>(T response, int code, string message) where T : Response
    {
        response.ResponseCode = code;
        response.ResponseMessage = message;
        return response;
    }
}

#pragma warning disable CS0649 // set by Newtonsoft.Json from the data file
sealed class Account
{
    public string Password;
    public List<long> Vouchers = new();
    public Customer Customer;
}

sealed class MessageData
{
    public string Device, Text;
    public int Id, Type;
    public DateTime Sent;
}
#pragma warning restore CS0649

sealed class Accounts
{
    sealed record Pending(string Email, string Password, DateTime Till);
    sealed record Session(Account Account, DateTime Till);

    readonly object gate = new();
    readonly ServiceData data;
    readonly Dictionary<string, Account> customers = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, Pending> negotiations = new();
    readonly Dictionary<string, Session> sessions = new();
    readonly HashSet<string> devices = new();
    readonly HashSet<(string, int)> read = new();
    int nextVipCard = 1000;

    public Accounts(ServiceData data)
    {
        this.data = data;
        foreach (var account in data.Customers)
        {
            customers[account.Customer.AccountEmail.EmailAddress] = account;
            Complete(account.Customer, account.Customer.AccountEmail.EmailAddress);
        }
        foreach (var voucher in data.Vouchers)
        {
            voucher.PictureUrl ??= data.Webshop.Home + "img/vouchers/" + voucher.VoucherId + ".jpg";
            voucher.PictureUrlBanner ??= data.Webshop.Home + "img/vouchers/" + voucher.VoucherId + "-banner.jpg";
        }
    }

    // ---- 1.4: registered devices (an empty deviceToken is refused) and their push messages

    public RegistrationResponseMessage RegisterDevice(string deviceToken)
    {
        if (string.IsNullOrWhiteSpace(deviceToken))
            return new RegistrationResponseMessage { ResponseCode = Codes.Missing, ResponseMessage = "deviceToken is required" };
        lock (gate) devices.Add(deviceToken);
        return new RegistrationResponseMessage { ResponseMessage = "Device registered" };
    }

    public UnRegistrationResponseMessage UnregisterDevice(string deviceToken)
    {
        if (string.IsNullOrWhiteSpace(deviceToken))
            return new UnRegistrationResponseMessage { ResponseCode = Codes.Missing, ResponseMessage = "deviceToken is required" };
        lock (gate) devices.Remove(deviceToken);
        return new UnRegistrationResponseMessage { ResponseMessage = "Device unregistered" };
    }

    public bool IsRegistered(string deviceToken)
    {
        lock (gate) return deviceToken != null && devices.Contains(deviceToken);
    }

    // The device's messages, newest first; IsNew only the first time the device reads one.
    public PushMessage[] ReadMessages(string deviceToken)
    {
        lock (gate)
        {
            return data.Messages.Where(m => m.Device == deviceToken).OrderByDescending(m => m.Sent).Select(m => new PushMessage
            {
                MessageId = m.Id, Message = m.Text, MessageType = m.Type, SendDate = m.Sent, IsNew = read.Add((deviceToken, m.Id)),
            }).ToArray();
        }
    }

    // The retailer pushes a message: it is kept for every registered device, which GCM then hands it to.
    public void Push(string text)
    {
        lock (gate)
            foreach (var device in devices)
                data.Messages.Add(new MessageData { Device = device, Id = data.Messages.Select(m => m.Id).DefaultIfEmpty().Max() + 1, Type = 1, Sent = DateTime.UtcNow, Text = text });
    }

    // Removes the device's messages with the comma-separated ids, and answers the rest.
    public PushMessage[] DeleteMessages(string deviceToken, string ids)
    {
        var gone = (ids ?? "").Split(',').Select(id => int.TryParse(id, out var n) ? n : -1).ToHashSet();
        lock (gate)
        {
            data.Messages.RemoveAll(m => m.Device == deviceToken && gone.Contains(m.Id));
            return ReadMessages(deviceToken);
        }
    }

    // ---- 2.0: customers and sessions

    // A token for creating the e-mail's account; each one asked for stays valid for an hour or until used.
    public NegotiationTokenResponse CreateNewUserToken(string email, string password)
    {
        var response = new NegotiationTokenResponse();
        email = email?.Trim();
        lock (gate)
        {
            if (string.IsNullOrEmpty(email)) return Codes.Fail(response, Codes.Missing, "email is required");
            if (customers.ContainsKey(email)) return Codes.Fail(response, Codes.Exists, email + " is already registered");
            response.NegotiationToken = Guid.NewGuid().ToString("N");
            response.TTL = DateTime.UtcNow.AddHours(1);
            negotiations[response.NegotiationToken] = new Pending(email, password, response.TTL);
            return response;
        }
    }

    // Creates the account of the negotiation token's e-mail, with the welcome vouchers, and starts a session.
    public CreateUserResponse CreateUser(string negotiationToken, string password, bool becomeVip, Customer customer)
    {
        var response = new CreateUserResponse();
        lock (gate)
        {
            if (customer == null) return Codes.Fail(response, Codes.Missing, "A customer is required as the JSON body");
            if (negotiationToken == null || !negotiations.TryGetValue(negotiationToken, out var pending) || pending.Till < DateTime.UtcNow)
                return Codes.Fail(response, Codes.Refused, "Unknown or expired negotiation token");
            if (!string.Equals(customer.AccountEmail?.EmailAddress?.Trim(), pending.Email, StringComparison.OrdinalIgnoreCase))
                return Codes.Fail(response, Codes.Refused, "The customer's e-mail address is not the negotiation token's");
            if (customers.ContainsKey(pending.Email)) return Codes.Fail(response, Codes.Exists, pending.Email + " is already registered");
            password = string.IsNullOrEmpty(password) ? pending.Password : password;
            if (string.IsNullOrEmpty(password)) return Codes.Fail(response, Codes.Missing, "password is required");

            var account = new Account { Password = password, Customer = Complete(Clone(customer), pending.Email), Vouchers = data.WelcomeVouchers.ToList() };
            if (becomeVip && string.IsNullOrEmpty(account.Customer.VIPCardNumber)) account.Customer.VIPCardNumber = NewVipCard();
            customers[pending.Email] = account;
            negotiations.Remove(negotiationToken);
            (response.HybrisSessionToken, response.TTL) = NewSession(account);
            response.Customer = Clone(account.Customer);
            return response;
        }
    }

    public LoginUserResponse LoginUser(string email, string password)
    {
        var response = new LoginUserResponse();
        lock (gate)
        {
            if (email == null || !customers.TryGetValue(email.Trim(), out var account) || account.Password != password)
                return Codes.Fail(response, Codes.Refused, "Wrong e-mail address or password");
            (response.HybrisSessionToken, response.TTL) = NewSession(account);
            response.Customer = Clone(account.Customer);
            return response;
        }
    }

    // The customer and a fresh session token; the given token stays valid too, until its TTL or the logout.
    public GetProfileWithTokenResponse GetProfileWithToken(string sessionToken) =>
        InSession<GetProfileWithTokenResponse>(sessionToken, (account, response) =>
        {
            (response.HybrisSessionToken, response.TTL) = NewSession(account);
            response.Customer = Clone(account.Customer);
        });

    // Replaces the session's customer by the posted one, keeping what the service owns: the e-mail address (the login),
    // the AirMiles saldo and the VIP card number (isVip gives one to a customer without one).
    public UpdateProfileResponse UpdateProfile(string sessionToken, bool isVip, Customer customer) =>
        InSession<UpdateProfileResponse>(sessionToken, (account, response) =>
        {
            if (customer == null)
            {
                Codes.Fail(response, Codes.Missing, "A customer is required as the JSON body");
                return;
            }
            var old = account.Customer;
            var updated = Complete(Clone(customer), old.AccountEmail.EmailAddress);
            updated.AirMilesSaldo = old.AirMilesSaldo;
            if (string.IsNullOrEmpty(updated.VIPCardNumber))
                updated.VIPCardNumber = !string.IsNullOrEmpty(old.VIPCardNumber) ? old.VIPCardNumber : isVip ? NewVipCard() : null;
            account.Customer = updated;
            response.Customer = Clone(updated);
        });

    // Ends every session of the token's customer.
    public Response LogoutUser(string sessionToken) =>
        InSession<Response>(sessionToken, (account, response) =>
        {
            foreach (var token in sessions.Where(s => s.Value.Account == account).Select(s => s.Key).ToList())
                sessions.Remove(token);
        });

    // The customer's active vouchers that have not expired (a list, maybe empty).
    public GetVouchersForCustomerResponse GetVouchersForCustomer(string sessionToken) =>
        InSession<GetVouchersForCustomerResponse>(sessionToken, (account, response) =>
            response.Vouchers = data.Vouchers.Where(v => account.Vouchers.Contains(v.VoucherId) && v.IsActive && v.ValidTill >= DateTime.Now)
                .Select(Clone).ToList());

    // Fills the answer for the session's customer, or refuses an unknown, expired or ended session token.
    T InSession<T>(string sessionToken, Action<Account, T> fill) where T : Response, new()
    {
        var response = new T();
        lock (gate)
        {
            if (sessionToken == null || !sessions.TryGetValue(sessionToken, out var session) || session.Till < DateTime.UtcNow)
                return Codes.Fail(response, Codes.Refused, "Unknown or ended session token");
            fill(session.Account, response);
            return response;
        }
    }

    (string, DateTime) NewSession(Account account)
    {
        var token = Guid.NewGuid().ToString("N");
        sessions[token] = new Session(account, DateTime.UtcNow.AddHours(2));
        return (token, sessions[token].Till);
    }

    string NewVipCard() => "26" + (nextVipCard++).ToString("D11");

    // Fills what the app reads without checking: the e-mail with its optins, the profile address, the optin lists.
    static Customer Complete(Customer customer, string email)
    {
        customer.AccountEmail ??= new Email();
        customer.AccountEmail.EmailAddress = email;
        customer.AccountEmail.Optins ??= new OptinEmail[0];
        customer.ProfileAddress ??= new Address { CountryCode = "NL" };
        foreach (var address in new[] { customer.ProfileAddress, customer.DeliveryAddress, customer.InvoiceAddress }.Where(a => a != null))
            address.Optins ??= new OptinAddress[0];
        customer.Optins ??= new OptinCustomer[0];
        customer.Preferences ??= new Preference[0];
        return customer;
    }

    static T Clone<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
}
