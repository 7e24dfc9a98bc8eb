using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;
using Rallara.StoreLocator.DataExport.v15;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// The answer of the 2.0 BarcodeScan call. DataManager keeps a scan only when ResponseCode
    /// equals Succes, and stores it only if it holds a gift card or FredHopper result.
    /// </summary>
    [DataContract(Name = "BarcodeScanResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class BarcodeScanResponse : Response
    {
        /// <summary>
        /// The response codes of a scan
        /// </summary>
        public static class EnumResponseCodes
        {
            /// <summary>
            /// The only code that counts as success. Any other code makes getScannedItem return
            /// null.
            /// </summary>
            public const int Succes = 0;
        }

        [DataMember]
        public BarcodeType BarcodeType { get; set; }

        /// <summary>
        /// Contains the FH-object of the product
        /// </summary>
        [DataMember]
        public FredHopperPage FredHopperResult { get; set; }

        /// <summary>
        ///  Contains the Gift card information
        /// </summary>
        [DataMember]
        public GiftCard GiftCardResult { get; set; }
    }
}
