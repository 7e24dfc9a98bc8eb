// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	internal enum ActivityState { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute (string name) { Name = name; }
		public string Name { get; }
		public string Value { get; set; }
		public string Resource { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string [] actions) { Actions = actions; }
		public string [] Actions { get; }
		public string [] Categories { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Exported { get; set; }
		public string Permission { get; set; }
	}

	public class Application : ContextWrapper
	{
		public Application () : base (null) { }
		public static Context Context => Host.App;
	}

	public class Service : ContextWrapper
	{
		public Service () : base (null) { }
	}

	public abstract class IntentService : Service
	{
		protected IntentService () { }
		protected IntentService (string name) { }
		protected abstract void OnHandleIntent (Intent intent);
	}

	public class Activity : ContextThemeWrapper
	{
		internal ActivityState State;
		internal Activity ResultTo;
		internal int RequestCode = -1;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal readonly List<(int code, Result result, Intent data)> PendingResults = new List<(int, Result, Intent)> ();
		internal bool BackTracking, MenuDirty = true;
		internal readonly List<Dialog> Dialogs = new List<Dialog> ();
		internal readonly FrameLayout Decor;
		internal MenuImpl OptionsMenu;
		internal Java.Lang.Object DrawerToggle;
		FragmentEngine fragments;
		string title = "";

		public Activity ()
		{
			Decor = new FrameLayout (this) { Id = ResourceTable.FrameworkIdBase + 2 };
		}

		public Intent Intent { get; set; }
		public LayoutInflater LayoutInflater => LayoutInflater.FromContext (this);
		public MenuInflater MenuInflater => new MenuInflater (this);
		public FragmentManager FragmentManager => new FragmentManager.Impl (FrameworkFragments);
		public ComponentName CallingActivity => ResultTo == null ? null : new ComponentName (ResultTo.GetType ());
		public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
		public bool IsFinishing { get; private set; }

		public string Title {
			get => title;
			set { title = value ?? ""; OnTitleSet (); }
		}

		internal virtual void OnTitleSet () { }

		internal FragmentEngine FrameworkFragments => fragments ??= new FragmentEngine (this, null);

		internal virtual IEnumerable<FragmentEngine> Engines => fragments == null ? Enumerable.Empty<FragmentEngine> () : new [] { fragments };

		public virtual void SetContentView (int layoutResID)
		{
			Decor.RemoveAllViews ();
			LayoutInflater.Inflate (layoutResID, Decor, true);
		}

		public virtual void SetContentView (View view)
		{
			Decor.RemoveAllViews ();
			Decor.AddView (view);
		}

		public View FindViewById (int id) => Decor.FindViewById (id);

		public T FindViewById<T> (int id) where T : View => FindViewById (id).JavaCast<T> ();

		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			Host.RequestFinish (this);
		}

		public void RunOnUiThread (Action action) => Host.RunOnUi (action);

		public void RunOnUiThread (Java.Lang.IRunnable action) => Host.RunOnUi (action.Run);

		public void SetResult (Result resultCode) => SetResult (resultCode, null);

		public void SetResult (Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		public override void StartActivity (Intent intent) => Host.RequestStart (intent, this, -1);

		public virtual void StartActivityForResult (Intent intent, int requestCode) => Host.RequestStart (intent, this, requestCode);

		public void StartActivityForResult (Type activityType, int requestCode) => StartActivityForResult (new Intent (this, activityType), requestCode);

		/// <summary>
		/// An empty body here: nothing is shown or hidden, whereas Android shows or hides the
		/// indeterminate progress indicator in the window's title area.
		/// </summary>
		public void SetProgressBarIndeterminateVisibility (bool visible) { }

		public void InvalidateOptionsMenu () => MenuDirty = true;

		protected virtual Dialog OnCreateDialog (int id) => null;
		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnPostCreate (Bundle savedInstanceState) { }
		protected virtual void OnResume () { }
		protected virtual void OnPostResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual bool OnCreateOptionsMenu (IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu (IMenu menu) => true;
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		public virtual void OnBackPressed ()
		{
			if (fragments != null && fragments.Pop (null, 0))
				return;
			Finish ();
		}

		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back)
				return false;
			BackTracking = true;
			return true;
		}

		// ---- The lifecycle, driven by the host.

		internal void Attach (Intent intent, Activity caller, int requestCode)
		{
			Intent = intent;
			ResultTo = caller;
			RequestCode = requestCode;
			var label = GetType ().GetCustomAttribute<ActivityAttribute> ()?.Label;
			if (label == null && Host.Res.Id ("String", "app_name") != 0)
				label = "@string/app_name";
			title = Host.Res.Text (label) ?? "";
		}

		internal void DeliverNewIntent (Intent intent) => OnNewIntent (intent);

		void ExecFragments ()
		{
			foreach (var e in Engines.ToList ())
				e.ExecPending ();
		}

		internal void PerformCreate ()
		{
			State = ActivityState.Created;
			// The saved state passed here is always null, so an activity never gets back a Bundle;
			// Android passes the saved Bundle to OnCreate when it recreates an activity.
			OnCreate (null);
			if (IsFinishing)
				return;
			ExecFragments ();
			State = ActivityState.Started;
			OnStart ();
			OnPostCreate (null);
		}

		internal void PerformResume ()
		{
			var results = PendingResults.ToList ();
			PendingResults.Clear ();
			foreach (var (code, result, data) in results)
				OnActivityResult (code, result, data);
			if (State == ActivityState.Stopped) {
				OnRestart ();
				OnStart ();
			}
			State = ActivityState.Resumed;
			OnResume ();
			ExecFragments ();
			foreach (var e in Engines.ToList ())
				e.Dispatch (FragmentEngine.Step.Resume);
			OnPostResume ();
			MenuDirty = true;
		}

		internal void PerformPause ()
		{
			foreach (var e in Engines.ToList ())
				e.Dispatch (FragmentEngine.Step.Pause);
			OnPause ();
			State = ActivityState.Paused;
		}

		internal void PerformStop ()
		{
			OnStop ();
			State = ActivityState.Stopped;
		}

		internal void PerformDestroy ()
		{
			if (State == ActivityState.Resumed)
				PerformPause ();
			if (State == ActivityState.Started || State == ActivityState.Paused)
				PerformStop ();
			foreach (var e in Engines.ToList ())
				e.Dispatch (FragmentEngine.Step.Destroy);
			OnDestroy ();
			State = ActivityState.Destroyed;
			Dialogs.Clear ();
		}

		// What is on screen: the content, the action views of the menu, the shown dialogs.
		internal IEnumerable<View> Windows ()
		{
			yield return Decor;
			if (OptionsMenu != null)
				foreach (var item in OptionsMenu.Items.ToList ())
					if (item.Visible && item.ActionView != null)
						yield return item.ActionView;
			foreach (var d in Dialogs.ToList ())
				yield return d.Window;
		}

		internal void BuildMenu ()
		{
			var menu = new MenuImpl (this);
			bool show = OnCreateOptionsMenu (menu);
			foreach (var e in Engines.ToList ())
				foreach (var f in e.MenuFragments ()) {
					f.CreateMenu (menu, MenuInflater);
					show = true;
				}
			if (show)
				OnPrepareOptionsMenu (menu);
			OptionsMenu = show ? menu : null;
		}

		internal void SelectMenuItem (IMenuItem item)
		{
			if (OnOptionsItemSelected (item))
				return;
			foreach (var e in Engines.ToList ())
				foreach (var f in e.MenuFragments ())
					if (f.ItemSelected (item))
						return;
		}
	}

	// A screen outside the app (a browser, maps): what the app asked the system to show.
	internal sealed class ExternalActivity : Activity
	{
		internal ExternalActivity (Intent target) { Target = target; Title = "external"; }
		internal Intent Target { get; }
		internal string Describe () => (Target.Action ?? "") + (Target.Data != null ? " " + Target.Data : "") + (Target.ComponentType != null ? " " + Target.ComponentType.Name : "");
	}

	public class Dialog : Java.Lang.Object
	{
		internal readonly FrameLayout Window;
		internal string TitleText;
		internal bool Cancelable = true, ContentSet;
		bool showing;
		Activity owner;

		public Dialog (Context context) : this (context, 0) { }

		public Dialog (Context context, int theme)
		{
			Context = context;
			Window = new FrameLayout (context);
		}

		public Context Context { get; }
		public bool IsShowing => showing;

		public void SetTitle (string title) => TitleText = title;
		public void SetCancelable (bool flag) => Cancelable = flag;

		public void SetContentView (int layoutResID)
		{
			Window.RemoveAllViews ();
			LayoutInflater.FromContext (Context).Inflate (layoutResID, Window, true);
			ContentSet = true;
		}

		public void SetContentView (View view)
		{
			Window.RemoveAllViews ();
			Window.AddView (view);
			ContentSet = true;
		}

		public View FindViewById (int id) => Window.FindViewById (id);

		public T FindViewById<T> (int id) where T : View => Window.FindViewById<T> (id);

		public void Show () => Host.RunOnUi (() => {
			if (showing)
				return;
			if (!ContentSet)
				BuildContent ();
			owner = Context.OwnerActivity ();
			showing = true;
			owner?.Dialogs.Add (this);
		});

		public void Dismiss () => Host.RunOnUi (() => {
			if (!showing)
				return;
			showing = false;
			owner?.Dialogs.Remove (this);
		});

		/// <summary>
		/// Cancel is only Dismiss here; Android's Dialog.Cancel also sends the cancel message to a
		/// cancel listener before it dismisses.
		/// </summary>
		public void Cancel () => Dismiss ();

		internal virtual void BuildContent () { }

		internal virtual string Describe () => GetType ().Name + (string.IsNullOrEmpty (TitleText) ? "" : " " + TextView.Quote (TitleText));
	}

	public class AlertDialog : Dialog
	{
		internal string Message;
		internal View CustomView;
		internal readonly List<(int which, string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)> ();

		protected internal AlertDialog (Context context) : base (context) { }
		protected internal AlertDialog (Context context, int theme) : base (context, theme) { }

		public void SetMessage (string message)
		{
			Message = message;
			if (IsShowing && !ContentSet)
				BuildContent ();
		}

		public void SetView (View view) => CustomView = view;

		/// <summary>
		/// An empty body here, so the flag has no effect; on Android it forces the inverse
		/// background on the alert dialog.
		/// </summary>
		public void SetInverseBackgroundForced (bool forceInverseBackground) { }

		internal override void BuildContent ()
		{
			Window.RemoveAllViews ();
			var box = new LinearLayout (Context);
			if (Message != null)
				box.AddView (new TextView (Context) { Id = ResourceTable.FrameworkIdBase + 11, Text = Message });
			if (CustomView != null) {
				(CustomView.Parent as ViewGroup)?.RemoveView (CustomView);
				box.AddView (CustomView);
			}
			foreach (var (which, text, handler) in Buttons) {
				var b = new Button (Context) { Id = ResourceTable.FrameworkIdBase + 24 - which, Text = text };
				b.Click += (s, e) => { handler?.Invoke (this, new DialogClickEventArgs (which)); Dismiss (); };
				box.AddView (b);
			}
			Window.AddView (box);
		}

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;

			public Builder (Context context) : this (context, 0) { }
			public Builder (Context context, int theme) { dialog = new AlertDialog (context, theme); }

			public Builder SetTitle (string title) { dialog.TitleText = title; return this; }
			public Builder SetMessage (string message) { dialog.Message = message; return this; }
			public Builder SetView (View view) { dialog.CustomView = view; return this; }
			public Builder SetCancelable (bool cancelable) { dialog.Cancelable = cancelable; return this; }
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add ((-1, text, handler)); return this; }
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add ((-2, text, handler)); return this; }
			/// <summary>
			/// Create returns the one dialog this builder has been filling, so a second call gives
			/// the same object and later Set calls change that shown dialog; Android's Builder
			/// builds a new AlertDialog on each call.
			/// </summary>
			public AlertDialog Create () => dialog;
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog (Context context) : base (context) { }
		public ProgressDialog (Context context, int theme) : base (context, theme) { }

		public bool Indeterminate { get; set; }
	}

	public class DatePickerDialog : AlertDialog
	{
		readonly DateTime date;

		public DatePickerDialog (Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base (context)
		{
			date = new DateTime (year, monthOfYear + 1, dayOfMonth);
			// No picker is shown here, so OK always reports the date given to the constructor. The
			// month is turned back to zero-based, so a dialog opened with monthOfYear 2 (March)
			// reports 2 again. On Android the user can change the date first.
			Buttons.Add ((-1, "OK", (s, e) => callBack?.Invoke (this, new DateSetEventArgs (date.Year, date.Month - 1, date.Day))));
			Buttons.Add ((-2, "Cancel", null));
		}

		internal override string Describe () => base.Describe () + " date=" + date.ToString ("yyyy-MM-dd");

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs (int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
			public DateTime Date => new DateTime (Year, MonthOfYear + 1, DayOfMonth);
		}
	}

	public class SearchManager : Java.Lang.Object
	{
		public const string Query = "query";

		internal SearchManager () { }

		// The searchable activity of a component: one with "android.app.searchable" meta-data.
		public SearchableInfo GetSearchableInfo (ComponentName componentName)
		{
			var type = componentName?.Type;
			if (type == null || !type.GetCustomAttributes<MetaDataAttribute> ().Any (m => m.Name == "android.app.searchable"))
				return null;
			return new SearchableInfo (type);
		}
	}

	public class SearchableInfo : Java.Lang.Object
	{
		internal readonly Type Activity;
		internal SearchableInfo (Type activity) { Activity = activity; }
	}
}

namespace Android.Content
{
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}
}

namespace Android
{
	public sealed class Resource
	{
		public sealed class Id
		{
			public const int Empty = 16908292;
			public const int List = 16908298;
			public const int Title = 16908310;
			public const int Home = 16908332;
		}

		public sealed class Color
		{
			public const int Black = 17170444;
			public const int Transparent = 17170445;
			public const int White = 17170443;
		}
	}
}
