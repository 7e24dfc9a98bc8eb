/*
 * Base 1.4 result with a numeric code and a message; the user profile location contract inherits
 * from it.
 */
namespace Rallara.StoreLocator.DataExport.v14
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Response", Namespace = "http://retail.example/storeservices/1.4/")]
    public class Response
    {
        [DataMember]
        public int ResponseCode { get; set; }

        [DataMember]
        public string ResponseMessage { get; set; }
    }
}
