/*
 * Before the base web view is created, when MainActivity reports a session token, points StartUrl
 * at a silent-login page that carries the token and forwards to the account order history.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Rallara.StoreLocator.DataExport.v20;

using Android.Content;
using Android.Preferences;


namespace SELTARIX.Droid
{
	public class MyOrdersFragment : WebViewFragment
	{
		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			//Check de url om te kijken of de gebruiker is ingelogd of niet
			String sessionToken = MainActivity.SharedInstance.checkCredentials();
			
			// With a null or empty token StartUrl keeps whatever value it already had.
			if (!String.IsNullOrEmpty(sessionToken)) 
			{                    
				StartUrl = String.Format("{0}{1}&targetUrl=/account/orderhistory.jsf", "https://m.shop.example/silent/login.jsf?sessionToken=", sessionToken);
			}
				return base.OnCreateView(layoutInflater, viewGroup, bundle);
		}
	}
}
