/*
 * Numbers the thirteen menu icon kinds in sequence from 0 to 12.
 */
namespace SELTARIX.Core.Helpers {
	
	
	public enum MenuIconsEnum {
		BACK = 0,
		UP = 1,
		NEXT = 2,
		SYNC = 3,
		SOCIAL = 4,
		SHOPS = 5,
		SETTINGS = 6,
		FOLDERS = 7,
		CART = 8,
		CONTACT = 9,
		NEARBY = 10,
		SELTARIX = 11,
		LAPLACE = 12,
	}
}
