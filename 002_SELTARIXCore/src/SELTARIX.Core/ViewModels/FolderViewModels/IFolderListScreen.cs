/*
 * Screen callback that receives a list of FolderItem values to redisplay.
 */
namespace SELTARIX.Core.ViewModels.FolderViewModels {
	using System.Collections.Generic;
	
	
	public interface IFolderListScreen {
		
		void refresh(List<FolderItem> Folders);
	}
}
