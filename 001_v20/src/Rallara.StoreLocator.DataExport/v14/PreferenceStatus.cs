namespace Rallara.StoreLocator.DataExport.v14
{
    /// <summary>
    /// Reflects the status of a preference-setting
    /// </summary>
    public enum PreferenceStatus
    {
        /// <summary>
        /// The numbers are explicit and not contiguous, so keep each value when adding or
        /// reordering members.
        /// </summary>
        CUSTOMER_TOKEN_DOES_NOT_EXIST = 99,
        PREFERENCE_DOES_NOT_EXIST = 3,
        NOT_ACTIVE = 0,
        ACTIVE = 1
    }
}
