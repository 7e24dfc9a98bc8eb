/*
 * Defines the short store record used in lists and a grouping of stores by brand, each with a
 * matching list type for the 1.5 XML contract. StoreBrand nests a plain List of Store records, so
 * a brand's stores serialize inside it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v15
{
    [DataContract(Name = "Store", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class Store
    {
        [DataMember(Order = 1, Name = "id")]
        public int Id { get; set; }

        [DataMember(Order = 2, Name = "Brand")]
        public string Brand { get; set; }

        [DataMember(Order = 3, Name = "Name")]
        public string Name { get; set; }

        [DataMember(Order = 4, Name = "Latitude")]
        public double Latitude { get; set; }

        [DataMember(Order = 5, Name = "Longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// Has no DataMember attribute, so this opt-in contract never writes it to XML or reads it
        /// back.
        /// </summary>
        public string Province { get; set; }
    }

    /// <summary>
    /// Uses the same contract name and namespace as StoreDetails, so the root element alone does
    /// not tell the two lists apart.
    /// </summary>
    [CollectionDataContract(Name = "ArrayOfStore", Namespace = "http://retailer.example/storeservices/1.5/", ItemName = "Store")]
    public class Stores : List<Store>
    {
    }

    [DataContract(Name = "Brand", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class StoreBrand
    {
        [DataMember]
        public int BrandId { get; set; }

        [DataMember]
        public string BrandName { get; set; }

        [DataMember]
        public List<Store> Stores { get; set; }
    }

    [CollectionDataContract(Name = "ArrayOfBrands", Namespace = "http://retailer.example/storeservices/1.5/", ItemName = "Brand")]
    public class StoreBrands : List<StoreBrand>
    {
    }
}
