/*
 * Holds a color variant's name and two image references; articles carry these in their
 * ColorVariants list as ColorVariant elements in the 1.2 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v12
{
    using System.Runtime.Serialization;

    [DataContract(Name = "ColorVariant", Namespace = "http://retail.example/storeservices/1.2/")]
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
