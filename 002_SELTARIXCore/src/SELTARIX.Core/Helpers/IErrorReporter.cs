/*
 * Lets callers pass an error message, as a string, to a reporter.
 */
namespace SELTARIX.Core.Helpers {
	
	
	public interface IErrorReporter {
		
		void ReportError(string error);
	}
}
