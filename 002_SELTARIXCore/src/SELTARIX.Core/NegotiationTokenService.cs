using Rallara.StoreLocator.DataExport.v20;
using SELTARIX.Core.ViewModels;

namespace SELTARIX.Core
{
    public static class NegotiationTokenService
    {
        /// <summary>
        /// Asks the StoreService for the token with which a new customer is created, and keeps it for DataManager.createUser.
        /// The token is null when the e-mail address is already registered.
        /// </summary>
        public static NegotiationTokenResponse CreateNewUserToken(string email, string password)
        {
            var response = DataManager.Call<NegotiationTokenResponse>("CreateNewUserToken", null, "email", email, "password", password)
                ?? new NegotiationTokenResponse { ResponseCode = -1 };
            if (response.NegotiationToken != null)
            {
                new BaseViewModel().DbSaveNegotiationToken(DataManager.NEGOTIATION_TOKEN, response.NegotiationToken);
            }
            return response;
        }
    }
}
