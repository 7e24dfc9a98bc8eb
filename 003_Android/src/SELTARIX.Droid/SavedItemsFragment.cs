/*
 * Shows the wish list page inside the shared web view fragment.
 */
using Android.OS;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// Fragment for the webview
	/// </summary>
	public class SavedItemsFragment : WebViewFragment
	{
		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			// Assigned before calling the base so the start URL is already set when the base
			// builds its view.
			StartUrl = SELTARIX.Core.ViewModels.CategoryList.HomePage.WishList;
			return base.OnCreateView(layoutInflater, viewGroup, bundle);
		}
	}
}
