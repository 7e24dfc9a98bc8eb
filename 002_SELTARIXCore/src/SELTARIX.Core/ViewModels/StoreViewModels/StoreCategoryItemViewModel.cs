/*
 * Describes one entry in the store category menu: the text to show, the TypeShop it stands for,
 * and a command that opens the matching shop list.
 */
using System.Windows.Input;
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using Newtonsoft.Json;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;
using System.Net.Http;
using SELTARIX.Core.ViewModels;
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

        /// <summary>
        /// StoreCategoryListViewModel never assigns this, so it stays null unless the view or
        /// another caller sets it.
        /// </summary>
        private ICommand _showShopList;

        public ICommand ShowShopList
        {
            get { return _showShopList; }
            set { _showShopList = value; }
        }

    }
}
