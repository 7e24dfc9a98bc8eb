/*
 * Describes one push message with an id, text, numeric type, send date and IsNew flag, plus an
 * ArrayOfPushMessage list wrapper in the 1.4 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v14
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "PushMessage", Namespace = "http://retail.example/storeservices/1.4/")]
    public class PushMessage
    {
        /// <summary>
        /// No Order is set, so elements are written alphabetically: IsNew, Message, MessageId,
        /// MessageType, SendDate.
        /// </summary>
        [DataMember]
        public int MessageId { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// A bare int; this contract assigns no meaning to its values.
        /// </summary>
        [DataMember]
        public int MessageType { get; set; }

        [DataMember]
        public DateTime SendDate { get; set; }

        [DataMember]
        public bool IsNew { get; set; }
    }

    [CollectionDataContract(Name = "ArrayOfPushMessage", ItemName = "PushMessage", Namespace = "http://retail.example/storeservices/1.4/")]
    public class PushMessages : List<PushMessage>
    {
    }
}
