/*
 * Screen callbacks that refresh a CategoryItem list and show an articles URL.
 */
namespace SELTARIX.Core.ViewModels {
	using System.Collections.Generic;
	using SELTARIX.Core.ViewModels.FredHopperViewModels;
	
	
	public interface ICategoryListScreen {
		
		void refreshCategoryList(List<CategoryItem> Categories);
		
		void showArticlesUrl(string url);
	}
}
