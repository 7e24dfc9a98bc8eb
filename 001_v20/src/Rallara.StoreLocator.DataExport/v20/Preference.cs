using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// Sent by member name, so renaming BRAND or FAVORITE_SHOP changes the contract.
    /// </summary>
    [DataContract(Name = "PreferenceType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum PreferenceType
    {
        [EnumMember]
        BRAND,
        [EnumMember]
        FAVORITE_SHOP
    }


    /// <summary>
    /// Category and Value are free text; nothing here checks them against PreferenceType.
    /// </summary>
    [DataContract(Name = "Preference", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class Preference
    {
        /// <summary>
        /// What type of preference to add
        /// </summary>
        [DataMember]
        public PreferenceType PreferenceType { get; set; }

        /// <summary>
        /// Holding brand-ID or store-ID
        /// </summary>
        [DataMember]
        public string Category { get; set; }

        /// <summary>
        /// Holding the actual preference
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }
}
