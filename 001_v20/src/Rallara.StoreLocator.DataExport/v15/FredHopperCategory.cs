/*
 * Carries one category entry for the 1.5 contract, written as the XML element "Category"; with no
 * Order values, the serializer writes its members in alphabetical order.
 */
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v15
{
    [DataContract(Name = "Category", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class FredHopperCategory
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Link { get; set; }

        [DataMember]
        public string CategoryLongImage { get; set; }

        [DataMember]
        public string CategorySquareImage { get; set; }

        [DataMember]
        public string CategoryListerUrl { get; set; }
    }
}
