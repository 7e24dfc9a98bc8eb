/*
 * Extension helpers that format a distance in metres, a date and a gender value as display
 * strings.
 */
using System;

namespace SELTARIX.Core
{
  public static class ExtensionMethods
  {
    public static string GetFormattedDistance(this float distanceInMeters)
    {
      // Under 1000 m shows whole metres, under 10000 m shows kilometres with two decimals,
      // otherwise whole kilometres: 850 gives 850m, 2500 gives 2.50km, 12345 gives 12km.
      if (distanceInMeters < 1000)
      {
        return string.Format("{0:00}m", distanceInMeters);
      }
      if ((distanceInMeters < 10000))
      {
        return string.Format("{0:0.00}km", (distanceInMeters / 1000));
      }
      return string.Format("{0:00}km", (distanceInMeters / 1000));
    }

    public static string GetFormattedDate(this DateTime dateTime)
    {
      return string.Format("{0:d MMMM yyyy}", dateTime);            
    }

    public static string GetSalutation(this Rallara.StoreLocator.DataExport.v20.Gender gender)
    {
      switch (gender)
      {
        case Rallara.StoreLocator.DataExport.v20.Gender.FEMALE:
          return "Mevr.";
        case Rallara.StoreLocator.DataExport.v20.Gender.MALE:
          return "Dhr.";
        default:
          return "";
      }
    }
  }
}
