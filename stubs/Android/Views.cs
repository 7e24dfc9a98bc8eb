// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		CenterHorizontal = 1,
		Left = 3,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Bottom = 80,
		Fill = 119,
		Start = 8388611,
		End = 8388613,
	}

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0,
		StateUnchanged = 1,
		StateHidden = 2,
		StateAlwaysHidden = 3,
		StateVisible = 4,
		AdjustResize = 16,
		AdjustPan = 32,
	}

	public enum Keycode
	{
		Back = 4,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	public enum MeasureSpecMode
	{
		Unspecified = 0,
		Exactly = 0x40000000,
		AtMost = unchecked ((int) 0x80000000),
	}

	public interface IViewParent : IJavaObject
	{
	}

	public class ContextThemeWrapper : ContextWrapper
	{
		protected ContextThemeWrapper () : base (null) { }
		/// <summary>
		/// The theme id is ignored here, while Android applies that theme to views made with this
		/// context.
		/// </summary>
		public ContextThemeWrapper (Context @base, int themeResId) : base (@base) { }
	}

	public class View : Java.Lang.Object
	{
		static View focused;
		static readonly IBinder token = new Android.OS.Binder ();
		ViewStates visibility;
		internal ViewGroup ParentGroup;
		internal string Gravity;
		internal bool ClickableSet;
		internal int RowType;

		public View (Context context) { Context = context; }
		/// <summary>
		/// These constructors do not read the attribute set, unlike Android views. The inflater
		/// sets attributes afterwards through Apply, so a view built in code with an attribute set
		/// keeps its defaults.
		/// </summary>
		public View (Context context, IAttributeSet attrs) : this (context) { }
		public View (Context context, IAttributeSet attrs, int defStyle) : this (context) { }

		public Context Context { get; }
		public int Id { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Pressed { get; set; }
		public bool Selected { get; set; }
		public bool Clickable { get => ClickableSet || Click != null; set => ClickableSet = value; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent => ParentGroup;
		/// <summary>
		/// Every view gives the same shared token here, even one not attached to a window. Android
		/// returns null for such a view.
		/// </summary>
		public IBinder WindowToken => token;
		public Drawable Background { get; set; }
		/// <summary>
		/// Size and padding are always 0 here because nothing is measured or laid out. On a device
		/// they give the laid-out pixels.
		/// </summary>
		public int Width => 0;
		public int Height => 0;
		public int PaddingLeft => 0;
		public int PaddingRight => 0;
		public int PaddingTop => 0;
		public int PaddingBottom => 0;
		public bool IsFocused => focused == this;

		public ViewStates Visibility {
			get => visibility;
			set { visibility = value; OnVisibilitySet (); }
		}

		internal virtual void OnVisibilitySet () { }

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs (bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}

		public static class MeasureSpec
		{
			public static int GetSize (int measureSpec) => measureSpec & 0x3fffffff;
			public static int MakeMeasureSpec (int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int) mode;
		}

		public View FindViewById (int id) => Find (id);

		public T FindViewById<T> (int id) where T : View => Find (id).JavaCast<T> ();

		internal virtual View Find (int id) => Id == id ? this : null;

		public virtual bool PerformClick ()
		{
			if (Click == null)
				return false;
			Click (this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Focus is one process-wide field and this call always succeeds. Android returns false for
		/// a view that cannot take focus.
		/// </summary>
		public bool RequestFocus ()
		{
			if (focused == this)
				return true;
			var old = focused;
			focused = this;
			old?.FocusChange?.Invoke (old, new FocusChangeEventArgs (false));
			FocusChange?.Invoke (this, new FocusChangeEventArgs (true));
			return true;
		}

		public void ClearFocus ()
		{
			if (focused != this)
				return;
			focused = null;
			FocusChange?.Invoke (this, new FocusChangeEventArgs (false));
		}

		/// <summary>
		/// Both do nothing here, while Android schedules a new layout pass or a redraw.
		/// </summary>
		public void RequestLayout () { }
		public void Invalidate () { }
		public void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		public void SetBackgroundResource (int resid) => Background = resid == 0 ? null : Host.Res.GetDrawable (resid);
		public void SetBackgroundDrawable (Drawable d) => Background = d;

		public bool Post (Action action) { Host.Post (action); return true; }

		/// <summary>
		/// This is empty here, while Android's base implementation records a measured size from the
		/// specs.
		/// </summary>
		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) { }

		// What the device shows of the view after its type and id.
		internal virtual string Describe () => null;

		// Attributes of a layout element, applied after the view is made.
		internal virtual void Apply (XmlAttrs a)
		{
			var id = a ["id"];
			if (id != null)
				Id = Host.Res.Resolve (id);
			switch (a ["visibility"]) {
			case "gone": Visibility = ViewStates.Gone; break;
			case "invisible": Visibility = ViewStates.Invisible; break;
			}
			if (a ["enabled"] == "false")
				Enabled = false;
			if (a ["clickable"] == "true")
				ClickableSet = true;
			Gravity = a ["layout_gravity"];
			var bg = a ["background"];
			// Framework resources (@android:...) are skipped and leave the background unset,
			// unlike on a device.
			if (bg != null && bg.StartsWith ("#"))
				Background = new ColorDrawable (new Color (ResourceTable.ParseColor (bg)));
			else if (bg != null && bg.StartsWith ("@") && !bg.StartsWith ("@android:"))
				Background = Host.Res.GetDrawable (Host.Res.Resolve (bg));
			if (a ["tag"] != null)
				Tag = new Java.Lang.String (a ["tag"]);
		}
	}

	public abstract class ViewGroup : View, IViewParent
	{
		internal readonly List<View> Children = new List<View> ();

		protected ViewGroup (Context context) : base (context) { }
		protected ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewGroup (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;
			public LayoutParams () : this (WrapContent, WrapContent) { }
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams () { }
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
			public void SetMargins (int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}

		internal virtual LayoutParams NewLayoutParams () => new MarginLayoutParams ();

		public int ChildCount => Children.Count;

		public View GetChildAt (int index) => index >= 0 && index < Children.Count ? Children [index] : null;

		public int IndexOfChild (View child) => Children.IndexOf (child);

		public virtual void AddView (View child) => AddView (child, -1);

		public virtual void AddView (View child, int index)
		{
			if (child.ParentGroup != null)
				throw new Java.Lang.IllegalStateException ("The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.LayoutParameters ??= NewLayoutParams ();
			Attach (child, index);
		}

		public void AddView (View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView (child);
		}

		internal void Attach (View child, int index = -1)
		{
			child.ParentGroup = this;
			if (index < 0 || index > Children.Count)
				Children.Add (child);
			else
				Children.Insert (index, child);
		}

		public void RemoveView (View view)
		{
			if (Children.Remove (view))
				view.ParentGroup = null;
		}

		public void RemoveViewAt (int index) => RemoveView (GetChildAt (index));

		public void RemoveAllViews ()
		{
			foreach (var c in Children)
				c.ParentGroup = null;
			Children.Clear ();
		}

		public void RemoveAllViewsInLayout () => RemoveAllViews ();

		internal override View Find (int id)
		{
			if (Id == id)
				return this;
			foreach (var c in Children) {
				var v = c.Find (id);
				if (v != null)
					return v;
			}
			return null;
		}

		internal IEnumerable<T> FindAll<T> () where T : View
		{
			if (this is T t)
				yield return t;
			foreach (var c in Children.ToList ())
				if (c is ViewGroup g)
					foreach (var d in g.FindAll<T> ())
						yield return d;
				else if (c is T ct)
					yield return ct;
		}

		// Whether the child is on screen (a closed drawer is not).
		internal virtual bool Shows (View child) => true;
	}

	public class ViewStub : View
	{
		int layout, inflatedId;
		View inflated;

		public ViewStub (Context context) : base (context) { Visibility = ViewStates.Gone; }
		public ViewStub (Context context, IAttributeSet attrs) : this (context) { }

		public int LayoutResource { get => layout; set => layout = value; }

		/// <summary>
		/// A layout resource of 0 is not checked here. Android's ViewStub rejects it with an
		/// IllegalArgumentException before inflating.
		/// </summary>
		public View Inflate ()
		{
			var parent = ParentGroup ?? throw new Java.Lang.IllegalStateException ("ViewStub must have a non-null ViewGroup viewParent");
			var view = LayoutInflater.FromContext (Context).Inflate (layout, parent, false);
			if (inflatedId != 0)
				view.Id = inflatedId;
			int index = parent.IndexOfChild (this);
			parent.RemoveView (this);
			view.LayoutParameters ??= LayoutParameters;
			parent.Attach (view, index);
			return inflated = view;
		}

		internal override void OnVisibilitySet ()
		{
			if (inflated != null)
				inflated.Visibility = Visibility;
			else if (Visibility != ViewStates.Gone && ParentGroup != null && layout != 0)
				Inflate ();
		}

		internal override void Apply (XmlAttrs a)
		{
			base.Apply (a);
			if (a ["layout"] != null)
				layout = Host.Res.Resolve (a ["layout"]);
			if (a ["inflatedId"] != null)
				inflatedId = Host.Res.Resolve (a ["inflatedId"]);
		}
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException (string message) : base (message) { }
	}

	public abstract class LayoutInflater : Java.Lang.Object
	{
		protected LayoutInflater (Context context) { Context = context; }

		public Context Context { get; }

		public static LayoutInflater FromContext (Context context) => new Impl (context);

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		public View Inflate (int resource, ViewGroup root, bool attachToRoot) => Inflater.Inflate (Context, resource, root, attachToRoot);

		sealed class Impl : LayoutInflater
		{
			internal Impl (Context context) : base (context) { }
		}
	}

	// Makes views from the app's layout XML: element names to view classes, attributes to their state.
	internal static class Inflater
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> (StringComparer.OrdinalIgnoreCase);

		internal static View Inflate (Context context, int layout, ViewGroup root, bool attach)
		{
			var file = Host.Res.LayoutFile (layout);
			var e = XDocument.Load (file, LoadOptions.SetLineInfo).Root;
			var view = Create (context, e, root);
			if (root != null && attach) {
				root.AddView (view);
				return root;
			}
			return view;
		}

		static View Create (Context context, XElement e, ViewGroup parent)
		{
			var attrs = new XmlAttrs (e);
			var name = e.Name.LocalName;
			var type = TypeOf (name);
			if (type == null)
				throw new InflateException ("Binary XML file line #" + ((System.Xml.IXmlLineInfo) e).LineNumber + ": Error inflating class " + name);
			View view;
			try {
				var ctor = type.GetConstructor (new [] { typeof (Context), typeof (IAttributeSet) });
				view = ctor != null ? (View) ctor.Invoke (new object [] { context, attrs })
					: (View) Activator.CreateInstance (type, context);
			} catch (TargetInvocationException ex) {
				throw new InflateException ("Binary XML file line #" + ((System.Xml.IXmlLineInfo) e).LineNumber + ": Error inflating class " + name + ": " + ex.InnerException?.Message);
			}
			view.Apply (attrs);
			if (parent != null) {
				var lp = parent.NewLayoutParams ();
				lp.Width = Size (attrs ["layout_width"]);
				lp.Height = Size (attrs ["layout_height"]);
				view.LayoutParameters = lp;
			}
			if (e.HasElements) {
				if (!(view is ViewGroup group))
					throw new InflateException ("Binary XML file line #" + ((System.Xml.IXmlLineInfo) e).LineNumber + ": " + name + " cannot hold child views");
				foreach (var c in e.Elements ())
					group.AddView (Create (context, c, group));
			}
			return view;
		}

		static int Size (string v)
		{
			if (v == null || v == "wrap_content")
				return ViewGroup.LayoutParams.WrapContent;
			if (v == "match_parent" || v == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			var digits = new string (v.TakeWhile (c => char.IsDigit (c) || c == '.').ToArray ());
			// Only the leading number is kept, so "16dp", "16sp" and "16px" all give 16 with no
			// density scaling. Android converts dimensions to pixels.
			return double.TryParse (digits, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int) d : 0;
		}

		// Plain names are framework widgets; dotted names (support classes, the app's own views) match a loaded type's full name.
		internal static Type TypeOf (string name)
		{
			// Names match here without regard to case, unlike Android's case-sensitive class
			// loading. A name that finds no view type is cached as null.
			lock (types) {
				if (types.TryGetValue (name, out var t))
					return t;
				var mine = typeof (View).Assembly;
				if (!name.Contains ('.'))
					t = new [] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select (ns => mine.GetType (ns + name)).FirstOrDefault (x => x != null);
				else
					foreach (var asm in new [] { mine, Host.AppAssembly }.Concat (AppDomain.CurrentDomain.GetAssemblies ()).Where (x => x != null).Distinct ()) {
						t = asm.GetType (name, false, true);
						if (t != null)
							break;
					}
				if (t != null && !typeof (View).IsAssignableFrom (t))
					t = null;
				return types [name] = t;
			}
		}
	}

	// The attributes of one layout element; attribute names are matched without their namespace.
	internal sealed class XmlAttrs : Java.Lang.Object, IAttributeSet
	{
		readonly XElement element;
		internal XmlAttrs (XElement element) { this.element = element; }
		internal string this [string name] => ResourceTable.Attr (element, name);
		public string GetAttributeValue (string ns, string name) => this [name];
	}

	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;

		public MenuInflater (Context context) { this.context = context; }

		public void Inflate (int menuRes, IMenu menu)
		{
			var target = (MenuImpl) menu;
			var root = XDocument.Load (Host.Res.MenuFile (menuRes)).Root;
			var items = root.Elements ().SelectMany (x => x.Name.LocalName == "group" ? x.Elements () : new [] { x }).Where (x => x.Name.LocalName == "item");
			foreach (var e in items) {
				var a = new XmlAttrs (e);
				var item = target.Add (a ["id"] == null ? 0 : Host.Res.Resolve (a ["id"]), Host.Res.Text (a ["title"]));
				item.Visible = a ["visible"] != "false";
				item.ShowAsAction = a ["showAsAction"] ?? "never";
				item.Enabled = a ["enabled"] != "false";
				if (a ["actionLayout"] != null)
					item.SetActionView (Host.Res.Resolve (a ["actionLayout"]));
				else if (a ["actionViewClass"] != null) {
					var type = Inflater.TypeOf (a ["actionViewClass"]) ?? throw new InflateException ("Could not instantiate class " + a ["actionViewClass"]);
					item.SetActionView ((View) Activator.CreateInstance (type, context));
				}
			}
		}
	}

	public interface IMenu : IJavaObject
	{
		IMenuItem FindItem (int id);
		IMenuItem Add (int groupId, int itemId, int order, string title);
	}

	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		View ActionView { get; }
		bool IsVisible { get; }
		IMenuItem SetTitle (string title);
		IMenuItem SetVisible (bool visible);
		IMenuItem SetActionView (int resId);
		IMenuItem SetActionView (View view);
		bool CollapseActionView ();
		bool ExpandActionView ();
	}

	internal sealed class MenuImpl : Java.Lang.Object, IMenu
	{
		readonly Context context;
		internal readonly List<MenuItemImpl> Items = new List<MenuItemImpl> ();
		internal MenuImpl (Context context) { this.context = context; }
		public IMenuItem FindItem (int id) => Items.FirstOrDefault (i => i.ItemId == id);
		/// <summary>
		/// Group id and order are ignored, so items stay in the order they were added. Android
		/// sorts them by order.
		/// </summary>
		public IMenuItem Add (int groupId, int itemId, int order, string title) => Add (itemId, title);

		internal MenuItemImpl Add (int id, string title)
		{
			var item = new MenuItemImpl (context, id, title);
			Items.Add (item);
			return item;
		}
	}

	internal sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
	{
		readonly Context context;
		internal string Title, ShowAsAction = "never";
		internal bool Visible = true, Enabled = true, Expanded;

		internal MenuItemImpl (Context context, int id, string title) { this.context = context; ItemId = id; Title = title ?? ""; }

		public int ItemId { get; }
		public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String (Title);
		public View ActionView { get; private set; }
		public bool IsVisible => Visible;
		public IMenuItem SetTitle (string title) { Title = title ?? ""; return this; }
		public IMenuItem SetVisible (bool visible) { Visible = visible; return this; }
		public IMenuItem SetActionView (int resId) => SetActionView (LayoutInflater.FromContext (context).Inflate (resId, null));
		public IMenuItem SetActionView (View view) { ActionView = view; return this; }
		public bool CollapseActionView () { var was = Expanded; Expanded = false; return was; }
		public bool ExpandActionView () { Expanded = ActionView != null; return Expanded; }
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2,
	}

	public class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager ();
		InputMethodManager () { }
		public bool HideSoftInputFromWindow (IBinder windowToken, HideSoftInputFlags flags) => true;
	}
}
