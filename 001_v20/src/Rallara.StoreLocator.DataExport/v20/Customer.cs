using System;
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    /// <summary>
    /// Without Order, the members are written alphabetically. DateOfBirth, AirMilesNumber and
    /// AirMilesSaldo are nullable, so they can be absent. Gender is not nullable and always sends a
    /// value, which is its default when unset. The three addresses share one type, and any of them
    /// may be null. Preferences and Optins are arrays and may also be null.
    /// </summary>
    [DataContract(Name = "Customer", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class Customer
    {
        /// <summary>
        /// First name
        /// </summary>
        [DataMember]
        public string FirstName { get; set; }

        /// <summary>
        /// Last name infix, such as van/der etc
        /// </summary>
        [DataMember]
        public string Infix { get; set; }

        /// <summary>
        /// Last name
        /// </summary>
        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Date of birth of the customer
        /// </summary>
        [DataMember]
        public DateTime? DateOfBirth { get; set; }

        /// <summary>
        /// Represents the human gender of the customer
        /// </summary>
        [DataMember]
        public Gender Gender { get; set; }

        /// <summary>
        /// The address of the person to receive catalogi/regular mailings
        /// </summary>
        [DataMember]
        public Address ProfileAddress { get; set; }

        /// <summary>
        /// The address to use when delivering
        /// </summary>
        [DataMember]
        public Address DeliveryAddress { get; set; }

        /// <summary>
        /// The address to pass to the payment-service
        /// </summary>
        [DataMember]
        public Address InvoiceAddress { get; set; }

        /// <summary>
        /// Optionally - a phone number
        /// </summary>
        [DataMember]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// AirMiles-number
        /// </summary>
        [DataMember]
        public long? AirMilesNumber { get; set; }

        /// <summary>
        /// AirMiles saldo
        /// </summary>
        [DataMember]
        public long? AirMilesSaldo { get; set; }

        /// <summary>
        /// Card number of a VIP-card
        /// </summary>
        [DataMember]
        public string VIPCardNumber { get; set; }

        /// <summary>
        /// The Email used for newsletters and services
        /// </summary>
        [DataMember]
        public Email AccountEmail { get; set; }

        /// <summary>
        /// What brand does the customer prefer and which store is his favorite
        /// </summary>
        [DataMember]
        public Preference[] Preferences { get; set; }

        /// <summary>
        /// What types of optins are set for this customer
        /// </summary>
        [DataMember]
        public OptinCustomer[] Optins { get; set; }
    }
}
