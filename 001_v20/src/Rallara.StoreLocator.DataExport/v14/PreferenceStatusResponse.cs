/*
 * Returns a customer token, a preference type name and its status, together with a numeric
 * response code and message, in the 1.4 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v14
{
    using System.Runtime.Serialization;

    [DataContract(Name = "PreferenceStatusResponse", Namespace = "http://retail.example/storeservices/1.4/")]
    public class PreferenceStatusResponse
    {
        /// <summary>
        /// No Order is set, so elements are written alphabetically: CustomerToken,
        /// PreferenceStatus, PreferenceTypeName, ResponseCode, ResponseMessage.
        /// </summary>
        [DataMember]
        public string CustomerToken { get; set; }

        [DataMember]
        public string PreferenceTypeName { get; set; }

        [DataMember]
        public PreferenceStatus PreferenceStatus { get; set; }

        [DataMember]
        public int ResponseCode { get; set; }

        [DataMember]
        public string ResponseMessage { get; set; }
    }
}
