/*
 * Lists the active folders from FolderList by name, and a tap opens the folder's Url in
 * WebViewActivity. FolderList answers through refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using SELTARIX.Core.ViewModels.FolderViewModels;

namespace SELTARIX.Droid
{
	/// <summary>
	/// The deals: the active folders; a folder opens its page.
	/// </summary>
	public class LeafletsFragment : Android.Support.V4.App.Fragment, IFolderListScreen
	{
		ListView _list;
		/// <summary>
		/// Starts empty, so _folders is never null for the tap handler.
		/// </summary>
		List<FolderItem> _folders = new List<FolderItem> ();

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = layoutInflater.Inflate (Resource.Layout.List, viewGroup, false);
			_list = rootView.FindViewById<ListView> (Android.Resource.Id.List);
			_list.ItemClick += (sender, e) => StartActivity (WebViewActivity.CreateIntent (Activity, _folders [e.Position].Name, _folders [e.Position].Url));
			new FolderList (this).Init ();
			return rootView;
		}

		public void refresh (List<FolderItem> Folders)
		{
			// _folders and the adapter are replaced together on the UI thread, so a tap's position
			// indexes the list that is shown.
			Activity.RunOnUiThread (() => {
				// A null answer shows an empty list.
				_folders = Folders ?? new List<FolderItem> ();
				_list.Adapter = new ArrayAdapter<string> (Activity, Resource.Layout.ListItemText, _folders.Select (folder => folder.Name).ToList ());
			});
		}
	}
}
