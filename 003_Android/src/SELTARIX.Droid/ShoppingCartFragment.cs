/*
 * Picks the cart URL and sets the action bar title before the base WebViewFragment builds its
 * view, so StartUrl must be assigned before the base call. With a login session token, the
 * silent-login page forwards to the cart. Without a token, or if the credential check throws, the
 * plain cart page is loaded.
 */
using System;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;

namespace SELTARIX.Droid
{
	public class ShoppingCartFragment : WebViewFragment
	{
		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Android.OS.Bundle bundle)
		{
			ActionBarActivity activity = Activity as ActionBarActivity;
			activity.SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(Activity, GetString(Resource.String.shoppingCart_title));

			// Every path through the try/catch below overwrites this value.
			StartUrl = SELTARIX.Core.ViewModels.CategoryList.HomePage.ShoppingCart;
			try {
				var loginSessionToken  = MainActivity.SharedInstance.checkCredentials ();

				if (!System.String.IsNullOrEmpty(loginSessionToken)) {
					// The token is escaped so that characters such as & or + can't break the query
					// string.
					StartUrl = string.Format("{0}{1}&targetUrl=/checkout/cart.jsf", "https://m.webshop.example/silent/login.jsf?sessionToken=", System.Uri.EscapeDataString(loginSessionToken)); 
				} else {
					StartUrl = string.Format ("https://m.webshop.example/checkout/cart.jsf");
				}
			}catch (System.Exception){
				StartUrl = string.Format("https://m.webshop.example/checkout/cart.jsf"); 
			}

			return base.OnCreateView (layoutInflater, viewGroup, bundle);
		}

	}
}
