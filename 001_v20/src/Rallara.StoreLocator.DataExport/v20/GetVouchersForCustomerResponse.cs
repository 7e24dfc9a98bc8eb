/*
 * Returns a list of Voucher records with the inherited Response fields; its wire name is
 * GetVouchersForCustomerResponse in the 2.0 namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "GetVouchersForCustomerResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class GetVouchersForCustomerResponse : Response
    {
        [DataMember]
        public List<Voucher> Vouchers { get; set; }
    }
}
