/*
 * Abstracts computing a hash of a byte array and returning the bytes.
 */
namespace SELTARIX.Core.Helpers {
	
	
	public interface ISHA256Encoder {
		
		byte[] ComputeHash(byte[] phrase);
	}
}
