// Plain stand-in of the Android host (Mono.Android etc.) for running the app here, not the real library.
// Fragments: the framework ones (Android.App) and the support ones (Android.Support.V4.App), run by one engine.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	internal interface IFragment
	{
		FragmentState S { get; }
		bool HasMenu { get; }
		void Attach ();
		void Create ();
		View CreateView (LayoutInflater inflater, ViewGroup container);
		void Started ();
		void Resume ();
		void Pause ();
		void Stop ();
		void DestroyView ();
		void Destroy ();
		void CreateMenu (IMenu menu, MenuInflater inflater);
		bool ItemSelected (IMenuItem item);
	}

	internal sealed class FragmentState
	{
		internal Activity Activity;
		internal FragmentEngine Engine, Child;
		internal int ContainerId;
		internal string Tag;
		internal View View;
		internal bool Added, Created, Resumed, HasMenu;
	}

	// Transactions are committed to the UI queue and run there, as on a phone; the back stack undoes them.
	internal sealed class FragmentEngine
	{
		internal enum Step { Resume, Pause, Destroy }

		readonly Activity activity;
		readonly IFragment parent;
		internal readonly List<IFragment> Added = new List<IFragment> ();
		internal readonly List<Record> BackStack = new List<Record> ();
		readonly List<object> pending = new List<object> (); // committed records and posted pops, in order
		internal readonly List<Action> Listeners = new List<Action> ();
		bool posted;

		internal FragmentEngine (Activity activity, IFragment parent)
		{
			this.activity = activity;
			this.parent = parent;
		}

		internal Activity Activity => parent?.S.Activity ?? activity;

		internal sealed class Record
		{
			internal readonly List<Op> Ops = new List<Op> ();
			internal bool Back, Committed;
			internal string Name;
		}

		internal sealed class Op
		{
			internal char Cmd;
			internal int Container;
			internal IFragment F;
			internal string Tag;
			internal readonly List<IFragment> Removed = new List<IFragment> ();
		}

		internal int Commit (Record r)
		{
			if (r.Committed)
				throw new Java.Lang.IllegalStateException ("commit already called");
			r.Committed = true;
			Enqueue (r);
			// The number returned is the back stack size at commit time, before the record runs.
			// Two back-stack commits still pending both get the same number, while Android hands
			// out a distinct index to each. A commit without AddToBackStack gives -1, as on
			// Android.
			return r.Back ? BackStack.Count : -1;
		}

		internal void Enqueue (object action)
		{
			pending.Add (action);
			if (!posted) {
				posted = true;
				Host.Post (() => { posted = false; ExecPending (); });
			}
		}

		internal void ExecPending ()
		{
			while (pending.Count > 0) {
				var r = pending [0] as Record;
				var pop = pending [0] as Action;
				pending.RemoveAt (0);
				if (pop != null) {
					pop ();
					continue;
				}
				foreach (var op in r.Ops) {
					if (op.Cmd == 'r')
						foreach (var f in Added.Where (f => f.S.ContainerId == op.Container && f != op.F).ToList ()) {
							op.Removed.Add (f);
							Remove (f, r.Back);
						}
					if (op.Cmd == 'd')
						Remove (op.F, r.Back);
					else
						Add (op.F, op.Container, op.Tag);
				}
				if (r.Back) {
					BackStack.Add (r);
					Changed ();
				}
			}
		}

		void Changed ()
		{
			foreach (var l in Listeners.ToList ())
				l ();
		}

		ViewGroup Container (int id) => (parent == null ? activity.FindViewById (id) : parent.S.View?.FindViewById (id)) as ViewGroup;

		void Add (IFragment f, int container, string tag)
		{
			if (Added.Contains (f))
				throw new Java.Lang.IllegalStateException ("Fragment already added: " + f.GetType ().Name);
			var s = f.S;
			s.Engine = this;
			s.Activity = Activity;
			s.ContainerId = container;
			if (tag != null)
				s.Tag = tag;
			s.Added = true;
			Added.Add (f);
			f.Attach ();
			if (!s.Created) {
				s.Created = true;
				f.Create ();
			}
			// A fragment added with container 0 gets no OnCreateView, OnViewCreated or
			// OnActivityCreated here, and its View stays null; Android still calls these methods,
			// passing a null container.
			if (container != 0) {
				var c = Container (container) ?? throw new Java.Lang.IllegalArgumentException ("No view found for id 0x" + container.ToString ("x")
					+ " (" + (Host.Res.IdName (container) ?? "unknown") + ") for fragment " + f.GetType ().Name);
				s.View = f.CreateView (Activity.LayoutInflater, c);
				if (s.View != null) {
					(s.View.Parent as ViewGroup)?.RemoveView (s.View);
					c.AddView (s.View);
				}
			}
			f.Started ();
			if (Activity.State == ActivityState.Resumed && (parent == null || parent.S.Resumed)) {
				s.Resumed = true;
				f.Resume ();
			}
			if (s.HasMenu)
				Activity.InvalidateOptionsMenu ();
		}

		void Remove (IFragment f, bool keep)
		{
			var s = f.S;
			if (!Added.Remove (f))
				return;
			if (s.Resumed) {
				s.Resumed = false;
				f.Pause ();
			}
			f.Stop ();
			s.Child?.Dispatch (Step.Destroy);
			s.Child = null;
			if (s.View != null) {
				f.DestroyView ();
				(s.View.Parent as ViewGroup)?.RemoveView (s.View);
				s.View = null;
			}
			s.Added = false;
			if (s.HasMenu)
				Activity?.InvalidateOptionsMenu ();
			if (!keep && !BackStack.Any (r => r.Ops.Any (o => o.F == f || o.Removed.Contains (f)))) {
				s.Created = false;
				f.Destroy ();
				s.Activity = null;
			}
		}

		internal bool Pop (string name, int flags)
		{
			ExecPending ();
			return PopNow (name, flags);
		}

		internal bool PopNow (string name, int flags)
		{
			bool inclusive = (flags & 1) != 0;
			int index = name == null ? (inclusive ? 0 : BackStack.Count - 1) : BackStack.FindLastIndex (r => r.Name == name);
			if (index < 0 || BackStack.Count == 0)
				return false;
			if (name != null && !inclusive)
				index++;
			if (index >= BackStack.Count)
				return false;
			while (BackStack.Count > index) {
				var r = BackStack [BackStack.Count - 1];
				BackStack.RemoveAt (BackStack.Count - 1);
				foreach (var op in Enumerable.Reverse (r.Ops)) {
					if (op.Cmd == 'd') {
						if (!Added.Contains (op.F))
							Add (op.F, op.F.S.ContainerId, null);
						continue;
					}
					Remove (op.F, false);
					foreach (var f in op.Removed)
						if (!Added.Contains (f))
							Add (f, f.S.ContainerId, null);
				}
			}
			Changed ();
			return true;
		}

		internal IFragment FindById (int id) => Added.LastOrDefault (f => f.S.ContainerId == id);

		internal IFragment FindByTag (string tag) => Added.LastOrDefault (f => f.S.Tag == tag)
			?? BackStack.SelectMany (r => r.Ops.SelectMany (o => o.Removed.Append (o.F))).LastOrDefault (f => f.S.Tag == tag);

		internal IEnumerable<IFragment> MenuFragments () => Added.Where (f => f.S.HasMenu && f.S.Added).ToList ();

		internal void Dispatch (Step step)
		{
			foreach (var f in Added.ToList ()) {
				var s = f.S;
				if (step == Step.Resume) {
					if (!s.Resumed) {
						s.Resumed = true;
						f.Resume ();
					}
					s.Child?.Dispatch (step);
				} else if (step == Step.Pause) {
					s.Child?.Dispatch (step);
					if (s.Resumed) {
						s.Resumed = false;
						f.Pause ();
					}
				} else
					Remove (f, false);
			}
			if (step == Step.Destroy)
				BackStack.Clear ();
		}

		// The transaction object of either fragment kind.
		internal sealed class Tx
		{
			readonly FragmentEngine engine;
			readonly Record record = new Record ();
			internal Tx (FragmentEngine engine) { this.engine = engine; }
			internal void Op (char cmd, int container, IFragment f, string tag) => record.Ops.Add (new Op { Cmd = cmd, Container = container, F = f, Tag = tag });
			internal void Back (string name) { record.Back = true; record.Name = name; }
			internal int Commit () => engine.Commit (record);
		}
	}

	// The framework fragments: the few members the app uses (MainActivity's ShowFragment).
	public abstract class FragmentManager : Java.Lang.Object
	{
		public abstract FragmentTransaction BeginTransaction ();

		internal sealed class Impl : FragmentManager
		{
			readonly FragmentEngine e;
			internal Impl (FragmentEngine engine) { e = engine; }
			public override FragmentTransaction BeginTransaction () => new FragmentTransaction.Impl (new FragmentEngine.Tx (e));
		}
	}

	public abstract class FragmentTransaction : Java.Lang.Object
	{
		public abstract FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag);
		public abstract FragmentTransaction AddToBackStack (string name);
		public abstract int Commit ();

		internal sealed class Impl : FragmentTransaction
		{
			readonly FragmentEngine.Tx t;
			internal Impl (FragmentEngine.Tx tx) { t = tx; }
			public override FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag) { t.Op ('r', containerViewId, fragment, tag); return this; }
			public override FragmentTransaction AddToBackStack (string name) { t.Back (name); return this; }
			public override int Commit () => t.Commit ();
		}
	}

	public class Fragment : Java.Lang.Object, IFragment
	{
		readonly FragmentState s = new FragmentState ();
		FragmentState IFragment.S => s;

		public Fragment () { }

		public Activity Activity => s.Activity;
		public Resources Resources => (s.Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + GetType ().Name + " not attached to Activity")).Resources;
		public bool HasOptionsMenu { get => s.HasMenu; set { if (s.HasMenu != value && s.Added) s.Activity?.InvalidateOptionsMenu (); s.HasMenu = value; } }
		public View View => s.View;
		public string GetString (int resId) => Resources.GetString (resId);

		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		bool IFragment.HasMenu => s.HasMenu;
		void IFragment.Attach () { }
		void IFragment.Create () => OnCreate (null);
		View IFragment.CreateView (LayoutInflater inflater, ViewGroup container)
		{
			var v = OnCreateView (inflater, container, null);
			OnActivityCreated (null);
			return v;
		}
		/// <summary>
		/// Started and Stop do nothing for framework fragments, because this Fragment has no
		/// OnStart or OnStop to override; Android's framework Fragment calls onStart and onStop.
		/// </summary>
		void IFragment.Started () { }
		void IFragment.Resume () => OnResume ();
		void IFragment.Pause () => OnPause ();
		void IFragment.Stop () { }
		void IFragment.DestroyView () => OnDestroyView ();
		void IFragment.Destroy () => OnDestroy ();
		void IFragment.CreateMenu (IMenu menu, MenuInflater inflater) => OnCreateOptionsMenu (menu, inflater);
		bool IFragment.ItemSelected (IMenuItem item) => OnOptionsItemSelected (item);
	}
}

