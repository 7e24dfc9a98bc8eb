/*
 * Third registration step, which shows VIP, newsletter and conditions options and advances the
 * RegisterActivity on the continue button without reading any of them. An email given to the
 * constructor is kept in the fragment's Arguments bundle and copied into the VIP email field when
 * the view is created. Checking the become-VIP box disables the VIP number field and recolors the
 * already-VIP text; the info buttons open layout-based dialogs and the conditions button opens a
 * web view.
 */
using System;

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
	public class RegisterStep3Fragment : CustomFragment
	{
		public static string FRAGTAG = "RegisterStep3Fragment";
		
		public CheckBox _becomeVIPCheckBox;
		public CheckBox _receiveVIPCheckBox;
		public CheckBox _receiveHeartbeatCheckBox;
		public CheckBox _acceptConditionsCheckBox;
		public CheckBox _subscribeCheckBox;
		
		public EditText _VIPNumberEditText;
		public EditText _VIPEmailAddressEditText;
		public EditText _airMilesNumberEditText;
		
		private TextView _alreadyVIPText;
		private ImageButton _VIPInfoButton;
		private ImageButton _receiveVIPInfoButton;
		private ImageButton _receiveHeartbeatInfoButton;
		
		private Button _step3Button;
		private Button _conditionsButton;
		
		private const string FILLED_IN_EMAIL = "FilledInEmail";
		
		public RegisterStep3Fragment()
		{
		}
		
		/// <summary>
		/// Keeping the email in Arguments rather than a field lets Android restore it when it
		/// recreates the fragment through the parameterless constructor.
		/// </summary>
		public RegisterStep3Fragment(String email)
		{
			Arguments = new Bundle();
			Arguments.PutString(FILLED_IN_EMAIL, email);
		}
		
		public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
		{
			ScrollView scrollView = (ScrollView)layoutInflater.Inflate(Resource.Layout.RegisterStep3Fragment, viewGroup, false);
			this.AutoWireViews(scrollView);
			Rallara.Android.Graphics.Fonts.ApplyCustomFonts(scrollView);
			this._step3Button.Click += (sender, e) =>
			{
				RegisterActivity activity = (RegisterActivity)this.Activity;
				activity.NextStep();
			};
			
			// Runs after AutoWireViews has filled the view fields, and reads the key written by
			// the email constructor.
			this._VIPEmailAddressEditText.Text = Arguments.GetString(FILLED_IN_EMAIL);
			
			this._becomeVIPCheckBox.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) => 
			{
				// Unchecking reverses both changes, so the VIP number field is editable only while
				// the box is clear.
				if(e.IsChecked)
				{
					_alreadyVIPText.SetTextColor(this.Resources.GetColor(SELTARIX.Droid.Resource.Color.vip_became));
					_VIPNumberEditText.Enabled = false;
				}
				else
				{
					_alreadyVIPText.SetTextColor(this.Resources.GetColor(SELTARIX.Droid.Resource.Color.vip_alreadyvip));
					_VIPNumberEditText.Enabled = true;
				}
			};
			
			this._VIPInfoButton.Click += (object sender, EventArgs e) => 
			{
				Utility.ShowInfoDialog(Resource.Layout.VIPInfoLayoutFragment, this.Activity);
			};
			
			this._receiveVIPInfoButton.Click += (object sender, EventArgs e) => 
			{
				Utility.ShowInfoDialog(Resource.Layout.ReceiveVIPInfoLayoutFragment, this.Activity);
			};
			
			this._receiveHeartbeatInfoButton.Click += (object sender, EventArgs e) => 
			{
				Utility.ShowInfoDialog(Resource.Layout.HeartbeatInfoLayoutFragment, this.Activity);
			};
			
			this._conditionsButton.Click += (sender, e) => 
			{
				// The page title and URL both come from string resources.
				this.StartActivity(WebViewActivity.CreateIntent(Activity,this.GetString(Resource.String.register3_conditions_text),this.GetString(Resource.String.register3_conditionsurl)));
			};
			return scrollView;
		}
	}
}
