using SELTARIX.Core.Services;
using SELTARIX.Core.ViewModels.FredHopperViewModels;
using System.Windows.Input;
using System;

namespace SELTARIX.Core.ViewModels.MessageViewModels
{
    /// <summary>
    /// One message in a list. IsSelected marks it for handling by the owning view model.
    /// </summary>
    public class MessageItemViewModel : BaseViewModel
    {
        #region Properties
        int _MessageId;

        public int MessageId
        {
            get { return _MessageId; }
            set { _MessageId = value; }
        }
        string _Message;

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        int _MessageType;

        public int MessageType
        {
            get { return _MessageType; }
            set { _MessageType = value; }
        }
        DateTime _SendDate;

        public DateTime SendDate
        {
            get { return _SendDate; }
            set { _SendDate = value; }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected;}
            set { _IsSelected = value; }
        }
        #endregion
                
        /// <summary>
        /// Gets and sets the <see cref="System.Windows.Input.ICommand" /> that will be invoked when the user click the delete button
        /// </summary>
        /// <value>The delete command.</value>
        public ICommand DeleteMessage
        {
            // Reading this property has a side effect: it selects the item. Any read, including
            // one by a binding, marks the message. Null is returned, so no command object runs.
            get
            {                
                //Set as selected and the viewmodel must arrange the rest.
                IsSelected = true;
                return null;
            }
        }
    }
}
