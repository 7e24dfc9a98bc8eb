/*
 * Wraps the customer calls of the StoreService. Every public method passes flat name-value pairs
 * to the static Call helper, which builds the URL, sends email and password as Basic credentials,
 * blocks on the HTTP reply and returns null on any exception. A successful loginUser or
 * updateProfile puts the customer in CustomerData.customerInf and persists it as JSON. loginUser
 * and getSessionTokenFromProfile also persist the session token, which updateProfile, logoutUser
 * and getVouchers read back under the same key, so those calls act for a customer only after a
 * login. createUser reads the negotiation token that NegotiationTokenService saved under
 * NEGOTIATION_TOKEN, and failures reach callers as null, false or a nonzero response code rather
 * than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ModernHttpClient;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v14;
using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Services;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Core
{
    /// <summary>
    /// The customer's account, profile, scans, messages and vouchers at the StoreService.
    /// Every call is synchronous: the screens call it from the UI thread or from their own task.
    /// </summary>
    public class DataManager : BaseViewModel
    {
        /// <summary>
        /// Storage key of the customer JSON, written by KeepCustomer and deleted by logoutUser.
        /// </summary>
        const string LOGIN_DATA = "login_data";
        const string SESSION_TOKEN = "session_token";
        /// <summary>
        /// Internal so NegotiationTokenService saves under the same key that createUser loads.
        /// </summary>
        internal const string NEGOTIATION_TOKEN = "negotiation_token";
        /// <summary>
        /// Platform and app version sent with every device registration in registerDevice.
        /// </summary>
        const string PLATFORM = "APNS";
        const string APP_VERSION = "2.0";

        public bool registerDevice(string deviceId)
        {
            // The registration service answers through a callback, and the completion source turns
            // that answer into a value this method can wait for: true only for a non-null response
            // with code 0.
            var answer = new TaskCompletionSource<bool>();
            new PushNotificationRegistrationService().RegisterAsync(deviceId, PLATFORM, APP_VERSION,
                response => answer.TrySetResult(response != null && response.ResponseCode == 0));
            // Wait returns false after 30 seconds without an answer, and the && then skips reading
            // Result, which would otherwise block again.
            return answer.Task.Wait(TimeSpan.FromSeconds(30)) && answer.Task.Result;
        }

        public LoginUserResponse loginUser(string email, string password, string deviceId)
        {
            // Call moves email and password into the Authorization header, so only deviceToken
            // ends up in the query. A null from Call becomes a response with code -1, so callers
            // always get an object to inspect.
            var response = Call<LoginUserResponse>("LoginUser", null, "email", email, "password", password, "deviceToken", deviceId)
                ?? new LoginUserResponse { ResponseCode = -1, ResponseMessage = "Geen verbinding" };
            if (response.ResponseCode == 0)
            {
                // Only on success are the customer kept in memory and on disk and the session
                // token saved for the later calls.
                KeepCustomer(response.Customer);
                DbSaveSessionToken(SESSION_TOKEN, response.HybrisSessionToken);
            }
            return response;
        }

        public bool createUser(Customer customer, string password, string deviceId, bool becomeVip)
        {
            // Posts the customer as the JSON body, with becomeVip sent as "True" or "False". The
            // negotiation token is read from the key that CreateNewUserToken fills.
            var response = Call<CreateUserResponse>("CreateUser", customer, "negotiationToken", DbNegotiationLoad(NEGOTIATION_TOKEN),
                "password", password, "deviceToken", deviceId, "becomeVip", becomeVip.ToString());
            return response != null && response.ResponseCode == 0;
        }

        public bool updateProfile(Customer customer, bool isVip, string deviceId)
        {
            var response = Call<UpdateProfileResponse>("UpdateProfile", customer, "sessionToken", DbSessionTokenLoad(SESSION_TOKEN),
                "isVip", isVip.ToString(), "deviceToken", deviceId);
            // On failure the kept customer stays as it was.
            if (response == null || response.ResponseCode != 0)
            {
                return false;
            }
            KeepCustomer(response.Customer);
            return true;
        }

        public void logoutUser(string deviceId)
        {
            var token = DbSessionTokenLoad(SESSION_TOKEN);
            // The server is told only when a token is stored. Its answer is ignored, and the local
            // sign-out below happens either way.
            if (!string.IsNullOrEmpty(token))
            {
                Call<Response>("LogoutUser", null, "sessionToken", token, "deviceToken", deviceId);
            }
            CustomerData.customerInf = null;
            // Only the keys that still load a value are deleted.
            foreach (var key in new[] { LOGIN_DATA, SESSION_TOKEN }.Where(key => DbLoadCustomer(key) != null))
            {
                DbDelete(key);
            }
        }

        /// <summary>
        /// A fresh session token of the logged-in customer, or null or "" when nobody is logged in.
        /// </summary>
        public string getSessionTokenFromProfile(string deviceId)
        {
            var token = DbSessionTokenLoad(SESSION_TOKEN);
            if (string.IsNullOrEmpty(token))
            {
                // Hands back the stored null or "" unchanged, without a server call.
                return token;
            }
            var response = Call<GetProfileWithTokenResponse>("GetProfileWithToken", null, "sessionToken", token, "deviceToken", deviceId);
            if (response == null || response.ResponseCode != 0)
            {
                // A failed refresh returns null but leaves the old token stored.
                return null;
            }
            DbSaveSessionToken(SESSION_TOKEN, response.HybrisSessionToken);
            return response.HybrisSessionToken;
        }

        /// <summary>
        /// The gift card or article of a barcode, kept among the scans; null for an unknown code.
        /// </summary>
        public BarcodeScanResponse getScannedItem(string barcode)
        {
            var response = Call<BarcodeScanResponse>("BarcodeScan", null, "barcode", barcode);
            // Unlike the other calls, success here is the Succes enum value rather than code 0.
            if (response == null || response.ResponseCode != BarcodeScanResponse.EnumResponseCodes.Succes)
            {
                return null;
            }
            // Only recognised barcodes are kept among the scans, through DbSaveScan with
            // DateTime.MaxValue.
            DbSaveScan(barcode, response, DateTime.MaxValue, barcode);
            return response;
        }

        public PushMessages readPushMessages(string deviceId)
        {
            // The hash is the lower-case hex SHA-256 of Configuration.HASH followed by the device
            // id.
            var response = Call<ReadMessagesResponse>("ReadMessages", null, "deviceToken", deviceId,
                "hash", HashHelper.HashString(Configuration.HASH + deviceId));
            // Never null: a failed call or an answer without messages gives an empty list.
            var messages = new PushMessages();
            if (response != null && response.Messages != null)
            {
                messages.AddRange(response.Messages);
            }
            return messages;
        }

        /// <summary>
        /// The vouchers of the logged-in customer; null when nobody is logged in.
        /// </summary>
        public List<Voucher> getVouchers(string deviceId)
        {
            // With no stored token the query carries an empty sessionToken, because Call sends
            // null values as "".
            var response = Call<GetVouchersForCustomerResponse>("GetVouchersForCustomer", null, "sessionToken", DbSessionTokenLoad(SESSION_TOKEN),
                "deviceToken", deviceId);
            return response != null && response.ResponseCode == 0 ? response.Vouchers : null;
        }

        void KeepCustomer(Customer customer)
        {
            // Keeps the in-memory and persisted copies of the customer the same.
            CustomerData.customerInf = customer;
            DbSaveCustomer(LOGIN_DATA, JsonConvert.SerializeObject(customer), DateTime.MaxValue);
        }

        /// <summary>
        /// Calls a 2.0 customer call of the StoreService with the query's name-value pairs (and the customer as its body),
        /// and reads the answer; null when the service cannot be reached. An e-mail address and password are not put in
        /// the URL: they go as the Basic credentials of the Authorization header.
        /// </summary>
        internal static T Call<T>(string call, Customer body, params string[] query) where T : class
        {
            // query holds pairs, with a name at each even index and its value at the next odd
            // index. An odd trailing element is ignored because Length / 2 rounds down. Example:
            // ("email", "E", "password", "P", "deviceToken", "d") gives credentials {email: E,
            // password: P} and the single parameter deviceToken=d. A repeated email or password
            // name makes ToDictionary throw here, before the try, so that exception reaches the
            // caller.
            var credentials = Enumerable.Range(0, query.Length / 2).Where(i => query[2 * i] == "email" || query[2 * i] == "password")
                .ToDictionary(i => query[2 * i], i => query[2 * i + 1] ?? "");
            // Each value is URL-escaped, and a null value becomes "".
            var parameters = Enumerable.Range(0, query.Length / 2).Where(i => !credentials.ContainsKey(query[2 * i]))
                .Select(i => query[2 * i] + "=" + Uri.EscapeDataString(query[2 * i + 1] ?? ""));
            var url = string.Format("{0}/{1}/2.0/{2}?{3}", "http://service.example/", "StoreService", call, string.Join("&", parameters));
            try
            {
                using (var client = new HttpClient(new NativeMessageHandler()))
                {
                    if (credentials.Count > 0)
                    {
                        // A missing email or password comes back as null and concatenates as "",
                        // so a password P alone gives ":P".
                        var login = credentials.GetValueOrDefault("email") + ":" + credentials.GetValueOrDefault("password");
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(login)));
                    }
                    // A Customer body makes this a POST of its JSON, and without one it is a GET.
                    // Result blocks the calling thread until the reply arrives.
                    var response = body == null ? client.GetAsync(url).Result
                        : client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
                    // The reply body is deserialized without checking the HTTP status code.
                    return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request, the reply or the parsing is logged and turned
                // into null.
                Logger.Log(ex, typeof(DataManager).FullName);
                return null;
            }
        }
    }
}
