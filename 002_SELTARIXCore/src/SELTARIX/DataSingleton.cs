/*
 * Static holders for data shared between screens, such as the loaded stores, categories and a
 * latitude and longitude pair. Each static accessor returns its own DataSingleton instance, and
 * every instance carries all the instance properties, so a list stored through
 * StoresList.storeList is not seen through StoresDetailList.storeList.
 */
using System.Collections.Generic;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX
{
  public class DataSingleton
  {
    /// <summary>
    /// Only the static initializers below create instances, though the public static setters let
    /// callers replace any of them.
    /// </summary>
    private DataSingleton()
    {
    }

    private static DataSingleton storesListInstance = new DataSingleton();
    private static DataSingleton storesDetailListInstance = new DataSingleton();
    private static DataSingleton longitudeInstance = new DataSingleton();
    private static DataSingleton latitudeInstance = new DataSingleton();
    private static DataSingleton categoriesListInstance = new DataSingleton();
    private static DataSingleton categoriesDetailListInstance = new DataSingleton();

    public static DataSingleton StoresList
    {
      get { return storesListInstance; }
      set { storesListInstance = value; }
    }

    public static DataSingleton StoresDetailList
    {
      get { return storesDetailListInstance; }
      set { storesDetailListInstance = value; }
    }

    /// <summary>
    /// StoreListViewModel writes the freshly loaded stores here on StoresList after each load.
    /// </summary>
    public List<StoreItemViewModel> storeList { get; set; }

    public List<StoreDetail> storeDetailList { get; set; }

    public static DataSingleton LatitudeValue
    {
      get { return latitudeInstance; }
      set { latitudeInstance = value; }
    }

    public double latitudesValue { get; set; }

    public static DataSingleton LongitudeValue
    {
      get { return longitudeInstance; }
      set { longitudeInstance = value; }
    }

    public double longitudesValue { get; set; }

    public static DataSingleton CategoriesList
    {
      get { return categoriesListInstance; }
      set { categoriesListInstance = value; }
    }

    public static DataSingleton CategoriesDetailList
    {
      get { return categoriesDetailListInstance; }
      set { categoriesDetailListInstance = value; }
    }

    public List<CategoryItem> categoryList { get; set; }

    public List<StoreDetail> categoryDetailList { get; set; }

    /// <summary>
    /// Like every property here, this lives on whichever instance it is read through.
    /// </summary>
    public bool loggedIn { get; set; }
  }
}
