/*
 * Plain data holder pairing a date and a description with an Opening value, with no logic of its
 * own.
 */
using System;
using SELTARIX.Core.Models;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
  public class StoreOpeningHoursDetailViewModel
  {
    DateTime date;
    string description;
    Opening time;

    public DateTime Date
    {
      get { return date; }
      set { date = value; }
    }

    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    public Opening Time
    {
      get { return time; }
      set { time = value; }
    }
  }
}
