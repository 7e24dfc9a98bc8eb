using SELTARIX.Core.Services;
using SELTARIX.Core.ViewModels.FredHopperViewModels;

namespace SELTARIX.Core.ViewModels.SettingsViewModels
{
    /// <summary>
    /// One labelled on/off option. OptionValue is false until set.
    /// </summary>
    public class SettingsItemViewModel : BaseViewModel
    {
        #region Properties
        string _OptionLabel;
        /// <summary>
        /// Gets or sets the label about which the switch button will talk
        /// </summary>
        /// <value>The label.</value>
        public string OptionLabel
        {
            get { return _OptionLabel; }
            set { _OptionLabel = value; }
        }
        bool _OptionValue;
        /// <summary>
        /// Gets or sets the option value
        /// </summary>
        /// <value>The value.</value>
        public bool OptionValue
        {
            get { return _OptionValue; }
            set { _OptionValue = value; }
        }
        #endregion
    }
}
