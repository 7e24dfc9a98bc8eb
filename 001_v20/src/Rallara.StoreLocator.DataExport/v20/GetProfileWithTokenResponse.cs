using System;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// HybrisSessionToken is only filled near expiry, so clients should keep their current token
    /// when it is absent. TTL is a DateTime and is written even when no token is sent.
    /// </summary>
    [DataContract(Name = "GetProfileWithTokenResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class GetProfileWithTokenResponse : Response
    {
        /// <summary>
        /// Customer profile based on the session token passed in the request
        /// </summary>
        [DataMember]
        public Customer Customer { get; set; }

        /// <summary>
        /// Present when the session-token is about to expire AND the native-time-score is equal to, or exceeded to threshold for this type of request.
        /// It can then be passed back in the clients SharedPrefs/appState/etc until it is expired whenever the call completes
        /// </summary>
        [DataMember]
        public string HybrisSessionToken { get; set; }

        /// <summary>
        /// Expire time of the session-token
        /// </summary>
        [DataMember]
        public DateTime TTL { get; set; }
    }
}
