/*
 * Base fragment that builds a FragmentTabHost from the TabHostLayout. It sets up the tab host with
 * the child fragment manager and the real tab content container. It then has the subclass add its
 * tabs before fonts are applied. MyVDFragment supplies two tabs, for the profile and for styles.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using Android.Support.V4.App;
using Android.Content;

namespace SELTARIX.Droid
{
	public abstract class TabHostFragment : Android.Support.V4.App.Fragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var tabHost = inflater.Inflate(Resource.Layout.TabHostLayout, null).JavaCast<FragmentTabHost>();
			// Setup has to come before CreateTabs, because tabs are added to this host and its
			// child fragment manager.
			tabHost.Setup(Activity, ChildFragmentManager, Resource.Id.TabHostLayout_RealTabContent);

			CreateTabs(inflater, tabHost);

			Fonts.ApplyCustomFonts(tabHost);

			return tabHost;
		}

		protected abstract void CreateTabs(LayoutInflater inflater, FragmentTabHost tabHost);

		/// <summary>
		/// Inflates a custom tab indicator, sets its title, and registers the fragment type for the
		/// tag as a Java class with no arguments bundle.
		/// </summary>
		protected void CreateTab(LayoutInflater inflater, FragmentTabHost tabHost, string tag, string text, Type fragmentType)
		{
			var tabView = inflater.Inflate(Resource.Layout.TabHostTab, null);
			tabView.FindViewById<TextView>(Android.Resource.Id.Title).Text = text;
			tabHost.AddTab(tabHost.NewTabSpec(tag).SetIndicator(tabView), Java.Lang.Class.FromType(fragmentType), null);
		}
	}

	public class MyVDFragment : TabHostFragment
	{
		protected override void CreateTabs(LayoutInflater inflater, FragmentTabHost tabHost)
		{
			// Tabs appear in the order they are added: profile first, then styles.
			CreateTab(inflater, tabHost, "profile", "Profiel", typeof(MyProfileFragment));
			CreateTab(inflater, tabHost, "preferences", "Mijn stijl", typeof(MyStylesFragment));
		}
	}
}
