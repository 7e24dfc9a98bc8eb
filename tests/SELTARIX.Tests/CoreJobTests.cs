/*
 * Runs the core's view models against the StoreService replacement from TestEnvironment. It covers
 * catalogue navigation, article detail, search paging, store lists and detail, brands, social
 * links, folders with their cache TTL, device messages and push registration. One Screen class
 * implements every screen interface and keeps the last value each callback received, so a test can
 * Await that field until the asynchronous load fills it. The constructor makes sure the service is
 * up and clears the cache, so every test starts by fetching from the service. The folder test
 * points the core at an unreachable address to show the cache serving within its TTL, and then
 * restores Service.Url.
 */
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.FolderViewModels;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using SELTARIX.Core.ViewModels.MessageViewModels;
using SELTARIX.Core.ViewModels.SocialMedia;
using SELTARIX.Core.ViewModels.StoreViewModels;
using SELTARIX.Core.Services;
using SELTARIX.Core.Helpers;
using static SELTARIX.Tests.TestEnvironment;

namespace SELTARIX.Tests;

/// <summary>The core's jobs through its view models, against the StoreService replacement.</summary>
[Collection("core")] // the core's cache, proxy and customer are shared in this process
public class CoreJobTests
{
    public CoreJobTests()
    {
        _ = Service;
        ClearCache();
    }

    /// <summary>
    /// Each field stays null until its callback runs; refresh also sets FoldersRefreshed, because a
    /// refresh that delivers null folders could not otherwise be told apart from no refresh at all.
    /// </summary>
    class Screen : ICategoryListScreen, IStoreListScreen, IStoreDetailScreen, IFolderListScreen, IMessageScreen
    {
        public List<CategoryItem> Categories;
        public string ArticlesUrl;
        public List<StoreItemViewModel> Stores;
        public StoreDetail Store;
        public List<FolderItem> Folders;
        public bool FoldersRefreshed;
        public List<MessageItemViewModel> Messages;
        public void refreshCategoryList(List<CategoryItem> categories) => Categories = categories;
        public void showArticlesUrl(string url) => ArticlesUrl = url;
        public void refreshStores(List<StoreItemViewModel> stores) => Stores = stores;
        public void refreshStoreDetail(StoreDetail store) => Store = store;
        public void refresh(List<FolderItem> folders) { Folders = folders; FoldersRefreshed = true; }
        public void getMessages(List<MessageItemViewModel> messages) => Messages = messages;
    }

    [Fact]
    public void The_catalogue_goes_from_the_home_categories_to_a_leafs_webshop_page()
    {
        var home = new Screen();
        // -1 loads the home categories. A category with children answers with refreshCategoryList,
        // while a leaf answers with showArticlesUrl, as the third level shows.
        new CategoryList(home).AsyncLoad(-1, 1);
        Assert.Equal("Dames,Heren,Wonen", string.Join(",", Await(() => home.Categories).Select(c => c.CategoryName)));
        // HomePage is static state left by the home load; it records the requested id -1 and a
        // search page on the webshop host.
        Assert.Equal(-1, CategoryList.HomePage.RequestedLocationId);
        Assert.StartsWith("https://m.webshop.example/", CategoryList.HomePage.SearchPage);

        var ladies = new Screen();
        new CategoryList(ladies).AsyncLoad(home.Categories[0].CategoryLinkId, 1);
        var dresses = Await(() => ladies.Categories).First(c => c.CategoryName == "Jurken");

        var leaf = new Screen();
        new CategoryList(leaf).AsyncLoad(dresses.CategoryLinkId, 1);
        Assert.Equal("https://m.webshop.example/dames/jurken", Await(() => leaf.ArticlesUrl));
    }

    [Fact]
    public void An_articles_detail_holds_the_article_and_its_colours()
    {
        var article = new ArticleDetailViewModel();
        article.Init(1101);
        // ColorVariants is awaited because Init loads asynchronously; Link must then equal the
        // requested id 1101.
        Await(() => article.ColorVariants);
        Assert.Equal(1101, article.Link);
        Assert.NotEmpty(article.Name);
        Assert.All(article.ColorVariants, v => Assert.False(string.IsNullOrEmpty(v.Name)));
    }

    [Fact]
    public void A_search_holds_only_matching_articles_and_its_next_page_adds_to_them()
    {
        var search = new ArticleSearchResultsListViewModel();
        search.Init("jurk");
        // Page 1 of "jurk" holds three articles; the lambda returns null until then, so Await
        // keeps polling.
        Await(() => search.Articles.Count == 3 ? search.Articles : null);
        search.Init("jurk", 2);
        // Page 2 adds one article, and four distinct links show that the page was appended without
        // duplicates.
        Assert.Equal(4, Await(() => search.Articles.Count == 4 ? search.Articles : null).Select(a => a.Link).Distinct().Count());
        var found = search.Articles;
        // A page past the end still publishes a new list but adds nothing, so the wait is for a
        // new reference and the count stays at 4.
        search.Init("jurk", 3); // past the last page
        Assert.Equal(4, Await(() => ReferenceEquals(search.Articles, found) ? null : search.Articles).Count);

        var none = new ArticleSearchResultsListViewModel();
        none.Init("xyz");
        var before = none.Articles;
        // A search with no hits also publishes a new list, and that list must be empty.
        Assert.Empty(Await(() => ReferenceEquals(none.Articles, before) ? null : none.Articles));
    }

