/*
 * Lets a screen receive progress values and show or hide its progress bar.
 */
using Android.Support.V4.App;

namespace SELTARIX.Droid
{
	public interface IProgressScreen
	{
		void SetProgress(int progress);
		void SetProgressBarVisibility(bool visible);
	}
}
