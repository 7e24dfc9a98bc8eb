using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// Without Order, the members are written alphabetically. HouseNumber is an int and defaults to
    /// 0 when unset, so any suffix must go in HouseNumberExt. CountryCode is a free string with no
    /// format enforced here.
    /// </summary>
    [DataContract(Name = "Address", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class Address
    {
        /// <summary>
        /// Street name
        /// </summary>
        [DataMember]
        public string Street { get; set; }

        /// <summary>
        /// House number
        /// </summary>
        [DataMember]
        public int HouseNumber { get; set; }

        /// <summary>
        /// Extension on a housenumber, such as -A or B
        /// </summary>
        [DataMember]
        public string HouseNumberExt { get; set; }

        /// <summary>
        /// Zip code
        /// </summary>
        [DataMember]
        public string PostalCode { get; set; }

        /// <summary>
        /// City name
        /// </summary>
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// Holland, Belgium etc
        /// </summary>
        [DataMember]
        public string CountryCode { get; set; }

        /// <summary>
        /// What optins were set for this address
        /// </summary>
        [DataMember]
        public OptinAddress[] Optins { get; set; }
    }
}
