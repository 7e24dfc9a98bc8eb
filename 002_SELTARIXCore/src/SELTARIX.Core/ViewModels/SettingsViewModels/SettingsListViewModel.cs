using System.Collections.Generic;
using SELTARIX.Core.Services;

namespace SELTARIX.Core.ViewModels.SettingsViewModels
{
    /// <summary>
    /// The viewmodel for the list with all SettingsSettings.
    /// </summary>
    public class SettingsListViewModel : BaseViewModel
    {
        #region Properties
        private List<SettingsItemViewModel> _Settings;
        /// <summary>
        /// Gets or sets the Settings.
        /// </summary>
        /// <value>The Settings.</value>
        public List<SettingsItemViewModel> Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsListViewModel" /> class.
        /// </summary>
        public SettingsListViewModel()
            : base()
        {

        }
        /// <summary>
        /// Initializes the settings.
        /// </summary>
        public void Init()
        {
            // Two fixed options, both on. The labels are Dutch UI text. Calling Init again resets
            // both to true.
            Settings = new List<SettingsItemViewModel>(new SettingsItemViewModel[]{
                new SettingsItemViewModel{OptionLabel = "Mijn SELTARIX",OptionValue = true},
                new SettingsItemViewModel{OptionLabel = "Pushnotificaties",OptionValue = true}});
        }        
    }
}
