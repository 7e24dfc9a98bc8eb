/*
 * Parses a customer JSON string into a Customer object. Init calls AsyncLoad, which sets DbKey and
 * then calls LoadData directly, so the parsing finishes before Init returns. LoadData does not use
 * its key and inCache arguments.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Rallara.StoreLocator.DataExport.v20;
namespace SELTARIX.Core.ViewModels
{
    public class CustomerData : BaseViewModel
    {
    	public CustomerData ()
    	{
    	}
        

        /// <summary>
        /// Static, so each load replaces the customer seen through every CustomerData instance.
        /// </summary>
        public static Customer customerInf { get; set; }
        private List<Customer> customervalues;
        public List<Customer> Customer
        {
            get { return customervalues; }
            set { customervalues = value; }
        }
        public void Init(string json)
        {
            AsyncLoad(json);
        }

        public void AsyncLoad(string json)
        {
        	DbKey = string.Format("login_data");
            LoadData(json, DbKey , false);
        }
        
        void LoadData(string s, string key, bool inCache)
        {
            customerInf = JsonConvert.DeserializeObject<Customer>(s);
		}
    }
}
