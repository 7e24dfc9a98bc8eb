/*
 * Describes one voucher in the 2.0 contract: id, validity window, the ValidForStores numbers,
 * texts, code, activity flag and images. Its members carry no Order, so they serialize
 * alphabetically by name rather than in declaration order.
 */
using System;
using System.Runtime.Serialization;

namespace Rallara.StoreLocator.DataExport.v20
{
    [DataContract(Name = "Voucher", Namespace = "http://retailer.example/storeservices/2.0/")]
    public class Voucher
    {
        [DataMember]
        public long VoucherId { get; set; }


        [DataMember]
        public DateTime ValidFrom { get; set; }


        [DataMember]
        public DateTime ValidTill { get; set; }


        [DataMember]
        public int[] ValidForStores { get; set; }



        [DataMember]
        public string Description { get; set; }



        [DataMember]
        public string HybrisVoucherCode { get; set; }


        [DataMember]
        public VoucherType[] ValidFor { get; set; }


        [DataMember]
        public bool IsActive { get; set; }


        [DataMember]
        public string PictureUrl { get; set; }


        [DataMember]
        public string PictureUrlBanner { get; set; }
    }

    /// <summary>
    /// Has no DataContract, yet the serializer still writes its values by name, GENERIC or VIP,
    /// inside ValidFor.
    /// </summary>
    public enum VoucherType
    {
        GENERIC, VIP
    }
}
