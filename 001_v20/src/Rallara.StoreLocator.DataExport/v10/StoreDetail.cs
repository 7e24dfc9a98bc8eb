/*
 * Defines the 1.0 wire shape of a store record and its list wrapper for the data contract
 * serializer. Every property has an explicit Order and Name, so elements are always written in one
 * fixed sequence, and the opening-hour elements get short names that differ from the C# property
 * names. The list type adds only a collection contract to List<StoreDetail>, so callers fill it
 * like any list and each item is written as a Store element.
 */
namespace Rallara.StoreLocator.DataExport.v10
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Contract name Store in the 1.0 namespace; the v12 record uses the same contract name in the
    /// 1.2 namespace, so the two stay distinct on the wire.
    /// </summary>
    [DataContract(Name = "Store", Namespace = "http://retail.example/storeservices/1.0/")]
    public class StoreDetail
    {
        /// <summary>
        /// Id is the only numeric member; coordinates and everything else travel as strings, so
        /// nothing here parses values or checks ranges.
        /// </summary>
        [DataMember(Order = 1, Name = "id")]
        public int Id { get; set; }

        [DataMember(Order = 2, Name = "Brand")]
        public string Brand { get; set; }

        [DataMember(Order = 3, Name = "Name")]
        public string Name { get; set; }

        [DataMember(Order = 4, Name = "Departments")]
        public string Departments { get; set; }

        [DataMember(Order = 5, Name = "Street")]
        public string Street { get; set; }

        [DataMember(Order = 6, Name = "StreetNumber")]
        public string StreetNumber { get; set; }

        [DataMember(Order = 7, Name = "Postalcode")]
        public string Postalcode { get; set; }

        [DataMember(Order = 8, Name = "City")]
        public string City { get; set; }

        [DataMember(Order = 9, Name = "Province")]
        public string Province { get; set; }

        [DataMember(Order = 10, Name = "Latitude")]
        public string Latitude { get; set; }

        [DataMember(Order = 11, Name = "Longitude")]
        public string Longitude { get; set; }

        /// <summary>
        /// Opening hours go out as one pair per day: each Start property maps to the element ending
        /// in 1 and each End property to the one ending in 2, Monday through Sunday at Orders 12 to
        /// 25.
        /// </summary>
        [DataMember(Order = 12, Name = "mon1")]
        public string MondayStart { get; set; }

        [DataMember(Order = 13, Name = "mon2")]
        public string MondayEnd { get; set; }

        [DataMember(Order = 14, Name = "tue1")]
        public string TuesdayStart { get; set; }

        [DataMember(Order = 15, Name = "tue2")]
        public string TuesdayEnd { get; set; }

        [DataMember(Order = 16, Name = "wed1")]
        public string WednesdayStart { get; set; }

        [DataMember(Order = 17, Name = "wed2")]
        public string WednesdayEnd { get; set; }

        [DataMember(Order = 18, Name = "thur1")]
        public string ThursdayStart { get; set; }

        [DataMember(Order = 19, Name = "thur2")]
        public string ThursdayEnd { get; set; }

        [DataMember(Order = 20, Name = "fri1")]
        public string FridayStart { get; set; }

        [DataMember(Order = 21, Name = "fri2")]
        public string FridayEnd { get; set; }

        [DataMember(Order = 22, Name = "sat1")]
        public string SaturdayStart { get; set; }

        [DataMember(Order = 23, Name = "sat2")]
        public string SaturdayEnd { get; set; }

        [DataMember(Order = 24, Name = "sun1")]
        public string SundayStart { get; set; }

        [DataMember(Order = 25, Name = "sun2")]
        public string SundayEnd { get; set; }

        [DataMember(Order = 26, Name = "Notes")]
        public string Notes { get; set; }

        [DataMember(Order = 27, Name = "Picture_Guid")]
        public string PictureGuid { get; set; }

        [DataMember(Order = 28, Name = "Picture_Name")]
        public string PictureName { get; set; }

        [DataMember(Order = 29, Name = "Picture64")]
        public string Picture64 { get; set; }
    }

    /// <summary>
    /// Renames the list element to ArrayOfStore and each item to Store; an empty list is written as
    /// an empty ArrayOfStore element.
    /// </summary>
    [CollectionDataContract(Name = "ArrayOfStore", ItemName = "Store", Namespace = "http://retail.example/storeservices/1.0/")]
    public class StoreDetails : List<StoreDetail>
    {
    }
}
