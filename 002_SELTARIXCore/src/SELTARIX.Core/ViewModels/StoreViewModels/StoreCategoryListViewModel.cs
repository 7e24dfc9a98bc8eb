/*
 * Builds a fixed, hard-coded menu of three store categories, with no network or cache access. Init
 * creates a new list each time and assigns it to ShopCategorys, so calling it twice yields a fresh
 * list of three rather than six entries.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using Newtonsoft.Json;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;
using System.Net.Http;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.StoreViewModels;
using SELTARIX.Core;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreCategoryListViewModel : BaseViewModel
    {
        private List<StoreCategoryItemViewModel> _shopCategorys;

        public List<StoreCategoryItemViewModel> ShopCategorys
        {
            get { return _shopCategorys; }
            set { _shopCategorys = value; }
        }

        public void Init()
        {
            var stores = new List<StoreCategoryItemViewModel>();
            
            stores.Add(new StoreCategoryItemViewModel
            {
                DisplayName = string.Format("Toon alle V&D vestigingen"),
                TypeShop = StoreItemViewModel.TypeShop.VD
            });
            stores.Add(new StoreCategoryItemViewModel
            {
                DisplayName = string.Format("Toon alle DalroTro vestigingen"),
                TypeShop = StoreItemViewModel.TypeShop.DalroTro
            });
            // The third entry uses TypeShop.Unknown, the enum's zero value, instead of a brand.
            // string.Format gets no arguments here, so the text passes through unchanged, but a
            // brace in it would throw FormatException.
            stores.Add(new StoreCategoryItemViewModel
            {
                DisplayName = string.Format("Bij u in de buurt"),
                TypeShop = StoreItemViewModel.TypeShop.Unknown
            });
            ShopCategorys = stores;
        }
    }
}
