/*
 * Tests the SQLite JSON cache through BaseViewModel and the view models that read from it. Each
 * test clears the cache, seeds entries with DbSave and a TTL one hour ahead, then checks what the
 * store, social-media and brand view models deliver from those entries. Screens are captured
 * through a small interface implementation. TestEnvironment.Await polls until a view model has
 * delivered its list.
 */
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.SocialMedia;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Tests;

/// <summary>The SQLite JSON cache and what the view models make of it, before any web call.</summary>
[Collection("core")] // the core's cache, proxy and customer are shared in this process
public class CacheAndFilterTests
{
    /// <summary>
    /// Three stores across two brands; the brand-filtered lists must split them while the map list
    /// keeps all three.
    /// </summary>
    const string StoresJson = """
        [{"id":1,"Brand":"VD","Name":"VD Utrecht","Latitude":52.09,"Longitude":5.12},
         {"id":2,"Brand":"La Place","Name":"La Place Utrecht","Latitude":52.09,"Longitude":5.11},
         {"id":3,"Brand":"VD","Name":"VD Breda","Latitude":51.59,"Longitude":4.78}]
        """;

    /// <summary>
    /// Records the list the view model pushes; Stores stays null until refreshStores runs, which is
    /// what Await waits on.
    /// </summary>
    class StoreScreen : IStoreListScreen
    {
        public List<StoreItemViewModel> Stores;
        public void refreshStores(List<StoreItemViewModel> stores) => Stores = stores;
    }

    [Fact]
    public void A_brand_list_holds_that_brands_stores_while_the_map_keeps_all()
    {
        TestEnvironment.ClearCache();
        // Cached under static_stores for an hour, so StoreListViewModel finds these three stores
        // in the cache.
        new BaseViewModel().DbSave("static_stores", StoresJson, DateTime.UtcNow.AddHours(1));
        // Expected shop names per type, in cached order; Unknown applies no brand filter and
        // yields all three.
        var lists = new Dictionary<StoreItemViewModel.TypeShop, string>
        {
            [StoreItemViewModel.TypeShop.VD] = "VD Utrecht,VD Breda",
            [StoreItemViewModel.TypeShop.DalroTro] = "La Place Utrecht",
            [StoreItemViewModel.TypeShop.Unknown] = "VD Utrecht,La Place Utrecht,VD Breda",
        };
        foreach (var list in lists)
        {
            var screen = new StoreScreen();
            new StoreListViewModel(screen).Init(list.Key);
            Assert.Equal(list.Value, string.Join(",", TestEnvironment.Await(() => screen.Stores).Select(s => s.ShopName)));
            // Whatever the screen's filter, DataSingleton.StoresList keeps every cached store for
            // the map.
            Assert.Equal(3, DataSingleton.StoresList.storeList.Count);
        }

        var changed = new StoreScreen();
        var model = new StoreListViewModel(changed);
        model.Init(StoreItemViewModel.TypeShop.VD);
        TestEnvironment.Await(() => changed.Stores);
        // Changing TypeShop refilters model.Stores at once, with no new Init and no Await.
        model.TypeShop = StoreItemViewModel.TypeShop.DalroTro;
        Assert.Equal("La Place Utrecht", string.Join(",", model.Stores.Select(s => s.ShopName)));
        model.TypeShop = StoreItemViewModel.TypeShop.Unknown;
        Assert.Equal(3, model.Stores.Count);
    }

    [Fact]
    public void A_save_replaces_its_keys_entry_and_a_delete_of_a_present_or_absent_key_leaves_the_cache_working()
    {
        TestEnvironment.ClearCache();
        var cache = new BaseViewModel();
        // A second save under the same key replaces the first, so the load returns [1,2] rather
        // than the older entry.
        cache.DbSaveVouchers("vouchers", "[1]", DateTime.UtcNow.AddHours(1));
        cache.DbSaveVouchers("vouchers", "[1,2]", DateTime.UtcNow.AddHours(1));
        Assert.Equal("[1,2]", cache.DbLoadCustomer("vouchers").JsonText);

        cache.DbDelete("vouchers");
        Assert.Null(cache.DbLoadCustomer("vouchers"));
        // Deleting a key that is already gone must not throw or stop later saves and loads from
        // working.
        cache.DbDelete("vouchers");
        cache.DbSave("static", "[]", DateTime.UtcNow.AddHours(1));
        Assert.Equal("[]", cache.DbLoadCustomer("static").JsonText);
    }

    [Fact]
    public void Each_view_model_reads_its_own_cache_entry_within_its_TTL()
    {
        TestEnvironment.ClearCache();
        var cache = new BaseViewModel();
        cache.DbSave("static_social", """[{"Name":"Facebook","Link":"www.facebook.example/vd","PictureLink":""}]""", DateTime.UtcNow.AddHours(1));
        cache.DbSave("static_storesbrand", """[{"BrandId":7,"BrandName":"Esprit","Stores":[]}]""", DateTime.UtcNow.AddHours(1));

        var social = new SocialMediaListViewModel();
        social.Init();
        var brands = new StoreBrandListViewModel();
        brands.Init();

        Assert.Equal("http://www.facebook.example/vd", TestEnvironment.Await(() => social.SocialMediaItems).Single().Link);
        Assert.Equal("Esprit", TestEnvironment.Await(() => brands.Brands).Single().BrandName);
    }
}
