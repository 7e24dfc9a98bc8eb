/*
 * Keeps the frame's measured size at a fixed width-to-height ratio. The ratio comes from
 * SetAspectRatio or, while none is set, from an IAspectRatioSource's current size. OnMeasure fits
 * the largest box of that ratio inside the available space minus padding, then passes exact specs
 * to the base class. SetAspectRatio triggers a new layout when the value changes; setting a source
 * does not.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace Rallara.Android.Layouts
{
	public class AspectLockedFrameLayout : FrameLayout
	{
		public AspectLockedFrameLayout(Context context)
			: base(context)
		{
		}

		public AspectLockedFrameLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public interface IAspectRatioSource {
			int Width { get; }
			int Height { get; }
		}

		private double _aspectRatio;
		private IAspectRatioSource _aspectRatioSource;

		protected override void OnMeasure(int widthSpec, int heightSpec)
		{
			double effectiveAspectRatio = _aspectRatio;
			// A source ratio is always the longer side over the shorter, so it is at least 1. For
			// example, 1920x1080 and 1080x1920 both give about 1.78.
			if (effectiveAspectRatio == 0 && _aspectRatioSource != null && _aspectRatioSource.Height > 0) {
				if (_aspectRatioSource.Height <= _aspectRatioSource.Width) {
					effectiveAspectRatio = (double) _aspectRatioSource.Width / _aspectRatioSource.Height;
				} else if (_aspectRatioSource.Width < _aspectRatioSource.Height) {
					effectiveAspectRatio = (double) _aspectRatioSource.Height / _aspectRatioSource.Width;
				}
			}

			// With no ratio, including a source whose height is still 0, the frame measures like a
			// plain FrameLayout.
			if (effectiveAspectRatio == 0) {
				base.OnMeasure(widthSpec, heightSpec);
				return;
			}

			int width = MeasureSpec.GetSize(widthSpec);
			int height = MeasureSpec.GetSize(heightSpec);

			// Ignoring appropriate MeasureSpec modes. Should be OK for fill_parent/exact dimensions.
			// Do not expect this view to be useful in combination with wrap_content.
			if (width == 0 && height == 0)
				throw new ArgumentException("Both width and height cannot be zero -- watch out for scrollable containers");

			// Padding is removed so that the ratio applies to the content area. It is added back
			// before the exact specs are built.
			int horPadding = PaddingLeft + PaddingRight;
			int vertPadding = PaddingTop + PaddingBottom;

			width -= horPadding;
			height -= vertPadding;

			// Example with ratio 1.5: 1000x500 is too wide, so width becomes 750. 600x500 takes
			// the else branch, so height becomes 400. A height of 0 always takes the width-based
			// branch.
			if (height > 0 && width > height * effectiveAspectRatio) {
				// Adding 0.5 before the int cast rounds non-negative sizes to the nearest pixel.
				width = (int)(height * effectiveAspectRatio + 0.5);
			} else {
				height = (int)(width / effectiveAspectRatio + 0.5);
			}

			width += horPadding;
			height += vertPadding;

			base.OnMeasure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
		}

		public void SetAspectRatioSource(View view) {
			_aspectRatioSource = new ViewAspectRatioSource(view);
		}

		public void SetAspectRatioSource(IAspectRatioSource aspectRatioSource) {
			_aspectRatioSource = aspectRatioSource;
		}

		/// <summary>
		/// Zero is rejected because it means "unset" in OnMeasure. Once a ratio is set it can't be
		/// cleared, so any source is ignored from then on.
		/// </summary>
		public void SetAspectRatio(double aspectRatio) {
			if (aspectRatio <= 0) {
				throw new ArgumentException ("aspect ratio must be positive");
			} else if (_aspectRatio != aspectRatio) {
				_aspectRatio = aspectRatio;
				RequestLayout ();
			}
		}

		/// <summary>
		/// Reads the view's live Width and Height at each measure. These are 0 until that view has
		/// been laid out.
		/// </summary>
		private class ViewAspectRatioSource : IAspectRatioSource {
			View _view;

			public ViewAspectRatioSource (View view) {
				_view = view;
			}

			public int Width { get { return _view.Width; } }
			public int Height { get { return _view.Height; } }
		}
	}
}
