/*
 * Collects step 1 of the registration in public input fields, filled by AutoWireViews. Its button
 * hands over to RegisterActivity.NextStep.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using SELTARIX.Droid.Fragments;

namespace SELTARIX.Droid
{
	/// <summary>
	/// Step 1 of the registration: name, address and phone number.
	/// </summary>
	[IndexedViews("Register")]
	public class RegisterStep1Fragment : CustomFragment
	{
		/// <summary>
		/// These fields are null until OnCreateView has run AutoWireViews.
		/// </summary>
		public CheckBox _titleMrCheckBox;
		public EditText _firstNameEditText;
		public EditText _middleNameEditText;
		public EditText _lastNameEditText;
		public EditText _streetEditText;
		public EditText _houseNumberEditText;
		public EditText _houseNumberExtEditText;
		public EditText _postalCodeEditText;
		public EditText _cityEditText;
		public EditText _phoneNumberEditText;

		private Button _step1Button;

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			var scrollView = (ScrollView)layoutInflater.Inflate (Resource.Layout.RegisterStep1Fragment, viewGroup, false);
			this.AutoWireViews (scrollView);
			Rallara.Android.Graphics.Fonts.ApplyCustomFonts (scrollView);
			// The cast assumes the hosting activity is a RegisterActivity. Any other host throws
			// InvalidCastException on the click.
			_step1Button.Click += (sender, e) => ((RegisterActivity)Activity).NextStep ();
			return scrollView;
		}
	}
}
