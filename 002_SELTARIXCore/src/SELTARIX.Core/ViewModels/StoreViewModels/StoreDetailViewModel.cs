/*
 * Loads the full details of one store by id and spreads them over bindable properties: address,
 * coordinate, a weekly opening schedule, notes and picture data. Init creates LoadLock and calls
 * AsyncLoad, which resets HasLoaded, requests the store service and handles the JSON in a
 * callback. The callback fills the properties, saves the raw JSON for one hour when asked, sets
 * the map centre and HasLoaded, and finally hands the deserialized StoreDetail to the screen
 * passed to the constructor. AsyncLoad is public, so it can be called again to reload the same
 * store or another one.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.StoreViewModels
{
    public class StoreDetailViewModel : BaseViewModel, IMapService
    {
        /// <summary>
        /// The screen is called back once per successful load and is not null-checked, so a null
        /// screen makes the callback throw at its last step.
        /// </summary>
        private IStoreDetailScreen _currentScreen;

        /// <summary>
        /// The screen is kept for the life of the view model and receives refreshStoreDetail after
        /// every load that gets data.
        /// </summary>
        public StoreDetailViewModel(IStoreDetailScreen screen)
        {
            _currentScreen = screen;
        }

        private int _storeid;

        public int StoreId
        {
            get { return _storeid; }
            set { _storeid = value; }
        }

        private string _brand;

        public string Brand
        {
            get { return _brand; }
            set { _brand = value; }
        }
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The field is named _department while the property is plural. AsyncLoad copies
        /// StoreDetail.Departments into it as a single string.
        /// </summary>
        private string _department;

        public string Departments
        {
            get { return _department; }
            set { _department = value; }
        }

        private string _street;

        public string Street
        {
            get { return _street; }
            set { _street = value; }
        }

        private string _streetNumber;

        public string StreetNumber
        {
            get { return _streetNumber; }
            set { _streetNumber = value; }
        }

        private string _postalCode;

        public string Postalcode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        private string _city;

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        private string _province;

        public string Province
        {
            get { return _province; }
            set { _province = value; }
        }

        private GeoPoint _coordinate;

        public GeoPoint Coordinate
        {
            get { return _coordinate; }
            set { _coordinate = value; }
        }

        /// <summary>
        /// Each weekday Opening is rebuilt as a new object on every load from the matching start
        /// and end fields of StoreDetail, so earlier instances are not updated in place.
        /// </summary>
        private Opening _mondayOpening;

        public Opening Monday
        {
            get { return _mondayOpening; }
            set { _mondayOpening = value; }
        }

        private Opening _tuesdayOpening;

        public Opening Tuesday
        {
            get { return _tuesdayOpening; }
            set { _tuesdayOpening = value; }
        }

        private Opening _wednesdayOpening;

        public Opening Wednesday
        {
            get { return _wednesdayOpening; }
            set { _wednesdayOpening = value; }
        }

        private Opening _thursdayOpening;

        public Opening Thursday
        {
            get { return _thursdayOpening; }
            set { _thursdayOpening = value; }
        }

        private Opening _fridayOpening;

        public Opening Friday
        {
            get { return _fridayOpening; }
            set { _fridayOpening = value; }
        }

        private Opening _saturdayOpening;

        public Opening Saturday
        {
            get { return _saturdayOpening; }
            set { _saturdayOpening = value; }
        }

        private Opening _sundayOpening;

        public Opening Sunday
        {
            get { return _sundayOpening; }
            set { _sundayOpening = value; }
        }

        private string _notes;

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        private string _pictureGuid;

        public string PictureGuid
        {
            get { return _pictureGuid; }
            set { _pictureGuid = value; }
        }

        private string _pictureName;

        public string PictureName
        {
            get { return _pictureName; }
            set { _pictureName = value; }
        }

        private string _picture;

        public string Picture64
        {
            get { return _picture; }
            set { _picture = value; }
        }

        /// <summary>
        /// This starts as an empty list and AsyncLoad never fills it, so it stays empty unless
        /// another caller assigns it. GotSpecialHours likewise stays false.
        /// </summary>
        private List<StoreOpeningHoursDetailViewModel> _specialOpeningHours = new List<StoreOpeningHoursDetailViewModel>();

        public List<StoreOpeningHoursDetailViewModel> SpecialOpeningHours
        {
            get { return _specialOpeningHours; }
            set { _specialOpeningHours = value; }
        }

        private bool _gotSpecialHours = false;

        public bool GotSpecialHours
        {
            get { return _gotSpecialHours; }
            set { _gotSpecialHours = value; }
        }

        /// <summary>
        /// This is also created empty and is not filled by AsyncLoad.
        /// </summary>
        private List<StoreBrandDetailViewModel> _brands = new List<StoreBrandDetailViewModel>();

        public List<StoreBrandDetailViewModel> Brands
        {
            get { return _brands; }
            set { _brands = value; }
        }

        private GeoPoint _centerMap;

        public GeoPoint CenterMap
        {
            get { return _centerMap; }
            set { _centerMap = value; }
        }

        private List<MapItem> _mapItems;

        public List<MapItem> MapItems
        {
            get { return _mapItems; }
            set { _mapItems = value; }
        }

        /// <summary>
        /// HasLoaded is false from the start of each AsyncLoad until its callback has filled the
        /// properties, and it stays false when the callback receives null.
        /// </summary>
        private bool _hasLoaded;

        public bool HasLoaded
        {
            get { return _hasLoaded; }
            set { _hasLoaded = value; }
        }

        /// <summary>
        /// LoadLock is replaced with a new object on every Init, before the request starts.
        /// </summary>
        public void Init(int storeId)
        {
            LoadLock = new Object();
            AsyncLoad(storeId);
        }

        public void AsyncLoad(int storeId)
        {
            // The key embeds the store id: store 42 gives static_store_42. It is passed to
            // WebAsyncLoad together with true as the trailing arguments.
            DbKey = string.Format("static_store_{0}", storeId);
            HasLoaded = false;
            WebAsyncLoad("http://locations.example/" + "/" + "StoreService" + "/1.5/GetStoreById?id=" + storeId, (cb, key, shouldStore) =>
            {
                // A null response ends the callback early: no property changes, nothing is saved,
                // HasLoaded stays false and the screen is not refreshed.
                if (cb == null)
                {
                    return;
                }
                var store = JsonConvert.DeserializeObject<StoreDetail>(cb);
                StoreId = store.Id;
                Brand = store.Brand;
                Name = store.Name;
                Departments = store.Departments;

                Street = store.Street;
                StreetNumber = store.StreetNumber;
                Postalcode = store.Postalcode;
                City = store.City;
                Province = store.Province;

                // Coordinate is a new GeoPoint on each load, built from the model's separate
                // latitude and longitude fields.
                Coordinate = new GeoPoint
                {
                    Longitude = store.Longitude,
                    Latitude = store.Latitude
                };

                Monday = new Opening
                {
                    EndTime = store.MondayEnd,
                    StartTime = store.MondayStart
                };
                Tuesday = new Opening
                {
                    EndTime = store.TuesdayEnd,
                    StartTime = store.TuesdayStart
                };
                Wednesday = new Opening
                {
                    EndTime = store.WednesdayEnd,
                    StartTime = store.WednesdayStart
                };
                Thursday = new Opening
                {
                    EndTime = store.ThursdayEnd,
                    StartTime = store.ThursdayStart
                };
                Friday = new Opening
                {
                    EndTime = store.FridayEnd,
                    StartTime = store.FridayStart
                };
                Saturday = new Opening
                {
                    EndTime = store.SaturdayEnd,
                    StartTime = store.SaturdayStart
                };
                Sunday = new Opening
                {
                    EndTime = store.SundayEnd,
                    StartTime = store.SundayStart
                };

                Notes = store.Notes;
                PictureGuid = store.PictureGuid;
                PictureName = store.PictureName;
                Picture64 = store.Picture64;


                // Only the raw JSON is saved, with an expiry one hour after the current UTC time,
                // and the save happens before HasLoaded turns true.
                if (shouldStore)
                {
                    DbSave(key, cb, DateTime.UtcNow.AddHours(1));
                }

                // The map centre is the fixed Constants.CenterOfHolland, not the store's own
                // Coordinate set above.
                CenterMap = Constants.CenterOfHolland;
                HasLoaded = true;
                // This runs last, so the screen sees a fully filled view model with HasLoaded
                // already true. The screen receives the StoreDetail model itself, not this view
                // model.
                _currentScreen.refreshStoreDetail(store);
            }, DbKey, true);
        }
    }
}
