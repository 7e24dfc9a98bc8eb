/*
 * Screen callback that receives a v15 StoreDetail to refresh its view.
 */
namespace SELTARIX.Core.ViewModels.StoreViewModels {
	using Rallara.StoreLocator.DataExport.v15;
	
	
	public interface IStoreDetailScreen {
		
		void refreshStoreDetail(StoreDetail storeDetail);
	}
}
