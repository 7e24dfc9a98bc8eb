/*
 * Gender values are written by name; an unset Customer.Gender defaults to MALE, the zero member.
 */
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "Gender", Namespace = "http://retailer.example/storeservices/2.0/")]
    public enum Gender
    {
        [EnumMember] MALE, [EnumMember] FEMALE, [EnumMember] UNKNOWN
    }
}
