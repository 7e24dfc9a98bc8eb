/*
 * Holds a named colour variant with its two image strings, serialized as "ColorVariant" in the 1.5
 * namespace with members in alphabetical order.
 */
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v15
{
    [DataContract(Name = "ColorVariant", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class FredHopperColorVariant
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ColorImage { get; set; }

        [DataMember]
        public string VariantImage { get; set; }
    }
}
