/*
 * Runs the app as a separate process through Phone, one fresh device with its own temporary data
 * folder per test, and checks the text of the screen each command leaves. Each command acts on the
 * screen left by the one before, so the order of commands inside a test matters. Phone.Do also
 * fails on any screen that shows a crash or error line, so every step checks that the app stays
 * up. The tests share only the LogIn command list.
 */
namespace SELTARIX.Tests;

/// <summary>Shop, search, web pages, deals, contact, about, stores and map, run on the device as a user runs them.</summary>
public class ShopAndStoreJobTests
{
    /// <summary>
    /// Opens the right menu from home, picks its first entry to reach the login form, fills both
    /// fields and submits; it is handed to Do as its params array.
    /// </summary>
    static readonly string[] LogIn = { "menu home", "tap notification_holder", "tap rightMenu 0",
        "type LoginEmailAddressEditText anna.devries@example.com", "type LoginPasswordEditText Welkom01", "tap loginButton" };

    [Fact]
    public void The_shop_goes_from_tiles_to_sub_categories_to_a_page_and_back()
    {
        using var phone = new Phone();
        var tiles = phone.Do("menu home", "tap leftDrawer 1");
        // The three tiles must appear in this order, each with an image ending in its file name;
        // [\s\S]* lets other lines lie between them, since the screen lines are joined with
        // newlines and . does not match one.
        Assert.Matches(@"ImageButton #button img=\S+/100-long.jpg[\s\S]*#button1 img=\S+/200-square[\s\S]*#button2 img=\S+/300-square", tiles);

        Assert.Contains("#headerText \"Dames\"", phone.Do("tap button"));
        // Tapping the first sub-category opens its web page straight away, with no dialog in
        // between.
        var leaf = phone.Do("tap Shop2List 0");
        Assert.Contains("url=https://m.webshop.example/dames/jurken", leaf);
        Assert.DoesNotContain("dialog", leaf);
        // Back from the page returns to the same sub-category list, not to the tiles.
        Assert.Contains("#headerText \"Dames\"", phone.Do("back"));

        // A second back reaches the tiles again, so the second tile's second entry checks the same
        // path for another category.
        Assert.Contains("url=https://m.webshop.example/heren/jassen", phone.Do("back", "tap button1", "tap Shop2List 1"));
    }

    [Fact]
    public void A_product_search_opens_the_webshops_search_page()
    {
        using var phone = new Phone();
        // Typing into the search action submits it, and the word ends up as the q parameter of the
        // search page.
        var page = phone.Do("menu home", "tap leftDrawer 1", "type action_search jurk");
        Assert.Contains("activity WebViewActivity \"Zoeken\"", page);
        Assert.Contains("url=https://m.webshop.example/search?q=jurk", page);
    }

    [Fact]
    public void The_cart_page_and_its_badge_from_the_cart_cookie()
    {
        using var phone = new Phone();
        Assert.Contains("url=https://m.webshop.example/checkout/cart.jsf", phone.Do("menu home", "menu home", "tap notification_holder", "tap rightMenu 2"));
        // The badge is read from this cookie on a timer, so Until polls the screen instead of
        // relying on the next Do.
        phone.Do("cookie https://m.webshop.example app.cart.entries=3");
        phone.Until("#badge_text_view \"3\"");
        // The badge must sit right after the cart entry's text, with only whitespace between them,
        // so it belongs to that entry.
        Assert.Matches("\"Winkelmandje\"\\s+RelativeLayout #badge_view\\s+TextView #badge_text_view \"3\"", phone.Do("menu home", "tap notification_holder"));
    }

    [Fact]
    public void Logged_in_the_cart_and_orders_open_through_the_silent_login_and_saved_items_open_too()
    {
        using var phone = new Phone();
        phone.Do(LogIn);
        // Logged in, the cart opens through the silent login with a session token and the cart as
        // target, while saved items open their page directly.
        Assert.Matches(@"url=https://m.webshop.example/silent/login.jsf\?sessionToken=\w+&targetUrl=/checkout/cart.jsf", phone.Do("menu home", "tap notification_holder", "tap rightMenu 2"));
        Assert.Contains("url=https://m.webshop.example/account/wishlist.jsf", phone.Do("menu home", "tap notification_holder", "tap rightMenu 1"));
        Assert.Matches(@"url=https://m.shop.example/silent/login.jsf\?sessionToken=\w+&targetUrl=/account/orderhistory.jsf", phone.Do("menu home", "tap notification_holder", "tap rightMenu 4"));
    }

    [Fact]
    public void The_deals_list_the_folders_and_a_folder_opens_its_page()
    {
        using var phone = new Phone();
        Assert.Contains("[1] TextView \"Wonen winter\"", phone.Do("menu home", "tap leftDrawer 2"));
        // Entry 0 of the deals list opens its folder page in a web screen titled with the folder's
        // name.
        var folder = phone.Do("tap android:list 0");
        Assert.Contains("activity WebViewActivity \"Weekaanbiedingen\"", folder);
        Assert.Contains("url=https://m.webshop.example/folders/week", folder);
    }

