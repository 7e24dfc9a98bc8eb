/*
 * Hosts the app's main screen: a drawer layout with a left navigation list, a right account list
 * and a content frame that shows one fragment at a time. OnCreate wires the views, registers for
 * push messages when no device id is stored, loads saved customer data to decide the logged-in
 * state, builds both menus and shows the first left item. Menu taps go through OnMenuClicked,
 * which reuses one cached fragment per type and passes it to a ShowFragment overload, or else
 * starts an activity. Once categories load, a one-second timer reads the cart cookie and pushes
 * the count into the right-menu badge and the action-bar badge on the UI thread. Login results
 * arrive in OnActivityResult as flags that OnPostResume acts on.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using Rallara.Android.Graphics;
using Gcm.Client;
using Android.Support.V4.Widget;
using Android.Support.V7.App;


namespace SELTARIX.Droid
{


	[Activity (Label = "@string/app_name", MainLauncher = true, 
		ScreenOrientation = ScreenOrientation.Portrait, 
		Theme = "@style/AppTheme.Light.PurpleActionBar",
		Icon = "@drawable/icon")]	
	[MetaData("android.app.default_searchable", Value="vd.droid.SearchActivity")]
	public class MainActivity : ActionBarActivity, ICategoryListScreen, Android.Support.V4.App.FragmentManager.IOnBackStackChangedListener
	{
		/// <summary>
		/// Log tag built from the Java class's simple name.
		/// </summary>
		string TAG = Java.Lang.Class.FromType (typeof(MainActivity)).SimpleName;
		/// <summary>
		/// Request code matched in OnActivityResult to pick up the scanned VIP card barcode.
		/// </summary>
		public const int ADD_VIP_CARD = 1;
		/// <summary>
		/// Includes the '=' so it can be searched for in the raw cookie string and then stripped
		/// from the regex match, leaving only the digits.
		/// </summary>
		private const string APP_CART_ENTRIES = "app.cart.entries=";
		private const string COOKIE_NAME = "app.cart.entries";

		/// <summary>
		/// Set in OnCreate to the most recently created instance; Login, Logout and OnMenuClicked
		/// read and write loggedIn through it.
		/// </summary>
		public static MainActivity SharedInstance {
			get;
			private set;
		}


		#region Private Fields

		DrawerLayout _drawerLayout;
		ListView _leftDrawer; 
		// Here's our right menu resources
		ListView _rightMenu;
		LinearLayout _rightDrawer;

		ViewGroup _rightMenuAirMilesContainer;
		TextView _rightMenuAirMilesSaldoText;
		Android.Support.V4.App.Fragment oLastFragment;
		[Ignore]
		RelativeLayout _profileHolder;
		[Ignore]
		View _oProfileMenuView;
		ActionBarDrawerToggle _drawerToggle;
		ActionBarDrawerToggle _drawerRightToggle;
		/// <summary>
		/// Static caches keyed by screen type, so each fragment type is created once with Activator
		/// and reused on every later menu tap, even by a later instance of this activity.
		/// </summary>
		static Dictionary<Type, Fragment> _fragments = new Dictionary<Type, Fragment> ();
		static Dictionary<Type, Android.Support.V4.App.Fragment> _supportFragments = new Dictionary<Type, Android.Support.V4.App.Fragment> ();

		#endregion

		public enum SearchType
		{
			Unknown = 0,
			Products = 1,
			Stores = 2
		}


		/// <summary>
		/// Row data for both drawers; ScreenType decides in OnMenuClicked whether a support
		/// fragment, a platform fragment or an activity is shown.
		/// </summary>
		class MenuItem : Java.Lang.Object
		{
			public string Title { get; set; }

			public int IconId { get; set; }

			public int? BadgeNumber { get; set; }

			public Type ScreenType { get; set; }

			public MenuItem (string title, int iconId, Type screenType, int? badgeNumber=null)
			{
				Title = title;
				IconId = iconId;
				BadgeNumber = badgeNumber;
				ScreenType = screenType;
			}
		}

		class MenuAdapter : BaseAdapter<MenuItem>
		{
			List<MenuItem> _items;

			Activity _context;

			public MenuAdapter (Activity context, List<MenuItem> items)
			{
				_context = context;
				_items = items;
			}


			/// <summary>
			/// Rows have no stable ids, so the position doubles as the id.
			/// </summary>
			public override long GetItemId (int position)
			{
				return position;
			}

			public override MenuItem this [int position] {
				get { 
					return _items [position];
				}
			}

			public override int Count {
				get {
					return _items.Count; 
				}
			}

			void SetMenuBadge (View view, int? badgeNumber)
			{
				var badgeView = view.FindViewById<RelativeLayout> (Resource.Id.badge_view);

				// Null and zero both hide the badge; a count of 3 shows the badge with the text
				// "3".
				if (badgeNumber == null || badgeNumber == 0) {
					badgeView.Visibility = ViewStates.Gone;
				} else {
					badgeView.Visibility = ViewStates.Visible;
					var badgeTextView = view.FindViewById<TextView> (Resource.Id.badge_text_view);
					badgeTextView.Text = badgeNumber.ToString ();
				}
			}

			public override View GetView (int position, View convertView, ViewGroup parent)
			{
				// Reuses the recycled row when the ListView supplies one, so every field below
				// must be rebound each time.
				var view = convertView ?? _context.LayoutInflater.Inflate (Resource.Layout.DrawerMenuItem, null);
				var menuItem = _items [position];

				var titleTextView = view.FindViewById<TextView> (Resource.Id.title_text_view);
				titleTextView.Text = menuItem.Title;
				titleTextView.Typeface = Fonts.GetTypeface (_context, Resource.Drawable.MuseoSansRegular);

				view.FindViewById<ImageView> (Resource.Id.icon_image_view).SetImageResource (menuItem.IconId);
				SetMenuBadge (view, menuItem.BadgeNumber);
				return view;
			}
		}


		/// <summary>
		/// Chosen by the exact runtime type of the fragment last passed to ShowFragment, so
		/// subclasses fall through to Unknown; it must not be read before the first ShowFragment
		/// has set _activeFragment.
		/// </summary>
		public SearchType CurrentSearchType {
			get {
				Type type = _activeFragment.GetType();
				if (type == typeof(ShopLevel1Fragment) || type == typeof(ShopLevel2Fragment))
				{
					return SearchType.Products;
				}
				if (type == typeof(AllStoresFragment))
				{
					return SearchType.Stores;
				}
				return SearchType.Unknown;
			}
		}


		/// <summary>
		/// Rebinds just the row holding the given item, if it is on screen, by handing its current
		/// child view back to GetView as convertView. The child index is the position minus
		/// FirstVisiblePosition: position 2 with row 1 first visible is child 1. Items are compared
		/// by reference, so the caller must pass the instance BuildRightMenu stored; an off-screen
		/// item is left alone.
		/// </summary>
		private void UpdateMenuItem (ListView menu, MenuItem menuItem)
		{
			for (var i=menu.FirstVisiblePosition; i <= menu.LastVisiblePosition; i++) {
				var item = ((MenuAdapter)_rightMenu.Adapter)[i];
				if (item == menuItem) {
					View view = menu.GetChildAt (i - menu.FirstVisiblePosition);
					_rightMenu.Adapter.GetView (i, view, menu);
					return;
				}
			}
		}


		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// Set first so that code called from OnCreate can reach this instance through
			// SharedInstance.
			SharedInstance = this;
			SetContentView (Resource.Layout.MainView);

			// The view fields used below are not assigned anywhere else in this class, so this
			// call must run before any of them are touched.
			Utility.AutoWireViews (this);

			// Check device for Play Services APK.
			GcmClient.CheckDevice (this);
			GcmClient.CheckManifest (this);
			//Register for push notifications!!!
			bool bRegistered = false;
			// A stored DEVICE_ID counts as an earlier registration; registration is only started
			// when it is missing or empty.
			string deviceId = Utility.GetStringPreference (this, "DEVICE_ID");
			if(!string.IsNullOrEmpty(deviceId))
			{
				bRegistered = true;
			}

			if (!bRegistered) {
				Log.Info (TAG, "GCM Registering...");
				GcmClient.Register (this, GcmBroadcastReceiver.SENDER_IDS);
			}

			// Create our menu items
			_leftDrawer.Adapter = new MenuAdapter (this, new List<MenuItem> {
				new MenuItem (GetString (Resource.String.menu_home), Resource.Drawable.icon_home, typeof(HomeFragment)),
				new MenuItem (GetString (Resource.String.menu_shop), Resource.Drawable.icon_bag, typeof(ShopLevel1Fragment)),
				new MenuItem (GetString (Resource.String.menu_deals), Resource.Drawable.icon_deals, typeof(LeafletsFragment)),
				new MenuItem (GetString (Resource.String.menu_stores), Resource.Drawable.icon_stores, typeof(StoresFragment)),
				new MenuItem (GetString (Resource.String.menu_contact), Resource.Drawable.icon_contact, typeof(ContactFragment)),
				new MenuItem (GetString (Resource.String.menu_about), Resource.Drawable.icon_about, typeof(AboutFragment)),
				new MenuItem (GetString (Resource.String.menu_scan), Resource.Drawable.icon_scan, typeof(ScannerActivity))
			});

			// Left-drawer taps never add a back stack entry.
			_leftDrawer.ItemClick += (sender, e) => OnMenuClicked (_leftDrawer, e.Position, false);


			// The saved login JSON fills the static customerInf; a non-null result marks the user
			// as logged in. This must happen before BuildRightMenu, which reads both loggedIn and
			// customerInf.
			var baseViewModel = new BaseViewModel ();
			var loginData = baseViewModel.DbLoadCustomer ("login_data");
			var custData = new CustomerData ();

			if (loginData != null) {
				custData.Init (loginData.JsonText);
			}

			if (SELTARIX.Core.ViewModels.CustomerData.customerInf != null) {
				loggedIn = true;
			}

			Rallara.Android.Graphics.Fonts.ApplyCustomFonts (_rightDrawer);

			// Create our right menu items
			BuildRightMenu ();
			_rightMenu.ItemClick += (sender, e) => OnMenuClicked (_rightMenu, e.Position, false);
			// The toggle drives the drawer indicator in the action bar; OnPostCreate calls
			// SyncState so the icon matches the drawer's restored state.
			_drawerToggle = new ActionBarDrawerToggle (this, _drawerLayout, Resource.String.drawer_open, Resource.String.drawer_close);
			_drawerLayout.SetDrawerListener (_drawerToggle);

			_drawerRightToggle = new ActionBarDrawerToggle (this, _drawerLayout, Resource.String.drawer_open, Resource.String.drawer_close);
			_drawerLayout.SetDrawerListener (_drawerToggle);
			// Hook up events
			SupportFragmentManager.AddOnBackStackChangedListener (this);

			// Starts loading the categories, handing this activity to CategoryList as its screen.
			new CategoryList(this).AsyncLoad(-1, 1);
			// Shows the first left item (home) as the starting screen without a back stack entry.
			OnMenuClicked(_leftDrawer, 0, true);
		}

		/// <summary>
		/// Syncs WebView cookies, then starts a timer that fires CheckShoppingCartCookie every
		/// second. System.Timers.Timer repeats by default and raises Elapsed on a thread-pool
		/// thread, which is why the view updates are posted with RunOnUiThread. Each call starts
		/// another timer.
		/// </summary>
		public void refreshCategoryList(List<CategoryItem> Categories)
		{
			//Do a quick webview sync
			CookieSyncManager.CreateInstance(this);
			CookieSyncManager.Instance.Sync();
			Console.WriteLine ("COOKIE URL: " + CategoryList.HomePage.CookieDomain);

			System.Timers.Timer timer = new System.Timers.Timer(1000);
			timer.Elapsed += CheckShoppingCartCookie;
			timer.Start();
		}


		Boolean boolWithResultSettings = false;
		Boolean boolWithResultBecomeVip = false;
		/// <summary>
		/// Reads the cart count from the cookies of the home page domain. For "a=1;
		/// app.cart.entries=12; b=2" the regex matches "app.cart.entries=12", the prefix is
		/// removed, leaving "12", which parses to 12. Without the prefix the count is 0 and the
		/// badges hide. A digit run too large for Int32 makes Parse throw; that is logged and the
		/// count stays 0. An empty cookie string changes nothing.
		/// </summary>
		private void CheckShoppingCartCookie(object sender, System.Timers.ElapsedEventArgs e)
		{
			try{
				//Check the cookie if any new updates
				String cookies = CookieManager.Instance.GetCookie(SELTARIX.Core.ViewModels.CategoryList.HomePage.CookieDomain);
				if (!string.IsNullOrEmpty(cookies))
				{
					int numberOfItemsInCart = 0;
					if(cookies.IndexOf(APP_CART_ENTRIES) > -1)
					{
						//extract value
						System.Text.RegularExpressions.Regex numberOfItemsPattern = new System.Text.RegularExpressions.Regex(@"(?<amount>app.cart.entries=[0-9]+)");
						var match = numberOfItemsPattern.Match(cookies);
						if(match.Success)
						{
							string amount = match.Groups["amount"].Value;
							amount = amount.Replace(APP_CART_ENTRIES, "");
							try 
							{ 
								numberOfItemsInCart = Int32.Parse(amount);
							} 
							catch(System.Exception exc) 
							{ 
								Log.Warn (this.Class.SimpleName, exc.Message); 
							}
						}
					}

					// Kept in a field so OnCreateOptionsMenu can show the same count whenever the
					// action bar menu is rebuilt.
					_numberOfItemsInShoppingCart = numberOfItemsInCart;
					_shoppingCartMenuItem.BadgeNumber = numberOfItemsInCart;

					RunOnUiThread(()=>{
						UpdateMenuItem (_rightMenu, _shoppingCartMenuItem);

						if(_oProfileMenuView != null)
						{
							var parentCounterContainer = _oProfileMenuView.FindViewById<RelativeLayout>(Resource.Id.badge_view);
							if(parentCounterContainer != null)
							{
								var counterLabel = parentCounterContainer.FindViewById<TextView>(Resource.Id.badge_text_view);
								if(counterLabel != null)
								{
									counterLabel.Text  = _numberOfItemsInShoppingCart.ToString();
									// The action-bar badge uses Invisible, keeping its space,
									// while an empty drawer badge uses Gone.
									if(_numberOfItemsInShoppingCart > 0) { 
										parentCounterContainer.Visibility = Android.Views.ViewStates.Visible;
									} 
									else 
									{
										parentCounterContainer.Visibility = Android.Views.ViewStates.Invisible;
									}
								}
							}
						}
					});
				}
			}catch(System.Exception exception) { Log.Warn(TAG, exception.Message);}
		}

		Boolean mReturningWithResult = false;


		/// <summary>
		/// For the VIP request, any returned intent supplies the barcode, the profile is saved and,
		/// on success, the menus refresh, the top entry is popped and the account screen is shown.
		/// Login results only set flags; the matching screen change happens in OnPostResume, once
		/// the activity has resumed.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == ADD_VIP_CARD) {
				if (data != null) {
					var barcode = data.GetStringExtra ("Barcode");
					CustomerData.customerInf.VIPCardNumber = barcode;
					if (new DataManager ().updateProfile (CustomerData.customerInf, false, Utility.GetUniqueDeviceIDperUser (this))) {
						Login ();
						SupportFragmentManager.PopBackStackImmediate ();
						ShowFragment (new MyVDFragment ());
						StartActivity (new Intent (this, typeof(ScannedVIPCardActivity)));
					}
					return;
				}
			}
			else if (requestCode == SettingsFragment.REQ_CODE_LOGIN && resultCode == Result.Ok)
			{
				mReturningWithResult = true;
				boolWithResultSettings = true;
				return;
			}
			else if (requestCode == BecomeVIPActivity.REQ_CODE_LOGIN && resultCode == Result.Ok)
			{
				mReturningWithResult = true;
				boolWithResultBecomeVip = true;
			}
		}


		/// <summary>
		/// Each flag is cleared after use, so a login result is acted on once; if both flags were
		/// set, the settings screen wins.
		/// </summary>
		protected override void OnPostResume()
		{
			base.OnPostResume();
			if (mReturningWithResult && boolWithResultSettings)
			{
				ShowFragment(new SettingsFragment());
				mReturningWithResult = false;
				boolWithResultSettings = false;
			}
			else if (mReturningWithResult && boolWithResultBecomeVip)
			{
				StartActivity(new Intent(this, typeof(BecomeVIPActivity)));
				mReturningWithResult = false;
				boolWithResultBecomeVip = false;
			}

			// The extra is read from the launch intent on every resume and is not cleared here, so
			// the messages screen is shown each time it is present.
			if (this.Intent != null && this.Intent.GetBooleanExtra(SHOW_MESSAGES, false))
			{
				ShowFragment(new MessagesFragment(), false);
			}
		}

		public const string SHOW_MESSAGES = "SHOW_MESSAGES";
		public Boolean loggedIn;


		/// <summary>
		/// Rebuilds the right menu for the logged-in state and refreshes the home screen, found by
		/// the "HomeFragment" tag that ShowFragment assigns.
		/// </summary>
		public void Login()
		{
			SharedInstance.loggedIn = true;
			BuildRightMenu ();
			var homeFragment = (HomeFragment)SupportFragmentManager.FindFragmentByTag ("HomeFragment");
			if (homeFragment != null) {
				homeFragment.RefreshView ();
			}
		}

		/// <summary>
		/// Logs the device out on the server, then rebuilds the right menu in its signed-out form.
		/// </summary>
		public void Logout()
		{
			DataManager dataManager = new DataManager ();
			dataManager.logoutUser (Utility.GetUniqueDeviceIDperUser (this));
			SharedInstance.loggedIn = false;
			BuildRightMenu();
		}

		protected override void OnPostCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnPostCreate (savedInstanceState);

			Utility.ConfigureActionBar(this, true);
			_drawerToggle.SyncState ();
		}

		MenuItem _savedItemsMenuItem;
		MenuItem _shoppingCartMenuItem;
		MenuItem _messagesMenuItem;
		public Int32 _numberOfItemsInShoppingCart;

		/// <summary>
		/// Builds the right drawer from the login state: an account row first, then saved items,
		/// cart and messages, then my orders (logged in only), then settings. The cart, saved and
		/// messages rows are new instances each time, and the fields are pointed at them so
		/// UpdateMenuItem can find them by reference. A new cart row starts without a badge until
		/// the next timer tick sets one. When logged in, customerInf must not be null.
		/// </summary>
		private void BuildRightMenu()
		{
			var menuItems = new List<MenuItem> ();

			if (loggedIn) {
				//Customer is logged in, display username
				var displayName = CustomerData.customerInf.FirstName + " " + CustomerData.customerInf.LastName;
				menuItems.Add (new MenuItem (displayName, CustomerData.customerInf.VIPCardNumber == null ? Resource.Drawable.icon_do_not_enter_inactive : Resource.Drawable.icon_do_not_enter_active, typeof(MyVDFragment)));
			} 
			else 
			{
				//Show sign in text
				menuItems.Add (new MenuItem (GetString(Resource.String.menu_sign_in), Resource.Drawable.icon_login_right, typeof(LoginActivity)));
			}

			_savedItemsMenuItem = new MenuItem (GetString (Resource.String.menu_notes), Resource.Drawable.icon_saved_items, typeof(SavedItemsFragment));
			menuItems.Add (_savedItemsMenuItem);
			_shoppingCartMenuItem = new MenuItem(GetString(Resource.String.menu_shopping_cart), Resource.Drawable.icon_shopping_cart, typeof(ShoppingCartFragment));
			menuItems.Add (_shoppingCartMenuItem);
			_messagesMenuItem = new MenuItem (GetString (Resource.String.menu_messages), Resource.Drawable.icon_messages, typeof(MessagesFragment));
			menuItems.Add (_messagesMenuItem);

			if (loggedIn) {
				menuItems.Add (new MenuItem (GetString(Resource.String.menu_my_orders), Resource.Drawable.icon_ic_my_order, typeof(MyOrdersFragment)));
			}

			menuItems.Add (new MenuItem (GetString(Resource.String.menu_settings), Resource.Drawable.icon_settings, typeof(SettingsFragment)));

			_rightMenu.Adapter = new MenuAdapter (this, menuItems);

			if (loggedIn) {
				if (CustomerData.customerInf.AirMilesSaldo != 0L) {
					_rightMenuAirMilesContainer.Visibility = ViewStates.Visible;
					// N0 adds group separators and no decimals, so 12345 shows as "12,345" under
					// an English culture.
					_rightMenuAirMilesSaldoText.Text = string.Format ("{0:N0}", CustomerData.customerInf.AirMilesSaldo);
				} else {
					_rightMenuAirMilesContainer.Visibility = ViewStates.Gone;
				}
			} else {
				// If the customer is not logged in, don't show airmiles.
				_rightMenuAirMilesContainer.Visibility = ViewStates.Gone;
			}
		}

		object _activeFragment;

		/// <summary>
		/// The action menu is left out for ShopLevel3Fragment and AllStoresFragment. Otherwise the
		/// cart item gets a custom layout that shows the stored count, and tapping it toggles the
		/// right drawer. The view is kept in _oProfileMenuView so the cookie timer can update its
		/// badge later.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (!(_activeFragment is ShopLevel3Fragment) && !(_activeFragment is AllStoresFragment))
			{
				MenuInflater.Inflate(Resource.Menu.menu_main, menu);

				var item = menu.FindItem(Resource.Id.menu_shopping_cart);
				item.SetActionView(Resource.Layout.NotificationIconLayout);
				if (item.ActionView != null)
				{
					_oProfileMenuView = item.ActionView;
					if (_oProfileMenuView != null)
					{
						var parentCounterContainer = _oProfileMenuView.FindViewById<RelativeLayout>(Resource.Id.badge_view);
						if (parentCounterContainer != null)
						{
							var counterLabel = parentCounterContainer.FindViewById<TextView>(Resource.Id.badge_text_view);
							if (counterLabel != null)
							{
								counterLabel.Text = _numberOfItemsInShoppingCart.ToString();
								if (_numberOfItemsInShoppingCart > 0)
								{
									parentCounterContainer.Visibility = Android.Views.ViewStates.Visible;
								}
								else
								{
									parentCounterContainer.Visibility = Android.Views.ViewStates.Invisible;
								}
							}
						}
					}
					_profileHolder = item.ActionView.FindViewById<RelativeLayout>(Resource.Id.notification_holder);
					_profileHolder.Click += (sender, e) =>
					{
						if (_drawerLayout.IsDrawerOpen(_rightDrawer))
						{
							_drawerLayout.CloseDrawer(_rightDrawer);
						}
						else
							OpenRightDrawer();
						_profileHolder.ClearFocus();
					};
				}
			}
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// A tap that the drawer toggle handles also closes the right drawer if it is open.
			if (_drawerToggle.OnOptionsItemSelected (item)) {
				if (_drawerLayout.IsDrawerOpen (_rightDrawer))
				{
					_drawerLayout.CloseDrawer (_rightDrawer);
				}
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// On the home screen back closes the activity. With one or no back stack entries it
		/// returns home without adding an entry; with more it pops normally.
		/// </summary>
		public override void OnBackPressed ()
		{
			if (_activeFragment != null && _activeFragment.GetType().Equals (typeof(HomeFragment))) {
				Finish ();
			} else {
				int backStackCount = SupportFragmentManager.BackStackEntryCount;
				if (backStackCount <= 1) {
					try
					{
						OnMenuClicked (_leftDrawer, 0, false);
					}
					catch(System.Exception exc) { Log.Warn (TAG, exc.Message); }
				} 
				else if (backStackCount > 1) {
					base.OnBackPressed ();
				}
			}
		}

		public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			// In a WebViewFragment the back key first steps back through the page history, and the
			// activity only handles it once there is no page left to go back to.
			if (keyCode == Keycode.Back) {
				if (oLastFragment is WebViewFragment) {
					var webFragment = (WebViewFragment)oLastFragment;
					if (webFragment.CanGoBack ()) {
						webFragment.GoBack ();
						return true;
					}
				}
			}
			return base.OnKeyDown (keyCode, e);
		}

		/// <summary>
		/// Dispatches on the item's screen type. Settings needs a login, so a signed-out user is
		/// sent to LoginActivity, and OnActivityResult and OnPostResume later open settings. Other
		/// support fragments are taken from the cache and are not re-shown when the last shown
		/// support fragment has the same type, though the title is still set. Platform fragments
		/// are always shown, and any other type is started as an activity. Finally the row is
		/// checked and the drawer it came from is closed.
		/// </summary>
		private void OnMenuClicked (ListView listView, int position, bool addToBackStack = true)
		{
			var selectedItem = (MenuItem)listView.GetItemAtPosition (position);
			var fragmentType = selectedItem.ScreenType;
			if (fragmentType.IsSubclassOf (typeof(Android.Support.V4.App.Fragment))) {
				if(fragmentType.Equals(typeof(SettingsFragment)) && !SharedInstance.loggedIn){
					var intent = new Intent(this,  typeof(LoginActivity));
					intent.PutExtra("CALLEDFROMSETTINGS", true);
					this.StartActivityForResult(intent, SettingsFragment.REQ_CODE_LOGIN);
				}else {
					if (!_supportFragments.ContainsKey(fragmentType)) {
						_supportFragments[fragmentType] = (Android.Support.V4.App.Fragment)Activator.CreateInstance (fragmentType);
					}

					if (oLastFragment == null || !oLastFragment.GetType().Equals(fragmentType) ) {
						ShowFragment (_supportFragments [fragmentType], addToBackStack);
					} 

					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, selectedItem.Title);
				}
			} else if (fragmentType.IsSubclassOf (typeof(Android.App.Fragment))) {
				if (!_fragments.ContainsKey (fragmentType)) {
					_fragments [fragmentType] = (Fragment)Activator.CreateInstance (fragmentType);
				}
				ShowFragment (_fragments [fragmentType], addToBackStack);

				SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, selectedItem.Title);
			} else {
				StartActivity (new Intent (this, fragmentType));
			}

			listView.SetItemChecked (position, true);
			_drawerLayout.CloseDrawer (listView == _leftDrawer ? _leftDrawer : _rightDrawer);
		}

		/// <summary>
		/// Replaces the content frame with a platform fragment, tagging only HomeFragment.
		/// oLastFragment is not changed here, so OnKeyDown and OnMenuClicked still see the last
		/// support fragment.
		/// </summary>
		public void ShowFragment (Android.App.Fragment fragment, bool addToBackStack = true)
		{
			string tag = null;
			if (fragment.GetType().Equals(typeof(HomeFragment)))
			{
				tag = "HomeFragment";
			}
			_activeFragment = fragment;
			if (addToBackStack)
			{
				FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment, tag).AddToBackStack(null).Commit();
			}
			else
			{
				FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment, tag).Commit();
			}
			this.SupportInvalidateOptionsMenu ();
		}

		private void OpenRightDrawer()
		{
			if (_drawerLayout.IsDrawerOpen(_leftDrawer))
			{
				_drawerLayout.CloseDrawer(_leftDrawer);
			}

			_drawerLayout.OpenDrawer(_rightDrawer);
		}

		/// <summary>
		/// Showing home first pops the back stack down to and including the entry named
		/// "HomeFragment", so home never sits on the stack twice. Home and the three shop levels
		/// get tags, which also become their back stack entry names. The first fragment is added to
		/// the empty frame, later ones replace it. Invalidating the options menu lets
		/// OnCreateOptionsMenu apply its hide rule to the new _activeFragment.
		/// </summary>
		public void ShowFragment (Android.Support.V4.App.Fragment fragment, bool addToBackStack = true)
		{
			string tag = null;

			if (fragment is HomeFragment) {
				tag = "HomeFragment";

				if (this.SupportFragmentManager.BackStackEntryCount > 0) {
					try {
						this.SupportFragmentManager.PopBackStackImmediate(tag, Android.Support.V4.App.FragmentManager.PopBackStackInclusive);
					} catch (System.Exception exc) { Log.Warn (TAG, exc.Message); }
				}
			} else if (fragment is ShopLevel1Fragment) {
				tag = "ShopLevel1Fragment";
			} else if (fragment is ShopLevel2Fragment) {
				tag = "ShopLevel2Fragment";
			} else if (fragment is ShopLevel3Fragment) {
				tag = "ShopLevel3Fragment";
			}

			_activeFragment = fragment;

			Android.Support.V4.App.Fragment existingFragment = SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
			Android.Support.V4.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
			if (existingFragment == null) {
				transaction.Add (Resource.Id.content_frame, fragment, tag);
			} else {
				transaction.Replace (Resource.Id.content_frame, fragment, tag);
			}

			if (addToBackStack) {
				transaction.AddToBackStack (tag);
			} 
			toggleDrawerUse (true);

			transaction.Commit ();
			oLastFragment = fragment;

			this.SupportInvalidateOptionsMenu ();
		}

		/// <summary>
		/// After a pop the fragment now in the frame sets the action-bar title, since OnMenuClicked
		/// only sets it when navigating forward.
		/// </summary>
		public void OnBackStackChanged()
		{
			var fragment = SupportFragmentManager.FindFragmentById (Resource.Id.content_frame);
			if (fragment != null) {
				if (fragment.GetType().Equals(typeof(HomeFragment))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.menu_home));
				} else if (fragment.GetType().Equals(typeof(StoresFragment))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.menu_stores));
				} else if (fragment.GetType().Equals(typeof(ShopLevel1Fragment))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.menu_shop));
					toggleDrawerUse (true);
				} else if (fragment.GetType().Equals(typeof(LeafletsFragment))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.menu_deals));
				} else if (fragment.GetType().Equals(typeof(ContactFragment))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.menu_contact));
				} else if (fragment.GetType().Equals(typeof(AboutFragment))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, GetString(Resource.String.menu_about));
				} else if (fragment.GetType ().Equals (typeof(ScannerActivity))) {
					SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, GetString (Resource.String.menu_scan));
				}
			}
		}


		/// <summary>
		/// The fetch time is stored as a UTC string. When it is missing, or at least one minute
		/// old, a new token is fetched from the profile and the time is reset; otherwise the stored
		/// SESSTOKEN value is returned. With a stored time of 10:00:00, a call at 10:00:45 is 0.75
		/// minutes later and reads the stored token, while one at 10:01:00 fetches a new one.
		/// </summary>
		public string checkCredentials()
		{
			var deviceId = Utility.GetUniqueDeviceIDperUser(this);
			var oDataManager = new DataManager();
			String sessiontoken = null;
			var prefs = GetSharedPreferences(PackageName, FileCreationMode.Private);
			String sessionTime = prefs.GetString("SESSTOKENTIME", "");
			if (sessionTime == null || string.IsNullOrEmpty(sessionTime))
			{
				sessiontoken = oDataManager.getSessionTokenFromProfile(deviceId);
				var editor = prefs.Edit();
				editor.PutString("SESSTOKENTIME", DateTime.Now.ToUniversalTime().ToString());
				editor.Commit();
			}
			else
			{
				DateTime sessionTimeStart = DateTime.Parse(sessionTime);
				var timeRightNow = DateTime.Now.ToUniversalTime();
				var timeDiff = timeRightNow.Subtract(sessionTimeStart);
				if (timeDiff.TotalMinutes >= 1)
				{
					sessiontoken = oDataManager.getSessionTokenFromProfile(deviceId);
					var editor = prefs.Edit();
					editor.PutString("SESSTOKENTIME", DateTime.Now.ToUniversalTime().ToString());
					editor.Commit();
				}
				else
				{
					sessiontoken = prefs.GetString("SESSTOKEN", "");
				}
			}

			return sessiontoken;
		}

		public void showArticlesUrl(string url)
		{
		}

		/// <summary>
		/// Only the left drawer's toggle is switched; before OnCreate creates it the call does
		/// nothing.
		/// </summary>
		public void toggleDrawerUse (bool useDrawer)
		{
			if (_drawerToggle != null) {
				_drawerToggle.DrawerIndicatorEnabled = useDrawer;
			}
		}
	}
}
