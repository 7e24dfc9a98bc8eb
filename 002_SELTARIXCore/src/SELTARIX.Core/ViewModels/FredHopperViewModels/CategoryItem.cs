/*
 * Holds one category's name, integer link id, lister URL, and square and long image links, plus a
 * CategoryList reference in Parent. Every property is a plain getter and setter with no checks or
 * conversion.
 */
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.FredHopperViewModels
{
    public class CategoryItem : BaseViewModel
    {
        public CategoryItem()
        {
        }
		string categoryName;
         public string CategoryName
        {
            get {return categoryName;}
            set {categoryName = value;}
        }
		int categoryLinkId;
         public int CategoryLinkId
        {
            get {return categoryLinkId;}
            set {categoryLinkId = value;}
        }
		string categoryListerUrl;
         public string CategoryListerUrl
        {
            get {return categoryListerUrl;}
            set {categoryListerUrl = value;}
        }
		string categorySquareImage;
         public string CategorySquareImage
        {
            get {return categorySquareImage;}
            set {categorySquareImage = value;}
        }
		string categoryLongImage;
         public string CategoryLongImage
        {
            get {return categoryLongImage;}
            set {categoryLongImage = value;}
        }
        /// <summary>
        /// Only stored here; nothing in this class sets or reads it.
        /// </summary>
        CategoryList parent;
        public CategoryList Parent
        {
            get { return parent; }
            set {parent = value; }
        }
    }
}
