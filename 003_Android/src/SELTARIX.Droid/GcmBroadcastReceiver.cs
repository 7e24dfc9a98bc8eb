using Android.App;
using Android.Content;
using Gcm.Client;
using SELTARIX.Core.Services;

namespace SELTARIX.Droid
{
	/// <summary>
	/// Receives what Google Cloud Messaging hands the app, for GcmService.
	/// </summary>
	[BroadcastReceiver (Permission = "com.google.android.c2dm.permission.SEND")]
	public class GcmBroadcastReceiver : GcmBroadcastReceiverBase<GcmService>
	{
		/// <summary>
		/// The same sender ids are used by the service base and by the registration call in
		/// MainActivity.
		/// </summary>
		public static string[] SENDER_IDS = { "482913076542" };
	}

	/// <summary>
	/// Keeps the device's registration id and registers it with the StoreService; a pushed message opens the messages.
	/// </summary>
	[Service]
	public class GcmService : GcmServiceBase
	{
		public GcmService () : base (GcmBroadcastReceiver.SENDER_IDS)
		{
		}

		protected override void OnRegistered (Context context, string registrationId)
		{
			// The registration id is stored before the server call. The server response is
			// discarded.
			Utility.SaveStringPreference (context, Utility.DEVICE_ID, registrationId);
			new PushNotificationRegistrationService ().RegisterAsync (registrationId, "APNS", "2.0", response => { });
		}

		protected override void OnUnRegistered (Context context, string registrationId)
		{
			Utility.DeleteStringPreference (context, Utility.DEVICE_ID);
		}

		protected override void OnMessage (Context context, Intent intent)
		{
			var showMessages = new Intent (context, typeof(MainActivity));
			showMessages.PutExtra (MainActivity.SHOW_MESSAGES, true);
			// NewTask is needed because the activity is started from a service context, not from
			// an activity.
			showMessages.AddFlags (ActivityFlags.NewTask);
			context.StartActivity (showMessages);
		}

		protected override void OnError (Context context, string errorId)
		{
		}
	}
}
