/*
 * Exposes a settable list of MapItem entries; nothing here initialises it.
 */
namespace SELTARIX.Core.Services {
	using System.Collections.Generic;
	
	
	public interface IMapService {
		
		List<MapItem> MapItems {
			get;
			set;
		}
	}
}
