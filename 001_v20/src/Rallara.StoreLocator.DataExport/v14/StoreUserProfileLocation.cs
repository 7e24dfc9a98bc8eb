/*
 * Extends the 1.4 response with a cache expiry, a URL and a session token; base members are
 * written first, so ResponseCode and ResponseMessage come before this type's own members.
 */
namespace Rallara.StoreLocator.DataExport.v14
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "StoreUserProfileLocation", Namespace = "http://retail.example/storeservices/1.4/")]
    public class StoreUserProfileLocation : Response
	{
        [DataMember]
        public DateTime CacheTTL { get; set; }
        [DataMember]
        public string Url { get; set; }
        [DataMember]
        public string SessionToken { get; set; }
    }
}
