using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "OptinType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum OptinTypeCustomer
    {
        VD_GENERIC_TOS,
        VD_VIP_TOS,
        VD_NEW_VIP_TOS,
        LA_PLACE_TOS,
        LA_PLACE_LOYALTY_TOS,
        Email,
        Mail,
        SMS,
        NewsLetter,
        AirMiles
    }

    [DataContract(Name = "OptinType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum OptinTypeEmail
    {
        VD_NEWSLETTER,
        VD_VIP_NEWSLETTER,
        VD_VIP_INVITATION,
        VD_SERVICE_MAIL,
        LA_PLACE_NEWSLETTER,
        LA_PLACE_LOYALTY_NEWSLETTER,
        LA_PLACE_LOYALTY_SIGNUP,
        NewsLetter,
        MarketingEmail,
        VIP,
        BecomeVIP,
        HeartBeat,
        AcceptTerms,
        SMS,
        Phone,
        Email,
        HoildayCards
    }

    [DataContract(Name = "OptinType", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum OptinTypeAddress
    {
        VD_DIRECT_MAIL
    }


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
