/*
 * Exposes a readable and writable MyUrl value for a browser service.
 */
namespace SELTARIX.Core.Services {
	
	
	public interface IWebBrowserService {
		
		MyUrl Url {
			get;
			set;
		}
	}
}