    [Fact]
    public void The_store_lists_hold_all_VD_or_La_Place_stores_and_keep_all_for_the_map()
    {
        // Unknown yields both brands and the other two types one brand each; Distinct().Order()
        // makes the check independent of store order.
        foreach (var (type, brands) in new[] { (StoreItemViewModel.TypeShop.Unknown, "La Place,VD"), (StoreItemViewModel.TypeShop.VD, "VD"), (StoreItemViewModel.TypeShop.DalroTro, "La Place") })
        {
            var screen = new Screen();
            new StoreListViewModel(screen).Init(type);
            Assert.Equal(brands, string.Join(",", Await(() => screen.Stores).Select(s => s.Brand).Distinct().Order()));
            // The map list keeps all five stores the service returns, whatever filter the screen
            // uses.
            Assert.Equal(5, DataSingleton.StoresList.storeList.Count);
        }
    }

    [Fact]
    public void A_stores_detail_has_its_address_hours_and_brands_and_an_unknown_store_none()
    {
        var screen = new Screen();
        new StoreDetailViewModel(screen).AsyncLoad(1);
        var store = Await(() => screen.Store);
        Assert.Equal("Amsterdam", store.City);
        Assert.False(string.IsNullOrEmpty(store.Street));
        // GetOpeningHours returns Monday's times through out parameters, and the opening time must
        // be in HH:mm form.
        StoreHelper.GetOpeningHours(store, DayOfWeek.Monday, out var open, out var close);
        Assert.Matches(@"^\d\d:\d\d$", open);
        Assert.Contains("Vero Moda", store.Brands.Select(b => b.BrandName));

        var unknown = new Screen();
        var detail = new StoreDetailViewModel(unknown);
        detail.AsyncLoad(99);
        // An unknown id never calls refreshStoreDetail, so there is nothing to Await; the test
        // waits a fixed second and then expects no store and HasLoaded still false.
        Thread.Sleep(1000);
        Assert.Null(unknown.Store);
        Assert.False(detail.HasLoaded);
    }

    [Fact]
    public void The_brands_list_and_a_brands_stores_on_the_map()
    {
        var brands = new StoreBrandListViewModel();
        brands.Init();
        Assert.Contains("Levi's", Await(() => brands.Brands).Select(b => b.BrandName));

        var levis = new StoreBrandDetailViewModel();
        levis.Init(2);
        // Await waits only until MapItems is set; if it then holds anything other than two items
        // the ternary yields null and the comparison with stores 1 and 3 fails.
        Assert.Equal(new[] { 1, 3 }, Await(() => levis.MapItems).Count == 2 ? levis.Stores.Select(s => s.Id) : null);
    }

    [Fact]
    public void Social_media_links_get_their_scheme()
    {
        var social = new SocialMediaListViewModel();
        social.Init();
        Assert.All(Await(() => social.SocialMediaItems), link => Assert.StartsWith("http://www.", link.Link));
    }

    [Fact]
    public void The_folders_and_the_cache_that_serves_them_within_their_TTL()
    {
        var screen = new Screen();
        new FolderList(screen).Init();
        Assert.Equal(2, Await(() => screen.Folders).Count);

        try
        {
            // Nothing is expected to answer on loopback port 9, so this Init can only get its
            // folders from the cache written by the first load.
            PointAt("http://127.0.0.1:9"); // the service is out of reach now
            var cached = new Screen();
            new FolderList(cached).Init();
            Assert.Equal(2, Await(() => cached.Folders).Count);

            // Rewriting the static entry with an expiry one second in the past makes it stale, so
            // the load skips the cache; with the service unreachable, refresh then receives null
            // folders.
            var json = new BaseViewModel().DbLoadCustomer("static").JsonText;
            new BaseViewModel().DbSave("static", json, DateTime.UtcNow.AddSeconds(-1));
            var expired = new Screen();
            new FolderList(expired).Init();
            Await(() => expired.FoldersRefreshed ? "" : null);
            Assert.Null(expired.Folders);
        }
        finally
        {
            PointAt(Service.Url);
        }
        // With the URL restored, a new load fetches from the service again and gets both folders.
        var again = new Screen();
        new FolderList(again).Init();
        Assert.Equal(2, Await(() => again.Folders).Count);
    }

    [Fact]
    public void A_devices_messages_reach_the_screen()
    {
        var screen = new Screen();
        new MessageListViewModel(screen).Init("device-jan");
        Assert.Single(Await(() => screen.Messages));
    }

    [Fact]
    public void Push_registration_answers_for_a_device_token_and_refuses_an_empty_one()
    {
        // Wraps the callback-based RegisterAsync so the test can Await the answer, which stays
        // null until the callback runs.
        RegistrationResponseMessage Register(string token)
        {
            RegistrationResponseMessage answer = null;
            new PushNotificationRegistrationService().RegisterAsync(token, "APNS", "2.0", r => answer = r);
            return Await(() => answer);
        }
        Assert.Equal(0, Register("device-test").ResponseCode);
        // IsRegistered checks the service side, so registration is confirmed beyond the response
        // code; an empty token must get a nonzero code.
        Assert.True(Service.IsRegistered("device-test"));
        Assert.NotEqual(0, Register("").ResponseCode);

        UnRegistrationResponseMessage unregistered = null;
        new PushNotificationRegistrationService().UnRegisterAsync("device-test", "APNS", "2.0", r => unregistered = r);
        Assert.Equal(0, Await(() => unregistered).ResponseCode);
        Assert.False(Service.IsRegistered("device-test"));
        // Writing the unregister response as object, with both message types known, checks that it
        // serializes through DataContractSerializer; an exception would fail the test.
        new DataContractSerializer(typeof(object), [typeof(RegistrationResponseMessage), typeof(UnRegistrationResponseMessage)]).WriteObject(Stream.Null, unregistered);
    }
}
