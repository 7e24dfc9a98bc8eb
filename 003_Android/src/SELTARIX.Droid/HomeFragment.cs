/*
 * Greets the customer by first name when CustomerData.customerInf is set, or with a general
 * welcome otherwise. It then loads the voucher banner on a pool thread.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// The home page: a welcome, by name once logged in, and the customer's voucher banner.
	/// </summary>
	[IndexedViews("Home")]
	public class HomeFragment : Android.Support.V4.App.Fragment
	{
		TextView _welcomeText;
		ImageView _discountImage;

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = (ViewGroup)layoutInflater.Inflate (Resource.Layout.fragment_home, viewGroup, false);
			Utility.AutoWireViews (this, rootView);
			Fonts.ApplyCustomFonts (rootView);
			RefreshView ();
			return rootView;
		}

		public void RefreshView ()
		{
			// RefreshView is public and may run before OnCreateView has wired the views. In that
			// case it does nothing.
			if (_welcomeText == null) {
				return;
			}
			var customer = CustomerData.customerInf;
			_welcomeText.Text = customer == null ? GetString (Resource.String.home_welcome) : string.Format (GetString (Resource.String.home_welcome_name), customer.FirstName);
			_discountImage.Visibility = ViewStates.Visible;
			// Activity is read here on the calling thread, so the worker uses the activity of this
			// moment.
			var activity = Activity;
			System.Threading.ThreadPool.QueueUserWorkItem (o => Utility.RetrieveAndUpdateVoucher (activity, true, _discountImage, false));
		}
	}
}
