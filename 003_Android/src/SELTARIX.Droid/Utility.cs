/*
 * Collects Android helpers shared by activities and fragments: view wiring by reflection, web view
 * setup, progress and alert dialogs, private string preferences, a device identifier, voucher
 * banner loading and a styled action bar title. At type load, the static constructor reflects over
 * Resource.Id to build a table from ID names to values. FindViewsInternal later uses that table to
 * match member names to views. The preference helpers use one private preferences file named after
 * the package, and GetUniqueDeviceIDperUser and RetrieveAndUpdateVoucher build on them. The nested
 * WebChromeClient reports page-load progress to an IProgressScreen and to the activity's
 * indeterminate indicator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Rallara.Android.Graphics;
using Android.Support.V7.App;
using SELTARIX.Core;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Rallara.StoreLocator.DataExport.v20;
using UrlImageViewHelper;
using Android.Preferences;

namespace SELTARIX.Droid
{
	static class Utility
	{
		/// <summary>
		/// This is the preference key under which a stored device identifier overrides the system
		/// Android ID.
		/// </summary>
		public const string DEVICE_ID = "DEVICE_ID";
		/// <summary>
		/// This marker is prepended to the web view user agent; Configure checks for it so it is
		/// added only once.
		/// </summary>
		static string USER_AGENT = "vd_android_app" ;
		/// <summary>
		/// Maps each Resource.Id constant name to its integer value. It is filled once in the
		/// static constructor, and FindViewsInternal looks up candidate member names here.
		/// </summary>
		static Dictionary<string, int> _resourceIDs = new Dictionary<string, int>(4096);

		static Utility()
		{
               // GetFields returns the public static constants of the Resource.Id class, and
               // GetRawConstantValue reads each literal value without needing an instance.
               var ids = typeof(Resource.Id).GetFields() ;
		     foreach(var id in ids)
			{
				_resourceIDs[id.Name]=(int)id.GetRawConstantValue() ;
			}
		}

		#region Public extension methods

		/// <summary>
		/// Switches the home and up buttons on or off together. The activity must have a support
		/// action bar, since SupportActionBar is used without a null check.
		/// </summary>
		internal static void ConfigureActionBar(this ActionBarActivity activity, bool enableHomeButton = true)
		{
			var actionBar = activity.SupportActionBar;
			actionBar.SetHomeButtonEnabled(enableHomeButton);
			actionBar.SetDisplayHomeAsUpEnabled(enableHomeButton);
		}

		/// <summary>
		/// Yields children lazily by index. ChildCount is read again on each step, so children
		/// added or removed during enumeration change what is yielded.
		/// </summary>
		internal static IEnumerable<View> GetChildren(this ViewGroup viewGroup)
		{
			for (var index = 0; index < viewGroup.ChildCount; ++index)
			{
				yield return viewGroup.GetChildAt(index);
			}
		}

		internal static void Configure(this WebView webView, Activity activity, IProgressScreen progressScreen)
		{
                        // Example: a user agent "X" becomes "vd_android_app || X"; a second call
                        // finds the marker and leaves the string alone.
                        if(!webView.Settings.UserAgentString.Contains(USER_AGENT))
		      {
		            webView.Settings.UserAgentString = USER_AGENT + " || " + webView.Settings.UserAgentString ;
		      }
			webView.Settings.JavaScriptEnabled = true;
			// A plain WebViewClient keeps link navigation inside this web view, and the nested
			// chrome client routes load progress to progressScreen.
			webView.SetWebViewClient(new WebViewClient());
			webView.SetWebChromeClient(new WebChromeClient(activity, progressScreen));
		}

		/// <summary>
		/// An activity searches its own content view, so no root view is passed.
		/// </summary>
		internal static void AutoWireViews(this Activity activity)
		{
			FindViewsInternal(activity, null);
		}

		/// <summary>
		/// A fragment must pass the root view it inflated, because FindViewsInternal calls
		/// FindViewById on that view for any instance that is not an Activity.
		/// </summary>
		internal static void AutoWireViews(this Android.App.Fragment fragment, ViewGroup rootView)
		{
			FindViewsInternal(fragment, rootView);
		}

		internal static void AutoWireViews(this Android.Support.V4.App.Fragment fragment, ViewGroup rootView)
		{
			FindViewsInternal(fragment, rootView);
		}

		#endregion

		/// <summary>
		/// Assigns each view-typed field or property of instance to the view whose resource ID name
		/// matches the member name. Candidate ID names are tried in order, and the first one that
		/// is a known ID and resolves to a view wins. Throws NotSupportedException when no
		/// candidate is a known ID, when none resolves to a view, or when the view cannot be
		/// assigned to the member.
		/// </summary>
		static void FindViewsInternal(Java.Lang.Object instance, ViewGroup rootView)
		{
			var type = instance.GetType();

			var prefix = "";
			// The prefix is read from the attribute's recorded constructor argument, because
			// IndexedViewsAttribute keeps no member that holds it.
			var prefixAttribute = type.CustomAttributes.FirstOrDefault(a => a.AttributeType == typeof(IndexedViewsAttribute));
			if (prefixAttribute != null)
			{
				var val = prefixAttribute.ConstructorArguments.FirstOrDefault();
				prefix = (string)val.Value;
			}

			var members = new List<MemberInfo>();
			// Instance fields and properties, non-public and public, are gathered into one list
			// and processed in that order.
			members.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic));
			members.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public));
			members.AddRange(type.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance));
			members.AddRange(type.GetProperties(BindingFlags.Public | BindingFlags.Instance));

			foreach (var member in members)
			{
				// Members declared in namespaces that start with either of these prefixes,
				// compared case-insensitively, are skipped, so they are never wired.
				if (member.DeclaringType.Namespace.ToLower().StartsWith("android") || member.DeclaringType.Namespace.ToLower().StartsWith("ebay"))
				{
					continue;
				}

				var field = member as FieldInfo;
				var property = member as PropertyInfo;

				var memberType = member is FieldInfo ? field.FieldType : property.PropertyType;
				// Only members typed as View or a subclass of View are wired; all others are
				// skipped without error.
				if (memberType != typeof(View) && !memberType.IsSubclassOf(typeof(View)))
				{
					continue;
				}

				// Members marked with IgnoreAttribute, including inherited marks, are left
				// unassigned.
				if (member.GetCustomAttributes(typeof(IgnoreAttribute), true).Any())
				{
					continue;
				}

				// Example with prefix "page" and member "_loginButton": the candidates are
				// "_loginButton", "loginButton", "LoginButton", then "pageLoginButton". For a
				// member "Title" with no prefix they are "Title", "Title", "title".
				var idNames = new List<string>();
				var name = member.Name;
				idNames.Add(name);
				if (name.StartsWith("_"))
				{
					name = name.Substring(1);
				}

				idNames.Add(name);
				idNames.Add((char.IsUpper(name[0]) ? char.ToLower(name[0]) : char.ToUpper(name[0])) + name.Substring(1));
				if (!string.IsNullOrEmpty(prefix))
				{
					idNames.Add(prefix + char.ToUpper(name[0]) + name.Substring(1));
				}

				View viewToSet = null;
				int? id = null;
				// id keeps the last known ID tried even when its lookup returned null, so the
				// checks below can tell an unknown name from a view missing in this layout.
				foreach (var idName in idNames)
				{
				    if(_resourceIDs.ContainsKey(idName))
				    {
					    id = _resourceIDs[idName];
					    // An activity searches its own content; any other instance searches
					    // rootView, which must then be non-null.
					    viewToSet = instance is Activity ? ((Activity)instance).FindViewById(id.Value) : rootView.FindViewById(id.Value);
					    if (viewToSet != null)
					    {
						    break;
					    }
				    }
				}

				if (id == null)
				{
					throw new NotSupportedException("A view with ID " + member.Name + " does not exist in the project.");
				}

				if (viewToSet == null)
				{
					throw new NotSupportedException("A view with ID " + member.Name + " does not exist in " + type.Name + ".");
				}

				// For these three types, JavaCast creates a wrapper of the declared managed type
				// around the found view, so the assignment below accepts it.
				if (memberType == typeof(Android.Support.V4.Widget.DrawerLayout))
				{
					viewToSet = viewToSet.JavaCast<Android.Support.V4.Widget.DrawerLayout>();
				}
				else if (memberType == typeof(ViewPager))
				{
					viewToSet = viewToSet.JavaCast<ViewPager>();
				}
				else if (memberType == typeof(Android.Support.V7.Widget.GridLayout))
				{
					viewToSet = viewToSet.JavaCast<Android.Support.V7.Widget.GridLayout>();
				}

				try
				{
					if (member is FieldInfo)
					{
						field.SetValue(instance, viewToSet);
					}
					else
					{
						property.SetValue(instance, viewToSet);
					}
				}
				catch (ArgumentException ex)
				{
					throw new NotSupportedException("The view with ID " + member.Name + " does not have the right type.", ex);
				}
			}
		}

		/// <summary>
		/// Shows an indeterminate dialog with style 3 while func runs. The finally block dismisses
		/// it even when func throws, and the exception still reaches the caller. The title is set
		/// only when it is non-empty.
		/// </summary>
		public static async Task ShowProgressDialog(Context context, string title, string message, Func<Task> func)
		{
			using (var dialog = new ProgressDialog(context, 3))
			{
				dialog.Indeterminate = true;
				if (!string.IsNullOrEmpty(title))
				{
					dialog.SetTitle(title);
				}

				dialog.SetMessage(message);
				dialog.Show();
				try
				{
					await func();
				}
				finally
				{
					dialog.Dismiss();
				}
			}
		}

		// default implementation shows an old ass progress dialog that looks like shit so this allows control of the progress dialog style so we can
		// create custom styles that actually looks good
		public static ProgressDialog ShowStyledProgressDialog(Context context, string title, string message, bool boolCancelable)
		{
			// The style stays -1 only below Honeycomb. In that case the dialog is built on a
			// Holo_Light_Dialog themed context with a forced inverse background instead.
			int INT_DIALOG_STYLE = -1;
			if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
				INT_DIALOG_STYLE = 3;

			ProgressDialog oDialog = null;

			if (INT_DIALOG_STYLE > -1)
				oDialog = new ProgressDialog(context, INT_DIALOG_STYLE);
			else
			{
				oDialog = new ProgressDialog(new ContextThemeWrapper(context, Resource.Style.Holo_Light_Dialog));
				oDialog.SetInverseBackgroundForced(true);
			}

			if (!string.IsNullOrEmpty(title))
			{
				oDialog.SetTitle(title);
			}

			oDialog.Indeterminate = true;
			oDialog.SetMessage(message);
			oDialog.SetCancelable(boolCancelable);
			oDialog.Show();

			// The dialog is returned already shown. The caller must dismiss it, and boolCancelable
			// decides whether the back key can close it.
			return oDialog;
		}

		/// <summary>
		/// Writes synchronously with Commit into the private preferences file named after the
		/// package; the result is true when the write reached storage.
		/// </summary>
		public static bool SaveStringPreference(Context oContext, string strKey, string strValue)
		{
			ISharedPreferences oSettings = oContext.GetSharedPreferences(oContext.PackageName, FileCreationMode.Private);
			ISharedPreferencesEditor oEditor = oSettings.Edit();
			oEditor.PutString(strKey, strValue);

			return oEditor.Commit();
		}

		public static string GetStringPreference(Context oContext, string strKey)
		{
			ISharedPreferences oSettings = oContext.GetSharedPreferences(oContext.PackageName, FileCreationMode.Private);
			// A missing key returns the empty default, which GetUniqueDeviceIDperUser treats as
			// unset.
			return oSettings.GetString(strKey, "");
		}

        public static bool DeleteStringPreference(Context oContext, string strKey)
        {
            ISharedPreferences oSettings = oContext.GetSharedPreferences(oContext.PackageName, FileCreationMode.Private);
            ISharedPreferencesEditor oEditor = oSettings.Edit();
            // Removing a key that is not there is not an error; Commit still reports whether the
            // write succeeded.
            oEditor.Remove(strKey);

            return oEditor.Commit();
        }

        /// <summary>
        /// A non-empty DEVICE_ID preference takes precedence. Otherwise the secure Android ID is
        /// read through the application context, not oContext, and it is not saved back.
        /// </summary>
        public static string GetUniqueDeviceIDperUser(Context oContext)
        {
            string strRetVal = GetStringPreference(oContext, DEVICE_ID);
            if (string.IsNullOrEmpty(strRetVal))
            {
                strRetVal = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            }

            return strRetVal;
        }

        public static void ShowAlert(Activity oContext, string strTitle, string strText)
        {

            // Dialog style 5 is used only below Honeycomb, and style 3 from Honeycomb on.
            int INT_DIALOG_STYLE = 5;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                INT_DIALOG_STYLE = 3;
            var dialog = new Android.App.AlertDialog.Builder(oContext, INT_DIALOG_STYLE);
            // The MessageDialog layout must contain buttonok, dialogTitle and
            // textViewDialogMessage, since their views are used without null checks.
            var dialogView = oContext.LayoutInflater.Inflate(Resource.Layout.MessageDialog, null);

            var oButton = dialogView.FindViewById<Android.Widget.Button>(Resource.Id.buttonok);

            var oTitle = dialogView.FindViewById<Android.Widget.TextView>(Resource.Id.dialogTitle);
            var oText = dialogView.FindViewById<Android.Widget.TextView>(Resource.Id.textViewDialogMessage);

            oTitle.Text = strTitle;
            oText.Text = strText;

            dialog.SetView(dialogView);
            var alertDialog = dialog.Create();


            oButton.Click += delegate
            {
                alertDialog.Dismiss();
            };

            alertDialog.Show();
        }

        /// <summary>
        /// Shows the same dialog as ShowAlert, but pressing OK also sets Result.Ok and finishes
        /// oContext, so the calling activity closes once the message is acknowledged.
        /// </summary>
        public static void ShowAlertAndClose(Activity oContext, string strTitle, string strText)
        {
            int INT_DIALOG_STYLE = 5;
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Honeycomb)
                INT_DIALOG_STYLE = 3;

            var dialog = new Android.App.AlertDialog.Builder(oContext, INT_DIALOG_STYLE);
            var dialogView = oContext.LayoutInflater.Inflate(Resource.Layout.MessageDialog, null);

            var oButton = dialogView.FindViewById<Android.Widget.Button>(Resource.Id.buttonok);

            var oTitle = dialogView.FindViewById<Android.Widget.TextView>(Resource.Id.dialogTitle);
            var oText = dialogView.FindViewById<Android.Widget.TextView>(Resource.Id.textViewDialogMessage);

            oTitle.Text = strTitle;
            oText.Text = strText;

            dialog.SetView(dialogView);
            var alertDialog = dialog.Create();


            oButton.Click += delegate
            {
                alertDialog.Dismiss();
                oContext.SetResult(Result.Ok);
                oContext.Finish();
            };

            alertDialog.Show();
        }

        /// <summary>
        /// Fetches vouchers on the calling thread, then posts the UI work to the main thread. Only
        /// the first voucher is used, and the image is hidden when the list is null or nothing
        /// qualifies.
        /// </summary>
        public static void RetrieveAndUpdateVoucher(Activity oActivity, bool boolUsePlaceHolder, ImageView _discountImage, bool boolForceShow)
        {
            List<Rallara.StoreLocator.DataExport.v20.Voucher> lVouchers = null;
            lVouchers = new DataManager().getVouchers(GetUniqueDeviceIDperUser(oActivity));

            oActivity.RunOnUiThread(new Java.Lang.Runnable(() =>
            {
                if (lVouchers != null)
                {
                    // The banner is shown when a first voucher exists and either boolForceShow is
                    // true or its ValidTill is set (not DateTime.MinValue) and later than now,
                    // compared in UTC. Example: a voucher that has already expired is shown only
                    // when forced.
                    if (lVouchers.FirstOrDefault() != null && (lVouchers.FirstOrDefault().ValidTill != DateTime.MinValue && lVouchers.FirstOrDefault().ValidTill.ToUniversalTime() > DateTime.Now.ToUniversalTime() || boolForceShow))
                    {

                        if (boolUsePlaceHolder)
                        {
                            // With a placeholder, VIGHand is displayed until the banner URL loads.
                            _discountImage.SetUrlDrawable(lVouchers.FirstOrDefault().PictureUrlBanner, Resource.Drawable.VIGHand);
                        }
                        else
                        {
                            _discountImage.SetUrlDrawable(lVouchers.FirstOrDefault().PictureUrlBanner);
                        }

                        _discountImage.Click += (sender, e) =>
                        {
                            // Validity is checked again at click time, so a forced or
                            // since-expired voucher shows an alert instead of opening
                            // VoucherActivity.
                            if (lVouchers.FirstOrDefault() != null && lVouchers.FirstOrDefault().ValidTill != DateTime.MinValue && lVouchers.FirstOrDefault().ValidTill.ToUniversalTime() > DateTime.Now.ToUniversalTime())
                            {
                                var intent = new Intent(oActivity, typeof(VoucherActivity));
                                intent.PutExtra("PICTURE_URL", lVouchers.FirstOrDefault().PictureUrl);
                                oActivity.StartActivity(intent);
                            }
                            else
                            {
                                ShowAlert(oActivity, "Coupon", "De geldigheid van deze coupon is verlopen.");
                            }
                        };
                    }
                    else
                    {
                        _discountImage.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    _discountImage.Visibility = ViewStates.Gone;
                }
            }));
        }

        /// <summary>
        /// Builds a title spanned end to end with the roman asset font. ExclusiveExclusive keeps
        /// text later inserted at either edge outside the span. Nothing is set on the action bar
        /// here; the caller must assign the result.
        /// </summary>
        public static SpannableString SetActionBarTitle(Activity oActivity, string strTitle)
        {
            string fontPath = "fonts/NewCenturySchlbkLTStd-Roman.otf";
            var font = new CustomTypeFaceSpan(oActivity, fontPath);

            var styledTitle = new SpannableString(strTitle);

            // Set font to all text
            styledTitle.SetSpan(font, 0, styledTitle.Length(), SpanTypes.ExclusiveExclusive);

            return styledTitle;
        }

        /// <summary>
        /// Inflates the given layout as the dialog body. The layout must contain
        /// imageButtonCloseInfoDialog, which closes the dialog with Cancel, so any cancel listener
        /// also runs.
        /// </summary>
        public static void ShowInfoDialog(int intResId, Activity oActivity)
        {
            var dialog = new Android.App.AlertDialog.Builder(oActivity);
            var dialogView = oActivity.LayoutInflater.Inflate(intResId, null);

            var oButton = dialogView.FindViewById<Android.Widget.ImageButton>(Resource.Id.imageButtonCloseInfoDialog);

            dialog.SetView(dialogView);
            var alertDialog = dialog.Create();


            oButton.Click += delegate
            {
                alertDialog.Cancel();
            };

            alertDialog.Show();
        }


        /// <summary>
        /// Maps web view load progress to two indicators: the IProgressScreen bar for partial
        /// progress, and the activity's indeterminate indicator at the start of a load.
        /// </summary>
        private class WebChromeClient : Android.Webkit.WebChromeClient
		{
			private Activity _activity;
			private IProgressScreen _progressScreen;

			public WebChromeClient(Activity activity, IProgressScreen progressScreen)
			{
				_activity = activity;
				_progressScreen = progressScreen;
			}

			public override void OnProgressChanged(WebView view, int newProgress)
			{
                    // Example: 0 shows only the indeterminate indicator; 40 shows the bar at 40
                    // and hides the indicator; 100 hides both.
                    if(newProgress == 0)
                    {
					_progressScreen.SetProgressBarVisibility(false);
					_activity.SetProgressBarIndeterminateVisibility(true);
                    }
                    else if (newProgress == 100)
				{
					_progressScreen.SetProgressBarVisibility(false);
					_activity.SetProgressBarIndeterminateVisibility(false);
				}
				else
				{
					_progressScreen.SetProgress(newProgress);
					_progressScreen.SetProgressBarVisibility(true);
					_activity.SetProgressBarIndeterminateVisibility(false);
				}
			}
		}
	}
}
