/*
 * Wraps a list of social media entries, written as ArrayOfSocialMediaLink with SocialMediaLink
 * items in the 1.5 namespace.
 */
namespace Rallara.StoreLocator.DataExport.v15
{
	using System.Collections.Generic;
    using System.Runtime.Serialization;

    [CollectionDataContract(Name = "ArrayOfSocialMediaLink", ItemName = "SocialMediaLink", Namespace = "http://retail.example/storeservices/1.5/")]
    public class SocialMediaLinks : List<SocialMediaLink>
    {
    }
}
