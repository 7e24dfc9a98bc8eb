/*
 * Adds nothing to WebViewFragment beyond the IndexedViews("OrderHistory") attribute and a public
 * parameterless constructor, so all its behaviour comes from the base class.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using SELTARIX.Core;

using Rallara.StoreLocator.DataExport.v20;

using Android.Support.V4.App;
using Android.Support.V7.App;

namespace SELTARIX.Droid
{
    [IndexedViews("OrderHistory")]
    public class OrderHistoryFragment : WebViewFragment
    {
        public OrderHistoryFragment()
        {
        }
    }
}
