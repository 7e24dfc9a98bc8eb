using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v15
{
    /// <summary>
    /// Serialized as SocialMediaLink. Orders 0 to 2 fix the sequence Name, Link, PictureLink, so
    /// new members should use Order 3 or higher.
    /// </summary>
    [DataContract(Name = "SocialMediaLink", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class SocialMediaLink
    {
        /// <summary>
        /// The name of the page that is linked to
        /// </summary>
        [DataMember(Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// The actual URL of this social media page
        /// </summary>
        [DataMember(Order = 1)]
        public string Link { get; set; }

        /// <summary>
        /// The name of the bitmap picture for this link
        /// </summary>
        [DataMember(Order = 2)]
        public string PictureLink { get; set; }
    }
}
