/*
 * Shows the signed-in customer's profile from CustomerData.customerInf: VIP card state, Air Miles
 * figures, personal details and three address blocks. The address blocks behave like an accordion.
 * GroupViews splits the grid's children into three lists using the section header views as
 * boundaries. ShowSection then shows one list and hides the other two. SectionHeaderClickedHandler
 * decides which section opens or whether all fold, and _visibleSection records the choice between
 * clicks. GroupViews must run after Utility.AutoWireViews, because it compares children against
 * _grid and the section fields. It must also run before the first ShowSection call, which opens
 * the residence section.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Rallara.Android.Graphics;
using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Droid
{
    [IndexedViews("Profile")]
    public class MyProfileFragment : Android.Support.V4.App.Fragment
    {
        #region Section enum
        /// <summary>
        /// GroupViews steps through these values with group++, so their order 0 to 3 must match the
        /// order of the sections in the layout.
        /// </summary>
        private const int SECTION_OTHERS = 0;
        private const int SECTION_RESIDENCE = 1;
        private const int SECTION_INVOICE_ADDRESS = 2;
        private const int SECTION_DELIVERY_ADDRESS = 3;
        #endregion

        #region Private Variables
        /// <summary>
        /// Filled by GroupViews with the rows under each section header, not including the header
        /// itself; ShowSection toggles each list as a whole.
        /// </summary>
        List<View> _residenceViews = new List<View>();
        List<View> _invoiceAddressViews = new List<View>();
        List<View> _deliveryAddressViews = new List<View>();

        private TextView _VIPNumberText;
        private TextView _noVIPHeaderBecomeVIPText;
        private TextView _informationBannerText;
        private TextView _airMilesNumberValueText;
        private TextView _airMilesBalanceValueText;
        private TextView _VIPCardCaptionText;

        private TextView _salutationValueText;
        private TextView _firstNameValueText;
        private TextView _lastNameValueText;
        private TextView _phoneNumberValueText;

        private TextView _residenceStreetValueText;
        private TextView _residenceHouseNumberValueText;
        private TextView _residencePostalCodeValueText;
        private TextView _residenceCityValueText;

        private TextView _invoiceAddressStreetValueText;
        private TextView _invoiceAddressHouseNumberValueText;
        private TextView _invoiceAddressPostalCodeValueText;
        private TextView _invoiceAddressCityValueText;

        private TextView _deliveryAddressStreetValueText;
        private TextView _deliveryAddressHouseNumberValueText;
        private TextView _deliveryAddressPostalCodeValueText;
        private TextView _deliveryAddressCityValueText;

        private LinearLayout _residenceSection;
        private LinearLayout _invoiceAddressSection;
        private LinearLayout _deliveryAddressSection;

        private Button _noVIPHeaderShowAdvantagesButton;
        private Button _residenceButton;
        private Button _invoiceAddressButton;
        private Button _deliveryAddressButton;

        private ImageView _residenceFoldedImage;
        private ImageView _invoiceAddressFoldedImage;
        private ImageView _deliveryAddressFoldedImage;

        private ImageButton _addVIPCardButton;
        private ImageButton _editButton;

        private Android.Support.V7.Widget.GridLayout _grid;

        private ViewGroup _VIPHeader;
        private ViewGroup _noVIPHeader;

        /// <summary>
        /// Holds the open section, or SECTION_OTHERS when all three are folded; the click handler
        /// compares against it to decide between opening and folding.
        /// </summary>
        private int _visibleSection;
        #endregion

        public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle)
        {
            var rootView = (ViewGroup)layoutInflater.Inflate(Resource.Layout.MyProfile, viewGroup, false);
            Utility.AutoWireViews(this, rootView);
            GroupViews(rootView);

            Fonts.ApplyCustomFonts(rootView);

			// These two typefaces are set after Fonts.ApplyCustomFonts has gone over the whole
			// tree, so they are the last typeface assignments these views get in this method.
			_noVIPHeaderBecomeVIPText.Typeface = Fonts.GetTypeface(Activity, Resource.Id.LatoBlack);
			_informationBannerText.Typeface = Fonts.GetTypeface(Activity, Resource.Id.LatoBlack);

            var customer = CustomerData.customerInf;

            // A null or empty VIP card number shows the no-VIP header plus the caption and button
            // for adding a card. Otherwise the VIP header is shown and the add-card controls are
            // hidden.
            if (String.IsNullOrEmpty(customer.VIPCardNumber))
            {
                _VIPHeader.Visibility = ViewStates.Gone;
                _noVIPHeader.Visibility = ViewStates.Visible;

                _VIPCardCaptionText.Visibility = ViewStates.Visible;
                _addVIPCardButton.Visibility = ViewStates.Visible;
            }
            else
            {
                _VIPHeader.Visibility = ViewStates.Visible;
                _VIPNumberText.Text = CustomerData.customerInf.VIPCardNumber;
                _noVIPHeader.Visibility = ViewStates.Gone;

                _VIPCardCaptionText.Visibility = ViewStates.Gone;
                _addVIPCardButton.Visibility = ViewStates.Gone;
            }

            // Zero is shown as a dash; for example an AirMilesNumber of 0 gives "-", and 1234
            // gives "1234".
            _airMilesNumberValueText.Text = customer.AirMilesNumber == 0 ? "-" : customer.AirMilesNumber.ToString();
            _airMilesBalanceValueText.Text = customer.AirMilesSaldo == 0 ? "-" : customer.AirMilesSaldo.ToString();

            // Sets the VIP number text for both branches above, with a dash when there is no card
            // number.
            _VIPNumberText.Text = String.IsNullOrEmpty(customer.VIPCardNumber) ? "-" : customer.VIPCardNumber;
            _salutationValueText.Text = customer.Gender.GetSalutation();
            _firstNameValueText.Text = customer.FirstName;
            _lastNameValueText.Text = customer.LastName;
            _phoneNumberValueText.Text = customer.PhoneNumber;

            Address address;

            address = customer.ProfileAddress;
            // A null address leaves the four texts of that block as the layout defined them.
            if (address != null)
            {
                _residenceStreetValueText.Text = address.Street;
                // The extension is appended directly when present; for example "12" with extension
                // "A" gives "12A", and a null extension gives "12".
                _residenceHouseNumberValueText.Text = address.HouseNumber + (address.HouseNumberExt ?? "");
                _residencePostalCodeValueText.Text = address.PostalCode;
                _residenceCityValueText.Text = address.City;
            }

            address = customer.InvoiceAddress;
            if (address != null)
            {
                _invoiceAddressStreetValueText.Text = address.Street;
                _invoiceAddressHouseNumberValueText.Text = address.HouseNumber + (address.HouseNumberExt ?? "");
                _invoiceAddressPostalCodeValueText.Text = address.PostalCode;
                _invoiceAddressCityValueText.Text = address.City;
            }

            address = customer.DeliveryAddress;
            if (address != null)
            {
                _deliveryAddressStreetValueText.Text = address.Street;
                _deliveryAddressHouseNumberValueText.Text = address.HouseNumber + (address.HouseNumberExt ?? "");
                _deliveryAddressPostalCodeValueText.Text = address.PostalCode;
                _deliveryAddressCityValueText.Text = address.City;
            }

            _noVIPHeaderShowAdvantagesButton.Click += (sender, e) =>
            {
                StartActivity(new Intent(Activity, typeof(BecomeVIPActivity)));
            };

            _addVIPCardButton.Click += (sender, e) =>
            {
                // Started from the Activity with the ADD_VIP_CARD request code, so the scan result
                // comes back to the Activity's result handling rather than to this fragment.
                Activity.StartActivityForResult(typeof(ScannerActivity), MainActivity.ADD_VIP_CARD);
            };

            // One handler serves all three headers and tells them apart by sender.
            _residenceButton.Click += SectionHeaderClickedHandler;
            _invoiceAddressButton.Click += SectionHeaderClickedHandler;
            _deliveryAddressButton.Click += SectionHeaderClickedHandler;

            _editButton.Click += (sender, e) =>
            {
				StartActivity(new Intent(Activity, typeof(EditProfileActivity)));
            };

            // Opens the residence section first; this needs the lists that GroupViews has already
            // filled.
            ShowSection(SECTION_RESIDENCE);

            return rootView;
        }

        /// <summary>
        /// Tapping the header of the open section folds everything; tapping any other header opens
        /// that section. For example, with _visibleSection at SECTION_RESIDENCE, a residence tap
        /// gives SECTION_OTHERS and an invoice tap gives SECTION_INVOICE_ADDRESS. A sender that
        /// matches none of the three buttons also gives SECTION_OTHERS.
        /// </summary>
        private void SectionHeaderClickedHandler(object sender, EventArgs e)
        {
            var section = SECTION_OTHERS;

            if (sender == _residenceButton)
            {
                section = (_visibleSection == SECTION_RESIDENCE) ? SECTION_OTHERS : SECTION_RESIDENCE;
            }
            else if (sender == _invoiceAddressButton)
            {
                section = (_visibleSection == SECTION_INVOICE_ADDRESS) ? SECTION_OTHERS : SECTION_INVOICE_ADDRESS;
            }
            else if (sender == _deliveryAddressButton)
            {
                section = (_visibleSection == SECTION_DELIVERY_ADDRESS) ? SECTION_OTHERS : SECTION_DELIVERY_ADDRESS;
            }

            ShowSection(section);
        }

        /// <summary>
        /// Stores the section first, then sets every header arrow image and every row list in a
        /// single pass, so no earlier state remains. A value outside 0 to 3 is still stored but
        /// changes no views.
        /// </summary>
        private void ShowSection(int section)
        {
            _visibleSection = section;

            switch (section)
            {
                default:
                    break;
                case SECTION_OTHERS:
                    _residenceFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    _invoiceAddressFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    _deliveryAddressFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    SetVisibility(_residenceViews, ViewStates.Gone);
                    SetVisibility(_invoiceAddressViews, ViewStates.Gone);
                    SetVisibility(_deliveryAddressViews, ViewStates.Gone);
                    break;
                case SECTION_RESIDENCE:
                    _residenceFoldedImage.SetImageResource(Resource.Drawable.Unfolded);
                    _invoiceAddressFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    _deliveryAddressFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    SetVisibility(_residenceViews, ViewStates.Visible);
                    SetVisibility(_invoiceAddressViews, ViewStates.Gone);
                    SetVisibility(_deliveryAddressViews, ViewStates.Gone);

                    break;
                case SECTION_INVOICE_ADDRESS:
                    _residenceFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    _invoiceAddressFoldedImage.SetImageResource(Resource.Drawable.Unfolded);
                    _deliveryAddressFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    SetVisibility(_residenceViews, ViewStates.Gone);
                    SetVisibility(_invoiceAddressViews, ViewStates.Visible);
                    SetVisibility(_deliveryAddressViews, ViewStates.Gone);
                    break;
                case SECTION_DELIVERY_ADDRESS:
                    _residenceFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    _invoiceAddressFoldedImage.SetImageResource(Resource.Drawable.Folded);
                    _deliveryAddressFoldedImage.SetImageResource(Resource.Drawable.Unfolded);
                    SetVisibility(_residenceViews, ViewStates.Gone);
                    SetVisibility(_invoiceAddressViews, ViewStates.Gone);
                    SetVisibility(_deliveryAddressViews, ViewStates.Visible);
                    break;
            }
        }

        /// <summary>
        /// Applies one visibility to each view in the sequence; an empty sequence changes nothing.
        /// </summary>
        private static void SetVisibility(IEnumerable<View> views, ViewStates visibility)
        {
            foreach (var view in views)
            {
                view.Visibility = visibility;
            }
        }

        /// <summary>
        /// Walks the grid's children in order. Views before the residence header go into no list.
        /// Each header moves to the next group and is not itself added. Views after the delivery
        /// header all go into the delivery list. For example, children [A, ResHeader, r1, r2,
        /// InvHeader, i1, DelHeader, d1] give residence [r1, r2], invoice [i1] and delivery [d1].
        /// If a header is not among the children, the lists after it stay empty.
        /// </summary>
        private void GroupViews(ViewGroup rootView)
        {
            var group = SECTION_OTHERS;
            foreach (var view in Utility.GetChildren(_grid))
            {
                switch (group)
                {
                    case SECTION_OTHERS:
                        if (view == _residenceSection)
                        {
                            group++;
                        }
                        break;
                    case SECTION_RESIDENCE:
                        if (view == _invoiceAddressSection)
                        {
                            group++;
                        }
                        else
                        {
                            _residenceViews.Add(view);
                        }
                        break;
                    case SECTION_INVOICE_ADDRESS:
                        if (view == _deliveryAddressSection)
                        {
                            group++;
                        }
                        else
                        {
                            _invoiceAddressViews.Add(view);
                        }
                        break;
                    case SECTION_DELIVERY_ADDRESS:
                        _deliveryAddressViews.Add(view);
                        break;
                }
            }
        }
    }
}
