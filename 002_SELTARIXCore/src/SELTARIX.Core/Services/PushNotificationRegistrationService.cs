/*
 * Registers and unregisters a device with a remote store-locator service by sending a web request
 * whose query carries the platform, app version, device token and an MD5 hash of the token. Both
 * methods build the URL the same way and start the request without blocking. When the request
 * completes, they parse the JSON body into a response message and pass it to the caller's handler.
 * Any exception raised while completing goes to ReportError instead, and the handler is not
 * called.
 */
using System;
using System.IO;
using System.Net;

using Rallara.StoreLocator.DataExport.v14;

using Newtonsoft.Json;

namespace SELTARIX.Core.Services
{
    public class PushNotificationRegistrationService : IPushNotificationRegistrationService
    {
        public PushNotificationRegistrationService()
        {
        }
 
        /// <summary>
        /// Returns at once; responseHandler runs later, on whichever thread completes the
        /// asynchronous request.
        /// </summary>
        public void RegisterAsync(string deviceToken, string platform, string version, Action<RegistrationResponseMessage> responseHandler)
        {
            string baseUrl = "http://storelocator.example/";
            string mapsDataServiceName = "StoreService";

            string hash = Authentication.CalculateMd5Hash(deviceToken);
            // Format turns {6} into "False", so the query ends with test=False; the other values
            // are inserted as given.
            string baseRequestString = string.Format("{0}/{1}/1.4/RegisterDeviceAndUser?platform={2}&appVersion={3}&deviceToken={4}&hash={5}&test={6}",
                                                                                                                    baseUrl, mapsDataServiceName,
                                                                                                                    platform, version, deviceToken, hash, false);

            WebRequest request = WebRequest.Create(baseRequestString);

            // The lambda captures request so that EndGetResponse is called on the same object that
            // began the call; no state object is passed.
            request.BeginGetResponse(new AsyncCallback((asyncResult) =>
            {
                try
                {
                    // EndGetResponse rethrows network failures and HTTP error statuses here, and
                    // the catch below routes them to ReportError.
                    WebResponse response = request.EndGetResponse(asyncResult);

                    using (Stream stream = response.GetResponseStream())
                    {
                        string content = new StreamReader(stream).ReadToEnd();
                        // The handler runs inside the try, so an exception thrown by the handler
                        // itself is also caught and reported.
                        responseHandler(JsonConvert.DeserializeObject<RegistrationResponseMessage>(content));
                    }
                }
                catch (Exception exception)
                {
                    ReportError("Sorry - problem seen " + exception.Message);
                }
            }), null);
        }

        /// <summary>
        /// Follows RegisterAsync step for step; only the endpoint name and the response message
        /// type differ.
        /// </summary>
        public void UnRegisterAsync(string deviceToken, string platform, string version, Action<UnRegistrationResponseMessage> responseHandler)
        {
            string baseUrl = "http://storelocator.example/";
            string mapsDataServiceName = "StoreService";

            string hash = Authentication.CalculateMd5Hash(deviceToken);
            string baseRequestString = string.Format("{0}/{1}/1.4/UnRegisterDeviceAndUser?platform={2}&appVersion={3}&deviceToken={4}&hash={5}&test={6}",
                                                                                                                baseUrl, mapsDataServiceName,
                                                                                                                platform, version, deviceToken, hash, false);

            WebRequest request = WebRequest.Create(baseRequestString);

            request.BeginGetResponse(new AsyncCallback((asyncResult) =>
            {
                try
                {
                    WebResponse response = request.EndGetResponse(asyncResult);

                    using (Stream stream = response.GetResponseStream())
                    {
                        string content = new StreamReader(stream).ReadToEnd();
                        responseHandler(JsonConvert.DeserializeObject<UnRegistrationResponseMessage>(content));
                    }
                }
                catch (Exception exception)
                {
                    ReportError("Sorry - problem seen " + exception.Message);
                }
            }), null);
        }

        public void ReportError(string error)
        { }
    }
}
