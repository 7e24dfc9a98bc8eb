/*
 * Replaces the platform serif and sans-serif typefaces on text views with fonts loaded from the
 * app's assets. The static constructor builds eight reference system typefaces and a map from
 * resource IDs to asset paths. ApplyCustomFonts walks a view tree and, for each text view whose
 * typeface matches a reference, asks GetTypeface for the replacement. GetTypeface loads each asset
 * font the first time its ID is requested and caches it by ID, so later callers share that
 * instance.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SELTARIX.Droid;

namespace Rallara.Android.Graphics
{
	public static class Fonts
	{
		/// <summary>
		/// These reference typefaces are created once in the static constructor. ApplyCustomFonts
		/// compares each text view's current typeface against them to choose what to swap in.
		/// </summary>
		private static Typeface Serif;
		private static Typeface SerifBold;
		private static Typeface SerifBoldItalic;
		private static Typeface SerifItalic;

		/// <summary>
		/// Of the sans-serif references, only the plain one leads to a replacement; the bold and
		/// italic variants are matched and left unchanged.
		/// </summary>
		private static Typeface SansSerif;
		private static Typeface SansSerifBold;
		private static Typeface SansSerifBoldItalic;
		private static Typeface SansSerifItalic;

		static Fonts()
		{
			Serif = Typeface.Create(Typeface.Serif, TypefaceStyle.Normal);
			SerifBold = Typeface.Create(Typeface.Serif, TypefaceStyle.Bold);
			SerifBoldItalic = Typeface.Create(Typeface.Serif, TypefaceStyle.BoldItalic);
			SerifItalic = Typeface.Create(Typeface.Serif, TypefaceStyle.Italic);

			SansSerif = Typeface.Create(Typeface.SansSerif, TypefaceStyle.Normal);
			SansSerifBold = Typeface.Create(Typeface.SansSerif, TypefaceStyle.Bold);
			SansSerifBoldItalic = Typeface.Create(Typeface.SansSerif, TypefaceStyle.BoldItalic);
			SansSerifItalic = Typeface.Create(Typeface.SansSerif, TypefaceStyle.Italic);

			// The static constructor completes before any static member of this class is used, so
			// both maps exist before ApplyCustomFonts or GetTypeface runs.
			assetPaths = new Dictionary<int, string>();
			fonts = new Dictionary<int, Typeface>();

			// Keys are resource ID integers used only as lookup tokens; an ID absent from this map
			// makes GetTypeface throw.
			assetPaths[Resource.Id.NewCenturySerifNormal] = "fonts/NewCenturySchlbkLTStd-Roman.otf";
			assetPaths[Resource.Id.NewCenturySerifBold] = "fonts/NewCenturySchlbkLTStd-Bd.otf";
			assetPaths[Resource.Id.NewCenturySerifBoldItalic] = "fonts/NewCenturySchlbkLTStd-BdIt.otf";
			assetPaths[Resource.Id.NewCenturySerifItalic] = "fonts/NewCenturySchlbkLTStd-It.otf";
			assetPaths[Resource.Id.NewCenturySansSerifBold] = "fonts/NewCenturySchlbkLTStd-Fra.otf";
			assetPaths[Resource.Id.NewCenturySansSerifNormal] = "fonts/NewCenturySchlbkLTStd-FraBd.otf";
               assetPaths[Resource.Id.VDPsst] = "fonts/VDPsst.otf";
               assetPaths[Resource.Id.VDShout] = "fonts/VDShout.otf";
               assetPaths[Resource.Id.Arial] = "fonts/arial.ttf";
			assetPaths[Resource.Drawable.MuseoSansRegular] = "fonts/MuseoSans-Regular.otf";
			assetPaths[Resource.String.font_Bold] = "fonts/NewCenturySchlbkLTStd-Bd.otf";
			assetPaths[Resource.Id.LatoBlack] = "fonts/Lato-Black.ttf";
			assetPaths[Resource.Id.font_baselinesmed] = "fonts/BaselineSmed.otf";
		}

		private static Dictionary<int, string> assetPaths;
		private static Dictionary<int, Typeface> fonts;

		/// <summary>
		/// Recurses depth-first through the given tree, changing it in place: nested view groups
		/// are descended into, matching text views are swapped, and every other view is untouched.
		/// </summary>
		public static void ApplyCustomFonts(this ViewGroup viewGroup)
		{
			foreach (var child in viewGroup.GetChildren())
			{
				if (child is ViewGroup)
				{
					ApplyCustomFonts((ViewGroup)child);
				}
				else if (child is TextView)
				{
					var tv = ((TextView)child);
					if (tv.Typeface == SansSerif)
					{
						tv.Typeface = GetTypeface(viewGroup.Context,Resource.Id.Arial);
					}
					else if (tv.Typeface == SansSerifBold || tv.Typeface == SansSerifBoldItalic || tv.Typeface == SansSerifItalic)
					{
					}
					else if (tv.Typeface == Serif)
					{
						tv.Typeface = GetTypeface(viewGroup.Context, Resource.Id.NewCenturySerifNormal);
					}
					else if (tv.Typeface == SerifBold)
					{
						tv.Typeface = GetTypeface(viewGroup.Context, Resource.Id.NewCenturySerifBold);
					}
					else if (tv.Typeface == SerifBoldItalic)
					{
						tv.Typeface = GetTypeface(viewGroup.Context,Resource.Id.NewCenturySerifBoldItalic);
					}
					else if (tv.Typeface == SerifItalic)
					{
						tv.Typeface = GetTypeface(viewGroup.Context, Resource.Id.NewCenturySerifItalic);
					}
				}
			}
		}

		/// <summary>
		/// Loads the asset for id on its first request and caches it. The context is used only on
		/// that first load, so later calls ignore which context is passed. Throws
		/// NotSupportedException when id has no asset path.
		/// </summary>
		public static Typeface GetTypeface(Context context, int id)
		{
			if (!fonts.ContainsKey(id))
			{
				if (!assetPaths.ContainsKey(id))
				{
					throw new NotSupportedException("Custom font " + id + " not available.");
				}

				// Example: the first request for Resource.Id.Arial reads fonts/arial.ttf from
				// assets, and every later request returns that same cached Typeface.
				fonts[id] = Typeface.CreateFromAsset(context.Assets, assetPaths[id]);
			}

			return fonts[id];
		}
	}
}
