/*
 * Holds one folder entry (link, medium and small picture links, display name), built by FolderList
 * from the active-folders response.
 */
using System;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.FolderViewModels
{
    public class FolderItem : BaseViewModel
    {
        public FolderItem()
        {
        }
		string url;
         public string Url
        {
            get {return url;}
            set {url = value;}
        }
		string pictureMedium;
         public string PictureMedium
        {
            get {return pictureMedium;}
            set {pictureMedium = value;}
        }
		string pictureSmall;
         public string PictureSmall
        {
            get {return pictureSmall;}
            set {pictureSmall = value;}
        }
		string name;
         public string Name
        {
            // Removes every "amp;" on each read, so a stored "A &amp; B" reads as "A & B"; reading
            // before Name is set throws, because name is still null.
            get {return name.Replace("amp;","");}
            set {name = value;}
        }
    }
}
