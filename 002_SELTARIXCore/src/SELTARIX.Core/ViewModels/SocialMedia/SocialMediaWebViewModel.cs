/*
 * Holds the name and web address of one social media page for a web view. Init assigns both values
 * as given, with no loading or checks, so null or empty arguments are stored unchanged.
 */
using System.Security.Cryptography.X509Certificates;
using SELTARIX.Core.Helpers;
using SELTARIX.Core.Models;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using SELTARIX.Core.ViewModels.StoreViewModels;
using ModernHttpClient;
using Rallara.StoreLocator.DataExport.v15;

namespace SELTARIX.Core.ViewModels.SocialMedia
{
    public class SocialMediaWebViewModel : BaseViewModel
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _webLink;

        public string WebLink
        {
            get { return _webLink; }
            set { _webLink = value; }
        }

        public void Init(string name, string link)
        {
            Name = name;
            WebLink = link;
        }
    }
}