namespace Android.Support.V4.App
{
	using Android.App;
	using View = Android.Views.View;

	public abstract class FragmentManager : Java.Lang.Object
	{
		public const int PopBackStackInclusive = 1;

		public interface IOnBackStackChangedListener : IJavaObject
		{
			void OnBackStackChanged ();
		}

		public abstract int BackStackEntryCount { get; }
		public abstract FragmentTransaction BeginTransaction ();
		public abstract Fragment FindFragmentById (int id);
		public abstract Fragment FindFragmentByTag (string tag);
		public abstract void PopBackStack ();
		public abstract bool PopBackStackImmediate ();
		public abstract bool PopBackStackImmediate (string name, int flags);
		public abstract void AddOnBackStackChangedListener (IOnBackStackChangedListener listener);

		internal sealed class Impl : FragmentManager
		{
			internal readonly FragmentEngine E;
			internal Impl (FragmentEngine engine) { E = engine; }
			public override int BackStackEntryCount => E.BackStack.Count;
			public override FragmentTransaction BeginTransaction () => new FragmentTransaction.Impl (new FragmentEngine.Tx (E));
			public override Fragment FindFragmentById (int id) => E.FindById (id) as Fragment;
			public override Fragment FindFragmentByTag (string tag) => E.FindByTag (tag) as Fragment;
			public override void PopBackStack () => E.Enqueue ((Action)(() => E.PopNow (null, 0)));
			public override bool PopBackStackImmediate () => E.Pop (null, 0);
			public override bool PopBackStackImmediate (string name, int flags) => E.Pop (name, flags);
			public override void AddOnBackStackChangedListener (IOnBackStackChangedListener listener) => E.Listeners.Add (listener.OnBackStackChanged);
		}
	}

