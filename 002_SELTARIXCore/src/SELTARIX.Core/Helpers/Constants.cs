using SELTARIX.Core.Models;

namespace SELTARIX.Core.Helpers
{
    public static class Constants
    {
        /// <summary>
        /// The point the map opens on.
        /// </summary>
        public static GeoPoint CenterOfHolland
        {
            // A new instance on every read, so a caller changing it does not move the default.
            get { return new GeoPoint { Latitude = 52.3, Longitude = 5.3 }; }
        }
    }
}
