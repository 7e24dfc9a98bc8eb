using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v15
{
    /// <summary>
    /// Serialized under the contract name FredHopperPage in the 1.5 namespace. The Order values 0
    /// to 27 fix the element sequence. A new member should take the next free number so existing
    /// readers see the same order. OrderList carries Order 27 even though it is declared last,
    /// after two unserialized properties. Its place in the source does not affect the wire order.
    /// ChildrenLoaded and TimesChildrenLoaded have no DataMember, so they are never written. After
    /// deserialization they hold their defaults, false and 0, so they only track state inside one
    /// process. The four list members are written as nil elements when null. Clients should
    /// therefore treat null and an empty list as separate cases. CacheTTL is a DateTime rather than
    /// a duration, so it carries a point in time. TotalArticles, ArticlesInPage, CurrentPage,
    /// MaxPage and PagesInCache are plain ints. They default to 0 when not set, which a reader
    /// cannot tell apart from a real zero.
    /// </summary>
    [DataContract(Name = "FredHopperPage", Namespace = "http://retailer.example/storeservices/1.5/")]
    public class FredHopperPage : Response
    {
        /// <summary>
        /// Caching time to live of the page the api is called with.
        /// </summary>
        [DataMember(Order = 0)]
        public DateTime CacheTTL { get; set; }

        /// <summary>
        /// ID of selected location
        /// </summary>
        [DataMember(Order = 1)]
        public int RequestedLocationId { get; set; }
        
        /// <summary>
        /// Name of selected location
        /// </summary>
        [DataMember(Order = 2)]
        public string RequestedLocationName { get; set; }

        /// <summary>
        /// ID of parent location
        /// </summary>
        [DataMember(Order = 3)]
        public int ParentLocationId { get; set; }

        /// <summary>
        /// Name of parent location
        /// </summary>
        [DataMember(Order = 4)]
        public string ParentLocationName { get; set; }

        /// <summary>
        /// Portrait home image
        /// </summary>
        [DataMember(Order = 5)]
        public string HomePortraitImage { get; set; }

        /// <summary>
        /// Landscape home image
        /// </summary>
        [DataMember(Order = 6)]
        public string HomeLandscapeImage { get; set; }

        /// <summary>
        /// Portrait catagory image
        /// </summary>
        [DataMember(Order = 7)]
        public string CategoryPortraitImage { get; set; }

        /// <summary>
        /// Landscape catagory image
        /// </summary>
        [DataMember(Order = 8)]
        public string CategoryLandscapeImage { get; set; }

        /// <summary>
        /// Sub-categories of this category
        /// </summary>
        [DataMember(Order = 9)]
        public List<FredHopperCategory> Categories { get; set; }

        /// <summary>
        /// Products linked to this page
        /// </summary>
        [DataMember(Order = 10)]
        public List<FredHopperArticle> Articles { get; set; }

        /// <summary>
        /// Products with sale linked to this page
        /// </summary>
        [DataMember(Order = 11)]
        public List<FredHopperArticle> ArticlesWithSale { get; set; }

        /// <summary>
        /// Link to the webshop with this category as the selected one
        /// </summary>
        [DataMember(Order = 12)]
        public string ArticlesWebshopLink { get; set; }

        /// <summary>
        /// Any error message that occured
        /// </summary>
        [DataMember(Order = 13)]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// URL to the mobile website for a page that was not found / has an error / we refer to another point to
        /// </summary>
        [DataMember(Order = 14)]
        public string MobileWebsite { get; set; }

        /// <summary>
        /// Top level domain of the webshop to be used in mobile for setting a cookie in requesting browser
        /// </summary>
        [DataMember(Order = 15)]
        public string CookieDomain { get; set; }

        /// <summary>
        /// Url for visiting the Shopping cart-page of the selected webshop
        /// </summary>
        [DataMember(Order = 16)]
        public string ShoppingCart { get; set; }

        /// <summary>
        /// Which page this banner refers to
        /// </summary>
        [DataMember(Order = 17)]
        public string HomeBannerLink { get; set; }

        /// <summary>
        /// Url for visiting the wishlist of the selected webshop
        /// </summary>
        [DataMember(Order = 18)]
        public string WishList { get; set; }

        /// <summary>
        /// URL for the search page of the selected webshop
        /// </summary>
        [DataMember(Order = 19)]
        public string SearchPage { get; set; }

        /// <summary>
        /// URL for the "reset password"-page of the selected webshop
        /// </summary>
        [DataMember(Order = 20)]
        public string PasswordRecovery { get; set; }

        /// <summary>
        /// Number of articles that match the query
        /// </summary>
        [DataMember(Order = 21)]
        public int TotalArticles { get; set; }

        /// <summary>
        /// Nr of articles displayed in this reponse
        /// </summary>
        [DataMember(Order = 22)]
        public int ArticlesInPage { get; set; }

        /// <summary>
        /// Which page of the result are we watching now?
        /// </summary>
        [DataMember(Order = 23)]
        public int CurrentPage { get; set; }

        /// <summary>
        /// How many pages does this query have?
        /// </summary>
        [DataMember(Order = 24)]
        public int MaxPage { get; set; }

        /// <summary>
        /// How many pages are in cache?
        /// </summary>
        [DataMember(Order = 25)]
        public int PagesInCache { get; set; }

        /// <summary>
        /// Banners, if any
        /// </summary>
        [DataMember(Order = 26)]
        public List<FredHopperBanner> Banners { get; set; }

        /// <summary>
        /// Set to true when this object has already loaded it's children so we will avoid circular reloading
        /// </summary>
        public bool ChildrenLoaded { get; set; }

        /// <summary>
        /// How many times were the children loaded?
        /// </summary>
        public int TimesChildrenLoaded { get; set; }

        /// <summary>
        /// String of pageIds used to map parent-children relationships
        /// </summary>
        [DataMember(Order=27)]
        public string OrderList { get; set; }
    }
}
