/*
 * Shows a web page inside a fragment: when the view is created it inflates the web view layout,
 * fills the view fields, configures the WebView with this fragment as its progress screen and
 * loads StartUrl. The back and progress methods then forward to the WebView and progress bar, so
 * they rely on OnCreateView having run first.
 */
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace SELTARIX.Droid
{
	/// <summary>
	/// A web page inside the main screen; the subclasses set StartUrl before it shows.
	/// </summary>
	public class WebViewFragment : Android.Support.V4.App.Fragment, IProgressScreen
	{
		protected WebView _webView;
		protected ProgressBar _webProgressBar;

		public string StartUrl { get; set; }

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = (ViewGroup)layoutInflater.Inflate (Resource.Layout.activity_webView, viewGroup, false);
			// Nothing else in this class assigns _webView or _webProgressBar, so the configure and
			// load steps after this depend on it.
			Utility.AutoWireViews (this, rootView);
			Utility.Configure (_webView, Activity, this);
			_webView.LoadUrl (StartUrl);
			return rootView;
		}

		public bool CanGoBack ()
		{
			// Gives false instead of throwing before the view has been created.
			return _webView != null && _webView.CanGoBack ();
		}

		public void GoBack ()
		{
			_webView.GoBack ();
		}

		public void SetProgress (int progress)
		{
			_webProgressBar.Progress = progress;
		}

		public void SetProgressBarVisibility (bool visible)
		{
			_webProgressBar.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}
	}
}
