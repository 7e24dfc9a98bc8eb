/*
 * Describes one dated opening exception for a store, plus a list type that wraps such entries as
 * ArrayOfSpecialOpening with SpecialOpening items. The date, description, from and to members
 * share Order 2, so the serializer writes them after id in the alphabetical order of their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v15
{
    [DataContract(Name = "SpecialOpening", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class SpecialOpening
    {
        [DataMember(Order = 1, Name = "id")]
        public int Id { get; set; }

        [DataMember(Order = 2, Name = "date")]
        public DateTime Date { get; set; }

        [DataMember(Order = 2, Name = "description")]
        public string Description { get; set; }

        [DataMember(Order = 2, Name = "from")]
        public string From { get; set; }

        [DataMember(Order = 2, Name = "to")]
        public string To { get; set; }
    }

    [CollectionDataContract(Name = "ArrayOfSpecialOpening", Namespace = "http://retailer.example/storeservices/1.5/", ItemName = "SpecialOpening")]
    public class SpecialOpenings : List<SpecialOpening>
    {
    }
}
