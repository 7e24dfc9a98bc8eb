/*
 * Returns the Customer profile alongside the inherited Response fields, serialized as
 * UpdateProfileResponse in the 2.0 namespace.
 */
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "UpdateProfileResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class UpdateProfileResponse : Response
    {
        [DataMember]
        public Customer Customer { get; set; }
    }
}
