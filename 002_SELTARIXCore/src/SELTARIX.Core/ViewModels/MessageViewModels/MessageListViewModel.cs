/*
 * Loads the push messages for a device from the store service and passes them to the screen. Init
 * stores the device id and a new LoadLock, then AsyncLoad builds a ReadMessages request and hands
 * it to WebAsyncLoad with caching off. DownloadCallback turns the JSON reply into
 * MessageItemViewModel objects, all unselected, replaces Messages with them and calls
 * screen.getMessages. DownloadCallbackDelete drops the selected messages from the local list,
 * sends their ids in a DeleteMessages request, and routes that reply through the same
 * DownloadCallback.
 */
using System;
using System.Collections.Generic;
using SELTARIX.Core.Services;
using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v14;
using System.Linq;

namespace SELTARIX.Core.ViewModels.MessageViewModels
{
    /// <summary>
    /// The viewmodel for the list with all messages.
    /// </summary>
    public class MessageListViewModel : BaseViewModel
    {
        #region Properties
        private IMessageScreen screen;
        private string _strDeviceID;
        private List<MessageItemViewModel> _Messages;
        public List<MessageItemViewModel> Messages
        {
            get { return _Messages; }
            set { _Messages = value; }
        }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageListViewModel" /> class.
        /// </summary>
        public MessageListViewModel(IMessageScreen screen)
        {
            this.screen = screen;
        }
        /// <summary>
        /// Initializes the list for the specified device.
        /// </summary>
        /// <param name="strDeviceID">The device id.</param>
        public void Init(string strDeviceID)
        {
            LoadLock = new Object();
            _strDeviceID = strDeviceID;
            AsyncLoad(_strDeviceID);
        }
        private void AsyncLoad(string strDevideID)
        {
            DbKey = String.Format("nocache");

            // The hash argument is HashHelper.HashString of Configuration.HASH followed by the
            // device id. lastSendDate is the current UTC time, formatted to whole seconds with no
            // zone suffix.
            string url = String.Format("{0}/{1}/1.4/ReadMessages?hash={2}&deviceToken={3}&lastSendDate={4:yyyy-MM-ddTHH:mm:ss}&test={5}", "http://service.example/", "StoreService", HashHelper.HashString(Configuration.HASH + strDevideID), strDevideID, DateTime.UtcNow, false);
            WebAsyncLoad(url, DownloadCallback, DbKey, false);
        }

        private void DownloadCallbackDelete(string deviceId)
        {
            //inline linq 
            var selectedItems = Messages.Where(message => message.IsSelected == true);
            //get messageids
            string messageIds = selectedItems.Aggregate("", (ids, message) => ids + (ids == "" ? "" : ",") + message.MessageId);
            // Messages is rebuilt from the unselected items, so the list no longer holds the ones
            // being deleted before the server answers.
            Messages = Messages.Where(message => message.IsSelected == false).ToList();
            // The request is sent only if at least one message was selected; for selected ids 4
            // and 9 the aggregate above yields "4,9".
            if (messageIds != "")
            {
                string strUrl = String.Format("{0}/{1}/1.4/DeleteMessages?hash={2}&deviceToken={3}&lastSendDate={4:yyyy-MM-ddTHH:mm:ss}&test={5}&ids={6}", "http://service.example/", "StoreService", HashHelper.HashString(Configuration.HASH + deviceId), deviceId, DateTime.UtcNow, false, messageIds);
                // The reply goes to DownloadCallback, which replaces Messages with the list the
                // server returns.
                WebAsyncLoad(strUrl, DownloadCallback, string.Empty, false);
            }
        }

        private void DownloadCallback(string str, string strDbKey, bool storeInCacheIfSuccesfull)
        {
            // A null string means no data was retrieved. The screen is then given the current
            // Messages unchanged, which is still null if no load has succeeded yet.
            if (str != null)
            {
                // The result is enumerated with Select, so PushMessages is read as a sequence of
                // messages.
                PushMessages response = JsonConvert.DeserializeObject<PushMessages>(str);

                //create list of messageviewmodel
                Messages = response.Select(pushMessage => new MessageItemViewModel
                {
                    Message = pushMessage.Message,
                    MessageId = pushMessage.MessageId,
                    MessageType = pushMessage.MessageType,
                    SendDate = pushMessage.SendDate,
                    IsSelected = false
                }).ToList();

                screen.getMessages(Messages);
            }
            else
            {
                screen.getMessages(Messages);
            }           
        }
        
        /// <summary>
        /// Joins the text of each selected message, each followed by a line break; returns an empty
        /// string when none is selected.
        /// </summary>
        private string SelectedMessages()
        {
            System.Text.StringBuilder vActualText = new System.Text.StringBuilder();
            foreach (var message in Messages.Where(item => item.IsSelected == true))
            {
                vActualText.AppendLine(message.Message);
            }
            return vActualText.ToString();
        } 
    }
}
