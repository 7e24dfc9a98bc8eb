/*
 * Fetches the active folders from the store service, turns each entry into a FolderItem and hands
 * the list to the screen given in the constructor. Init must run first: it sets LoadLock and
 * DbKey, then AsyncLoad passes LoadData to the base WebAsyncLoad as the callback, together with
 * DbKey and true for caching.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.FolderViewModels
{
    public class FolderList : BaseViewModel
    {
        IFolderListScreen folderScreen;

        public FolderList(IFolderListScreen folderScreen)
        {
            this.folderScreen = folderScreen;
		}

        string categoryName;
        public string CategoryName
        {
            get { return categoryName; }
            set
            {
                categoryName = value;
            }
        }
        List<FolderItem> folders = new List<FolderItem>();
        public List<FolderItem> Folders
        {
            get { return folders; }
            set
            {
                folders = value;
            }
        }

        public void Init()
        {
            LoadLock = new Object();
            DbKey = "static";
          
            AsyncLoad();
        }

        void AsyncLoad()
        {
            WebAsyncLoad(string.Format("{0}/{1}/1.5/GetActiveFolders", "http://shopfinder.example/", "StoreService"), LoadData, DbKey, true);
		}



        void LoadData(string s, string key, bool inCache)
        {
            // A null response is reported to the screen as a null list, so refresh must accept
            // null.
            if (s == null)
            {
                folderScreen.refresh(null);
                return;
            }
            var json_data = JsonConvert.DeserializeObject<Folders>(s);

            // Replaces the whole list on each load rather than appending to it.
            Folders = (from d in json_data select new FolderItem()
            {
    			Name=d.Name,
				PictureMedium = d.PictureMedium,
				PictureSmall = d.PictureSmall,
				Url = d.Url
            }).ToList();

            if (inCache)
            {
                // Caches the raw JSON under key for one minute from the current UTC time.
                DbSave(key, s, DateTime.UtcNow.AddMinutes(1));
            }
            folderScreen.refresh(Folders);
		}
    }

}
