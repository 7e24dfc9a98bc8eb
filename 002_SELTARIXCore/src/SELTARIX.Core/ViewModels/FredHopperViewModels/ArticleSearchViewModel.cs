/*
 * Holds the text typed into an article search and a hint to show with it. It has no loading logic,
 * and nothing in this class sets either value.
 */
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.FredHopperViewModels
{
    public class ArticleSearchViewModel : BaseViewModel
    {
        public ArticleSearchViewModel()
        {
        }
		string searchString;
        public string SearchString
        {
            get { return searchString; }
            set
            {
                searchString = value;
            }
        }
        string searchHint;
        public string SearchHint
        {
            get { return searchHint; }
            set
            {
                searchHint = value;
            }
        }
    }
}
