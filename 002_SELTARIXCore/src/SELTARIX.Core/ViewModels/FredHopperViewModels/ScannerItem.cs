namespace SELTARIX.Core.ViewModels.FredHopperViewModels
{
    /// <summary>
    /// Holds the outcome of a gift card scan, with Parent pointing back to the ScannerResult it
    /// belongs to.
    /// </summary>
    public class ScannerItem : BaseViewModel 
    {
        private string giftResult;
        /// <summary>
        /// Stays 0 until a balance is assigned, so 0 can also mean "not set".
        /// </summary>
        private int giftCardSaldo = 0;
        public ScannerItem()
        {
        }
        /// <summary>
        /// Gets or sets the gift result.
        /// </summary>
        /// <value>
        /// The gift result.
        /// </value>
        public string GiftResult
        {
            get { return giftResult; }
            set { giftResult = value; }
        }
        /// <summary>
        /// Gets or sets the gift card saldo.
        /// </summary>
        /// <value>
        /// The gift card saldo.
        /// </value>
        public int GiftCardSaldo
        {
            get { return giftCardSaldo; }
            set { giftCardSaldo = value; }
        }
        /// <summary>
        /// Gets or sets the category web link.
        /// </summary>
        /// <value>
        /// The category web link.
        /// </value>
        public string CategoryWebLink { get; set; }
        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public ScannerResult Parent { get; set; }
    }
}
