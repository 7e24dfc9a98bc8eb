/*
 * Raises an event carrying an Exception through ErrorEventArgs when errors occur.
 */
namespace SELTARIX.Core.Helpers {
	using System;
	using System.IO;
	
	
	public interface IErrorSource {
		
		event EventHandler<ErrorEventArgs> ErrorReported;
	}
}
