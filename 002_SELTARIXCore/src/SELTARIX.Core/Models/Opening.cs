namespace SELTARIX.Core.Models
{
    /// <summary>
    /// The opening hours of a store on one day.
    /// </summary>
    public class Opening
    {
        /// <summary>
        /// Kept as text; nothing here checks its format.
        /// </summary>
        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