	public abstract class FragmentTransaction : Java.Lang.Object
	{
		public abstract FragmentTransaction Add (int containerViewId, Fragment fragment);
		public abstract FragmentTransaction Add (int containerViewId, Fragment fragment, string tag);
		public abstract FragmentTransaction Replace (int containerViewId, Fragment fragment);
		public abstract FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag);
		public abstract FragmentTransaction Remove (Fragment fragment);
		public abstract FragmentTransaction AddToBackStack (string name);
		public abstract int Commit ();

		internal sealed class Impl : FragmentTransaction
		{
			readonly FragmentEngine.Tx t;
			internal Impl (FragmentEngine.Tx tx) { t = tx; }
			public override FragmentTransaction Add (int containerViewId, Fragment fragment) => Add (containerViewId, fragment, null);
			public override FragmentTransaction Add (int containerViewId, Fragment fragment, string tag) { t.Op ('a', containerViewId, fragment, tag); return this; }
			public override FragmentTransaction Replace (int containerViewId, Fragment fragment) => Replace (containerViewId, fragment, null);
			public override FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag) { t.Op ('r', containerViewId, fragment, tag); return this; }
			public override FragmentTransaction Remove (Fragment fragment) { t.Op ('d', 0, fragment, null); return this; }
			public override FragmentTransaction AddToBackStack (string name) { t.Back (name); return this; }
			public override int Commit () => t.Commit ();
		}
	}

	public class Fragment : Java.Lang.Object, IFragment
	{
		readonly FragmentState s = new FragmentState ();
		FragmentState IFragment.S => s;

		public Fragment () { }

		public FragmentActivity Activity => s.Activity as FragmentActivity;
		public Context Context => s.Activity;
		public Resources Resources => (s.Activity ?? throw new Java.Lang.IllegalStateException ("Fragment " + GetType ().Name + " not attached to Activity")).Resources;
		public bool HasOptionsMenu { get => s.HasMenu; set { if (s.HasMenu != value && s.Added) s.Activity?.InvalidateOptionsMenu (); s.HasMenu = value; } }
		public FragmentManager FragmentManager => s.Engine == null ? null : new FragmentManager.Impl (s.Engine);
		public FragmentManager ChildFragmentManager => new FragmentManager.Impl (s.Child ??= new FragmentEngine (s.Activity, this));
		public View View => s.View;
		public string Tag => s.Tag;
		public bool IsAdded => s.Added;
		public bool IsResumed => s.Resumed;
		public Bundle Arguments { get; set; }

		public string GetString (int resId) => Resources.GetString (resId);
		public void StartActivity (Intent intent) => (s.Activity ?? throw new Java.Lang.IllegalStateException ("Fragment not attached to Activity")).StartActivity (intent);
		/// <summary>
		/// The request goes straight to the activity, so the result reaches the activity's
		/// OnActivityResult with this request code. This Fragment has no OnActivityResult, whereas
		/// Android routes the result back to the fragment. A detached fragment gets a
		/// NullReferenceException here, not the IllegalStateException of StartActivity.
		/// </summary>
		public void StartActivityForResult (Intent intent, int requestCode) => s.Activity.StartActivityForResult (intent, requestCode);

		public virtual void OnAttach (Android.App.Activity activity) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		bool IFragment.HasMenu => s.HasMenu;
		void IFragment.Attach () => OnAttach (s.Activity);
		/// <summary>
		/// The saved state is always null for both fragment kinds, so fragments never restore a
		/// Bundle; Android passes the saved state when it recreates a fragment.
		/// </summary>
		void IFragment.Create () => OnCreate (null);
		View IFragment.CreateView (LayoutInflater inflater, ViewGroup container)
		{
			var v = OnCreateView (inflater, container, null);
			if (v != null)
				OnViewCreated (v, null);
			OnActivityCreated (null);
			return v;
		}
		void IFragment.Started () => OnStart ();
		void IFragment.Resume () => OnResume ();
		void IFragment.Pause () => OnPause ();
		void IFragment.Stop () => OnStop ();
		void IFragment.DestroyView () => OnDestroyView ();
		void IFragment.Destroy () { OnDestroy (); OnDetach (); }
		void IFragment.CreateMenu (IMenu menu, MenuInflater inflater) => OnCreateOptionsMenu (menu, inflater);
		bool IFragment.ItemSelected (IMenuItem item) => OnOptionsItemSelected (item);
	}
}
