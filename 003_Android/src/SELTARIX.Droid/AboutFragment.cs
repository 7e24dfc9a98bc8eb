/*
 * Shows the static about page, inflated without attaching it to the container, with the app's
 * custom fonts applied to its views.
 */
using Android.OS;
using Android.Views;
using Rallara.Android.Graphics;

namespace SELTARIX.Droid
{
	/// <summary>
	/// About the app.
	/// </summary>
	public class AboutFragment : Android.Support.V4.App.Fragment
	{
		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = (ViewGroup)layoutInflater.Inflate (Resource.Layout.fragment_about, viewGroup, false);
			Fonts.ApplyCustomFonts (rootView);
			return rootView;
		}
	}
}
