using System;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.ShopBasketViewModel
{
    /// <summary>
    /// The viewmodel for the link.
    /// </summary>
    public class ShoppingBasketWebViewModel : BaseViewModel, IWebBrowserService
    {
        #region Properties
        string _ShoppingBasketUrl;
        public string ShoppingBasketUrl
        {
            get { return _ShoppingBasketUrl; }
            set { _ShoppingBasketUrl = value; }
        }
        string _CookieUrl;
        public string CookieUrl
        {
            get { return _CookieUrl; }
            set { _CookieUrl = value; }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingBasketWebViewModel" /> class.
        /// </summary>
        public ShoppingBasketWebViewModel()
            : base()
        {

        }
        /// <summary>
        /// Initializes the basket and cookie urls.
        /// </summary>
        /// <param name="shoppingBasketUrl">The shopping basket url.</param>
        /// <param name="cookieUrl">The cookie url.</param>
        public void Init(string shoppingBasketUrl, string cookieUrl)
        {
            ShoppingBasketUrl = shoppingBasketUrl;
            CookieUrl = cookieUrl;
            // The web view opens the basket URL with the same fixed user agent as the article
            // views. CookieUrl is only stored, not put into Url.
            Url = new MyUrl { Url = shoppingBasketUrl, UserAgent = "vd_android_app || Mozilla/5.0 (Linux; U; Android 2.3.5; nl-nl; GT-I9100 Build/GINGERBREAD) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile                                                      sari/533.1" };
        }
        /// <summary>
        /// Null until Init runs.
        /// </summary>
        public MyUrl Url { get; set; }
    }
}
