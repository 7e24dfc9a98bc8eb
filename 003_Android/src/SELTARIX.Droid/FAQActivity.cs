/*
 * Shows ten fixed question-and-answer pairs from string resources in an expandable list where each
 * question opens to its answer. The adapter serves each FAQItem both as a group (the question
 * header with an up or down chevron) and as its single child (the answer). When a group expands,
 * the adapter collapses every other open group, so at most one answer shows at a time. The list is
 * built once in OnCreate and never changes afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using SELTARIX.Core;
using Android.Support.V7.App;
using Rallara.Android.Graphics;
using Android.Database;

using SupportFragment = Android.Support.V4.App.Fragment;
using SupportFragmentManager = Android.Support.V4.App.FragmentManager;

namespace SELTARIX.Droid
{
	[Activity (Label = "@string/faq_label", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	[IndexedViews("FAQ")]
	public class FAQActivity : ActionBarActivity
	{
		ExpandableListView _list;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.FAQScreen);
			// Fills _list from the layout; it must run before _list is used below.
			Utility.AutoWireViews (this);
			Utility.ConfigureActionBar (this, true);

			string title = GetString (Resource.String.faq_label);
			SupportActionBar.TitleFormatted = Utility.SetActionBarTitle (this, title);

			// Removes the default expand arrow; GetGroupView draws its own chevron instead.
			_list.SetGroupIndicator (null);

			IEnumerable<FAQItem> items = new FAQItem[] {
				new FAQItem (GetString (Resource.String.faq_1_q), GetString (Resource.String.faq_1_a)),
				new FAQItem (GetString (Resource.String.faq_2_q), GetString (Resource.String.faq_2_a)),
				new FAQItem (GetString (Resource.String.faq_3_q), GetString (Resource.String.faq_3_a)),
				new FAQItem (GetString (Resource.String.faq_4_q), GetString (Resource.String.faq_4_a)),
				new FAQItem (GetString (Resource.String.faq_5_q), GetString (Resource.String.faq_5_a)),
				new FAQItem (GetString (Resource.String.faq_6_q), GetString (Resource.String.faq_6_a)),
				new FAQItem (GetString (Resource.String.faq_7_q), GetString (Resource.String.faq_7_a)),
				new FAQItem (GetString (Resource.String.faq_8_q), GetString (Resource.String.faq_8_a)),
				new FAQItem (GetString (Resource.String.faq_9_q), GetString (Resource.String.faq_9_a)),
				new FAQItem (GetString (Resource.String.faq_10_q), GetString (Resource.String.faq_10_a))
			};

			// The list is passed in too, so the adapter can collapse other groups from
			// OnGroupExpanded.
			_list.SetAdapter (new FAQAdapter (items.ToList (), this, _list));
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			int itemId = item.ItemId;

			if (itemId == global::Android.Resource.Id.Home) {
				// This does not return true, so the base handler still sees the Home item after
				// Finish.
				this.Finish ();
			}

			return base.OnOptionsItemSelected (item); 
		}

		/// <summary>
		/// Derives from Java.Lang.Object because the adapter returns items through Java-typed
		/// GetGroup and GetChild.
		/// </summary>
		class FAQItem : Java.Lang.Object
		{
			public FAQItem (string question, string answer)
			{
				Question = question;
				Answer = answer;
			}

			public string Question { get; private set; }

			public string Answer { get; private set; }
		}

		class FAQAdapter : Java.Lang.Object, IExpandableListAdapter
		{
			Activity _activity;
			List<FAQItem> _items;
			ExpandableListView _list;

			public FAQAdapter (List<FAQItem> items, Activity activity, ExpandableListView list)
			{
				_activity = activity;
				_items = items;
				_list = list;
			}

			public int GroupCount
			{
				get { return _items.Count; }
			}

			public bool HasStableIds
			{
				get { return true; }
			}

			public bool IsEmpty
			{
				// Always reports non-empty, whatever the item count.
				get { return false; }
			}

			public bool AreAllItemsEnabled ()
			{
				return true;
			}

			public Java.Lang.Object GetChild (int groupPosition, int childPosition)
			{
				// The child is the same FAQItem as its group; GetChildView reads only its Answer.
				return _items[groupPosition];
			}

			public long GetChildId (int groupPosition, int childPosition)
			{
				// With one child per group, the group position alone makes the child id unique.
				return groupPosition;
			}

			public int GetChildrenCount (int groupPosition)
			{
				return 1;
			}

			public View GetChildView (
				int groupPosition, int childPosition, bool isLastChild, 
				View convertView, ViewGroup parent)
			{
				View view = convertView;

				if (view == null)
				{
					// Inflated once and reused through convertView; fonts are applied only when
					// the view is new, since a recycled view already has them.
					view = _activity.LayoutInflater.Inflate (Resource.Layout.FAQItemContent, null);
					Rallara.Android.Graphics.Fonts.ApplyCustomFonts ((LinearLayout)view);
				}

				FAQItem item = _items[groupPosition];
				view.FindViewById<TextView> (Resource.Id.FAQItemContentTextView).Text = item.Answer;

				return view;
			}

			public long GetCombinedChildId (long groupId, long childId)
			{
				// Sets the top bit for child ids and leaves it clear for group ids, so the two
				// kinds never collide. For example, group 3 and child 3 give 0x8000000300000003,
				// while group 3 alone gives 0x0000000300000000.
				return long.MinValue | ((groupId & 0x7FFFFFFF) << 32) | (childId & 0xFFFFFFFF);
			}

			public long GetCombinedGroupId (long groupId)
			{
				return (groupId & 0x7FFFFFFF) << 32;
			}

			public Java.Lang.Object GetGroup (int groupPosition)
			{
				return _items[groupPosition];
			}

			public long GetGroupId (int groupPosition)
			{
				return groupPosition;
			}

			public View GetGroupView (int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
			{
				View view = convertView;

				if (view == null)
				{
					view = _activity.LayoutInflater.Inflate (Resource.Layout.FAQItemHeader, null);
					Rallara.Android.Graphics.Fonts.ApplyCustomFonts ((LinearLayout)view);
				}
				
				FAQItem item = _items[groupPosition];
				view.FindViewById<TextView> (Resource.Id.FAQItemHeaderTextView).Text = item.Question;
				// isExpanded selects the chevron, so redrawing the header updates the icon after
				// it opens or closes.
				view.FindViewById<ImageView> (Resource.Id.FAQItemHeaderImageView).SetImageResource (isExpanded ? Resource.Drawable.chevron_up : Resource.Drawable.chevron_down);			
				return view;
			}

			public bool IsChildSelectable (int groupPosition, int childPosition)
			{
				// Answers cannot be selected; tapping only toggles the question.
				return false;
			}

			public void OnGroupCollapsed (int groupPosition)
			{
			}

			public void OnGroupExpanded (int groupPosition)
			{
				// only allow one header item to be open at a time					
				for (int n = 0; n < GroupCount; n++)
				{
					// For example, if group 2 is open and group 5 is tapped, this collapses group
					// 2 and leaves 5 open.
					if (n != groupPosition && _list.IsGroupExpanded (n))
					{
						_list.CollapseGroup (n);
					}						
				}					
			}

			/// <summary>
			/// The items never change after construction, so no observer is ever notified.
			/// </summary>
			public void RegisterDataSetObserver (DataSetObserver observer)
			{
				// not used
			}

			public void UnregisterDataSetObserver (DataSetObserver observer)
			{
				// not used
			}
		}
	}
}
