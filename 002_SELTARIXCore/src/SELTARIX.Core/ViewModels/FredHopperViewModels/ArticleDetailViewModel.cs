/*
 * Holds one article's details, loaded from the store service's FredHopper page call. Init builds
 * DbKey and a new LoadLock, and AsyncLoad passes LoadData to the base WebAsyncLoad as its
 * callback. LoadData copies the fields of the response's first article into the properties, wraps
 * its web shop link in a MyUrl with a fixed user agent, maps color variants to
 * ArticleVariantDetailViewModel items, and caches the raw JSON for the response's CacheTTL.
 * ArticleSearchResultsListViewModel also creates instances of this class directly and fills only
 * some of the properties. ArticleListWebViewModel, at the end of the file, only wraps a given URL
 * with the same user agent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.FredHopperViewModels
{
    public class ArticleDetailViewModel : BaseViewModel, IWebBrowserService
    {
        public ArticleDetailViewModel()
        {
        }

		string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }
  		int link;
        public int Link
        {
            get { return link; }
            set
            {
                link = value;
            }
        }
  		string articleNumber;
        public string ArticleNumber
        {
            get { return articleNumber; }
            set
            {
                articleNumber = value;
            }
        }
  		string brand;
        public string Brand
        {
            get { return brand; }
            set
            {
                brand = value;
            }
        }
  		string price;
        public string Price
        {
            get { return price; }
            set
            {
                price = value;
            }
        }
  		string fromPrice;
        public string FromPrice
        {
            get { return fromPrice; }
            set
            {
                fromPrice = value;
            }
        }
  		string signing;
        public string Signing
        {
            get { return signing; }
            set
            {
                signing = value;
            }
        }
  		string signingDetail;
        public string SigningDetail
        {
            get { return signingDetail; }
            set
            {
                signingDetail = value;
            }
        }
  		string pictureUrlMedium;
        public string PictureUrlMedium
        {
            get { return pictureUrlMedium; }
            set
            {
                pictureUrlMedium = value;
            }
        }
  		string pictureUrlLarge;
        public string PictureUrlLarge
        {
            get { return pictureUrlLarge; }
            set
            {
                pictureUrlLarge = value;
            }
        }
  		string mediumDescription;
        public string MediumDescription
        {
            get { return mediumDescription; }
            set
            {
                mediumDescription = value;
            }
        }
  		/// <summary>
  		/// Link and user agent for opening the article's web shop page, set by LoadData.
  		/// </summary>
  		MyUrl url;
        public MyUrl Url
        {
            get { return url; }
            set
            {
                url = value;
            }
        }
  		List<string> variantSkus;
        public List<string> VariantSkus
        {
            get { return variantSkus; }
            set
            {
                variantSkus = value;
            }
        }
        /// <summary>
        /// Rebuilt as a new list on every load that has at least one article.
        /// </summary>
        List<ArticleVariantDetailViewModel> colorVariants;
        public List<ArticleVariantDetailViewModel> ColorVariants
        {
            get { return colorVariants; }
            set
            {
                colorVariants = value;
            }
        }
        /// <summary>
        /// The defaults give a link id of -1 and page 1.
        /// </summary>
        public void Init(int linkId = -1, int pageId = 1)
        {
            LoadLock = new Object();
            // For example, Init(42, 2) sets DbKey to "AD_42_2", and Init() sets it to "AD_-1_1".
            DbKey = string.Format("AD_{0}_{1}", linkId, pageId);

            AsyncLoad(linkId, pageId);
        }

        public void AsyncLoad(int linkId, int pageId)
        {
            WebAsyncLoad(string.Format("{0}/{1}/1.5/GetFredHopperPage?id={2}&page={3}&test={4}", "http://shopfinder.example/", "StoreService", linkId, pageId, false), LoadData, "", true);
		}

        void LoadData(string s, string key, bool inCache)
        {
            // A null response leaves every property unchanged and caches nothing.
            if (s == null)
            {
                return;
            }
            var json_data = JsonConvert.DeserializeObject<FredHopperPage>(s);

            // Only the first article is used. When the list is empty, the properties keep their
            // earlier values, but the response is still cached.
            if (json_data.Articles.Any())
            {
                var article = json_data.Articles.First();

                ArticleNumber = article.ArticleNumber;
                Brand = article.Brand;
                FromPrice = article.FromPrice;
                Link = article.Link;
                MediumDescription = article.MediumDescription;
                Name = article.Name;
                PictureUrlLarge = article.PictureUrlLarge;
                PictureUrlMedium = article.PictureUrlMedium;
                Price = article.Price;
                Signing = article.Signing;
                SigningDetail = article.SigningDetail;
                VariantSkus = article.VariantSkus;

                // The user agent is a fixed string, and ArticleListWebViewModel uses the same one.
                Url = new MyUrl
                {
                    Url = article.WebShopLink,
                    UserAgent = "vd_android_app || Mozilla/5.0 (Linux; U; Android 2.3.5; nl-nl; GT-I9100 Build/GINGERBREAD) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile                                                      sari/533.1"
                };

                // Each variant keeps only its name and its two image links.
                ColorVariants = (from v in article.ColorVariants
                               select new ArticleVariantDetailViewModel()
                               {
                                   Name = v.Name,ColorImage = v.ColorImage,VariantImage = v.VariantImage
                               }).ToList();
            }

            if (inCache)
            {
                // The cache lifetime comes from the response's CacheTTL rather than a fixed time.
                DbSave(key, s, json_data.CacheTTL);
            }
        }
    }

    /// <summary>
    /// Wraps a given URL with the fixed user agent, with no loading of its own.
    /// </summary>
    public class ArticleListWebViewModel : BaseViewModel
    {
        public ArticleListWebViewModel()
        {
        }

        MyUrl url;
        public MyUrl Url
        {
            get { return url; }
            set
            {
                url = value;
            }
        }

        public void Init(string url)
        {
            // A null or empty url leaves Url as it was, which is null on a new instance.
            if (string.IsNullOrEmpty(url) == false)
            {
                Url = new MyUrl
                {
                    Url = url,
                    UserAgent = "vd_android_app || Mozilla/5.0 (Linux; U; Android 2.3.5; nl-nl; GT-I9100 Build/GINGERBREAD) AppleWebKit/533.1 (KHTML, like Gecko) Version/4.0 Mobile                                                      sari/533.1"
                };
            }

        }

    }
}
