/*
 * Represents one store in a list, with its name, brand, id, coordinate, location text and shop
 * type. Through IComparable it orders stores alphabetically by ShopName, so lists of them can be
 * sorted.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreItemViewModel : BaseViewModel, IComparable
    {
        /// <summary>
        /// Unknown is 0, the default value, so a new StoreItemViewModel has Type Unknown until
        /// something sets it.
        /// </summary>
        public enum TypeShop
        {
            VD = 1, DalroTro = 2, Unknown = 0
        }

        public StoreItemViewModel()
        {

        }
        private TypeShop _type;

        public TypeShop Type
        {
            get { return _type; }
            set { _type = value; }
        }

        private GeoPoint _coordinate;

        public GeoPoint Coordinate
        {
            get { return _coordinate; }
            set { _coordinate = value; }
        }

        private string _shopName;

        public string ShopName
        {
            get { return _shopName; }
            set { _shopName = value; }
        }

        private string _brand;

        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }

        private int _id;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _locationinfo;

        public string LocationInfo
        {
            get { return _locationinfo; }
            set { _locationinfo = value; }
        }

        /// <summary>
        /// Compares ShopName with the culture-aware string.CompareTo, so Amsterdam sorts before
        /// Breda. An argument that is not a StoreItemViewModel throws InvalidCastException. A null
        /// argument, or a null ShopName on this instance, throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return ShopName.CompareTo(((StoreItemViewModel)obj).ShopName);
        }
    }
}
