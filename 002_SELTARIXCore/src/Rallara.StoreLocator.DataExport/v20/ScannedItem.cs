/*
 * Describes one scanned item. The same class serves as a data contract for the 2.0 service and as
 * a SQLite-net table row keyed by Id. Every value except ResponseCode is held as a string, so
 * balances and dates are passed through as text and are not parsed or checked here.
 */
namespace Rallara.StoreLocator.DataExport.v20 {
	using System.Runtime.Serialization;
	using SQLite;
	
	
	[DataContractAttribute(Namespace="http://vd.nl/storeservices/2.0/", Name="ScannedItem")]
	public class ScannedItem {
		private string id;
		private string barcodeType;
		private string saldo;
		private string validTill;
		private int responseCode;
		private string responseMessage;
		private string scanDate;
		public ScannedItem() {
		}
		
		[DataMemberAttribute()]
		[PrimaryKeyAttribute()]
		public string Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}
		
		[DataMemberAttribute()]
		public string BarcodeType {
			get {
				return this.barcodeType;
			}
			set {
				this.barcodeType = value;
			}
		}
		
		[DataMemberAttribute()]
		public string Saldo {
			get {
				return this.saldo;
			}
			set {
				this.saldo = value;
			}
		}
		
		[DataMemberAttribute()]
		public string ValidTill {
			get {
				return this.validTill;
			}
			set {
				this.validTill = value;
			}
		}
		
		[DataMemberAttribute()]
		public int ResponseCode {
			get {
				return this.responseCode;
			}
			set {
				this.responseCode = value;
			}
		}
		
		[DataMemberAttribute()]
		public string ResponseMessage {
			get {
				return this.responseMessage;
			}
			set {
				this.responseMessage = value;
			}
		}
		
		[DataMemberAttribute()]
		public string ScanDate {
			get {
				return this.scanDate;
			}
			set {
				this.scanDate = value;
			}
		}
	}
}
