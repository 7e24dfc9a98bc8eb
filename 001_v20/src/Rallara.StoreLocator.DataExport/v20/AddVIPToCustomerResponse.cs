using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// Carries the whole Customer profile after the VIP card number has been added, not just the
    /// card number.
    /// </summary>
    [DataContract(Name = "AddVIPToCustomerResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class AddVIPToCustomerResponse : Response
    {
        /// <summary>
        /// Customer profile with added VIP card number
        /// </summary>
        [DataMember]
        public Customer Customer { get; set; }
    }
}
