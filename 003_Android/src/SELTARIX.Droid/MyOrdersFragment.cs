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
			var sharedPref = this.Activity.GetSharedPreferences(Activity.PackageName, 
            FileCreationMode.Private);

			//Check de url om te kijken of de gebruiker is ingelogd of niet
			String targetUrl = MainActivity.SharedInstance.checkCredentials();
			
			if (!String.IsNullOrEmpty(targetUrl)) 
			{                    
				StartUrl = String.Format("{0}{1}&targetUrl=/account/orderhistory.jsf", "https://m.shop.example/silent/login.jsf?sessionToken=", targetUrl);
			}
				return base.OnCreateView(layoutInflater, viewGroup, bundle);
		}
	}
}
