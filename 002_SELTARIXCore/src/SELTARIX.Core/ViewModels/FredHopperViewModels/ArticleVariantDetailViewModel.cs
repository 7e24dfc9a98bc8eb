/*
 * Holds one color variant of an article: its name, a color image link and a variant image link.
 * ArticleDetailViewModel creates one per entry in an article's ColorVariants and copies these
 * three fields from it.
 */
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.FredHopperViewModels
{
    public class ArticleVariantDetailViewModel : BaseViewModel
    {
        public ArticleVariantDetailViewModel()
        {
        }

		string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }
		string colorImage;
        public string ColorImage
        {
            get { return colorImage; }
            set
            {
                colorImage = value;
            }
        }
        string variantImage;
        public string VariantImage
        {
            get { return variantImage; }
            set
            {
                variantImage = value;
            }
        }
    }
}
