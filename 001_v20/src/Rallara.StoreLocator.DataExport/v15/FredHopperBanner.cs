/*
 * Holds a banner's name, image reference and link as strings, written as Banner elements in the
 * 1.5 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v15
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Banner", Namespace="http://retail.example/storeservices/1.5/")]
    public class FredHopperBanner
    {
        [DataMember]
        public string BannerName { get; set; }

        [DataMember]
        public string BannerImage { get; set; }

        [DataMember]
        public string BannerLink { get; set; }
    }
}
