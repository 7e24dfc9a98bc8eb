/*
 * Reads every ScannedItem row from the SQLite cache database opened through NativeBridge and
 * returns them ordered by scan date. Failures are reported through ReportError instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using SELTARIX.Core.Services;
using System.Linq;
using SQLite;
using Rallara.StoreLocator.DataExport.v20;

namespace SELTARIX.Core.ViewModels
{
    public class ScannerResult : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScannerResult"/> class.
        /// </summary>
        public ScannerResult()
        {

        }   

        /// <summary>
        /// Gets the import file list.
        /// </summary>
        /// <returns></returns>
        public List<ScannedItem> GetImportedFileList()
        {
            List<ScannedItem> scannedItems = new List<ScannedItem>();
            try
            {
                SQLiteConnection db = NativeBridge.GetConnection(CACHE_DB_NAME);
                scannedItems = db.Table<ScannedItem>().ToList();
                // Rows with a null ScanDate sort first. Two non-null dates are parsed with
                // DateTime.Parse and compared, so the oldest comes first.
                scannedItems.Sort(delegate(ScannedItem x, ScannedItem y)
                {
                    if (x.ScanDate == null && y.ScanDate == null) return 0;
                    else if (x.ScanDate == null) return -1;
                    else if (y.ScanDate == null) return 1;
                    else
                    {
                      DateTime a = DateTime.Parse(x.ScanDate);
                      return  a.CompareTo(DateTime.Parse(y.ScanDate));
                    }
                });
                return scannedItems;
            }
            catch (Exception exc)
            {
                ReportError("Sorry - problem seen: DbLoad: " + exc.Message);
            }
            // Reached only after an exception. This list is empty if the query failed, and holds
            // the unsorted rows if sorting failed.
            return scannedItems;
        }
    }
}
