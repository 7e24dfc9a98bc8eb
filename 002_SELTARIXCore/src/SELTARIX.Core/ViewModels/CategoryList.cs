using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using Rallara.StoreLocator.DataExport.v15;
using Newtonsoft.Json;

namespace SELTARIX.Core.ViewModels
{
    /// <summary>
    /// The viewmodel for the list with all articles.
    /// </summary>
    public class CategoryList : BaseViewModel
    {
        /// <summary>
        /// The classname
        /// </summary>
        public const string CLASSNAME = "CategoryListViewModel"; 
        /// <summary>
        /// The _link id
        /// </summary>
        private int _linkId;
        /// <summary>
        /// The _page id
        /// </summary>
        private int _pageId;

        /// <summary>
        /// The _articles
        /// </summary>
        private List<ArticleDetailViewModel> _articles = new List<ArticleDetailViewModel>();
        /// <summary>
        /// The screen
        /// </summary>
        private ICategoryListScreen screen;
        /// <summary>
        /// The _categories
        /// </summary>
        private List<CategoryItem> _categories = new List<CategoryItem>();
        /// <summary>
        /// The _url
        /// </summary>
        private string _url;

        /// <summary>
        /// The shared lock object
        /// </summary>
        private static readonly object _sharedLock = new object();
        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryList" /> class.
        /// </summary>
        /// <param name="screen">The screen.</param>
        public CategoryList(ICategoryListScreen screen)
        {
            // The screen receives the showArticlesUrl and refreshCategoryList calls made from
            // DownloadCallback.
            this.screen = screen;
        }
        #region Public properties
        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        /// <value>
        /// The categories.
        /// </value>
        public List<CategoryItem> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                _categories = value;
            }
        }

        /// <summary>
        /// Gets or sets the articles.
        /// </summary>
        /// <value>
        /// The articles.
        /// </value>
        public List<ArticleDetailViewModel> Articles
        {
            get
            {
                return _articles;
            }
            set
            {
                _articles = value;
            }
        }
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string ArticlesUrl
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }
        /// <summary>
        /// Gets the category link id.
        /// </summary>
        /// <value>
        /// The category link id.
        /// </value>
        public int CategoryLinkId
        {
            get { return _linkId; }
            internal set { _linkId = value; }
        }
        /// <summary>
        /// Gets the page id.
        /// </summary>
        /// <value>
        /// The page id.
        /// </value>
        public int PageId
        {
            get {return _pageId;}
            private set { _pageId = value; }
        }
        #endregion

        #region Load
        /// <summary>
        /// Initializes the specified link id.
        /// </summary>
        /// <param name="linkId">The link id.</param>
        /// <param name="pageId">The page id.</param>
        public void Init(int linkId = -1, int pageId = 1)
        {
            // Each call replaces LoadLock with a new object. The defaults (-1, 1) load the first
            // page of the root level.
            LoadLock = new Object();
            AsyncLoad(linkId, pageId);
        }
        /// <summary>
        /// Loads the async.
        /// </summary>
        /// <param name="linkId">The link id.</param>
        /// <param name="pageId">The page id.</param>
        public void AsyncLoad(int linkId, int pageId)
        {                            
            // The cache key is "linkId_pageId". For example, link 12 and page 3 give "12_3", and
            // the defaults give "-1_1".
            DbKey = String.Format("{0}_{1}", linkId, pageId);
            if (String.IsNullOrEmpty(DbKey)) { DbKey = "1"; } // fix for DbKey.
            //if no paging, then reset all lists and create new lists.
            if ((pageId == 1) || (linkId == -1))
            {
                // A first page or a root request starts from empty lists. Later pages of the same
                // link keep what earlier pages added.
                Categories = new List<CategoryItem>();
                Articles = new List<ArticleDetailViewModel>();
            }
                       
            // The bool is formatted as "False". For example, link 12 and page 2 end in
            // "?id=12&page=2&test=False".
            string url = String.Format("{0}/{1}/1.5/GetFredHopperPage?id={2}&page={3}&test={4}", "http://service.example/", "StoreService", linkId, pageId, false);           
            // DbKey goes along with the request as the cache key for this link and page.
            WebAsyncLoad(url, DownloadCallback, DbKey, true);
        }
        /// <summary>
        /// Processes the response from our server.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="callback">The async result.</param>
        /// <param name="dbKey">The cache key.</param>
        /// <param name="localCallback">The callback that processes the response text.</param>
        private void GeneralProcessResponse(WebRequest request, IAsyncResult callback, string dbKey, Action<string, string, bool> localCallback)
        {
            string str = null;
            try
            {
                // Any exception is only reported, never rethrown, and localCallback is then not
                // called. This also covers exceptions thrown inside localCallback itself.
                WebResponse response = request.EndGetResponse(callback);
                using (Stream stream = response.GetResponseStream())
                {
                    str = new StreamReader(stream).ReadToEnd();
                    localCallback(str, dbKey, true);
                }
            }
            catch (Exception exc)
            {
                ReportError("Sorry - problem seen: GeneralProcessResponse: " + exc.Message);
            }
           
        }
        #endregion


        /// <summary>
        /// Handles the response text of one page. A null text means nothing was received, so the
        /// current lists stay unchanged.
        /// </summary>
        private void DownloadCallback(string str, string dbKey, bool saveToCacheIfSuccesfull)
        {

            //if we don't have managed to retrieve any data, we don't have anything to process and we want to quit.
            if (str == null)
            {
                return;
            }

            // Categories and Articles of the parsed page are read without a null check.
            FredHopperPage fhPage = JsonConvert.DeserializeObject<FredHopperPage>(str);

            //if there are categories
            if (fhPage.Categories.Any())
            {
                //add categories up to the existing ones.
                Categories = Categories.Union(fhPage.Categories.Select(category => new CategoryItem
                {
                    CategoryLinkId = category.Link,
                    CategoryName = category.Name,
                    CategorySquareImage = category.CategorySquareImage,
                    CategoryListerUrl = category.CategoryListerUrl,
                    CategoryLongImage = category.CategoryLongImage,
                    Parent = this
                })).ToList();
            }
            //check for empty categories 
            else
            {
                // A page without categories clears all categories, including those gathered from
                // earlier pages.
                Categories = new List<CategoryItem>();
            }

            //if we don't have any categories (sub), but we do have articles
            if ((!fhPage.Categories.Any()) && (fhPage.Articles.Any()))
            {
                //write message to signal UI if we need to show webshopmessages.
                screen.showArticlesUrl(fhPage.ArticlesWebshopLink);
            }
            //if we don't have anything or we are here just for informational purposes.
            else
            {
                //ignore!
                Articles = new List<ArticleDetailViewModel>();
            }

            //save the result to our object so we can later use it for the detail screen.
            if (!String.IsNullOrEmpty(fhPage.ArticlesWebshopLink))
            {
                // When this page has no webshop link, the URL from an earlier response is kept.
                ArticlesUrl = fhPage.ArticlesWebshopLink;
            }

           
            //save to cache if required.
            if (saveToCacheIfSuccesfull)
            {
                // The page is cached with its own TTL even when it has no categories and the UI is
                // not refreshed below.
                DbSave(dbKey, str, fhPage.CacheTTL);
            }

            if (Categories == null || !Categories.Any())
            {
                // With no categories, HomePage stays unchanged and the screen is not refreshed.
                return;
            }

            if (fhPage.RequestedLocationId == -1)
            {
                // HomePage is static, so every instance sees the last root page that had
                // categories.
                HomePage = fhPage;
            }

            //refresh UI
            screen.refreshCategoryList(Categories);
        }

        public static FredHopperPage HomePage { get; private set; }
    }
}
