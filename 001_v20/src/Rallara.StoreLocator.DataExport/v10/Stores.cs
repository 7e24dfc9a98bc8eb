/*
 * Defines a reduced store record with id, brand, name and coordinates, plus its list wrapper, both
 * under the 1.1 contract namespace even though they sit in the v10 C# namespace.
 */
namespace Rallara.StoreLocator.DataExport.v10
{
	using System.Collections.Generic;
	using System.Runtime.Serialization;

    [DataContract(Name = "Store", Namespace = "http://retail.example/storeservices/1.1/")]
    public class Store
    {
        [DataMember(Order = 1, Name = "id")]
        public int Id { get; set; }

        [DataMember(Order = 2, Name = "Brand")]
        public string Brand { get; set; }

        [DataMember(Order = 3, Name = "Name")]
        public string Name { get; set; }

        [DataMember(Order = 4, Name = "Latitude")]
        public string Latitude { get; set; }

        [DataMember(Order = 5, Name = "Longitude")]
        public string Longitude { get; set; }

        /// <summary>
        /// Province has no DataMember attribute, so the data contract serializer skips it: it can
        /// be set in code but never appears in the output.
        /// </summary>
        public string Province { get; set; }
    }

    /// The 1.1 version of the stores
    [CollectionDataContract(Name = "ArrayOfStore", ItemName = "Store", Namespace = "http://retail.example/storeservices/1.1/")]
    public class Stores : List<Store>
    {
    }
}
