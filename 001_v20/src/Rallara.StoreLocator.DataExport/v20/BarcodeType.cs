/*
 * Names the kind of scanned barcode; EnumMember writes ARTICLE or GIFTCARD by name on the wire.
 */
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "BarcodeType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum BarcodeType
    {
        [EnumMember]
        ARTICLE,
        [EnumMember]
        GIFTCARD
    }
}
