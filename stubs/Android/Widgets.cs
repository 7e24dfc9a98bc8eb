// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = "";
		internal bool Password;

		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }

		public string Text {
			get => text;
			set {
				var old = text;
				text = value ?? "";
				TextChanged?.Invoke (this, new TextChangedEventArgs (text, 0, old.Length, text.Length));
			}
		}

		public Java.Lang.ICharSequence TextFormatted {
			get => new Java.Lang.String (text);
			set => Text = value?.ToString ();
		}

		public string Hint { get; set; }
		public Typeface Typeface { get; set; }
		public Color CurrentTextColor { get; private set; } = Color.Black;

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public void SetTypeface (Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create (tf, style);
		public void SetTextColor (Color color) => CurrentTextColor = color;
		/// <summary>
		/// These three discard the color here. Android stores it and draws with it.
		/// </summary>
		public void SetHintTextColor (Color color) { }
		public void SetHighlightColor (Color color) { }
		public void SetLinkTextColor (Color color) { }

		internal override string Describe ()
		{
			if (text.Length == 0 && !string.IsNullOrEmpty (Hint))
				return "hint=" + Quote (Hint);
			return Quote (Password ? new string ('*', text.Length) : text);
		}

		internal static string Quote (string s) => "\"" + s.Replace ("\\", "\\\\").Replace ("\"", "\\\"").Replace ("\n", "\\n") + "\"";

		internal override void Apply (XmlAttrs a)
		{
			base.Apply (a);
			if (a ["text"] != null)
				text = Host.Res.Text (a ["text"]);
			if (a ["hint"] != null)
				Hint = Host.Res.Text (a ["hint"]);
			var family = (a ["typeface"] ?? a ["fontFamily"]) switch {
				"sans" or "sans-serif" => Typeface.SansSerif, "serif" => Typeface.Serif, "monospace" => Typeface.Monospace, _ => null
			};
			var style = a ["textStyle"] switch { "bold" => TypefaceStyle.Bold, "italic" => TypefaceStyle.Italic, "bold|italic" or "italic|bold" => TypefaceStyle.BoldItalic, _ => TypefaceStyle.Normal };
			if (family != null || style != TypefaceStyle.Normal)
				Typeface = Typeface.Create (family ?? Typeface.Default, style);
			Password = a ["password"] == "true" || (a ["inputType"] ?? "").Contains ("Password");
		}
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView (Context context) : base (context) { }
		public AutoCompleteTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { ClickableSet = true; }
		public Button (Context context, IAttributeSet attrs) : this (context) { }
	}

	public abstract class CompoundButton : Button
	{
		bool isChecked;
		IOnCheckedChangeListener listener;

		protected CompoundButton (Context context) : base (context) { }
		protected CompoundButton (Context context, IAttributeSet attrs) : base (context) { }

		public interface IOnCheckedChangeListener : IJavaObject
		{
			void OnCheckedChanged (CompoundButton buttonView, bool isChecked);
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked {
			get => isChecked;
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				listener?.OnCheckedChanged (this, value);
				CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value));
			}
		}

		public void SetOnCheckedChangeListener (IOnCheckedChangeListener l) => listener = l;

		public void Toggle () => Checked = !Checked;

		/// <summary>
		/// This always returns true here. Android's CompoundButton returns whether a click listener
		/// handled the click.
		/// </summary>
		public override bool PerformClick ()
		{
			Toggle ();
			base.PerformClick ();
			return true;
		}

		internal override string Describe () => (isChecked ? "[x] " : "[ ] ") + base.Describe ();

		internal override void Apply (XmlAttrs a)
		{
			base.Apply (a);
			isChecked = a ["checked"] == "true";
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox (Context context) : base (context) { }
		public CheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch (Context context) : base (context) { }
		public Switch (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class ImageView : View
	{
		internal string Image;

		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public void SetImageResource (int resId)
		{
			// As on a phone, an unknown id only logs a warning.
			try {
				Image = resId == 0 ? null : Host.Res.GetDrawable (resId).Name;
			} catch (Content.Res.Resources.NotFoundException) {
				Log.Warn ("ImageView", "Unable to find resource: " + resId);
				Image = null;
			}
		}

		public void SetImageDrawable (Drawable drawable) => Image = drawable?.Name;

		public void SetImageBitmap (Bitmap bitmap) => Image = bitmap == null ? null : "bitmap";

		internal override string Describe () => Image == null ? null : "img=" + Image;

		internal override void Apply (XmlAttrs a)
		{
			base.Apply (a);
			var src = a ["src"];
			if (src != null && src.StartsWith ("@") && !src.StartsWith ("@android:"))
				Image = Host.Res.GetDrawable (Host.Res.Resolve (src)).Name;
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { ClickableSet = true; }
		public ImageButton (Context context, IAttributeSet attrs) : this (context) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public int Progress { get; set; }
		internal override string Describe () => Progress > 0 ? "progress=" + Progress : null;
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }

		internal override ViewGroup.LayoutParams NewLayoutParams () => new LayoutParams ();

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			readonly HashSet<LayoutRules> rules = new HashSet<LayoutRules> ();
			public LayoutParams () { }
			public LayoutParams (int w, int h) : base (w, h) { }
			/// <summary>
			/// Rules are only kept in the set, and no layout is computed from them here.
			/// </summary>
			public void AddRule (LayoutRules verb) => rules.Add (verb);
			public void RemoveRule (LayoutRules verb) => rules.Remove (verb);
		}
	}

	public enum LayoutRules
	{
		AlignBottom = 8,
		AlignParentLeft = 9,
		AlignParentTop = 10,
		AlignParentRight = 11,
		AlignParentBottom = 12,
		CenterInParent = 13,
		CenterHorizontal = 14,
		CenterVertical = 15,
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView (Context context) : base (context) { }
		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class TabWidget : LinearLayout
	{
		public TabWidget (Context context) : base (context) { }
		public TabWidget (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	public class TabHost : FrameLayout
	{
		internal readonly List<TabSpec> Tabs = new List<TabSpec> ();
		int current = -1;

		public TabHost (Context context) : base (context) { }
		public TabHost (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public class TabSpec : Java.Lang.Object
		{
			internal View Indicator;
			internal TabSpec (string tag) { Tag = tag; }
			public string Tag { get; }
			public TabSpec SetIndicator (View view) { Indicator = view; return this; }
		}

		public class TabChangeEventArgs : EventArgs
		{
			public TabChangeEventArgs (string tabId) { TabId = tabId; }
			public string TabId { get; }
		}

		public event EventHandler<TabChangeEventArgs> TabChanged;

		public TabSpec NewTabSpec (string tag) => new TabSpec (tag);

		public TabWidget TabWidget => FindViewById (ResourceTable.FrameworkIdBase + 19) as TabWidget;

		/// <summary>
		/// Only the TabWidget is checked here. Android's Setup also needs a FrameLayout with id
		/// android.R.id.tabcontent and throws without it.
		/// </summary>
		public void Setup ()
		{
			if (TabWidget == null)
				throw new Java.Lang.RuntimeException ("Your TabHost must have a TabWidget whose id attribute is 'android.R.id.tabs'");
		}

		public void AddTab (TabSpec spec)
		{
			int index = Tabs.Count;
			Tabs.Add (spec);
			// A spec with no indicator gets a TextView showing its tag here, where Android throws
			// an IllegalArgumentException. Tabs also have no content here, only the indicator.
			var indicator = spec.Indicator ?? new TextView (Context) { Text = spec.Tag };
			indicator.Click += (s, e) => CurrentTab = index;
			TabWidget.AddView (indicator);
			if (current < 0)
				CurrentTab = 0;
		}

		public int CurrentTab {
			get => current;
			set {
				if (value < 0 || value >= Tabs.Count || value == current)
					return;
				current = value;
				for (int i = 0; i < Tabs.Count; i++)
					if (Tabs [i].Indicator != null)
						Tabs [i].Indicator.Selected = i == value;
				OnTabSelected (Tabs [value]);
				TabChanged?.Invoke (this, new TabChangeEventArgs (Tabs [value].Tag));
			}
		}

		public string CurrentTabTag => current < 0 ? null : Tabs [current].Tag;

		internal virtual void OnTabSelected (TabSpec spec) { }
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public class Toast : Java.Lang.Object
	{
		string text;

		/// <summary>
		/// The duration is ignored, and Show passes only the text to the host.
		/// </summary>
		public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast { text = text };

		public static Toast MakeText (Context context, int resId, ToastLength duration) => MakeText (context, context.GetString (resId), duration);

		public void SetText (string s) => text = s;

		public void Show () => Host.Toast (text);
	}

	// ---- Adapters and the views that show them (every item is on screen: the device's screen is tall).

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		int ViewTypeCount { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		int GetItemViewType (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver (DataSetObserver observer);
		void UnregisterDataSetObserver (DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled ();
		bool IsEnabled (int position);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver> ();

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual bool HasStableIds => false;
		public virtual bool IsEmpty => Count == 0;
		public virtual int ViewTypeCount => 1;
		public virtual int GetItemViewType (int position) => 0;
		public virtual bool AreAllItemsEnabled () => true;
		public virtual bool IsEnabled (int position) => true;
		public virtual void RegisterDataSetObserver (DataSetObserver observer) => observers.Add (observer);
		public virtual void UnregisterDataSetObserver (DataSetObserver observer) => observers.Remove (observer);
		public void NotifyDataSetChanged () { foreach (var o in observers.ToList ()) o.OnChanged (); }
		public void NotifyDataSetInvalidated () { foreach (var o in observers.ToList ()) o.OnInvalidated (); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this [int position] { get; }

		public override Java.Lang.Object GetItem (int position) => this [position] as Java.Lang.Object;
	}

	// Each item's ToString () in the TextView of the given layout (the layout's root, or the view with textViewResourceId).
	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly Context context;
		readonly int resource, field;
		readonly List<T> items;

		public ArrayAdapter (Context context, int textViewResourceId, IList<T> objects) : this (context, textViewResourceId, 0, objects) { }

		public ArrayAdapter (Context context, int resource, int textViewResourceId, IList<T> objects)
		{
			this.context = context;
			this.resource = resource;
			field = textViewResourceId;
			// The list is copied, so later changes to the caller's list are not seen here.
			// Android's ArrayAdapter keeps the list it was given.
			items = new List<T> (objects);
		}

		public override int Count => items.Count;
		public override T this [int position] => items [position];
		public override long GetItemId (int position) => position;

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.FromContext (context).Inflate (resource, parent, false);
			var text = (field == 0 ? view : view.FindViewById (field)) as TextView
				?? throw new Java.Lang.IllegalStateException ("ArrayAdapter requires the resource ID to be a TextView");
			text.Text = items [position]?.ToString () ?? "";
			return view;
		}
	}

	public interface IExpandableListAdapter : IJavaObject
	{
		int GroupCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		bool AreAllItemsEnabled ();
		Java.Lang.Object GetChild (int groupPosition, int childPosition);
		long GetChildId (int groupPosition, int childPosition);
		int GetChildrenCount (int groupPosition);
		View GetChildView (int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		long GetCombinedChildId (long groupId, long childId);
		long GetCombinedGroupId (long groupId);
		Java.Lang.Object GetGroup (int groupPosition);
		long GetGroupId (int groupPosition);
		View GetGroupView (int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		bool IsChildSelectable (int groupPosition, int childPosition);
		void OnGroupCollapsed (int groupPosition);
		void OnGroupExpanded (int groupPosition);
		void RegisterDataSetObserver (DataSetObserver observer);
		void UnregisterDataSetObserver (DataSetObserver observer);
	}

	public abstract class AdapterView : ViewGroup
	{
		IAdapter adapter;
		View emptyView;
		internal bool LayoutDirty;
		readonly Observer observer;

		protected AdapterView (Context context) : base (context) { observer = new Observer (this); }
		protected AdapterView (Context context, IAttributeSet attrs) : this (context) { }

		sealed class Observer : DataSetObserver
		{
			readonly AdapterView view;
			internal Observer (AdapterView view) { this.view = view; }
			public override void OnChanged () => view.LayoutDirty = true;
			public override void OnInvalidated () => view.LayoutDirty = true;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal IAdapter RawAdapter {
			get => adapter;
			set {
				adapter?.UnregisterDataSetObserver (observer);
				adapter = value;
				adapter?.RegisterDataSetObserver (observer);
				LayoutDirty = true;
				UpdateEmptyView ();
			}
		}

		public virtual int Count => adapter?.Count ?? 0;
		public int FirstVisiblePosition => 0;
		public int LastVisiblePosition => ChildCount - 1;

		public View EmptyView {
			get => emptyView;
			set { emptyView = value; UpdateEmptyView (); }
		}

		public Java.Lang.Object GetItemAtPosition (int position) => adapter == null || position < 0 || position >= adapter.Count ? null : adapter.GetItem (position);

		public bool PerformItemClick (View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick (this, new ItemClickEventArgs (this, view, position, id));
			return true;
		}

		public override void AddView (View child, int index) => throw new NotSupportedException ("addView(View) is not supported in AdapterView");

		void UpdateEmptyView ()
		{
			if (emptyView == null)
				return;
			bool empty = adapter == null || adapter.IsEmpty;
			emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
			Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
		}

		// Lays out one row per item, handing the old rows back as convertView.
		internal virtual void Layout ()
		{
			LayoutDirty = false;
			var old = Children.ToList ();
			RemoveAllViews ();
			for (int i = 0; i < (adapter?.Count ?? 0); i++)
				AddRow (adapter.GetView (i, i < old.Count && old [i].RowType == adapter.GetItemViewType (i) ? old [i] : null, this), adapter.GetItemViewType (i));
			UpdateEmptyView ();
		}

		internal void AddRow (View row, int type)
		{
			if (row == null)
				throw new Java.Lang.IllegalStateException ("The adapter returned a null view");
			(row.Parent as ViewGroup)?.RemoveView (row);
			row.RowType = type;
			row.LayoutParameters ??= NewLayoutParams ();
			Attach (row);
		}

		// A tap on the item at a position, as the device does it.
		internal virtual void ClickItem (int position)
		{
			if (position < 0 || position >= Count)
				throw new ArgumentOutOfRangeException (nameof (position), "no item " + position);
			PerformItemClick (GetChildAt (position), position, adapter.GetItemId (position));
		}
	}

	public abstract class AbsListView : AdapterView
	{
		readonly HashSet<int> checkedItems = new HashSet<int> ();

		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public bool FastScrollEnabled { get; set; }

		public void SetItemChecked (int position, bool value)
		{
			// The position is recorded whatever the choice mode. Android ignores the call when no
			// choice mode is set.
			if (value) checkedItems.Add (position); else checkedItems.Remove (position);
		}
	}

	public class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public IListAdapter Adapter {
			get => (IListAdapter) RawAdapter;
			set => RawAdapter = value;
		}
	}

	public class GridView : AbsListView
	{
		public GridView (Context context) : base (context) { }
		public GridView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public IListAdapter Adapter {
			get => (IListAdapter) RawAdapter;
			set => RawAdapter = value;
		}
	}

	public class ExpandableListView : ListView
	{
		IExpandableListAdapter expandable;
		readonly HashSet<int> expanded = new HashSet<int> ();
		readonly List<(int group, int child)> rows = new List<(int, int)> ();

		public ExpandableListView (Context context) : base (context) { }
		public ExpandableListView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public void SetAdapter (IExpandableListAdapter adapter)
		{
			expandable = adapter;
			expanded.Clear ();
			LayoutDirty = true;
		}

		/// <summary>
		/// This is ignored here, while Android draws the drawable beside each group.
		/// </summary>
		public void SetGroupIndicator (Drawable groupIndicator) { }

		public bool IsGroupExpanded (int groupPosition) => expanded.Contains (groupPosition);

		public bool ExpandGroup (int groupPosition)
		{
			if (!expanded.Add (groupPosition))
				return false;
			LayoutDirty = true;
			expandable?.OnGroupExpanded (groupPosition);
			return true;
		}

		public bool CollapseGroup (int groupPosition)
		{
			if (!expanded.Remove (groupPosition))
				return false;
			LayoutDirty = true;
			expandable?.OnGroupCollapsed (groupPosition);
			return true;
		}

		public override int Count => expandable == null ? base.Count : rows.Count;

		internal override void Layout ()
		{
			if (expandable == null) {
				base.Layout ();
				return;
			}
			LayoutDirty = false;
			var old = Children.ToList ();
			var oldRows = rows.ToList ();
			RemoveAllViews ();
			rows.Clear ();
			for (int g = 0; g < expandable.GroupCount; g++) {
				rows.Add ((g, -1));
				AddRow (expandable.GetGroupView (g, expanded.Contains (g), Old (old, oldRows, rows.Count - 1, true), this), 0);
				if (!expanded.Contains (g))
					continue;
				int n = expandable.GetChildrenCount (g);
				for (int c = 0; c < n; c++) {
					rows.Add ((g, c));
					AddRow (expandable.GetChildView (g, c, c == n - 1, Old (old, oldRows, rows.Count - 1, false), this), 1);
				}
			}
		}

		static View Old (List<View> old, List<(int group, int child)> oldRows, int index, bool group) =>
			index < old.Count && (oldRows [index].child < 0) == group ? old [index] : null;

		// A tap on a group row opens or closes it.
		internal override void ClickItem (int position)
		{
			if (expandable == null) {
				base.ClickItem (position);
				return;
			}
			if (position < 0 || position >= rows.Count)
				throw new ArgumentOutOfRangeException (nameof (position), "no item " + position);
			var (g, c) = rows [position];
			// Tapping a child row does nothing here. Android reports it to a child click listener,
			// and a group click listener there can stop the toggle.
			if (c < 0 && !CollapseGroup (g))
				ExpandGroup (g);
		}
	}
}
