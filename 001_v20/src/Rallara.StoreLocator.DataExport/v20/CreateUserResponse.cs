using System;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// TTL is an absolute DateTime, not a duration. HybrisSessionToken and TTL together describe
    /// the session the client should keep.
    /// </summary>
    [DataContract(Name = "CreateUserResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class CreateUserResponse : Response
    {
        /// <summary>
        /// Time To Live 
        /// </summary>
        [DataMember]
        public DateTime TTL { get; set; }

        /// <summary>
        /// Session token of the customer
        /// </summary>
        [DataMember]
        public string HybrisSessionToken { get; set; }

        /// <summary>
        /// The customer itself representing one in the CustomerService
        /// </summary>
        [DataMember]
        public Customer Customer { get; set; }
    }
}
