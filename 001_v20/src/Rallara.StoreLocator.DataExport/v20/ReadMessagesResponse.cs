/*
 * Returns an array of PushMessage entries with the inherited Response fields, shaped like
 * DeleteMessagesResponse but under its own contract name.
 */
using System.Runtime.Serialization;
using Rallara.StoreLocator.DataExport.v14;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "ReadMessagesResponse", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class ReadMessagesResponse : Response
    {
        [DataMember]
        public PushMessage[] Messages { get; set; }
    }
}
