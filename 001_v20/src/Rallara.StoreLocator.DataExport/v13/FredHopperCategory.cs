/*
 * Same category shape as 1.2, a name and an integer Link, but in the 1.3 namespace, so the two are
 * not interchangeable on the wire.
 */
namespace Rallara.StoreLocator.DataExport.v13
{
    using System.Runtime.Serialization;

    [DataContract(Name = "Category", Namespace = "http://retail.example/storeservices/1.3/")]
    public class FredHopperCategory
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int Link { get; set; }
    }
}
