// Plain stand-in of the Android host (Mono.Android, support libraries v4/v7) for running the app here, not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Android.App.Activity
	{
		FragmentEngine support;

		internal FragmentEngine SupportFragments => support ??= new FragmentEngine (this, null);

		internal override IEnumerable<FragmentEngine> Engines => support == null ? base.Engines : base.Engines.Append (support);

		public FragmentManager SupportFragmentManager => new FragmentManager.Impl (SupportFragments);

		public void SupportInvalidateOptionsMenu () => InvalidateOptionsMenu ();

		public override void OnBackPressed ()
		{
			if (support != null && support.Pop (null, 0))
				return;
			base.OnBackPressed ();
		}
	}

	// Tabs whose content is a fragment made from its class when the tab is chosen.
	public class FragmentTabHost : TabHost
	{
		readonly List<(Java.Lang.Class cls, Bundle args)> classes = new List<(Java.Lang.Class, Bundle)> ();
		readonly Dictionary<int, Fragment> made = new Dictionary<int, Fragment> ();
		FragmentManager manager;
		int containerId;
		Fragment shown;

		public FragmentTabHost (Context context) : base (context) { }
		public FragmentTabHost (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public void Setup (Context context, FragmentManager manager, int containerId)
		{
			if (TabWidget == null)
				AddView (new TabWidget (context) { Id = ResourceTable.FrameworkIdBase + 19 }, 0);
			this.manager = manager;
			this.containerId = containerId;
		}

		public void AddTab (TabSpec tabSpec, Java.Lang.Class clss, Bundle args)
		{
			classes.Add ((clss, args));
			AddTab (tabSpec);
		}

		internal override void OnTabSelected (TabSpec spec)
		{
			int index = Tabs.IndexOf (spec);
			if (manager == null || index >= classes.Count)
				return;
			if (!made.TryGetValue (index, out var fragment)) {
				made [index] = fragment = (Fragment) Activator.CreateInstance (classes [index].cls.Type);
				fragment.Arguments = classes [index].args;
			}
			var tx = manager.BeginTransaction ();
			// The fragment of the previous tab is removed rather than detached as in the support
			// library; its instance stays in made and is added again when that tab returns.
			if (shown != null)
				tx.Remove (shown);
			tx.Add (containerId, fragment, spec.Tag);
			tx.Commit ();
			shown = fragment;
		}
	}
}

namespace Android.Support.V4.View
{
	public static class MenuItemCompat
	{
		public static Android.Views.View GetActionView (IMenuItem item) => item.ActionView;
	}

	public class ViewPager : ViewGroup
	{
		public ViewPager (Context context) : base (context) { }
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}
}

namespace Android.Support.V4.Widget
{
	// Its drawers are the children with layout_gravity start/left or end/right; a closed drawer is not on screen.
	public class DrawerLayout : ViewGroup
	{
		readonly List<IDrawerListener> listeners = new List<IDrawerListener> ();
		readonly HashSet<Android.Views.View> open = new HashSet<Android.Views.View> ();

		public DrawerLayout (Context context) : base (context) { }
		public DrawerLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public interface IDrawerListener : IJavaObject
		{
			void OnDrawerClosed (Android.Views.View drawerView);
			void OnDrawerOpened (Android.Views.View drawerView);
			void OnDrawerSlide (Android.Views.View drawerView, float slideOffset);
			void OnDrawerStateChanged (int newState);
		}

		public void SetDrawerListener (IDrawerListener listener)
		{
			listeners.Clear ();
			if (listener != null)
				listeners.Add (listener);
		}

		static int Side (Android.Views.View v) => v.Gravity switch { "start" or "left" => 3, "end" or "right" => 5, _ => 0 };

		Android.Views.View Drawer (Android.Views.View v) => Children.Contains (v) && Side (v) != 0 ? v
			: throw new Java.Lang.IllegalArgumentException ("View " + v + " is not a sliding drawer");

		/// <summary>
		/// Only the low three bits count, and start is always taken as left whatever the layout
		/// direction: GravityFlags.Start (0x800003) &amp; 7 is 3, the same side as left.
		/// </summary>
		Android.Views.View Drawer (int gravity) => Children.FirstOrDefault (c => Side (c) == (gravity & 7))
			?? throw new Java.Lang.IllegalArgumentException ("No drawer view found with gravity " + gravity);

		public bool IsDrawerOpen (Android.Views.View drawer) => open.Contains (drawer);
		public bool IsDrawerOpen (int drawerGravity) => Children.Any (c => Side (c) == (drawerGravity & 7) && open.Contains (c));
		/// <summary>
		/// Equal to IsDrawerOpen here because drawers never slide part way; the real call is also
		/// true while a drawer is partly shown.
		/// </summary>
		public bool IsDrawerVisible (int drawerGravity) => IsDrawerOpen (drawerGravity);

		public void OpenDrawer (Android.Views.View drawerView)
		{
			// Opening is instant: listeners hear OnDrawerOpened only, never OnDrawerSlide or
			// OnDrawerStateChanged as with the real layout.
			if (open.Add (Drawer (drawerView)))
				foreach (var l in listeners.ToList ())
					l.OnDrawerOpened (drawerView);
		}

		public void CloseDrawer (Android.Views.View drawerView)
		{
			if (open.Remove (Drawer (drawerView)))
				foreach (var l in listeners.ToList ())
					l.OnDrawerClosed (drawerView);
		}

		public void OpenDrawer (int gravity) => OpenDrawer (Drawer (gravity));
		public void CloseDrawer (int gravity) => CloseDrawer (Drawer (gravity));

