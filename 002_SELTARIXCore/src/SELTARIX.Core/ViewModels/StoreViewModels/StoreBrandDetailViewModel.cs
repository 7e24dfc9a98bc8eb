/*
 * Loads one store brand by id from the store service and exposes its stores twice: as
 * StoreItemViewModel entries and as map markers. Init fixes the map centre on
 * Constants.CenterOfHolland and then starts the request. The callback copies the brand's name and
 * id, builds Stores, derives MapItems from Stores, and saves the raw JSON for one hour when the
 * flag says so.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreBrandDetailViewModel : BaseViewModel, IMapService
    {
        private string _brandName;
        public string BrandName
        {
            get { return _brandName; }
            set { _brandName = value; }
        }

        private GeoPoint _centerMap;

        public GeoPoint CenterMap
        {
            get { return _centerMap; }
            set { _centerMap = value; }
        }
        private int _brandId;

        public int BrandId
        {
            get { return _brandId; }
            set { _brandId = value; }
        }

        private List<StoreItemViewModel> _stores;

        public List<StoreItemViewModel> Stores
        {
            get { return _stores; }
            set { _stores = value; }
        }

        private List<MapItem> _mapItems;

        public List<MapItem> MapItems
        {
            get { return _mapItems; }
            set { _mapItems = value; }
        }

        public void Init(int brandId)
        {
            CenterMap = Constants.CenterOfHolland;
            LoadDownStoreBrandInBackground(brandId);
        }

        /// <summary>
        /// LoadLock is created here rather than in Init, so every call to this method replaces it.
        /// The key embeds the id: brand 7 gives storesbrand_7.
        /// </summary>
        private void LoadDownStoreBrandInBackground(int brandId)
        {
            LoadLock = new Object();
            DbKey = string.Format("storesbrand_" + brandId);

            WebAsyncLoad("http://locations.example/" + "/" + "StoreService" + "/1.5/GetStoreBrandById?id=" + brandId, (cb, key, shouldStore) =>
            {
                var retrievedBrand = JsonConvert.DeserializeObject<StoreBrand>(cb);
                BrandName = retrievedBrand.BrandName;
                BrandId = retrievedBrand.BrandId;

                Stores = retrievedBrand.Stores.Select(store => new StoreItemViewModel
                {
                    Id = store.Id,
                    Brand = store.Brand,
                    Coordinate = new GeoPoint { Latitude = store.Latitude, Longitude = store.Longitude },
                    ShopName = store.Name
                }).ToList();

                // This must come after the Stores assignment because it reads Stores. The
                // StoreItemViewModel entries built above never set Type, so every marker gets
                // TypeShop.Unknown, the enum's zero value, and all markers start visible.
                MapItems = Stores.Select(place => new MapItem
                {
                    Caption = place.ShopName,
                    Coordinate = place.Coordinate,
                    Type = place.Type,
                    IsVisible = true
                }).ToList();

                if (shouldStore)
                {
                    DbSave(key, cb, DateTime.UtcNow.AddHours(1));
                }
            });
        }

    }
}
