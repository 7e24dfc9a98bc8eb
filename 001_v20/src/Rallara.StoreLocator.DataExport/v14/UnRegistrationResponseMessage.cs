/*
 * Returns a response code and message plus a logout URL, mirroring the registration reply in the
 * 1.4 namespace without sharing a base type.
 */
namespace Rallara.StoreLocator.DataExport.v14
{
    using System.Runtime.Serialization;

    [DataContract(Name = "UnRegistrationResponseMessage", Namespace = "http://retail.example/storeservices/1.4/")]
    public class UnRegistrationResponseMessage
    {
        [DataMember]
        public int ResponseCode { get; set; }

        [DataMember]
        public string ResponseMessage { get; set; }

        [DataMember]
        public string HybrisLogoutUrl { get; set; }
    }
}
