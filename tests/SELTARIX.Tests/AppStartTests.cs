/*
 * Starts the app on a Phone harness and checks that it opens on the Home activity with its welcome
 * text. It then checks the titles in the left drawer, opened from the home menu, and in the right
 * drawer, opened by also tapping notification_holder.
 */
namespace SELTARIX.Tests;

/// <summary>The app starts on the device.</summary>
public class AppStartTests
{
    [Fact]
    public void The_app_starts_on_home_with_its_two_drawers()
    {
        using var phone = new Phone();
        Assert.Contains("activity MainActivity \"Home\"", phone.Screen);
        Assert.Contains("#welcomeText \"Welkom bij VD\"", phone.Screen);

        var left = phone.Do("menu home");
        foreach (var item in new[] { "Home", "Shop", "Aanbiedingen", "Winkels", "Contact", "Over ons", "Scannen" })
            Assert.Contains($"TextView #title_text_view \"{item}\"", left);

        var right = phone.Do("menu home", "tap notification_holder");
        foreach (var item in new[] { "Inloggen", "Bewaarde artikelen", "Winkelmandje", "Berichten", "Instellingen" })
            Assert.Contains($"TextView #title_text_view \"{item}\"", right);
    }
}
