/*
 * Holds the name, link and picture link of one social media entry as plain get/set properties over
 * backing fields, with no further logic.
 */
using SELTARIX.Core.ViewModels.FredHopperViewModels;

namespace SELTARIX.Core.ViewModels.SocialMedia
{
    public class SocialMediaItemViewModel : BaseViewModel
    {
        string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        string _Link;

        public string Link
        {
            get { return _Link; }
            set { _Link = value; }
        }

        string _PictureLink;
        public string PictureLink
        {
            get { return _PictureLink; }
            set { _PictureLink = value; }
        }
    }
}
