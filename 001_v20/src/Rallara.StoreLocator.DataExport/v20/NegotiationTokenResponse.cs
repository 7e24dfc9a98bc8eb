using System;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// createUser sends the text stored under NEGOTIATION_TOKEN as its negotiationToken query
    /// value.
    /// </summary>
    [DataContract(Name = "NegotiationTokenResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class NegotiationTokenResponse : Response
    {
        /// <summary>
        /// Token with which the new customer is created; null when the e-mail address is already registered
        /// </summary>
        [DataMember]
        public string NegotiationToken { get; set; }

        /// <summary>
        /// Time To Live 
        /// </summary>
        [DataMember]
        public DateTime TTL { get; set; }
    }
}
