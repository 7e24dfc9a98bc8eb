using System.Security.Cryptography;
using System.Text;

namespace SELTARIX.Core.Services
{
    public static class Authentication
    {
        /// <summary>
        /// The MD5 hash of the text, as lower-case hex: the hash of the device registration calls.
        /// </summary>
        public static string CalculateMd5Hash(string text)
        {
            // Null hashes as the empty text. The result is 32 lower-case hex characters.
            return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? ""))).ToLowerInvariant();
        }
    }
}
