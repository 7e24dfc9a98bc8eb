/*
 * Registers or unregisters a device token, with its platform and version, and reports the outcome
 * through a callback that receives a v14 response message.
 */
namespace SELTARIX.Core.Services {
	using System;
	using Rallara.StoreLocator.DataExport.v14;
	
	
	public interface IPushNotificationRegistrationService {
		
		void RegisterAsync(string deviceToken, string platform, string version, Action<RegistrationResponseMessage> responseHandler);
		
		void UnRegisterAsync(string deviceToken, string platform, string version, Action<UnRegistrationResponseMessage> responseHandler);
	}
}
