/*
 * Validates the second registration step, where the user enters an email address and a password,
 * each twice, before the RegisterActivity moves on. OnCreateView inflates and wires the layout,
 * then attaches a click handler that resets both flags, highlights blank fields, and checks email
 * format through ValidateEmail, email match, password match and minimum password length, filling
 * warning texts as it goes. Only when no check has cleared boolFormDataComplete does it hide the
 * warnings and call NextStep. EditText_FocusChange restores a highlighted field's normal style
 * when the user focuses it again.
 */
using System;
using System.Text.RegularExpressions;

using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Rallara.Android.Graphics;

using SELTARIX.Core.Services;
using SELTARIX.Core.ViewModels;
using SELTARIX.Droid.Fragments;

namespace SELTARIX.Droid
{
	[IndexedViews("Register")]
	public class RegisterStep2Fragment : CustomFragment
	{
		
		public static string FRAGTAG = "RegisterStep2Fragment";
		
		private bool boolFormDataComplete = true;
		/// <summary>
		/// Set by the mismatch check so the later length check can keep the mismatch message in its
		/// combined warning text.
		/// </summary>
		private bool boolPasswordMisMatch = false;
		
		public EditText _emailAddressEditText;
		public EditText _repeatEmailAddressEditText;
		public EditText _passwordEditText;
		public EditText _repeatPasswordEditText;
		
