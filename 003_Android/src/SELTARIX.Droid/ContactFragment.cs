/*
 * Shows the FAQ button and a list of social media links. The links are polled from
 * SocialMediaListViewModel on a pool thread, then the list and its tap handler are set on the UI
 * thread.
 */
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using SELTARIX.Core.ViewModels.SocialMedia;

namespace SELTARIX.Droid
{
	/// <summary>
	/// The contact page: the FAQ, and the store's social media pages.
	/// </summary>
	[IndexedViews("Contact")]
	public class ContactFragment : Android.Support.V4.App.Fragment
	{
		Button _faqButton;
		ListView _socialMediaList;

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = (ViewGroup)layoutInflater.Inflate (Resource.Layout.fragment_contact, viewGroup, false);
			Utility.AutoWireViews (this, rootView);
			Fonts.ApplyCustomFonts (rootView);
			_faqButton.Click += (sender, e) => StartActivity (new Intent (Activity, typeof(FAQActivity)));

			var socialMedia = new SocialMediaListViewModel ();
			socialMedia.Init ();
			// the view model hands its links over without telling anyone: wait for them on a worker
			ThreadPool.QueueUserWorkItem (o => {
				// Polls every 20 ms at most 500 times, about 10 seconds. If the items are still
				// null after that, the list stays empty.
				for (var i = 0; i < 500 && socialMedia.SocialMediaItems == null; i++) {
					Thread.Sleep (20);
				}
				var links = socialMedia.SocialMediaItems;
				if (links != null) {
					// The fragment may have been detached by then, and Activity is null. In that
					// case nothing is shown.
					Activity?.RunOnUiThread (() => {
						_socialMediaList.Adapter = new ArrayAdapter<string> (Activity, Resource.Layout.ListItemText, links.Select (link => link.Name).ToList ());
						// The tap handler indexes the same captured links that fill the adapter,
						// so positions match.
						_socialMediaList.ItemClick += (sender, e) => StartActivity (WebViewActivity.CreateIntent (Activity, links [e.Position].Name, links [e.Position].Link));
					});
				}
			});
			return rootView;
		}
	}
}
