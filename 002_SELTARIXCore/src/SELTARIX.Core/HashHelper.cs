using System.Security.Cryptography;
using System.Text;

namespace SELTARIX.Core
{
    /// <summary>
    /// HASH is put in front of the device id before readPushMessages hashes it.
    /// </summary>
    internal static class Configuration
    {
        /// <summary>
        /// The salt of the hash that the message calls of the StoreService carry.
        /// </summary>
        public const string HASH = "VD-StoreService-";
    }

    public static class HashHelper
    {
        /// <summary>
        /// The SHA-256 hash of the text, as lower-case hex.
        /// </summary>
        public static string HashString(string text)
        {
            // ToHexString gives upper case, hence ToLowerInvariant; the result is always 64
            // characters. Null text throws.
            return System.Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