		private TextView _emailWarnTextView;
		private TextView _passwordWarnTextView;
		private Button _step2Button;
		
		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			ScrollView scrollView = (ScrollView)layoutInflater.Inflate(Resource.Layout.RegisterStep2Fragment, viewGroup, false);
			this.AutoWireViews(scrollView);
			Rallara.Android.Graphics.Fonts.ApplyCustomFonts(scrollView);
			this._step2Button.Click += (sender, e) =>
			{
				// Both flags still hold the previous click's results, so they are reset before any
				// check runs.
				boolFormDataComplete = true;
				boolPasswordMisMatch = false;
				
				EditText[] arrEditText = { _emailAddressEditText, _repeatEmailAddressEditText, _passwordEditText, _repeatPasswordEditText };
				
				Android.Graphics.Color warningBackgroundColor = new Android.Graphics.Color(255, 238, 231, 255);
				Android.Graphics.Color warningColor = new Android.Graphics.Color(244, 69, 14, 255);
				
				for (int i = 0; i < arrEditText.Length; i++)
				{
					if (String.IsNullOrWhiteSpace(arrEditText[i].Text))
					{
						arrEditText[i].SetBackgroundColor(warningBackgroundColor);
						arrEditText[i].SetTextColor(warningColor);
						
						boolFormDataComplete = false;
					} else
					{
						arrEditText[i].Text = arrEditText[i].Text.Trim();
					}
				}
				// Removing the handler before adding it keeps exactly one subscription per field
				// however many times the button is clicked.
				_emailAddressEditText.FocusChange -= EditText_FocusChange;
				_emailAddressEditText.FocusChange += EditText_FocusChange;
				_repeatEmailAddressEditText.FocusChange -= EditText_FocusChange;
				_repeatEmailAddressEditText.FocusChange += EditText_FocusChange;
				_passwordEditText.FocusChange -= EditText_FocusChange;
				_passwordEditText.FocusChange += EditText_FocusChange;
				_repeatPasswordEditText.FocusChange -= EditText_FocusChange;
				_repeatPasswordEditText.FocusChange += EditText_FocusChange;
				
				_passwordEditText.SetTypeface(Android.Graphics.Typeface.Default,Android.Graphics.TypefaceStyle.Normal);
				_repeatPasswordEditText.SetTypeface(Android.Graphics.Typeface.Default,Android.Graphics.TypefaceStyle.Normal);
				
				if (!String.IsNullOrWhiteSpace(_emailAddressEditText.Text))
				{
					if (!ValidateEmail(_emailAddressEditText.Text))
					{
						_emailAddressEditText.SetBackgroundColor(warningBackgroundColor);
						_emailAddressEditText.SetTextColor(warningColor);
						_repeatEmailAddressEditText.SetBackgroundColor(warningBackgroundColor);
						_repeatEmailAddressEditText.SetTextColor(warningColor);
						
						boolFormDataComplete = false;
						
						// An invalid address gets a two-line message of field label plus invalid
						// note; a valid one gets the label alone but stays hidden, so the mismatch
						// check below can still show it.
						_emailWarnTextView.Text = this.Activity.Resources.GetString(Resource.String.imagineReg_EmailField) + "\n" + this.Activity.Resources.GetString(Resource.String.imagineReg_EmailInvalid);
						_emailWarnTextView.Visibility = ViewStates.Visible;
					} else
					{
						_emailWarnTextView.Text = this.Activity.Resources.GetString(Resource.String.imagineReg_EmailField);
						_emailWarnTextView.Visibility = ViewStates.Gone;
					}
				}
				if (!String.IsNullOrWhiteSpace(_emailAddressEditText.Text) && !String.IsNullOrWhiteSpace(_repeatEmailAddressEditText.Text) && !_emailAddressEditText.Text.Equals(_repeatEmailAddressEditText.Text))
				{
					_emailAddressEditText.SetBackgroundColor(warningBackgroundColor);
					_emailAddressEditText.SetTextColor(warningColor);
					_repeatEmailAddressEditText.SetBackgroundColor(warningBackgroundColor);
					_repeatEmailAddressEditText.SetTextColor(warningColor);
					
					boolFormDataComplete = false;
					
					_emailWarnTextView.Visibility = ViewStates.Visible;
				}
				if (!String.IsNullOrWhiteSpace(_passwordEditText.Text) && !String.IsNullOrWhiteSpace(_repeatPasswordEditText.Text) && !_passwordEditText.Text.Equals(_repeatPasswordEditText.Text))
				{
					_passwordEditText.SetBackgroundColor(warningBackgroundColor);
					_passwordEditText.SetTextColor(warningColor);
					_repeatPasswordEditText.SetBackgroundColor(warningBackgroundColor);
					_repeatPasswordEditText.SetTextColor(warningColor);
					
					boolFormDataComplete = false;
					
					_passwordWarnTextView.Text = this.Activity.Resources.GetString(Resource.String.imagineReg_PasswordMismatch);
					_passwordWarnTextView.Visibility = ViewStates.Visible;
					boolPasswordMisMatch = true;
				}
				// Length is measured after trimming: "abc12" has 5 characters and is flagged,
				// "abc123" passes. Both password fields are highlighted although only the first is
				// measured.
				if (!String.IsNullOrWhiteSpace(_passwordEditText.Text) && _passwordEditText.Text.Length < 6)
				{
					_passwordEditText.SetBackgroundColor(warningBackgroundColor);
					_passwordEditText.SetTextColor(warningColor);
					_repeatPasswordEditText.SetBackgroundColor(warningBackgroundColor);
					_repeatPasswordEditText.SetTextColor(warningColor);
					
					// When the passwords also differ, the field label is prefixed to the mismatch
					// text instead of replacing it.
					if (boolPasswordMisMatch)
					{
						_passwordWarnTextView.Text = this.Activity.Resources.GetString(Resource.String.imagineReg_PasswordField) + "\n" + this.Activity.Resources.GetString(Resource.String.imagineReg_PasswordMismatch);
					} else
					{
						_passwordWarnTextView.Text = this.Activity.Resources.GetString(Resource.String.imagineReg_PasswordField);
					}
					
					boolFormDataComplete = false;
					
					_passwordWarnTextView.Visibility = ViewStates.Visible;
				}
				if (boolFormDataComplete)
				{
					_emailWarnTextView.Visibility = ViewStates.Gone;
					_passwordWarnTextView.Visibility = ViewStates.Gone;
					
					// The cast throws if the hosting activity is not a RegisterActivity.
					RegisterActivity activity = (RegisterActivity)this.Activity;
					activity.NextStep();
				}
			};
			return scrollView;
		}
		/// <summary>
		/// Acts only on gaining focus and only when the sender's runtime type is exactly EditText,
		/// swapping the flat warning colors back to the input drawable and the theme's text and
		/// hint colors.
		/// </summary>
		private void EditText_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
			if (e.HasFocus && sender.GetType().Equals(typeof(EditText)))
			{
				EditText editText = (EditText)sender;
				editText.SetBackgroundDrawable(this.Activity.Resources.GetDrawable(Resource.Drawable.inputStyle));
				editText.SetTextColor(this.Activity.Resources.GetColor(Resource.Color.input_text));
				editText.SetHintTextColor(this.Activity.Resources.GetColor(Resource.Color.input_hinttext));
			}
		}
		
		/// <summary>
		/// Matches the whole string, ignoring case: the local part is a quoted string or characters
		/// starting and ending with a letter or digit with no doubled dots, and the domain is a
		/// bracketed dotted-number literal or dotted labels. The Regex is rebuilt on every call.
		/// </summary>
		public bool ValidateEmail(string strEmail)
		{
			Regex regExInternet = new Regex(@"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
			
			return regExInternet.IsMatch(strEmail);
		}
	}
}
