/*
 * Wraps a single brand name so that a store can list several brands; the collection contract
 * writes the list as ArrayOfBrands with Brand items in the 1.2 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v12
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "Brand", Namespace = "http://retail.example/storeservices/1.2/")]
    public class StoreBrand
    {
        [DataMember]
        public string BrandName { get; set; }
    }

    [CollectionDataContract(Name = "ArrayOfBrands", ItemName = "Brand", Namespace = "http://retail.example/storeservices/1.2/")]
    public class StoreBrands : List<StoreBrand>
    {
    }
}
