/*
 * Holds a single name/value string pair; the 1.2 article uses it for its Attributes list, written
 * as Attribute elements.
 */
namespace Rallara.StoreLocator.DataExport.v12
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Name = "Attribute", Namespace = "http://retail.example/storeservices/1.2/")]
    public class FredhopperAttribute
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
