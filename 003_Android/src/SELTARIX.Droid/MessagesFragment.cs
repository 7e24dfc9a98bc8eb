/*
 * Inflates the messages screen, reads the push messages stored for this device and user, and shows
 * them in a grid or, when there are none, an empty-state image and text. The private view fields
 * are only read here, after Utility.AutoWireViews has run on the inflated tree. The voucher
 * refresh for the discount image is handed to a thread-pool thread. The message read and the grid
 * binding happen on the thread that calls OnCreateView. MessageAdapter turns each PushMessage into
 * a row layout showing its body and send date.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels.MessageViewModels;

namespace SELTARIX.Droid
{
	[IndexedViews("Messages")]
	public class MessagesFragment : Android.Support.V4.App.Fragment
	{
		#region Private Variables
		private GridView _grid;
		private ImageView _emptyImage;
		private TextView _emptyText;
		private ImageView _discountImage;
		#endregion

		/// <summary>
		/// The options-menu flag is set before the base call, so this fragment adds no menu items.
		/// </summary>
		public override void OnCreate(Bundle savedInstanceState)
		{
			this.HasOptionsMenu = false;
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var rootView = (ViewGroup) layoutInflater.Inflate(Resource.Layout.Messages, viewGroup, false);
			Utility.AutoWireViews(this, rootView);
			Fonts.ApplyCustomFonts(rootView);
			// Start state is grid visible and placeholder hidden; the empty branch below turns the
			// placeholder on but leaves the grid visible with no adapter.
			_emptyImage.Visibility = ViewStates.Gone;
			_emptyText.Visibility = ViewStates.Gone;
			_grid.Visibility = ViewStates.Visible;

			// Queued on a thread-pool thread so the voucher lookup does not hold up creating the
			// view.
			System.Threading.ThreadPool.QueueUserWorkItem(o => Utility.RetrieveAndUpdateVoucher(Activity, false, _discountImage, true));

			var id = Utility.GetUniqueDeviceIDperUser(Activity);
			// The progress dialog covers the synchronous read below and is dismissed right after
			// the grid is bound or the empty state is shown.
			var dialog = Utility.ShowStyledProgressDialog(Activity, "", "Laden", false);

			var messages = new SELTARIX.Core.DataManager().readPushMessages(id);
            
			// A null result and an empty collection both lead to the empty-state branch.
			if (messages != null && messages.Any())
			{

				_grid.Adapter = new MessageAdapter(this, messages);
			}
			else
			{
				_emptyText.Text = "Geen berichten beschikbaar";
				_emptyImage.Visibility = ViewStates.Visible;
				_emptyText.Visibility = ViewStates.Visible;
			}
			dialog.Dismiss();
			_grid.ItemClick += (sender, e) =>
			{
			};

			return rootView;
		}

		#region MessageAdapter
		private class Message
		{
			public Message(string subject, string body, DateTime dateTime, string action)
			{
				Subject = subject;
				Body = body;
				DateTime = dateTime;
				Action = action;
			}

			public string Subject { get; private set; }
			public string Body { get; private set; }
			public DateTime DateTime { get; private set; }
			public string Action { get; private set; }
		}

		/// <summary>
		/// Binds a PushMessages collection to row views, inflating each row with the fragment's
		/// Activity LayoutInflater.
		/// </summary>
		private class MessageAdapter : BaseAdapter<Rallara.StoreLocator.DataExport.v14.PushMessage>
		{
			#region Private Vriables
			private Android.Support.V4.App.Fragment _fragment;
			private Rallara.StoreLocator.DataExport.v14.PushMessages _items;
			#endregion

			public MessageAdapter(Android.Support.V4.App.Fragment fragment, Rallara.StoreLocator.DataExport.v14.PushMessages items)
			{
				_fragment = fragment;
				_items = items;
			}

			public override long GetItemId(int position)
			{
				return 0;
			}

			public override Rallara.StoreLocator.DataExport.v14.PushMessage this[int position]
			{
				// ElementAt walks the collection to the given position and throws for a position
				// past the end.
				get { return _items.ElementAt(position); }
			}

			public override int Count
			{
				get { return _items.Count; }
			}

			/// <summary>
			/// Reuses convertView when the grid passes one in, otherwise inflates a fresh row. Only
			/// the body and the send date are filled; the subject and action views are hidden. The
			/// "g" format gives the current culture's short date plus short time.
			/// </summary>
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var view = (ViewGroup)(convertView ??
					_fragment.Activity.LayoutInflater.Inflate(Resource.Layout.ListItemMessage, null));

				Fonts.ApplyCustomFonts(view);

				var message = _items[position];

				TextView subjectText = view.FindViewById<TextView>(Resource.Id.ListItemMessage_SubjectText);
				subjectText.Visibility = ViewStates.Gone;
				view.FindViewById<TextView>(Resource.Id.ListItemMessage_BodyText).Text = message.Message;
				view.FindViewById<TextView>(Resource.Id.ListItemMessage_DateText).Text = String.Format("{0:g}", message.SendDate);
				view.FindViewById<TextView>(Resource.Id.ListItemMessage_ActionText).Visibility = ViewStates.Gone;

				return view;
			}
		}
		#endregion
	}
}
