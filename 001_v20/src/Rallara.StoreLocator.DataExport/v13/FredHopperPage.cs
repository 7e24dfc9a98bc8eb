/*
 * Describes the 1.3 page. It keeps the first ten members of the 1.2 page up to Categories, then
 * replaces the article list and paging counters with one articles link string. It moves the error
 * text to Order 11 and adds six further strings. Explicit Orders 0 to 17 fix the element sequence.
 */
namespace Rallara.StoreLocator.DataExport.v13
{
	using System;
	using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "FredHopperPage", Namespace = "http://retail.example/storeservices/1.3/")]
    public class FredHopperPage
    {
        [DataMember(Order = 0)]
        public DateTime CacheTTL { get; set; }
        [DataMember(Order = 1)]
        public int RequestedLocationId { get; set; }
        [DataMember(Order = 2)]
        public string RequestedLocationName { get; set; }
        [DataMember(Order = 3)]
        public int ParentLocationId { get; set; }
        [DataMember(Order = 4)]
        public string ParentLocationName { get; set; }
        [DataMember(Order = 5)]
        public string HomePortraitImage { get; set; }
        [DataMember(Order = 6)]
        public string HomeLandscapeImage { get; set; }
        [DataMember(Order = 7)]
        public string CategoryPortraitImage { get; set; }
        [DataMember(Order = 8)]
        public string CategoryLandscapeImage { get; set; }
        /// <summary>
        /// The list's element type resolves to the 1.3 category in this namespace, so its items are
        /// written with the 1.3 namespace.
        /// </summary>
        [DataMember(Order = 9)]
        public List<FredHopperCategory> Categories { get; set; }
        /// <summary>
        /// Articles are no longer embedded in the page; a consumer receives only this string.
        /// </summary>
        [DataMember(Order = 10)]
        public string ArticlesWebshopLink { get; set; }
        [DataMember(Order = 11)]
        public string ErrorMessage { get; set; }
        [DataMember(Order = 12)]
        public string MobileWebsite { get; set; }
        [DataMember(Order = 13)]
        public string CookieDomain { get; set; }
        [DataMember(Order = 14)]
        public string ShoppingCart { get; set; }
        [DataMember(Order = 15)]
        public string HomeBannerLink { get; set; }
        [DataMember(Order = 16)]
        public string WishList { get; set; }
        [DataMember(Order = 17)]
        public string SearchPage { get; set; }
    }
}
