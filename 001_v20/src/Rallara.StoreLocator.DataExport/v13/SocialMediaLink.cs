/*
 * Holds one social media entry, a name, a link and a Picture64 string, written in that sequence
 * because of Orders 0 to 2.
 */
namespace Rallara.StoreLocator.DataExport.v13
{
    using System.Runtime.Serialization;

    [DataContract(Name = "SocialMediaLink", Namespace = "http://retail.example/storeservices/1.3/")]
    public class SocialMediaLink
    {
        [DataMember(Order = 0)]
        public string Name { get; set; }

        [DataMember(Order = 1)]
        public string Link { get; set; }

        [DataMember(Order = 2)]
        public string Picture64 { get; set; }
    }
}
