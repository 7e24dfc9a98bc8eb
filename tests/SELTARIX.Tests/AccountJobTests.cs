/*
 * These tests drive the app through lists of command strings (menu, tap with an id and an optional
 * index, type, scan, push, back, start) and check the screen text each step returns for element
 * ids, quoted texts, colours, checkbox marks, toasts and opened urls. The static helpers build the
 * command runs that several tests share. A test that checks persistence disposes its first Phone,
 * then starts a second one on the same Data folder. Dates and numbers in the expected texts are
 * formatted with the current culture, so they match what the device shows only under the same
 * culture.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace SELTARIX.Tests;

/// <summary>The account jobs on the device: login, registration, profile, settings, scanner, messages, push, VIP.</summary>
public class AccountJobTests
{
    /// <summary>
    /// Opens the right-hand menu from the home screen. The tests then pick its entries by index: 0
    /// is login or my profile, 3 is messages, and settings is 4 while logged out but 5 once logged
    /// in.
    /// </summary>
    static readonly string[] RightDrawer = ["menu home", "tap notification_holder"];

    /// <summary>
    /// Fills the login screen and submits it, so the login screen must already be showing.
    /// </summary>
    static string[] Login(string email, string password) =>
        ["type LoginEmailAddressEditText " + email, "type LoginPasswordEditText " + password, "tap loginButton"];

    /// <summary>
    /// Entry 0 of the right menu leads to the login screen only while nobody is logged in, so this
    /// is used only after a fresh start or a logout.
    /// </summary>
    static string[] LogInFromDrawer(string email, string password) => [.. RightDrawer, "tap rightMenu 0", .. Login(email, password)];

    /// <summary>
    /// The repeat fields are separate arguments so that a test can give different values and check
    /// the mismatch warnings.
    /// </summary>
    static string[] Step2(string email, string repeatEmail, string password, string repeatPassword) =>
        ["type RegisterEmailAddressEditText " + email, "type repeatEmailAddressEditText " + repeatEmail,
         "type RegisterPasswordEditText " + password, "type repeatPasswordEditText " + repeatPassword, "tap step2Button"];

    /// <summary>
    /// Reads the device id from the app's shared preferences XML in the data folder. Single throws
    /// when there is no DEVICE_ID entry or more than one, which fails the test.
    /// </summary>
    static string DeviceId(string data) => XDocument.Load(Path.Combine(data, "shared_prefs", "vd.droid.xml")).Root!
        .Elements("string").Single(e => (string)e.Attribute("name") == "DEVICE_ID").Value;

    /// <summary>
    /// Checks an empty submit, then a wrong password, then the right one, and after a restart on
    /// the same data folder checks that the user is still logged in.
    /// </summary>
    [Fact]
    public void Login_checks_its_fields_and_password_and_stays_logged_in_after_a_restart()
    {
        // Declared outside the using block so the folder is still known after the first phone is
        // disposed.
        string data;
        using (var phone = new Phone())
        {
            data = phone.Data;
            phone.Do([.. RightDrawer, "tap rightMenu 0"]);
            // No field has been typed yet, so this is the message for empty fields.
            Assert.Contains("#loginErrorMessageText \"Vul je e-mailadres en wachtwoord in.\"", phone.Do("tap loginButton"));
            var wrong = phone.Do(Login("anna.devries@example.com", "Welkom02"));
            Assert.Contains("#loginErrorMessageText \"Je e-mailadres of wachtwoord klopt niet.\"", wrong);
            // A failed login leaves the typed e-mail in place and marks both fields with the
            // colour #fff07800.
            Assert.Contains("#LoginEmailAddressEditText \"anna.devries@example.com\" color=#fff07800", wrong);
            // The password is shown masked, one asterisk per character: eight for an
            // eight-character password.
            Assert.Contains("#LoginPasswordEditText \"********\" color=#fff07800", wrong);
            Assert.Contains("#welcomeText \"Welkom, Anna\"", phone.Do(Login("anna.devries@example.com", "Welkom01")));
        }
        // The second phone is started on the folder of the first one, which is already disposed
        // here.
        using var again = new Phone(data);
        var drawer = again.Do(RightDrawer);
        Assert.Contains("#title_text_view \"Anna Vries\"", drawer);
        // N0 uses the current culture's group separator: 1250 is expected as "1.250" under Dutch
        // settings and as "1,250" under English ones.
        Assert.Contains($"#rightMenuAirMilesSaldoText \"{1250:N0}\"", drawer);
        // This entry is checked as a sign of the logged-in menu.
        Assert.Contains("#title_text_view \"Mijn bestellingen\"", drawer);
    }

    [Fact]
    public void Forgot_password_sends_with_its_toast_and_closes()
    {
        using var phone = new Phone();
        // Before anything is typed, the forgot-password button opens a url whose email parameter
        // is empty.
        Assert.Contains("url=https://m.vd.example/account/send_password.jsf?email=",
            phone.Do([.. RightDrawer, "tap rightMenu 0", "tap forgotPasswordButton"]));
        // Comes back and opens the forgot-password screen directly by its activity name, then
        // types the address there.
        phone.Do("back", "start ForgotPasswordActivity", "type ForgotPasswordEmailAddressEditText anna.devries@example.com");
        // While sending, the button shows a progress text and is disabled.
        Assert.Contains("#ForgotPasswordButton \"Bezig met versturen…\" disabled", phone.Do("tap ForgotPasswordButton"));
        // Until is given the toast line to wait for, and the screen it returns is then checked to
        // be the login screen.
        var screen = phone.Until("toast \"We hebben een e-mail gestuurd naar anna.devries@example.com.\""); // after three seconds
        Assert.StartsWith("activity LoginActivity", screen);
    }

    [Fact]
    public void Registration_checks_step_2_refuses_a_known_email_and_makes_the_account()
    {
        using var phone = new Phone();
        // Step 1 needs a first and a last name before step 2 can be reached.
        phone.Do([.. RightDrawer, "tap rightMenu 0", "tap registerButton", "type firstNameEditText Piet", "type lastNameEditText Puk", "tap step1Button"]);
        var empty = phone.Do("tap step2Button");
        // Empty required fields keep their hint and are coloured #fff4450e.
        Assert.Contains("#RegisterEmailAddressEditText hint=\"E-mailadres\" color=#fff4450e", empty);
        Assert.Contains("#repeatPasswordEditText hint=\"Herhaal wachtwoord\" color=#fff4450e", empty);
        var wrong = phone.Do(Step2("piet@", "piet@example.com", "abc", "abd"));
        // Both problems of a field appear in one warning. The \\n in the C# string is a backslash
        // and an n, so the screen text holds an escaped line break.
        Assert.Contains("#emailWarnTextView \"Vul twee keer hetzelfde e-mailadres in.\\nDit e-mailadres is ongeldig.\"", wrong);
        Assert.Contains("#passwordWarnTextView \"Je wachtwoord moet minstens 6 tekens hebben.\\nDe wachtwoorden zijn niet gelijk.\"", wrong);
        // The passwords here are equal and six characters long, so only the e-mail warning
        // remains.
        Assert.Contains("#emailWarnTextView \"Vul twee keer hetzelfde e-mailadres in.\"",
            phone.Do(Step2("piet@example.com", "piet@example.nl", "geheim", "geheim")));
        // The address of an existing account is refused with a dialog.
        Assert.Contains("#textViewDialogMessage \"Dit e-mailadres is reeds bekend.",
            phone.Do(Step2("anna.devries@example.com", "anna.devries@example.com", "geheim", "geheim")));
        phone.Do("tap buttonok");
        // The mixed-case address is kept as typed and carried into step 3's VIP e-mail field.
        Assert.Contains("#VIPEmailAddressEditText \"Piet.Puk@Example.com\"", phone.Do(Step2("Piet.Puk@Example.com", "Piet.Puk@Example.com", "geheim", "geheim")));
        // Back from step 3 and Next again (the fields come back empty on the stand-in)
        Assert.Contains("#step2Button", phone.Do("back"));
        // The full step 2 has to be entered again before Next leads back to step 3.
        Assert.Contains("#step3Button", phone.Do(Step2("Piet.Puk@Example.com", "Piet.Puk@Example.com", "geheim", "geheim")));
        Assert.Contains("url=https://m.webshop.example/algemene-voorwaarden", phone.Do("tap conditionsButton"));
        // Ticking becomeVIPCheckBox disables the VIP card number field and leaves it showing only
        // its hint.
        Assert.Contains("#RegisterVIPNumberEditText hint=\"VIP-kaartnummer\" disabled", phone.Do("back", "tap becomeVIPCheckBox"));
        // Both boxes are ticked before step 3 is submitted. The success dialog follows.
        phone.Do("tap subscribeCheckBox", "tap acceptConditionsCheckBox");
        Assert.Contains("#dialogTitle \"Registratie gelukt\"", phone.Do("tap step3Button"));
        // Confirming the dialog returns to the home screen, already logged in as the new account.
        var home = phone.Do("tap buttonok");
        Assert.StartsWith("activity MainActivity", home);
        Assert.Contains("#welcomeText \"Welkom, Piet\"", home);
        Assert.Contains("#title_text_view \"Piet Puk\"", phone.Do(RightDrawer));
    }

    [Fact]
    public void My_profile_folds_its_sections_and_edit_profile_saves_the_change()
    {
        using var phone = new Phone();
        phone.Do(LogInFromDrawer("anna.devries@example.com", "Welkom01"));
        // Because the user is logged in, entry 0 now opens my profile instead of the login screen.
        var profile = phone.Do([.. RightDrawer, "tap rightMenu 0"]);
        Assert.Contains("#VIPNumberText \"2600000000017\"", profile);
        Assert.Contains("#residenceStreetValueText \"Prinsengracht\"", profile);
        // After this tap the invoice address image reads Unfolded and the residence street value
        // is no longer on the screen.
        var folded = phone.Do("tap invoiceAddressButton");
        Assert.Contains("#invoiceAddressFoldedImage img=Unfolded", folded);
        Assert.DoesNotContain("#residenceStreetValueText", folded);
        var edit = phone.Do("tap editButton");
        Assert.Contains("#EditProfileFirstNameEditText \"Anna\"", edit);
        Assert.Contains("#residenceHouseNumberEditText \"263\"", edit);
        // Changes a name, a phone number and the residence street in one save.
        phone.Do("type EditProfileFirstNameEditText Annie", "type EditProfilePhoneNumberEditText 0687654321", "type residenceStreetEditText Keizersgracht");
        Assert.Contains("#dialogTitle \"Succes\"", phone.Do("menu saveButton"));
        // Leaves and reopens the profile through the left menu so the changed values are read
        // again.
        phone.Do("tap buttonok", "back", "menu home", "tap leftDrawer 0");
        var changed = phone.Do([.. RightDrawer, "tap rightMenu 0"]);
        Assert.Contains("#firstNameValueText \"Annie\"", changed);
        Assert.Contains("#phoneNumberValueText \"0687654321\"", changed);
        // with no invoice or delivery address of her own, both are the edited residence
        var addresses = phone.Do("tap editButton");
        Assert.Contains("#invoiceAddressStreetEditText \"Keizersgracht\"", addresses);
        Assert.Contains("#deliveryAddressStreetEditText \"Keizersgracht\"", addresses);
        // Gives the house number no text. The save below still answers Succes.
        phone.Do("type invoiceAddressStreetEditText Herengracht", "type residenceHouseNumberEditText");
        Assert.Contains("#dialogTitle \"Succes\"", phone.Do("menu saveButton"));
        // The invoice street keeps its own value once it has been set apart from the residence.
        Assert.Contains("#invoiceAddressStreetEditText \"Herengracht\"", phone.Do("tap buttonok", "back", "tap editButton"));
    }

    [Fact]
    public void Settings_asks_for_login_first_saves_its_switches_toggles_push_and_logs_out()
    {
        string[] switches = ["newsletterSwitch", "VIPSwitch", "heartbeatSwitch"];
        using var phone = new Phone();
        // Settings asks for a login first, and after the login the settings screen opens instead
        // of the home screen.
        Assert.StartsWith("activity LoginActivity", phone.Do([.. RightDrawer, "tap rightMenu 4"]));
        var settings = phone.Do(Login("anna.devries@example.com", "Welkom01"));
        Assert.StartsWith("activity MainActivity \"Instellingen\"", settings);
        Assert.Contains("#SettingsEmailAddressEditText \"anna.devries@example.com\"", settings);
        // Starting states: newsletter and VIP on, heartbeat off. Each switch is tapped once below,
        // so each is expected inverted after logging in again.
        Assert.Contains("#newsletterSwitch [x]", settings);
        Assert.Contains("#VIPSwitch [x]", settings);
        Assert.Contains("#heartbeatSwitch [ ]", settings);
        foreach (var name in switches)
        {
            // Each switch change is confirmed with a dialog that must be closed before the next
            // tap.
            Assert.Contains("#dialogTitle \"Gewijzigd\"", phone.Do("tap " + name));
            phone.Do("tap buttonok");
        }
        // The push switch is tapped twice, on and then off, and answers with toasts instead of a
        // dialog.
        Assert.Contains("toast \"Pushberichten staan aan.\"", phone.Do("tap pushNotificationsSwitch"));
        Assert.Contains("toast \"Pushberichten staan uit.\"", phone.Do("tap pushNotificationsSwitch"));
        // Logging out returns to the home screen with the generic welcome and the login entry in
        // the menu.
        var home = phone.Do("tap logoutButton");
        Assert.Contains("#welcomeText \"Welkom bij VD\"", home);
        Assert.Contains("#title_text_view \"Inloggen\"", phone.Do(RightDrawer));
        // logged in again, the service answers the saved switches
        phone.Do(LogInFromDrawer("anna.devries@example.com", "Welkom01"));
        // Entry 5 is settings now, since the menu is that of a logged-in user.
        var again = phone.Do([.. RightDrawer, "tap rightMenu 5"]);
        Assert.Contains("#newsletterSwitch [ ]", again);
        Assert.Contains("#VIPSwitch [ ]", again);
        Assert.Contains("#heartbeatSwitch [x]", again);
    }

    [Fact]
    public void Scanner_shows_gift_cards_and_articles_by_scan_or_code_and_lists_my_scans()
    {
        using var phone = new Phone();
        // Entry 6 of the left menu opens the scanner.
        phone.Do("menu home", "tap leftDrawer 6");
        var card = phone.Do("scan 6064361000000017");
        Assert.Contains("#balanceText \"€ 25,00\"", card);
        // Month names come from the current culture, like the scan date below, which is checked
        // only up to "om " because the time of day varies.
        Assert.Contains($"#validTillText \"{new DateTime(2028, 12, 31):d MMMM yyyy}\"", card);
        Assert.Contains($"#scannedDateText \"Gescand op {DateTime.Now:d MMMM yyyy} om ", card);
        // An article's barcode opens the webshop search for that code instead of an in-app page.
        Assert.Contains("url=https://m.webshop.example/search?q=8712345000011", phone.Do("back", "scan 8712345000011"));
        // An unknown scanned code gives a toast with its own wording. The manual code 999 below
        // gets a different one.
        Assert.Contains("toast \"Niets gevonden voor 1234567890128.\"", phone.Do("back", "scan 1234567890128"));
        Assert.Contains("#textView1 \"Richt de camera", phone.Do("tap info_button"));
        // Closing the info dialog leaves no dialog on the screen.
        Assert.DoesNotContain("dialog AlertDialog", phone.Do("tap close_button"));

        // The same lookups are repeated through manual code entry.
        phone.Do("tap manual_input_button", "type editText 6064361000000025");
        var manual = phone.Do("tap ManualCodeInputButton");
        Assert.Contains("#balanceText \"€ 7,50\"", manual);
        Assert.Contains($"#scannedDateText \"Gescand op {DateTime.Now:d MMMM yyyy} om ", manual);
        Assert.Contains("search?q=8712345000042", phone.Do("back", "type editText 8712345000042", "tap ManualCodeInputButton"));
        Assert.Contains("toast \"Barcode 999 is niet gevonden.\"", phone.Do("back", "type editText 999", "tap ManualCodeInputButton"));

        // My scans lists the four codes that were found, each labelled by its kind and dated
        // today. The unknown scanned code must not be listed.
        var scans = phone.Do("back", "tap my_scans_button");
        foreach (var scan in new[] { "Cadeaukaart 6064361000000017", "Artikel 8712345000011", "Cadeaukaart 6064361000000025", "Artikel 8712345000042" })
            Assert.Contains($"TextView \"{scan}, {DateTime.Now:d MMMM yyyy}\"", scans);
        Assert.DoesNotContain("1234567890128", scans);
        // Takes the bracketed row index of the second gift card's line, so that tapping that list
        // row reopens its balance whatever the order of the list.
        var row = Regex.Match(scans, @"\[(\d+)\] TextView ""Cadeaukaart 6064361000000025").Groups[1].Value;
        Assert.Contains("#balanceText \"€ 7,50\"", phone.Do("tap android:list " + row));
    }

    [Fact]
    public void Messages_show_none_or_the_devices_messages_with_dates_and_the_voucher_banner_opens_the_voucher()
    {
        using var phone = new Phone();
        phone.Do(LogInFromDrawer("anna.devries@example.com", "Welkom01"));
        // Entry 3 of the right menu opens messages. Nothing has been pushed yet, so the empty text
        // shows next to the voucher banner.
        var none = phone.Do([.. RightDrawer, "tap rightMenu 3"]);
        Assert.StartsWith("activity MainActivity \"Berichten\"", none);
        Assert.Contains("#emptyText \"Geen berichten beschikbaar\"", none);
        Assert.Contains("#discountImage img=https://m.webshop.example/img/vouchers/5001-banner.jpg", none);
        var voucher = phone.Do("tap discountImage");
        Assert.StartsWith("activity VoucherActivity", voucher);
        // The voucher screen shows the full image of the voucher whose banner was tapped.
        Assert.Contains("#VoucherImage img=https://m.webshop.example/img/vouchers/5001.jpg", voucher);

        // Goes back before pushing so that the messages are opened again from the menu and read
        // afresh.
        phone.Do("back", "push Black Friday: 20% korting op alle jurken!");
        var messages = phone.Do([.. RightDrawer, "tap rightMenu 3"]);
        Assert.Contains("#ListItemMessage_BodyText \"Black Friday: 20% korting op alle jurken!\"", messages);
        // The date is checked only up to the space after today's short date, since a time follows.
        Assert.Contains($"#ListItemMessage_DateText \"{DateTime.Today:d} ", messages);
    }

    [Fact]
    public void Push_registers_on_the_first_start_only_and_a_pushed_message_opens_the_messages()
    {
        string data, id;
        using (var phone = new Phone())
        {
            data = phone.Data;
            // The device id is read from the first start's preferences.
            id = DeviceId(data);
            Assert.StartsWith("gcm-", id);
            // A pushed message brings up the messages grid without any menu step.
            var messages = phone.Do("push Nieuw: de wintercollectie");
            Assert.Contains("GridView #MessagesGrid", messages);
            Assert.Contains("#ListItemMessage_BodyText \"Nieuw: de wintercollectie\"", messages);
        }
        using var again = new Phone(data);
        // After a restart on the same data folder the stored id is unchanged.
        Assert.Equal(id, DeviceId(data));
    }

    [Fact]
    public void Become_VIP_from_my_profile_and_my_style_opens_brands_and_categories_that_toggle_the_tapped_tile()
    {
        using var phone = new Phone();
        phone.Do(LogInFromDrawer("jan.jansen@example.com", "Geheim02"));
        // The logged-in customer is not a VIP, so my profile shows the become-VIP header.
        Assert.Contains("#noVIPHeaderBecomeVIPText \"Word ook VIP!\"", phone.Do([.. RightDrawer, "tap rightMenu 0"]));
        Assert.StartsWith("activity BecomeVIPActivity", phone.Do("tap noVIPHeaderShowAdvantagesButton"));
        Assert.Contains("#textViewDialogMessage \"Je bent nu VIP.\"", phone.Do("tap becomeVIPButton"));
        phone.Do("tap buttonok", "menu home", "tap leftDrawer 0");
        var vip = phone.Do([.. RightDrawer, "tap rightMenu 0"]);
        // The new VIP number is checked only by its first two digits.
        Assert.Contains("#VIPNumberText \"26", vip);
        Assert.DoesNotContain("#noVIPHeader", vip);

        // Tab 1 of the profile screen is My style, which no longer shows the VIP number.
        var style = phone.Do("tap android:title 1");
        Assert.Contains("TextView #android:title \"Mijn stijl\"", style);
        Assert.Contains("GridView #MyStylesGrid", style);
        Assert.DoesNotContain("#VIPNumberText", style);
        var brands = phone.Do("tap MyStylesGrid 0", "tap MyTileSelectionGrid 2");
        // The label of tile 2 is followed, on the next line with four spaces of indent, by its
        // ticked checkbox. Exactly one [x] on the screen means only the tapped tile is selected.
        Assert.Contains("#label \"AND\"\n    CheckBox #checkbox [x]", brands);
        Assert.Single(Regex.Matches(brands, @"\[x\]"));
        // Tapping the same tile again clears it.
        Assert.DoesNotContain("[x]", phone.Do("tap MyTileSelectionGrid 2"));
        // Goes back to the style grid and opens the categories through the select button. Tile 1
        // is then the only ticked one there.
        var categories = phone.Do("back", "tap selectButton", "tap MyTileSelectionGrid 1");
        Assert.Contains("#label \"Flexibel\"\n    CheckBox #checkbox [x]", categories);
        Assert.Single(Regex.Matches(categories, @"\[x\]"));
    }

    [Fact]
    public void A_VIP_card_scanned_from_my_profile_or_edit_profile_is_saved_for_the_customer()
    {
        using var phone = new Phone();
        phone.Do(LogInFromDrawer("jan.jansen@example.com", "Geheim02"));
        phone.Do([.. RightDrawer, "tap rightMenu 0", "tap ProfileAddVIPCardButton"]);
        // Going back from the scanner without scanning leaves the add-card caption in place.
        Assert.Contains("#VIPCardCaptionText \"Voeg je VIP-kaart toe\"", phone.Do("back"));
        Assert.StartsWith("activity ScannedVIPCardActivity", phone.Do("tap ProfileAddVIPCardButton", "scan 2612345678901"));
        var profile = phone.Do("back");
        Assert.Contains("#VIPNumberText \"2612345678901\"", profile);
        // Once a card is saved, the add-card button is gone.
        Assert.DoesNotContain("#ProfileAddVIPCardButton", profile);

        Assert.Contains("#EditProfileVIPNumberEditText \"2698765432109\"",
            phone.Do("tap editButton", "tap EditProfileAddVIPCardButton", "scan 2698765432109"));
        Assert.Contains("#dialogTitle \"Succes\"", phone.Do("menu saveButton"));
        // Logging out through settings (entry 5) and in again shows that the second card number
        // comes back with the profile.
        phone.Do(["tap buttonok", "back", .. RightDrawer, "tap rightMenu 5", "tap logoutButton"]);
        phone.Do(LogInFromDrawer("jan.jansen@example.com", "Geheim02"));
        Assert.Contains("#VIPNumberText \"2698765432109\"", phone.Do([.. RightDrawer, "tap rightMenu 0"]));
    }
}
