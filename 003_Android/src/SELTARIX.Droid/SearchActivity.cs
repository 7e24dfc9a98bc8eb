/*
 * Receives search intents and, without setting any layout, finishes itself and forwards the query
 * according to MainActivity.SharedInstance.CurrentSearchType. Product searches open a
 * WebViewActivity on the home page's search URL. Store searches start MapSearchActivity with the
 * query under the same "query" extra.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using SELTARIX.Core;
using SELTARIX.Core.ViewModels;

using Rallara.StoreLocator.DataExport.v20;

using Rallara.Android.Graphics;

using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Net;

namespace SELTARIX.Droid
{
    [Activity(Label = "@string/search_activity_label", ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionSearch })]
    [MetaData("android.app.searchable", Resource = "@xml/searchable")]

    public class SearchActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Obtain the action and corresponding search query

            string _query = this.Intent.GetStringExtra("query");

            // A search type that matches neither case leaves this activity open with nothing
            // forwarded.
            switch(MainActivity.SharedInstance.CurrentSearchType)
            {
                case MainActivity.SearchType.Products:
                    {
                        // Finish comes before StartActivity. The new activity still starts, and
                        // this one does not stay in the back stack.
                        Finish();
                        // The query is URL-encoded before being appended, so a space becomes "+".
                        // A null query appends nothing to SearchPage.
                        StartActivity(WebViewActivity.CreateIntent(this, GetString(Resource.String.menu_search_label), CategoryList.HomePage.SearchPage + System.Net.WebUtility.UrlEncode(_query)));
                    }
                    break;

                case MainActivity.SearchType.Stores:
                    {
                        Finish();
                        // The query is passed on under the same "query" key that this activity
                        // reads.
                        Intent intent = new Intent(Intent.ActionSearch, null, this, typeof(MapSearchActivity));
                        intent.PutExtra("query", _query);
                        this.StartActivity(intent);
                    }
                    break;
            }
        }
    }
}
