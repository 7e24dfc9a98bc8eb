namespace SELTARIX.Droid.Fragments
{
	/// <summary>
	/// A step of the registration in RegisterActivity.
	/// </summary>
	public class CustomFragment : Android.Support.V4.App.Fragment
	{
	}
}