    [Fact]
    public void Contact_opens_the_FAQ_one_answer_at_a_time_and_the_social_pages_and_about_shows()
    {
        using var phone = new Phone();
        Assert.Contains("url=http://www.facebook.com/", phone.Do("menu home", "tap leftDrawer 4", "tap socialMediaList 0"));

        var first = phone.Do("back", "tap faqButton", "tap FAQList 0");
        // Exactly one line holds answer text, so only the tapped answer is open.
        Assert.Single(first.Split('\n'), l => l.Contains("#FAQItemContentTextView"));
        var second = phone.Do("tap FAQList 2");
        Assert.Single(second.Split('\n'), l => l.Contains("#FAQItemContentTextView"));
        // Opening a second answer closes the first; the tapped question's header line is followed
        // by an up chevron.
        Assert.Contains("\"Hoe maak ik een account aan?\"\n    ImageView #FAQItemHeaderImageView img=chevron_up", second);

        Assert.Contains("\"De app van VD:", phone.Do("back", "menu home", "tap leftDrawer 5"));
    }

    [Fact]
    public void Stores_show_the_nearest_the_map_both_lists_and_a_stores_page()
    {
        using var phone = new Phone();
        // Before any location is known, the map uses a fixed camera at zoom 7 with five store
        // markers.
        Assert.Contains("MapView camera=52.3,5.3 zoom=7 markers=5", phone.Do("menu home", "tap leftDrawer 3", "tap menu1Item"));
        // Once a location arrives, the camera moves to it at zoom 13.6 and a marker for the user
        // is added.
        Assert.Contains("MapView camera=51.92,4.48 zoom=13.6 markers=5 me=51.92,4.48", phone.Do("location 51.92 4.48"));
        Assert.Contains("activity StoreActivity", phone.Do("marker 0"));
        // The trailing space keeps a longer count such as 50 from matching.
        Assert.Contains("markers=5 ", phone.Do("back"));

        var stores = phone.Do("back");
        Assert.Contains("#nearestStoreNameText \"VD Rotterdam Hoogstraat\"", stores);
        // The nearest store is chosen from the location set above, and its distance is shown in
        // metres.
        Assert.Matches("#nearestStoreDistanceText \"\\d+m\"", stores);

        Assert.Contains("[2] TextView \"VD Utrecht Hoog Catharijne\"", phone.Do("tap menu2Item"));
        // Only the text after the first list marker is checked, so this list holds no store whose
        // name starts with VD.
        Assert.DoesNotContain("VD ", phone.Do("back", "tap menu3Item").Split("android:list")[1]);

        var store = phone.Do("tap android:list 0");
        Assert.Contains("activity StoreActivity \"La Place Amsterdam", store);
        Assert.Matches("TextView #cityText \"\\d{4} [A-Z]{2} Amsterdam\"", store);
        // Each hours row is a day name, a time range and a status, which is the countdown text
        // tested in StoreHelperTests.
        Assert.Matches("TextView \"(Maandag|Dinsdag|Woensdag|Donderdag|Vrijdag|Zaterdag|Zondag)\"\\s+TextView \"[\\d:]* - [\\d:]*\"\\s+TextView \"(nog|opent over|gesloten)", store);

        Assert.Contains("markers=1", phone.Do("tap showOnMapText"));
        // Directions go to an external VIEW intent whose start point is the location set earlier.
        Assert.Contains("external android.intent.action.VIEW http://maps.google.nl/maps?saddr=51.92,4.48&daddr=52.", phone.Do("back", "tap showDirectionsText"));
        var again = phone.Do("back", "tap showDirectionsText");
        Assert.Contains("external android.intent.action.VIEW http://maps.google.nl/maps?saddr=51.92,4.48&daddr=52.", again);
        // A second tap gives the same intent and leaves no progress dialog on the screen.
        Assert.DoesNotContain("ProgressDialog", again);
    }

    [Fact]
    public void A_map_search_lists_the_stores_whose_name_holds_it_and_opens_one()
    {
        using var phone = new Phone();
        var found = phone.Do("menu home", "tap leftDrawer 3", "tap menu1Item", "type search hoog");
        Assert.Contains("activity MapSearchActivity", found);
        // The lowercase word finds both names that hold it with a capital, so the match ignores
        // case.
        Assert.Contains("[0] TextView \"VD Rotterdam Hoogstraat\"", found);
        Assert.Contains("[1] TextView \"VD Utrecht Hoog Catharijne\"", found);
        Assert.DoesNotContain("Amsterdam", found);
        Assert.Contains("activity StoreActivity \"VD Utrecht Hoog Catharijne\"", phone.Do("tap android:list 1"));
        var none = phone.Do("back", "type search xyz");
        // With no match, the list shows its empty message and none of the earlier results.
        Assert.Contains("Geen winkels gevonden", none);
        Assert.DoesNotContain("Hoog", none);
    }

    [Fact]
    public void Back_goes_through_a_pages_history_then_the_screens_to_home_and_out()
    {
        using var phone = new Phone();
        // Following a link inside the saved-items page adds an entry to that page's history.
        phone.Do("menu home", "tap notification_holder", "tap rightMenu 1", "link https://m.webshop.example/p/1101");
        Assert.Contains("url=https://m.webshop.example/account/wishlist.jsf", phone.Do("back"));
        // Once the page history is used up, back leaves the web screen for home.
        Assert.Contains("#welcomeText", phone.Do("back"));
        Assert.Contains("#welcomeText", phone.Do("menu home", "tap leftDrawer 4", "back"));
        // Back on home closes the app.
        Assert.Contains("home screen (the app is closed)", phone.Do("back"));
    }
}
