/*
 * Draws one dot image per page inside a support GridLayout and marks the current page with a
 * different drawable. Initialize must run first: it stores the drawable IDs and page count, then
 * rebuilds the dots. Select later swaps drawables on those same children.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.Runtime;
using Android.Views;
using Android.Support.V7.Widget;

namespace SELTARIX.Droid
{
	public class ViewPagerIndicator : Android.Support.V7.Widget.GridLayout
	{
		public ViewPagerIndicator(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
		}

		public ViewPagerIndicator(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public ViewPagerIndicator(Context context)
			: base(context)
		{
		}

		private int _selectedDrawableId;
		private int _unselectedDrawableId;
		private int _numberOfPages;

		/// <summary>
		/// Clears the previous dots, then adds numberOfPages centered images of 10 by 10 pixels.
		/// Example: Initialize(3, s, u, 1) gives u, s, u. A selectedPosition outside 0 to
		/// numberOfPages-1 leaves every dot unselected.
		/// </summary>
		public void Initialize(int numberOfPages, int selectedDrawableId, int unselectedDrawableId, int selectedPosition = 0)
		{
			_numberOfPages = numberOfPages;
			_selectedDrawableId = selectedDrawableId;
			_unselectedDrawableId = unselectedDrawableId;

			RemoveAllViewsInLayout();
			for (var index = 0; index < numberOfPages; index++)
			{
				var layoutParams = new Android.Support.V7.Widget.GridLayout.LayoutParams{
					Height = 10,
					Width = 10,
				};

				layoutParams.SetGravity((int)GravityFlags.Center);
				var imageView = new ImageView(this.Context)
				{
					LayoutParameters = layoutParams,
				};

				imageView.SetImageResource(index == selectedPosition ? _selectedDrawableId : _unselectedDrawableId);
				AddView(imageView);
			}
		}

		/// <summary>
		/// Expects the children to be exactly the dots from Initialize, one per page index.
		/// Example: Select(2) after the example above gives u, u, s.
		/// </summary>
		public void Select(int position)
		{
			for (var index = 0; index < _numberOfPages; ++index)
			{
				var imageView = (ImageView)GetChildAt(index);
                          imageView.SetImageResource(index == position ? _selectedDrawableId : _unselectedDrawableId);
			}
		}
	}
}
