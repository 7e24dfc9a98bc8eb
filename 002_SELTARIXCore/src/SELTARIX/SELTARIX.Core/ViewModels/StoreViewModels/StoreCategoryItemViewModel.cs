using System.Windows.Input;
using System.Security.Cryptography.X509Certificates;
using RestSharp;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using Newtonsoft.Json;
using System.Json;
using SELTARIX.Core.Helpers.WebServices;
using SELTARIX.Core.Repositories;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;
using System.Net.Http;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.SupportFoundViewModels;
using SELTARIX.Core.ViewModels.EventsViewModels;
using SELTARIX.Core.ViewModels.StoreViewModels;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreCategoryItemViewModel : BaseViewModel
    {
        private string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        private StoreItemViewModel.TypeShop _typeShop;

        public StoreItemViewModel.TypeShop TypeShop
        {
            get { return _typeShop; }
            set { _typeShop = value; }
        }

        private ICommand _showShopList;

        public ICommand ShowShopList
        {
            get { return _showShopList; }
            set { _showShopList = value; }
        }

    }
}
