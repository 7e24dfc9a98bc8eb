/*
 * Turns a store's brand and per-day hour strings into the shop type and the open or closed text
 * that the store screens show. GetOpeningHours picks the day's start and end fields and normalises
 * them. IsOpenNow parses them as h:mm and compares them with the time of day. FormatDuration
 * renders the countdown in whole minutes, rounded up.
 */
using System;
using System.Globalization;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Core.Helpers
{
    public static class StoreHelper
    {
        /// <summary>
        /// The type of shop of a store's brand: VD, or DalroTro (La Place).
        /// </summary>
        public static StoreItemViewModel.TypeShop GetTypeShop(string brand)
        {
            // Null becomes "", spaces are removed and case is ignored. So "La Place" and "laplace"
            // both give DalroTro, and any other brand gives Unknown.
            switch ((brand ?? "").Replace(" ", "").ToLowerInvariant())
            {
                case "vd":
                    return StoreItemViewModel.TypeShop.VD;
                case "laplace":
                case "dalrotro":
                    return StoreItemViewModel.TypeShop.DalroTro;
                default:
                    return StoreItemViewModel.TypeShop.Unknown;
            }
        }

        /// <summary>
        /// The opening and closing time of the store on a day of the week; empty when it is closed that day.
        /// </summary>
        public static void GetOpeningHours(StoreDetail store, DayOfWeek day, out string openTime, out string closeTime)
        {
            switch (day)
            {
                case DayOfWeek.Monday: openTime = store.MondayStart; closeTime = store.MondayEnd; break;
                case DayOfWeek.Tuesday: openTime = store.TuesdayStart; closeTime = store.TuesdayEnd; break;
                case DayOfWeek.Wednesday: openTime = store.WednesdayStart; closeTime = store.WednesdayEnd; break;
                case DayOfWeek.Thursday: openTime = store.ThursdayStart; closeTime = store.ThursdayEnd; break;
                case DayOfWeek.Friday: openTime = store.FridayStart; closeTime = store.FridayEnd; break;
                case DayOfWeek.Saturday: openTime = store.SaturdayStart; closeTime = store.SaturdayEnd; break;
                // Sunday is the only DayOfWeek value left for the default.
                default: openTime = store.SundayStart; closeTime = store.SundayEnd; break;
            }
            // Null becomes "" and surrounding spaces are dropped, so " 9:00 " still parses, while
            // "" makes IsOpenNow report closed.
            openTime = (openTime ?? "").Trim();
            closeTime = (closeTime ?? "").Trim();
        }

        /// <summary>
        /// Whether the store is open now, given today's hours, with the countdown text to its closing or opening.
        /// </summary>
        public static bool IsOpenNow(string openTime, string closeTime, out string closeCountDown)
        {
            return IsOpenNow(openTime, closeTime, DateTime.Now, out closeCountDown);
        }

        /// <summary>
        /// Takes the moment as a parameter so the result can be computed for a fixed time.
        /// </summary>
        internal static bool IsOpenNow(string openTime, string closeTime, DateTime now, out string closeCountDown)
        {
            TimeSpan open, close;
            // If either time fails to parse, including an empty string, the store counts as
            // closed, with no countdown.
            if (!TimeSpan.TryParseExact(openTime, @"h\:mm", CultureInfo.InvariantCulture, out open)
                || !TimeSpan.TryParseExact(closeTime, @"h\:mm", CultureInfo.InvariantCulture, out close))
            {
                closeCountDown = "gesloten";
                return false;
            }
            var time = now.TimeOfDay;
            // Opening is inclusive and closing exclusive: with 9:00 to 17:30, 17:29 is open and
            // 17:30 is closed. If the closing time is not after the opening time, this branch can
            // never be true.
            if (time >= open && time < close)
            {
                closeCountDown = "nog " + FormatDuration(close - time) + " open";
                return true;
            }
            // Before opening the text counts down to the opening. After closing it gives no
            // countdown to the next day.
            closeCountDown = time < open ? "opent over " + FormatDuration(open - time) : "gesloten";
            return false;
        }

        static string FormatDuration(TimeSpan duration)
        {
            // Rounded up: 90.2 minutes gives 91, shown as "1 uur 31 min". 59.5 minutes gives 60,
            // shown as "1 uur 0 min". 0.3 minutes gives "1 min".
            var minutes = (int)Math.Ceiling(duration.TotalMinutes);
            return minutes >= 60 ? string.Format("{0} uur {1} min", minutes / 60, minutes % 60) : string.Format("{0} min", minutes);
        }
    }
}
