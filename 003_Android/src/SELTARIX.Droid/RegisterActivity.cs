/*
 * Runs a three-page registration wizard in one activity, swapping the RegisterStep1, 2 and 3
 * fragments into the fragment container each time NextStep is called. Each call reads the fields
 * of the fragment on screen into one shared Customer, then shows the next fragment and lights up
 * its tab. Between pages two and three, a background token request checks the e-mail address.
 * After page three, a background chain registers the device, creates the user and logs in,
 * reporting the outcome on the UI thread. OnBackPressed winds the step counter and tab colours
 * back as the fragment back stack is popped.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using SELTARIX.Core;
using SELTARIX.Droid.Fragments;

using Rallara.StoreLocator.DataExport.v20;

using Rallara.Android.Graphics;

using Android.Support.V4.App;
using Android.Support.V7.App;

using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace SELTARIX.Droid
{
	[Activity (Label = "@string/register_label", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]	
    [IndexedViews("Register")]

    public class RegisterActivity : ActionBarActivity, FragmentManager.IOnBackStackChangedListener
	{
        /// <summary>
        /// No code in this class assigns these tab header views. OnCreate calls
        /// Utility.AutoWireViews before NextStep or OnBackPressed recolours them.
        /// </summary>
        private View _step2View;
        private View _step3View;

        private ImageView _step2ImageView;
        private ImageView _step3ImageView;

        /// <summary>
        /// Step that the next NextStep call will harvest, always one ahead of the page on screen: 2
        /// while page 1 shows, 3 for page 2 and 4 for page 3.
        /// </summary>
        int _currentStep = 1;
        /// <summary>
        /// One Customer lives for the whole activity. Going back and forward again overwrites its
        /// fields rather than starting a new object.
        /// </summary>
        Customer oCustomer = new Customer();

        FragmentManager mFragmentManager;

        /// <summary>
        /// The password is not stored on Customer. It is kept from page 2 and passed separately to
        /// the token check, createUser and loginUser.
        /// </summary>
        private string strPassword;
        /// <summary>
        /// Set true when the e-mail check reports the address as taken. While it is true, the code
        /// after the switch in NextStep shows no fragment.
        /// </summary>
        private bool boolAccountExists;
        /// <summary>
        /// True once an address has passed the check. OnBackPressed clears it from pages 2 and 3,
        /// so going back forces a fresh check.
        /// </summary>
        private bool boolAccountChecked;
        /// <summary>
        /// Progress dialog shared by the e-mail check and the final submit. Each background path
        /// dismisses it inside RunOnUiThread.
        /// </summary>
        Dialog _oDialog;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			// Create your application here
            SetContentView(Resource.Layout.activity_register);
            Utility.AutoWireViews(this);

            Utility.ConfigureActionBar(this);

            string strCustomTitle = GetString(Resource.String.register_label);
            SupportActionBar.TitleFormatted = Utility.SetActionBarTitle(this, strCustomTitle);

            mFragmentManager = SupportFragmentManager;
            // Registers this activity so OnBackStackChanged runs after every back-stack change of
            // the support fragment manager.
            mFragmentManager.AddOnBackStackChangedListener(this);

            // With _currentStep at 1, this shows page 1 without a back-stack entry, so pressing
            // back on page 1 leaves the activity.
            NextStep();
		}

        /// <summary>
        /// The switch on _currentStep picks which page's input to store and which fragment follows.
        /// Cases 1 and 2 fall through to the shared commit code after the switch. Case 4 always
        /// starts background work and returns early, and case 3 does the same unless the address
        /// was already checked; their screen changes happen later in RunOnUiThread callbacks.
        /// </summary>
        public void NextStep()
        {
            CustomFragment _fragment = null;

            switch(this._currentStep)
            {
                case 1:
                    _fragment = new RegisterStep1Fragment();
                    this._currentStep++;
                    break;

                case 2:
                    // The container still holds page 1 here, because its replacement is committed
                    // further down. Its public edit fields are read directly.
                    RegisterStep1Fragment _RegisterStep1Fragment = (RegisterStep1Fragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer);

                    oCustomer.Gender = _RegisterStep1Fragment._titleMrCheckBox.Checked ? Gender.MALE : Gender.FEMALE;
                    oCustomer.FirstName = _RegisterStep1Fragment._firstNameEditText.Text;
                    oCustomer.Infix = _RegisterStep1Fragment._middleNameEditText.Text;
                    oCustomer.LastName = _RegisterStep1Fragment._lastNameEditText.Text;

                    // No date of birth is read from the form; every customer gets midnight on 1
                    // January 1970.
                    oCustomer.DateOfBirth = new DateTime(1970, 1, 1, 0, 0, 0);

                    int _houseNumber;
                    // The return value is ignored, so text that is not a whole number, such as
                    // "12a" or an empty field, silently becomes house number 0.
                    int.TryParse(_RegisterStep1Fragment._houseNumberEditText.Text, out _houseNumber);

                    // Profile, delivery and invoice addresses are built as three separate Address
                    // objects from the same fields. Each has country code NL and an empty opt-in
                    // array.
                    oCustomer.ProfileAddress = new Address()
                    {
                        PostalCode = _RegisterStep1Fragment._postalCodeEditText.Text,
                        Street = _RegisterStep1Fragment._streetEditText.Text,
                        HouseNumber = _houseNumber,
                        HouseNumberExt = _RegisterStep1Fragment._houseNumberExtEditText.Text,
                        City = _RegisterStep1Fragment._cityEditText.Text,
                        CountryCode = "NL",
                        Optins = new OptinAddress[0]
                    };

                    oCustomer.DeliveryAddress = new Address()
                    {
                        PostalCode = _RegisterStep1Fragment._postalCodeEditText.Text,
                        Street = _RegisterStep1Fragment._streetEditText.Text,
                        HouseNumber = _houseNumber,
                        HouseNumberExt = _RegisterStep1Fragment._houseNumberExtEditText.Text,
                        City = _RegisterStep1Fragment._cityEditText.Text,
                        CountryCode = "NL",
                        Optins = new OptinAddress[0]
                    };

                    oCustomer.InvoiceAddress = new Address()
                    {
                        PostalCode = _RegisterStep1Fragment._postalCodeEditText.Text,
                        Street = _RegisterStep1Fragment._streetEditText.Text,
                        HouseNumber = _houseNumber,
                        HouseNumberExt = _RegisterStep1Fragment._houseNumberExtEditText.Text,
                        City = _RegisterStep1Fragment._cityEditText.Text,
                        CountryCode = "NL",
                        Optins = new OptinAddress[0]
                    };

                    oCustomer.PhoneNumber = _RegisterStep1Fragment._phoneNumberEditText.Text;

                    _fragment = new RegisterStep2Fragment();
                    // Marks the page 2 tab active before page 2 is committed below.
                    _step2View.SetBackgroundResource(Resource.Color.orange);
                    _step2ImageView.SetImageResource(Resource.Drawable.icon_tab2_active);

                    this._currentStep++;
                    break;

                case 3:
                    RegisterStep2Fragment _RegisterStep2Fragment = (RegisterStep2Fragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer);

                    // Cleared before every check so an earlier refusal does not block a new
                    // address. The callback sets it again if the address is taken.
                    boolAccountExists = false;
                    
                    oCustomer.AccountEmail = new Email();
                    oCustomer.AccountEmail.EmailAddress = _RegisterStep2Fragment._emailAddressEditText.Text;
                    strPassword = _RegisterStep2Fragment._passwordEditText.Text;

                    // Created before the task so the UI-thread lambda can capture it and commit it
                    // once the check passes.
                    _fragment = new RegisterStep3Fragment(oCustomer.AccountEmail.EmailAddress);

                    if(!boolAccountChecked)
                    {
                        _oDialog = Utility.ShowStyledProgressDialog(this, "", "Laden", false);

                        new System.Threading.Tasks.Task(() =>
                        {
                            // Runs off the UI thread. A non-null NegotiationToken is taken to mean
                            // the address is free, and anything else means it is already
                            // registered.
                            var oResponse = NegotiationTokenService.CreateNewUserToken(oCustomer.AccountEmail.EmailAddress, strPassword);

                            RunOnUiThread(() =>
                            {
                                _oDialog.Dismiss();

                                if (oResponse.NegotiationToken != null)
                                {
                                    _step3View.SetBackgroundResource(Resource.Color.orange);
                                    _step3ImageView.SetImageResource(Resource.Drawable.icon_tab3_active);

                                    boolAccountExists = false;
                                    boolAccountChecked = true;

                                    // Committed here, not after the switch, because NextStep has
                                    // already returned by the time this callback runs. The
                                    // back-stack entry lets back return to page 2.
                                    mFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, _fragment).AddToBackStack(null).Commit();
                                    // Advances to 4, so the next NextStep call submits the
                                    // registration.
                                    this._currentStep++;

                                    return;
                                }

                                // The user stays on page 2 with _currentStep still 3, so pressing
                                // next again repeats the check with whatever address is then
                                // entered.
                                Utility.ShowAlert(this, "Fout", "Dit e-mailadres is reeds bekend.\nGebruik een ander e-mailadres om verder te gaan.");
                        
                                boolAccountExists = true;
                            });
                        }).Start();
                        // Skips the shared commit code below, since the callback does the fragment
                        // swap.
                        return;
                    }

                    // When the address was already checked, break leaves _currentStep at 3. The
                    // common code below then pushes page 3 with a back-stack entry without
                    // recolouring the page 3 tab.
                    break;

                case 4:

                    RegisterStep3Fragment _RegisterStep3Fragment = (RegisterStep3Fragment)SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer);

                    // The customer-level newsletter and AirMiles opt-ins are always true. The
                    // form's checkboxes only feed the e-mail opt-ins below.
                    oCustomer.Optins = new OptinCustomer[]
                    {
                        new OptinCustomer() { OptinType = OptinTypeCustomer.NewsLetter, Value = true },
                        new OptinCustomer() { OptinType = OptinTypeCustomer.AirMiles, Value = true }
                    };

                    oCustomer.VIPCardNumber = _RegisterStep3Fragment._VIPNumberEditText.Text;

                    oCustomer.AccountEmail.Optins = new OptinEmail[]
                    {
                        new OptinEmail() { OptinType = OptinTypeEmail.NewsLetter, Value = _RegisterStep3Fragment._subscribeCheckBox.Checked },
                        new OptinEmail() { OptinType = OptinTypeEmail.BecomeVIP, Value = _RegisterStep3Fragment._receiveVIPCheckBox.Checked },
                        new OptinEmail() { OptinType = OptinTypeEmail.VIP, Value = _RegisterStep3Fragment._becomeVIPCheckBox.Checked },
                        new OptinEmail() { OptinType = OptinTypeEmail.AcceptTerms, Value = _RegisterStep3Fragment._acceptConditionsCheckBox.Checked }
                    };

                    bool _isInteger;
                    long _airMilesNumberLong;

                    // Any text long.TryParse rejects, including an empty field, leaves
                    // AirMilesNumber null. For example, "123456789" is stored as 123456789.
                    _isInteger = long.TryParse(_RegisterStep3Fragment._airMilesNumberEditText.Text, out _airMilesNumberLong);

                    if(!_isInteger)
                    {
                        oCustomer.AirMilesNumber = null;
                    }
                    else
                    {
                        oCustomer.AirMilesNumber = _airMilesNumberLong;
                    }

                    oCustomer.AirMilesSaldo = null;
                    oCustomer.Preferences = new Preference[0];

                    _oDialog = Utility.ShowStyledProgressDialog(this, "", "Laden", false);

                    // Read before the task starts, so the background lambda uses only the captured
                    // bool and not the checkbox.
                    bool becomeVIP = _RegisterStep3Fragment._becomeVIPCheckBox.Checked;

                    new System.Threading.Tasks.Task(() =>
                    {
                        // Each stage runs only if the one before succeeded: register the device,
                        // create the user, then log in. Each failure dismisses the dialog and
                        // shows the same generic error.
                        DataManager dataManager = new DataManager();

                        //Register device
                        if (dataManager.registerDevice(Utility.GetUniqueDeviceIDperUser(this)) == true)
                        {
                            // createUser runs on a separate DataManager instance. All three calls
                            // pass the same value from Utility.GetUniqueDeviceIDperUser.
                            var oResponse = new DataManager().createUser(oCustomer, strPassword, Utility.GetUniqueDeviceIDperUser(this), becomeVIP);
                            if (oResponse == true)
                            {
                                //Login
                                LoginUserResponse loginUserResponse = dataManager.loginUser(oCustomer.AccountEmail.EmailAddress, strPassword, Utility.GetUniqueDeviceIDperUser(this));
                                // Only ResponseCode 0 counts as a successful login. Any other code
                                // is reported as an error even though createUser has already
                                // returned true.
                                if (loginUserResponse.ResponseCode == 0)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        MainActivity.SharedInstance.Login();

                                        _oDialog.Dismiss();

                                        Utility.ShowAlertAndClose(this, "Registratie gelukt", "De registratie is gelukt, je bent nu gelijk ingelogd.");
                                    });
                                }
                                else
                                {
                                    RunOnUiThread(() =>
                                    {
                                        _oDialog.Dismiss();

                                        Utility.ShowAlert(this, "Fout", "Er is iets mis gegaan tijdens het aanmaken van jouw account.");
                                    });
                                }
                            }
                            else
                            {
                                RunOnUiThread(() =>
                                {
                                    _oDialog.Dismiss();

                                    Utility.ShowAlert(this, "Fout", "Er is iets mis gegaan tijdens het aanmaken van jouw account.");
                                });
                            }
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                _oDialog.Dismiss();

                                Utility.ShowAlert(this, "Fout", "Er is iets mis gegaan tijdens het aanmaken van jouw account.");
                            });
                        }
                    }).Start();

                    // Skips the shared commit code, because no page follows page 3.
                    return;

            }

            // Shared commit for cases 1, 2 and an already-checked case 3. After case 1,
            // _currentStep is 2 and page 1 goes in without a back-stack entry. After case 2, or a
            // pre-checked case 3, it is 3 and the fragment is pushed with a back-stack entry.
            if (!boolAccountExists)
            {
                if(_currentStep == 2)
                {
                    mFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, _fragment).Commit();
                }
                else if (_currentStep == 2)
                {
                    mFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, _fragment).AddToBackStack(null).Commit();
                }

                if(_currentStep == 3)
                {
                    mFragmentManager.BeginTransaction().Replace(Resource.Id.fragmentContainer, _fragment).AddToBackStack(null).Commit();
                }
            }
            else
            {
                // When the address is marked as taken, no fragment is committed and the counter is
                // set to 3.
                _currentStep = 3;
            }
        }

        /// <summary>
        /// Reached through the listener registered in OnCreate, after each push or pop of the
        /// wizard pages.
        /// </summary>
        void FragmentManager.IOnBackStackChangedListener.OnBackStackChanged()
        {
            UpdateBreadCrumb();
        }

        /// <summary>
        /// Rolls _currentStep and the tab colours back by one page, then base.OnBackPressed pops
        /// the back stack or, with no entries left, finishes the activity. Example: on page 3,
        /// _currentStep 4 becomes 3, the page 3 tab turns grey, and boolAccountChecked is cleared
        /// so the address is checked again on the next NextStep.
        /// </summary>
        public override void OnBackPressed()
        {
            switch (_currentStep)
            {
                case 1:
                    break;

                // A counter of 2 means page 1 is showing. That page has no back-stack entry, so
                // the base call leaves the activity.
                case 2:
                    _currentStep = 1;

                    _step2View.SetBackgroundResource(Resource.Color.grey_color);
                    _step2ImageView.SetImageResource(Resource.Drawable.icon_tab2);

                    break;

                case 3:
                case 4:
                    _currentStep--;
                    boolAccountChecked = false;

                    _step3View.SetBackgroundResource(Resource.Color.grey_color);
                    _step3ImageView.SetImageResource(Resource.Drawable.icon_tab3);
                    // Coming back from page 2 (counter 3 to 2) also greys the page 2 tab, since
                    // the user lands on page 1.
                    if (_currentStep == 2)
                    {
                        _step2View.SetBackgroundResource(Resource.Color.grey_color);
                        _step2ImageView.SetImageResource(Resource.Drawable.icon_tab2);
                    }
                    break;

                default:
                    break;

            }

            base.OnBackPressed();
        }

        public void UpdateBreadCrumb()
        {

        }

        public override bool OnOptionsItemSelected(IMenuItem item) 
        {
            int id = item.ItemId;

            // The action-bar home button goes through OnBackPressed, so it steps back through the
            // wizard just like the back key.
            if(id == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
	}
}
