/*
 * Exposes one readable and writable integer holding the badge amount.
 */
namespace SELTARIX.Core.Services {
	
	
	public interface IBagdeService {
		
		int BadgeAmount {
			get;
			set;
		}
	}
}
