/*
 * Calls StoreHelper directly, with no device, to check the opening hours it reads for each day,
 * the open or closed countdown text, and the shop type it gives for a brand.
 */
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Tests;

public class StoreHelperTests
{
    [Fact]
    public void Each_day_gives_its_own_hours_and_a_closed_day_none()
    {
        // Friday's padded start must come back trimmed, and Sunday's empty and null times must
        // both come back as a closed day.
        var store = new StoreDetail
        {
            MondayStart = "13:00", MondayEnd = "18:00", TuesdayStart = "09:30", TuesdayEnd = "18:01",
            WednesdayStart = "09:30", WednesdayEnd = "18:02", ThursdayStart = "09:30", ThursdayEnd = "21:00",
            FridayStart = " 09:30 ", FridayEnd = "18:04", SaturdayStart = "09:00", SaturdayEnd = "17:00",
            SundayStart = "", SundayEnd = null
        };
        var expected = new Dictionary<DayOfWeek, string>
        {
            [DayOfWeek.Monday] = "13:00-18:00", [DayOfWeek.Tuesday] = "09:30-18:01", [DayOfWeek.Wednesday] = "09:30-18:02",
            [DayOfWeek.Thursday] = "09:30-21:00", [DayOfWeek.Friday] = "09:30-18:04", [DayOfWeek.Saturday] = "09:00-17:00",
            [DayOfWeek.Sunday] = "-"
        };
        foreach (var day in expected)
        {
            StoreHelper.GetOpeningHours(store, day.Key, out var open, out var close);
            // Joining with "-" means a closed day gives nothing on either side, and null joins the
            // same as empty.
            Assert.Equal(day.Value, open + "-" + close);
        }
    }

    /// <summary>
    /// Traced: from 15:45 to an 18:00 close is 2 h 15 min; from 07:30 to a 09:00 opening is 1 h 30
    /// min; at exactly 18:00 the store already counts as closed.
    /// </summary>
    [Theory]
    [InlineData("09:00", "18:00", "15:45", true, "nog 2 uur 15 min open")]
    [InlineData("09:00", "18:00", "17:30", true, "nog 30 min open")]
    [InlineData("09:00", "18:00", "07:30", false, "opent over 1 uur 30 min")]
    [InlineData("09:00", "18:00", "18:00", false, "gesloten")]
    [InlineData("", "", "12:00", false, "gesloten")]
    [InlineData(null, "gesloten", "12:00", false, "gesloten")]
    public void Open_now_and_closed_give_their_countdown(string open, string close, string now, bool isOpen, string countDown)
    {
        // Only the time of day is varied; the date is today's.
        var time = DateTime.Today.Add(TimeSpan.Parse(now));
        Assert.Equal(isOpen, StoreHelper.IsOpenNow(open, close, time, out var text));
        Assert.Equal(countDown, text);
    }

    /// <summary>
    /// Both the La Place and DalroTro brands give DalroTro, while an unknown brand and null both
    /// give Unknown.
    /// </summary>
    [Theory]
    [InlineData("VD", StoreItemViewModel.TypeShop.VD)]
    [InlineData("La Place", StoreItemViewModel.TypeShop.DalroTro)]
    [InlineData("DalroTro", StoreItemViewModel.TypeShop.DalroTro)]
    [InlineData("Bakker", StoreItemViewModel.TypeShop.Unknown)]
    [InlineData(null, StoreItemViewModel.TypeShop.Unknown)]
    public void A_brand_gives_its_type_of_shop(string brand, StoreItemViewModel.TypeShop type)
    {
        Assert.Equal(type, StoreHelper.GetTypeShop(brand));
    }
}
