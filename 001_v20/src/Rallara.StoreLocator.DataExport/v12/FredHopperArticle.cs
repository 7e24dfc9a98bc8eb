/*
 * Describes one article of the 1.2 page contract, written under the element name Article. Link is
 * an int and the other scalar details are strings. Three nested lists carry variant SKUs,
 * name/value attributes and color variants.
 */
namespace Rallara.StoreLocator.DataExport.v12
{
	using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "Article", Namespace = "http://retail.example/storeservices/1.2/")]
    public class FredHopperArticle
    {
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Link is an int while WebShopLink is a string; if the element is missing on input,
        /// deserialization leaves Link at 0.
        /// </summary>
        [DataMember]
        public int Link { get; set; }
        [DataMember]
        public string ArticleNumber { get; set; }
        [DataMember]
        public string Brand { get; set; }
        /// <summary>
        /// Prices are strings, so they keep whatever formatting the producer gives them; nothing
        /// here converts them.
        /// </summary>
        [DataMember]
        public string Price { get; set; }
        [DataMember]
        public string FromPrice { get; set; }
        [DataMember]
        public string Signing { get; set; }
        [DataMember]
        public string SigningDetail { get; set; }
        [DataMember]
        public string PictureUrlMedium { get; set; }
        [DataMember]
        public string PictureUrlLarge { get; set; }
        [DataMember]
        public string MediumDescription { get; set; }
        [DataMember]
        public string WebShopLink { get; set; }
        /// <summary>
        /// The lists are not initialised, so a newly constructed article writes them as nil
        /// elements until a caller assigns them.
        /// </summary>
        [DataMember]
        public List<string> VariantSkus { get; set; }
        [DataMember]
        public List<FredhopperAttribute> Attributes { get; set; }
        [DataMember]
        public List<FredHopperColorVariant> ColorVariants { get; set; }
    }
}
