namespace SELTARIX.Core.Helpers {
	using System;
	
	
	public interface IErrorSource {
		
		event EventHandler<ErrorEventArgs> ErrorReported;
	}
}
