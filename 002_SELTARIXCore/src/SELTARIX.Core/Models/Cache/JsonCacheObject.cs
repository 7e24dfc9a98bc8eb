using System;
using SQLite;

namespace SELTARIX.Core.Models.Cache
{
    /// <summary>
    /// A cached JSON answer of the web service, kept in the SQLite cache under its key until its TTL.
    /// </summary>
    public class JsonCacheObject
    {
        [PrimaryKey]
        public string CacheKey { get; set; }

        /// <summary>
        /// WebAsyncLoad serves the entry only while this is after DateTime.UtcNow.
        /// </summary>
        public DateTime CacheTTL { get; set; }

        public string JsonText { get; set; }
    }
}
