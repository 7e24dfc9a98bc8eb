/*
 * Data contract for a scan response in the 2.0 namespace, extending the v14 Response base with a
 * list of ScannedItem records.
 */
namespace Rallara.StoreLocator.DataExport.v20 {
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Rallara.StoreLocator.DataExport.v14;
	
	
	[DataContractAttribute(Namespace="http://vd.nl/storeservices/2.0/", Name="CreateScanResponse")]
	public class CreateScanResponse : Response {
		
		/// <summary>
		/// The constructor never sets this, so it stays null until a caller or the serializer
		/// assigns a list.
		/// </summary>
		private List<ScannedItem> scannedItem;
		public CreateScanResponse() {
		}
		
		[DataMemberAttribute()]
		public List<ScannedItem> ScannedItem {
			get {
				return this.scannedItem;
			}
			set {
				this.scannedItem = value;
			}
		}
	}
}
