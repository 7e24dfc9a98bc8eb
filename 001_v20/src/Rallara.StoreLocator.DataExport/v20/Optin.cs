using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// The three enums in this file share the contract name OptinType in one namespace. On the wire
    /// they are told apart only by the member that holds them.
    /// </summary>
    [DataContract(Name = "OptinType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum OptinTypeCustomer
    {
        /// <summary>
        /// Values travel by member name, so renaming a member changes what is sent and what can be
        /// read back.
        /// </summary>
        [EnumMember]
        VD_GENERIC_TOS,
        [EnumMember]
        VD_VIP_TOS,
        [EnumMember]
        VD_NEW_VIP_TOS,
        [EnumMember]
        LA_PLACE_TOS,
        [EnumMember]
        LA_PLACE_LOYALTY_TOS,
        [EnumMember]
        Email,
        [EnumMember]
        Mail,
        [EnumMember]
        SMS,
        [EnumMember]
        NewsLetter,
        [EnumMember]
        AirMiles
    }

    /// <summary>
    /// NewsLetter, SMS and Email also occur in OptinTypeCustomer, but there they are separate
    /// values of another type.
    /// </summary>
    [DataContract(Name = "OptinType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum OptinTypeEmail
    {
        [EnumMember]
        VD_NEWSLETTER,
        [EnumMember]
        VD_VIP_NEWSLETTER,
        [EnumMember]
        VD_VIP_INVITATION,
        [EnumMember]
        VD_SERVICE_MAIL,
        [EnumMember]
        LA_PLACE_NEWSLETTER,
        [EnumMember]
        LA_PLACE_LOYALTY_NEWSLETTER,
        [EnumMember]
        LA_PLACE_LOYALTY_SIGNUP,
        [EnumMember]
        NewsLetter,
        [EnumMember]
        MarketingEmail,
        [EnumMember]
        VIP,
        [EnumMember]
        BecomeVIP,
        [EnumMember]
        HeartBeat,
        [EnumMember]
        AcceptTerms,
        [EnumMember]
        SMS,
        [EnumMember]
        Phone,
        [EnumMember]
        Email,
        [EnumMember]
        HoildayCards
    }

    [DataContract(Name = "OptinType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum OptinTypeAddress
    {
        [EnumMember]
        VD_DIRECT_MAIL
    }


    /// <summary>
    /// OptinCustomer, OptinEmail and OptinAddress all map to the contract name Optin and differ
    /// only in the enum type of OptinType. An absent Value reads as false.
    /// </summary>
    [DataContract(Name = "Optin", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class OptinCustomer
    {
        /// <summary>
        /// There are different types of marketing-mail, and/or shipping to be chosen by the customer
        /// </summary>
        [DataMember]
        public OptinTypeCustomer OptinType { get; set; }

        /// <summary>
        /// Whether the customer allows shipping/mailing
        /// </summary>
        [DataMember]
        public bool Value { get; set; }
    }

    [DataContract(Name = "Optin", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class OptinEmail
    {
        /// <summary>
        /// There are different types of marketing-mail, and/or shipping to be chosen by the customer
        /// </summary>
        [DataMember]
        public OptinTypeEmail OptinType { get; set; }

        /// <summary>
        /// Whether the customer allows shipping/mailing
        /// </summary>
        [DataMember]
        public bool Value { get; set; }
    }

    [DataContract(Name = "Optin", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class OptinAddress
    {
        /// <summary>
        /// There are different types of marketing-mail, and/or shipping to be chosen by the customer
        /// </summary>
        [DataMember]
        public OptinTypeAddress OptinType { get; set; }

        /// <summary>
        /// Whether the customer allows shipping/mailing
        /// </summary>
        [DataMember]
        public bool Value { get; set; }
    }
}
