/*
 * Holds a gift card Saldo as a decimal, which avoids binary rounding on money, and the DateTime
 * until which the card is valid.
 */
using System;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "GiftCard", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class GiftCard
    {
        [DataMember]
        public decimal Saldo { get; set; }

        [DataMember]
        public DateTime ValidTill { get; set; }
    }
}
