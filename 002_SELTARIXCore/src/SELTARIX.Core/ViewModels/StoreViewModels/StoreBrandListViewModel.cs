/*
 * Fetches all store brands from the store service and maps each one into a StoreBrandItemViewModel
 * that holds only its id and name. Init creates LoadLock and starts the request. The callback
 * replaces Brands with a new list and, when its flag is set, saves the raw JSON for one hour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using SELTARIX.Core.ViewModels.StoreViewModels;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreBrandListViewModel : BaseViewModel
    {
        private List<StoreBrandItemViewModel> _brands;

        public List<StoreBrandItemViewModel> Brands
        {
            get { return _brands; }
            set { _brands = value; }
        }

        public void Init()
        {
            LoadLock = new Object();
            LoadDownStoreBrandInBackground();
        }

        private void LoadDownStoreBrandInBackground()
        {
            // DbKey is a fixed string with no id in it, unlike the per-brand key storesbrand_<id>
            // used by StoreBrandDetailViewModel.
            DbKey = string.Format("static_storesbrand");

            WebAsyncLoad("http://locations.example/" + "/" + "StoreService" + "/1.5/GetStoreBrands", (cb, key, shouldStore) =>
            {
                var retrievedBrands = JsonConvert.DeserializeObject<StoreBrands>(cb);

                Brands = retrievedBrands.Select(storeBrand => new StoreBrandItemViewModel
                {
                    BrandId = storeBrand.BrandId,
                    BrandName = storeBrand.BrandName,
                }).ToList();

                if (shouldStore)
                {
                    DbSave(key, cb, DateTime.UtcNow.AddHours(1));
                }
            });
        }
    }
}