		public void CloseDrawers ()
		{
			foreach (var d in open.ToList ())
				CloseDrawer (d);
		}

		internal override bool Shows (Android.Views.View child) => Side (child) == 0 || open.Contains (child);

		internal bool HasOpenDrawer => open.Count > 0;
	}
}

namespace Android.Support.V7.App
{
	using Android.Support.V4.App;
	using Android.Support.V4.Widget;

	public class AppCompatActivity : FragmentActivity
	{
		ActionBar bar;
		public ActionBar SupportActionBar => bar ??= new ActionBar.Impl (this);
	}

	public class ActionBarActivity : AppCompatActivity
	{
	}

	public abstract class ActionBar : Java.Lang.Object
	{
		internal bool HomeAsUp, HomeEnabled;
		public abstract string Title { get; set; }
		public abstract string Subtitle { get; set; }
		public Java.Lang.ICharSequence TitleFormatted { get => new Java.Lang.String (Title); set => Title = value?.ToString (); }
		public Java.Lang.ICharSequence SubtitleFormatted { get => Subtitle == null ? null : new Java.Lang.String (Subtitle); set => Subtitle = value?.ToString (); }
		public void SetHomeButtonEnabled (bool enabled) => HomeEnabled = enabled;
		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

		internal sealed class Impl : ActionBar
		{
			readonly Android.App.Activity activity;
			string title;
			internal Impl (Android.App.Activity activity) { this.activity = activity; }
			public override string Title { get => title ?? activity.Title; set => title = value ?? ""; }
			public override string Subtitle { get; set; }
		}
	}

	// The drawer indicator of the action bar's home button: it opens and closes the start drawer.
	public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
	{
		readonly DrawerLayout drawerLayout;

		public ActionBarDrawerToggle (Android.App.Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			this.drawerLayout = drawerLayout;
			activity.DrawerToggle = this;
		}

		public bool DrawerIndicatorEnabled { get; set; } = true;

		/// <summary>
		/// Does nothing; the real toggle redraws its indicator to match the drawer's state.
		/// </summary>
		public void SyncState () { }

		public bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item == null || item.ItemId != Android.Resource.Id.Home || !DrawerIndicatorEnabled)
				return false;
			if (drawerLayout.IsDrawerVisible ((int) GravityFlags.Start))
				drawerLayout.CloseDrawer ((int) GravityFlags.Start);
			else
				drawerLayout.OpenDrawer ((int) GravityFlags.Start);
			return true;
		}

		public virtual void OnDrawerClosed (Android.Views.View drawerView) { }
		public virtual void OnDrawerOpened (Android.Views.View drawerView) { }
		public virtual void OnDrawerSlide (Android.Views.View drawerView, float slideOffset) { }
		public virtual void OnDrawerStateChanged (int newState) { }
	}
}

namespace Android.Support.V7.Widget
{
	public class GridLayout : ViewGroup
	{
		public GridLayout (Context context) : base (context) { }
		public GridLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public GridLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }

		public class Alignment : Java.Lang.Object
		{
			internal Alignment () { }
		}

		public class Spec : Java.Lang.Object
		{
			/// <summary>
			/// The alignment is dropped; only the start index is kept.
			/// </summary>
			internal Spec (int start, Alignment alignment) { Start = start; }
			internal int Start { get; }
		}

		public static Alignment LeftAlignment { get; } = new Alignment ();

		public static Spec InvokeSpec (int start, Alignment alignment) => new Spec (start, alignment);

		internal override ViewGroup.LayoutParams NewLayoutParams () => new LayoutParams ();

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams () { }
			public LayoutParams (Spec rowSpec, Spec columnSpec) { RowSpec = rowSpec; ColumnSpec = columnSpec; }
			public Spec RowSpec { get; set; }
			public Spec ColumnSpec { get; set; }
			public void SetGravity (int gravity) { }
		}
	}

	public class Space : Android.Views.View
	{
		public Space (Context context) : base (context) { }
		public Space (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	// Submitting a query runs QueryTextSubmit; unless a handler handles it, the searchable activity is started with it.
	public class SearchView : LinearLayout
	{
		readonly AutoCompleteTextView text;
		SearchableInfo searchable;

		public SearchView (Context context) : base (context)
		{
			var plate = new LinearLayout (context) { Id = Host.LibraryId ("id", "search_plate") };
			text = new AutoCompleteTextView (context) { Id = Host.LibraryId ("id", "search_src_text") };
			plate.AddView (text);
			AddView (plate);
		}

		public SearchView (Context context, IAttributeSet attrs) : this (context) { }

		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs (bool handled, string query) { Handled = handled; Query = query; }
			public bool Handled { get; set; }
			public string Query { get; }
		}

		public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

		public string QueryHint { get => text.Hint; set => text.Hint = value; }
		public string Query => text.Text;

		public void SetSearchableInfo (SearchableInfo searchable) => this.searchable = searchable;

		public void SetQuery (string query, bool submit)
		{
			text.Text = query ?? "";
			if (submit)
				Submit ();
		}

		internal override string Describe () => text.Text.Length > 0 || string.IsNullOrEmpty (text.Hint) ? "query=" + TextView.Quote (text.Text) : "hint=" + TextView.Quote (text.Hint);

		internal void Submit ()
		{
			var args = new QueryTextSubmitEventArgs (true, text.Text);
			QueryTextSubmit?.Invoke (this, args);
			if ((QueryTextSubmit != null && args.Handled) || searchable == null)
				return;
			var intent = new Intent (Intent.ActionSearch);
			intent.ComponentType = searchable.Activity;
			intent.PutExtra (SearchManager.Query, text.Text);
			Context.StartActivity (intent);
		}
	}
}
