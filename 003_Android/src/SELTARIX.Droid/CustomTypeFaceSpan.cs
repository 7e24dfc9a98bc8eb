using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace SELTARIX.Droid
{
	/// <summary>
	/// Gives a text, such as the action bar's title, a font from the app's assets.
	/// </summary>
	public class CustomTypeFaceSpan : MetricAffectingSpan
	{
		Typeface _typeface;

		/// <summary>
		/// The font is loaded from assets on every construction. Unlike Fonts.GetTypeface, nothing
		/// is cached.
		/// </summary>
		public CustomTypeFaceSpan (Activity activity, string assetPath)
		{
			_typeface = Typeface.CreateFromAsset (activity.Assets, assetPath);
		}

		/// <summary>
		/// Measuring and drawing both set the font, so width and rendering agree.
		/// </summary>
		public override void UpdateMeasureState (TextPaint paint)
		{
			paint.SetTypeface (_typeface);
		}

		public override void UpdateDrawState (TextPaint paint)
		{
			paint.SetTypeface (_typeface);
		}
	}
}
