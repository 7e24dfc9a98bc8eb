// Replacement of the retailer's StoreService web API for running the app off-line (a stand-in, not the real service):
// the model of its data file, StoreServiceData.json, and the answers about the shop's categories and articles,
// stores, brands, social media links, folders and scanned barcodes, computed from that data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;
using Rallara.StoreLocator.DataExport.v20;

namespace StoreService;

// The data file's model: public fields that Newtonsoft.Json sets, matching the file's names without regard to case.
#pragma warning disable CS0649
sealed class ServiceData
{
    public WebshopData Webshop;
    public List<CategoryData> Categories = new();
    public List<StoreData> Stores = new();
    public List<BrandData> Brands = new();
    public List<SocialMediaLink> SocialMedia = new();
    public List<FolderData> Folders = new();
    public List<GiftCardData> GiftCards = new();
    public List<MessageData> Messages = new();
    public List<Account> Customers = new();
    public List<Voucher> Vouchers = new();
    public List<long> WelcomeVouchers = new();

    public static ServiceData Load(string path) => JsonConvert.DeserializeObject<ServiceData>(File.ReadAllText(path));
}

sealed class WebshopData
{
    public string Home, CookieDomain, ShoppingCart, WishList, SearchPage;
}

sealed class CategoryData
{
    public int Link;
    public string Name, ListerUrl, WebshopLink;
    public List<CategoryData> Children = new();
    public List<ArticleData> Articles = new();
}

sealed class ArticleData
{
    public int Link;
    public string Number, Barcode, Name, Brand, Price, FromPrice, Signing, SigningDetail, Description;
    public List<string> Colours = new();
}

sealed class StoreData
{
    public int Id;
    public string Brand, Name, Street, Number, PostalCode, City;
    public double Lat, Lon;
    public List<string> Hours = new(); // "09:00-18:00" per day, Monday first; "" for a closed day
    public List<SpecialOpening> Special = new();
}

sealed class BrandData
{
    public int Id;
    public string Name;
    public List<int> Stores = new();
}

sealed class FolderData
{
    public string Name, Url;
    public DateTime From, Till;
}

sealed class GiftCardData
{
    public string Code;
    public decimal Saldo;
    public DateTime ValidTill;
}

#pragma warning restore CS0649

// The read-only part of the service: catalogue, stores and barcodes.
sealed class Catalogue
{
    // Articles per page of a search; a category's page holds all its articles on page 1.
    public const int SearchPageSize = 3;

    readonly ServiceData data;
    readonly Dictionary<int, CategoryData> categories = new(), parents = new(); // parents of categories and articles by Link
    readonly Dictionary<int, ArticleData> articles = new();

    public Catalogue(ServiceData data)
    {
        this.data = data;
        Index(new CategoryData { Link = -1, Name = "Home", Children = data.Categories }, null);
    }

    void Index(CategoryData category, CategoryData parent)
    {
        categories[category.Link] = category;
        parents[category.Link] = parent;
        foreach (var article in category.Articles)
        {
            articles[article.Link] = article;
            parents[article.Link] = category;
        }
        category.Children.ForEach(child => Index(child, category));
    }

    // GetFredHopperPage: the home page (id -1), a category's page (id = its Link) or an article's page.
    public FredHopperPage GetPage(int id, int page)
    {
        if (categories.TryGetValue(id, out var category))
        {
            var result = NewPage(id, category.Name, parents[id]);
            result.Categories = category.Children.Select(ToCategory).ToList();
            result.ArticlesWebshopLink = category.WebshopLink;
            return Paged(result, category.Articles, page, Math.Max(1, category.Articles.Count));
        }
        if (articles.TryGetValue(id, out var article))
        {
            return ArticlePage(article);
        }
        var unknown = NewPage(id, null, null);
        unknown.CacheTTL = DateTime.UtcNow;
        unknown.ResponseMessage = unknown.ErrorMessage = "No category or article with link " + id;
        unknown.ResponseCode = Codes.NotFound;
        return unknown;
    }

