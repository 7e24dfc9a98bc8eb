/*
 * Runs a paged article search against the store service and collects the results in Articles. Init
 * keeps the raw search text in SearchString and calls AsyncLoad. AsyncLoad escapes the text,
 * builds DbKey, clears the list for page 1, and requests the page with LoadData as the callback.
 * Pages after the first are added to whatever earlier loads left in Articles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.FredHopperViewModels
{
    public class ArticleSearchResultsListViewModel : BaseViewModel
    {
        public ArticleSearchResultsListViewModel()
        {
        }
        string searchString;
        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
            }
        }
        List<ArticleDetailViewModel> articles = new List<ArticleDetailViewModel>();
        public List<ArticleDetailViewModel> Articles
        {
            get 
            { 
                return articles; 
            }
            set
            {
                articles = value;
            }
        }
        public void Init(string search = "", int pageId = 1)
        {
            LoadLock = new Object();

            SearchString = search;
            AsyncLoad(search, pageId);
        }

        void AsyncLoad(string search, int pageId)
        {
            // Escaping keeps spaces and symbols from breaking the query string.
            search = Uri.EscapeDataString(search);
            // For example, search "red shoes" with page 2 escapes to "red%20shoes" and gives DbKey
            // "red%20shoes_2".
            DbKey = string.Format("{0}_{1}", search, pageId);
            if (pageId == 1)
            {
                // Only page 1 starts a fresh list, so any other page adds to the existing results.
                Articles = new List<ArticleDetailViewModel>();
            }
            WebAsyncLoad(string.Format("{0}/{1}/1.5/SearchFredHopper?search={2}&page={3}&test={4}", "http://shopfinder.example/", "StoreService", search, pageId, false), LoadData, "", true);
		}



        void LoadData(string s, string key, bool inCache)
        {
            if (s == null)
            {
                return;
            }
            var json_data = JsonConvert.DeserializeObject<FredHopperPage>(s);

            if (json_data.Articles.Any())
            {
                // Builds a new list holding the old items plus the new ones. Union drops items
                // that compare equal, and each new item carries only the link, images, price and
                // signing fields.
                Articles = Articles.Union((from d in json_data.Articles
                                           select new ArticleDetailViewModel()
                                           {
                                               Link = d.Link,
                                               PictureUrlLarge = d.PictureUrlLarge,
                                               PictureUrlMedium = d.PictureUrlMedium,
                                               Price = d.Price,
                                               Signing = d.Signing,
                                               SigningDetail = d.SigningDetail,
                                           }).ToList()).ToList();
            }
            else
            {
                // With no results, the list is still replaced by a copy, so Articles gets a new
                // reference even though its contents are the same.
                Articles = new List<ArticleDetailViewModel>(Articles);
            }

            if (inCache)
            {
                // The response's CacheTTL sets how long the raw JSON stays cached.
                DbSave(key, s, json_data.CacheTTL);
            }
        }

    }
}
