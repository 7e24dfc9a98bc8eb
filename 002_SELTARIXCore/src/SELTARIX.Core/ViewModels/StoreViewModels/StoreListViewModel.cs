/*
 * Loads the store list from a web service, keeps the full list next to a copy filtered by shop
 * type, and turns stores into map items. Init must run first: it marks loading, creates LoadLock
 * and sets the type before AsyncLoad fetches. The load callback maps the JSON to
 * StoreItemViewModel items, publishes them to DataSingleton.StoresList and assigns Stores, which
 * reapplies the filter. It then caches freshly fetched content and hands the filtered list to the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using Rallara.StoreLocator.DataExport.v15;
using Newtonsoft.Json;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
  public class StoreListViewModel : BaseViewModel, IMapService
  {
    readonly IStoreListScreen _screen;
    StoreItemViewModel.TypeShop _typeShop;
    bool isLoading;
    /// <summary>
    /// Filtered view shown to callers; allStores holds the unfiltered list it is derived from.
    /// </summary>
    List<StoreItemViewModel> stores;
    List<StoreItemViewModel> allStores;
    GeoPoint centerMap;
    List<MapItem> mapItems;

    public StoreListViewModel(IStoreListScreen screen)
    {
      _screen = screen;
    }

    public StoreItemViewModel.TypeShop TypeShop
    {
      get { return _typeShop; }
      set
      {
        _typeShop = value;
        // Changing the type refilters the stores already loaded straight away.
        FilterByTypeShop();
      }
    }

    public bool IsLoading
    {
      get { return isLoading; }
      set { isLoading = value; }
    }

    public List<StoreItemViewModel> Stores
    {
      get { return stores; }
      set
      {
        // Both fields first point to the same list, then the filter may replace stores with a
        // filtered copy.
        stores = allStores = value;
        FilterByTypeShop();
      }
    }

    public GeoPoint CenterMap
    {
      get { return centerMap; }
      set { centerMap = value; }
    }

    public List<MapItem> MapItems
    {
      get { return mapItems; }
      set { mapItems = value; }
    }

    /// <summary>
    /// A given item replaces the map with a single visible copy of it; null builds items from the
    /// current Stores for the selected type.
    /// </summary>
    public void SetMapItems(MapItem mapItem)
    {
      if (mapItem != null)
      {
        MapItems = new List<MapItem>(new[]
        {
          new MapItem
          {
            Caption = mapItem.Caption,
            Coordinate = mapItem.Coordinate,
            Command = mapItem.Command,
            IsVisible = true,
            Type = mapItem.Type
          }
        });
        return;
      }
      List<MapItem> list = new List<MapItem>();
      // Any TypeShop value other than the three cases below leaves the list empty.
      switch (TypeShop)
      {
        case StoreItemViewModel.TypeShop.Unknown:
          list.AddRange(Stores.Select(store => new MapItem
          {
            Caption = store.ShopName,
            Coordinate = store.Coordinate,
            Type = store.Type,
            IsVisible = true
          }));
          break;
        case StoreItemViewModel.TypeShop.VD:
          list.AddRange(Stores.Where(store => store.Type == StoreItemViewModel.TypeShop.VD).Select(store => new MapItem
          {
            Caption = store.ShopName,
            Coordinate = store.Coordinate,
            Type = store.Type,
            IsVisible = true
          }));
          break;
        case StoreItemViewModel.TypeShop.DalroTro:
          list.AddRange(Stores.Where(store => store.Type == StoreItemViewModel.TypeShop.DalroTro).Select(store => new MapItem
          {
            Caption = store.ShopName,
            Coordinate = store.Coordinate,
            Type = store.Type,
            IsVisible = true
          }));
          break;
      }
      MapItems = list;
    }

    /// <summary>
    ///     Initializes the store list
    /// </summary>
    public void Init(StoreItemViewModel.TypeShop typeShop = StoreItemViewModel.TypeShop.Unknown)
    {
      IsLoading = true;
      LoadLock = new object();
      TypeShop = typeShop;
      AsyncLoad();
    }

    public void AsyncLoad()
    {
      DbKey = "static_stores";
      CenterMap = Constants.CenterOfHolland;
      try
      {
        WebAsyncLoad(string.Format("{0}/{1}/1.5/GetStores/", "http://api.example/", "StoreService"), delegate(string content, string dbKey, bool fromWebservice)
        {
          // These locals shadow the fields of the same names; the fields are only set through the
          // Stores property below.
          var stores = JsonConvert.DeserializeObject<Stores>(content);
          var allStores = stores.Select(store => new StoreItemViewModel
          {
            Id = store.Id,
            Brand = store.Brand,
            Type = StoreHelper.GetTypeShop(store.Brand),
            Coordinate = new GeoPoint
            {
              Latitude = store.Latitude,
              Longitude = store.Longitude
            },
            ShopName = store.Name
          }).ToList();
          DataSingleton.StoresList.storeList = allStores;
          Stores = allStores;
          // Only content just fetched from the web is cached, with an expiry one hour after the
          // current UTC time; a failed save is logged and does not stop the screen refresh.
          if (fromWebservice)
          {
            try
            {
              DbSave(dbKey, content, DateTime.UtcNow.AddHours(1));
            }
            catch (Exception ex)
            {
              Logger.Log(ex, GetType().FullName);
            }
          }
          _screen.refreshStores(Stores);
        }, DbKey, true);
      }
      catch (Exception)
      {
      }
    }

    void FilterByTypeShop()
    {
      // Unknown means no filtering; an empty full list leaves stores as it is.
      if (allStores == null || TypeShop == StoreItemViewModel.TypeShop.Unknown)
      {
        stores = allStores;
        return;
      }
      if (allStores.Any())
      {
        stores = allStores.Where(store => store.Type == TypeShop).ToList();
      }
    }
  }
}