    // SearchFredHopper: the articles whose name, brand or description holds the text.
    public FredHopperPage Search(string text, int page)
    {
        text = (text ?? "").Trim();
        var found = articles.Values.Where(a => text.Length > 0 && (Has(a.Name, text) || Has(a.Brand, text) || Has(a.Description, text)));
        return Paged(NewPage(0, text, null), found.OrderBy(a => a.Link).ToList(), page, SearchPageSize);
    }

    static bool Has(string field, string text) => field?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;

    FredHopperPage ArticlePage(ArticleData article)
    {
        var result = NewPage(article.Link, article.Name, parents[article.Link]);
        result.ArticlesWebshopLink = parents[article.Link].WebshopLink;
        return Paged(result, new List<ArticleData> { article }, 1, 1);
    }

    FredHopperPage NewPage(int id, string name, CategoryData parent) => new FredHopperPage
    {
        CacheTTL = DateTime.UtcNow.AddHours(1), RequestedLocationId = id, RequestedLocationName = name,
        ParentLocationId = parent?.Link ?? -1, ParentLocationName = parent?.Name,
        Categories = new(), Articles = new(), ArticlesWithSale = new(), Banners = new(), CurrentPage = 1, MaxPage = 1,
        MobileWebsite = data.Webshop.Home, CookieDomain = data.Webshop.CookieDomain, ShoppingCart = data.Webshop.ShoppingCart,
        WishList = data.Webshop.WishList, SearchPage = data.Webshop.SearchPage,
    };

    FredHopperPage Paged(FredHopperPage result, List<ArticleData> found, int page, int size)
    {
        page = Math.Max(page, 1);
        result.Articles = found.Skip((page - 1) * size).Take(size).Select(ToArticle).ToList();
        result.TotalArticles = found.Count;
        result.ArticlesInPage = result.Articles.Count;
        result.CurrentPage = page;
        result.MaxPage = Math.Max(1, (found.Count + size - 1) / size);
        return result;
    }

    string Image(string path) => data.Webshop.Home + "img/" + path;

    FredHopperCategory ToCategory(CategoryData c) => new FredHopperCategory
    {
        Link = c.Link, Name = c.Name, CategoryListerUrl = c.ListerUrl,
        CategoryLongImage = Image("cat/" + c.Link + "-long.jpg"), CategorySquareImage = Image("cat/" + c.Link + "-square.jpg"),
    };

    FredHopperArticle ToArticle(ArticleData a) => new FredHopperArticle
    {
        Link = a.Link, ArticleNumber = a.Number, Name = a.Name, Brand = a.Brand, MediumDescription = a.Description,
        Price = a.Price, FromPrice = a.FromPrice, Signing = a.Signing, SigningDetail = a.SigningDetail,
        PictureUrlMedium = Image("art/" + a.Number + "-m.jpg"), PictureUrlLarge = Image("art/" + a.Number + "-l.jpg"),
        WebShopLink = data.Webshop.Home + "p/" + a.Number,
        VariantSkus = a.Colours.Select((c, i) => a.Number + "-" + (i + 1)).ToList(),
        ColorVariants = a.Colours.Select(c => new FredHopperColorVariant
        {
            Name = c,
            ColorImage = Image("colour/" + c.ToLowerInvariant() + ".png"),
            VariantImage = Image("art/" + a.Number + "-" + c.ToLowerInvariant() + ".jpg"),
        }).ToList(),
    };

    public Stores GetStores() => Fill(new Stores(), data.Stores.Select(ToStore));

