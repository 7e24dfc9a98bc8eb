/*
 * Pairs a URL string with a user-agent string; both start as null.
 */
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Core.Services
{
	public class MyUrl
	{
		public MyUrl()
		{
		}

		public string Url{ get; set; }
		public string UserAgent{ get; set; }
	}
}
