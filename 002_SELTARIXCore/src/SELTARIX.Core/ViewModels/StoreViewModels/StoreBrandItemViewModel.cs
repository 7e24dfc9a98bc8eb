/*
 * Carries the id and display name of one store brand for a brand list. StoreBrandListViewModel
 * fills both from the service response, and this class adds no logic beyond plain get and set.
 */
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreBrandItemViewModel : BaseViewModel
    {
        private int _brandId;
        public int BrandId 
        { 
            get { return _brandId; }
            set { _brandId = value; }
        }

        private string _brandName;
        public string BrandName
        {
            get { return _brandName; }
            set { _brandName = value; }
        }
    }
}
