namespace SELTARIX.Core.Models
{
    /// <summary>
    /// A point on the map.
    /// </summary>
    public class GeoPoint
    {
        /// <summary>
        /// Decimal degrees, e.g. 52.3 and 5.3 for CenterOfHolland.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
