/*
 * Repeats the 1.2 folder shape, a URL, two picture references and a name, under the 1.5 namespace
 * with its own list wrapper.
 */
namespace Rallara.StoreLocator.DataExport.v15
{
	using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Name = "Folder", Namespace = "http://retail.example/storeservices/1.5/")]
    public class Folder
    {
        [DataMember]
        public string Url { get; set; }
        [DataMember]
        public string PictureMedium { get; set; }
        [DataMember]
        public string PictureSmall { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
    /// <summary>
    /// Items are written as Folder elements; an empty list produces an empty ArrayOfFolder element.
    /// </summary>
    [CollectionDataContract(Name = "ArrayOfFolder", ItemName = "Folder", Namespace = "http://retail.example/storeservices/1.5/")]
    public class Folders : List<Folder>
    {
    }
}
