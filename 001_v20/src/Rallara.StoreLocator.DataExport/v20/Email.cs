using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// Optins belong to this address alone, separate from the Optins on Customer and Address.
    /// </summary>
    [DataContract(Name = "Email", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class Email
    {
        /// <summary>
        /// Actual email address
        /// </summary>
        [DataMember]
        public string EmailAddress { get; set; }
        
        /// <summary>
        /// What optins were set for this email-address
        /// </summary>
        [DataMember]
        public OptinEmail[] Optins { get; set; }
    }
}
