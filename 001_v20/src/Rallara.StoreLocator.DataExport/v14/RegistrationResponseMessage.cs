/*
 * Returns a response code and message together with a registration URL, in the 1.4 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v14
{
    using System.Runtime.Serialization;

    [DataContract(Name = "RegistrationResponseMessage", Namespace = "http://retail.example/storeservices/1.4/")]
    public class RegistrationResponseMessage
    {
        /// <summary>
        /// Repeats the code and message members of the 1.4 Response type without inheriting from
        /// it, so code typed against Response cannot take this class.
        /// </summary>
        [DataMember]
        public int ResponseCode { get; set; }

        [DataMember]
        public string ResponseMessage { get; set; }

        [DataMember]
        public string HybrisRegistrationUrl { get; set; }
    }
}
