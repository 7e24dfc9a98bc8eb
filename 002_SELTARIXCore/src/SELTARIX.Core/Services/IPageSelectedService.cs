/*
 * Gets or sets the Type of the selected page view model.
 */
namespace SELTARIX.Core.Services {
	using System;
	
	
	public interface IPageSelectedService {
		
		Type SelectedPageViewModelType {
			get;
			set;
		}
	}
}
