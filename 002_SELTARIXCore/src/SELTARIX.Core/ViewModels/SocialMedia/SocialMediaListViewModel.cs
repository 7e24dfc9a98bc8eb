/*
 * Loads a list of social media links from the store service and turns each one into a
 * SocialMediaItemViewModel. Init creates the load lock and then starts the request. The callback
 * deserializes the JSON and replaces SocialMediaItems. When its flag asks for it, the callback
 * also saves the raw JSON under the key it is given.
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

namespace SELTARIX.Core.ViewModels.SocialMedia
{
    public class SocialMediaListViewModel : BaseViewModel
    {

        private List<SocialMediaItemViewModel> _socialMediaItems;

        public List<SocialMediaItemViewModel> SocialMediaItems
        {
            get
            {
                return _socialMediaItems;
            }

            set
            {
                _socialMediaItems = value;
            }
        }

        /// <summary>
        /// A new LoadLock object is assigned before the load starts, so each Init gives the load a
        /// fresh lock.
        /// </summary>
        public void Init()
        {
            LoadLock = new Object();
            LoadSocialMediaLinksInBackground();
        }

        private void LoadSocialMediaLinksInBackground()
        {
            DbKey = string.Format("static_social");
            WebAsyncLoad("http://locations.example/" + "/" + "StoreService" + "/1.5/SocialMediaLinks", (cb, key, shouldStore) =>
            {
                var links = JsonConvert.DeserializeObject<SocialMediaLinks>(cb);

                SocialMediaItems = links.Select(socialmedia => new SocialMediaItemViewModel
                {
                    Link = string.Format("http://{0}", socialmedia.Link),
                    Name = socialmedia.Name,
                    PictureLink = socialmedia.PictureLink,
                }).ToList();

                // Only the raw response string is saved, and it is stamped to expire one hour
                // after the current UTC time.
                if (shouldStore)
                {
                    DbSave(key, cb, DateTime.UtcNow.AddHours(1));
                }
            });
        }
    }
}
