/*
 * Screen callback that is passed a list of MessageItemViewModel objects.
 */
namespace SELTARIX.Core.ViewModels.MessageViewModels {
	using System.Collections.Generic;
	
	
	public interface IMessageScreen {
		
		void getMessages(List<MessageItemViewModel> Messages);
	}
}