    // GetStoreById: the store's details, or null for an unknown id (the contract has no error form).
    public StoreDetail GetStoreById(int id)
    {
        var s = data.Stores.FirstOrDefault(x => x.Id == id);
        if (s == null) return null;
        var detail = new StoreDetail
        {
            Id = s.Id, Brand = s.Brand, Name = s.Name, Street = s.Street, StreetNumber = s.Number, Postalcode = s.PostalCode, City = s.City,
            Latitude = s.Lat, Longitude = s.Lon, Notes = "", PictureName = "store-" + s.Id + ".jpg",
            SpecialOpeningHours = Fill(new SpecialOpenings(), s.Special),
            Brands = Fill(new StoreBrands(), data.Brands.Where(b => b.Stores.Contains(s.Id)).Select(b => ToBrand(b, false))),
        };
        (detail.MondayStart, detail.MondayEnd) = Hours(s, 0);
        (detail.TuesdayStart, detail.TuesdayEnd) = Hours(s, 1);
        (detail.WednesdayStart, detail.WednesdayEnd) = Hours(s, 2);
        (detail.ThursdayStart, detail.ThursdayEnd) = Hours(s, 3);
        (detail.FridayStart, detail.FridayEnd) = Hours(s, 4);
        (detail.SaturdayStart, detail.SaturdayEnd) = Hours(s, 5);
        (detail.SundayStart, detail.SundayEnd) = Hours(s, 6);
        return detail;
    }

    static (string, string) Hours(StoreData s, int day)
    {
        var times = (s.Hours.ElementAtOrDefault(day) ?? "").Split('-');
        return times.Length == 2 ? (times[0].Trim(), times[1].Trim()) : ("", "");
    }

    static Store ToStore(StoreData s) => new Store { Id = s.Id, Brand = s.Brand, Name = s.Name, Latitude = s.Lat, Longitude = s.Lon };

    StoreBrand ToBrand(BrandData b, bool withStores) => new StoreBrand
    {
        BrandId = b.Id, BrandName = b.Name,
        Stores = data.Stores.Where(s => withStores && b.Stores.Contains(s.Id)).Select(ToStore).ToList(),
    };

    public StoreBrands GetStoreBrands() => Fill(new StoreBrands(), data.Brands.Select(b => ToBrand(b, true)));

    // GetStoreBrandById: the brand with its stores, or null for an unknown id.
    public StoreBrand GetStoreBrandById(int id) => data.Brands.Where(b => b.Id == id).Select(b => ToBrand(b, true)).FirstOrDefault();

    public SocialMediaLinks GetSocialMediaLinks() => Fill(new SocialMediaLinks(), data.SocialMedia);

    // GetActiveFolders: the folders whose period holds today.
    public Folders GetActiveFolders() => Fill(new Folders(), data.Folders
        .Where(f => f.From <= DateTime.Today && DateTime.Today <= f.Till)
        .Select(f => new Folder { Name = f.Name, Url = f.Url, PictureMedium = f.Url + "/medium.jpg", PictureSmall = f.Url + "/small.jpg" }));

    public static TList Fill<TList, T>(TList list, IEnumerable<T> items) where TList : List<T>
    {
        list.AddRange(items);
        return list;
    }

    // BarcodeScan: a gift card's saldo, or an article's page; an error for an unknown code.
    public BarcodeScanResponse ScanBarcode(string code)
    {
        code = (code ?? "").Trim();
        var card = data.GiftCards.FirstOrDefault(c => c.Code == code);
        var article = articles.Values.FirstOrDefault(a => a.Barcode == code);
        if (card != null)
        {
            return new BarcodeScanResponse { BarcodeType = BarcodeType.GIFTCARD, GiftCardResult = new GiftCard { Saldo = card.Saldo, ValidTill = card.ValidTill } };
        }
        if (article != null)
        {
            return new BarcodeScanResponse { BarcodeType = BarcodeType.ARTICLE, FredHopperResult = ArticlePage(article) };
        }
        return Codes.Fail(new BarcodeScanResponse(), code.Length == 0 ? Codes.Missing : Codes.NotFound, "Unknown barcode '" + code + "'");
    }
}
