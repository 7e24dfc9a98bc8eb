/*
 * Screen callback that receives a list of StoreItemViewModel entries to refresh.
 */
namespace SELTARIX.Core.ViewModels.StoreViewModels {
	using System.Collections.Generic;
	
	
	public interface IStoreListScreen {
		
		void refreshStores(List<StoreItemViewModel> Stores);
	}
}
