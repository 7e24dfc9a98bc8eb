/*
 * Gives view models a SQLite cache of JSON text and scanned barcode records, plus an HTTP loader
 * that returns unexpired cached JSON before going to the network. Each database call opens a
 * connection to the same file through NativeBridge.GetConnection and creates its table on demand.
 * Saves and deletes run inside a transaction under one static lock. Reads take no lock. The web
 * path passes results to a caller-supplied callback as (text, cache key, flag), where null text
 * means failure, and it does not write the downloaded text back to the cache itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Rallara.StoreLocator.DataExport.v20;
using Newtonsoft.Json;
using SQLite;
using SELTARIX.Core.Models.Cache;
using System.Net.Http;
using ModernHttpClient;

namespace SELTARIX.Core.ViewModels
{
    public class BaseViewModel
    {
        /// <summary>
        /// File name of the database that every cache method in this class opens.
        /// </summary>
        public const string CACHE_DB_NAME = "VDCacheStore.db";
        public string DbKey { get; set; }

        protected string CacheKey
        {
            // Combines the runtime type's full name with DbKey, e.g. a subclass Foo in this
            // namespace with DbKey "42" gives "SELTARIX.Core.ViewModels.Foo_42", so equal keys in
            // different view model types do not collide.
            get { return string.Format("{0}_{1}", GetType(), DbKey); }
        }
        public bool IsLoading { get; set; }
        protected object LoadLock;
        public void ReportError(string error)
        {
        }
        /// <summary>
        /// Returns the first row whose key matches exactly, or null when no row matches or any
        /// exception occurs, which goes to ReportError instead of being thrown. CreateTable runs
        /// first so a query on a fresh database finds the table.
        /// </summary>
        private JsonCacheObject DbLoad(string cacheKey)
        {
            try
            {
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                db.CreateTable<JsonCacheObject>();
                return db.Table<JsonCacheObject>().FirstOrDefault(x => x.CacheKey == cacheKey);
            }
            catch (Exception ex)
            {
                ReportError("Sorry - problem seen: DbLoad: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Same lookup as DbLoad, but on scan rows matched by Id, which DbSaveScan fills with the
        /// barcode.
        /// </summary>
        private ScannedItem DbLoadScan(string cacheKey)
        {
            try
            {
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                db.CreateTable<ScannedItem>();
                return db.Table<ScannedItem>().FirstOrDefault(x => x.Id == cacheKey);
            }
            catch (Exception ex)
            {
                ReportError("Sorry - problem seen: DbLoad: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Removes the row for the key if one exists. An absent key commits an empty transaction.
        /// Unlike the loads, this method does not catch exceptions.
        /// </summary>
        public void DbDelete(string cacheKey)
        {
            lock (_dbLock)
            {
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                // The lookup and the delete share one transaction and the static lock, so no other
                // save or delete can run between them.
                db.BeginTransaction();
                db.CreateTable<JsonCacheObject>();
                var jsonCacheObject = db.Table<JsonCacheObject>().FirstOrDefault(x => x.CacheKey == cacheKey);
                if (jsonCacheObject != null)
                {
                    db.Delete(jsonCacheObject);
                }
                db.Commit();
            }
        }

        /// <summary>
        /// Static, so the lock is shared by every instance and subclass. Writes from any view model
        /// therefore run one at a time.
        /// </summary>
        static readonly object _dbLock = new object();
        /// <summary>
        /// Upsert: inserts a new row when the key is absent, otherwise overwrites the expiry and
        /// text in place. While writes go through here, each key keeps at most one row.
        /// </summary>
        public void DbSave(string cacheKey, string json, DateTime cacheTTL)
        {
            lock (_dbLock)
            {          
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                db.BeginTransaction();

                db.CreateTable<JsonCacheObject>();
                var jsonCacheObject = db.Table<JsonCacheObject>().FirstOrDefault(x => x.CacheKey == cacheKey);
                if (jsonCacheObject == null)
                {
                    db.Insert(
                        new JsonCacheObject { CacheKey = cacheKey, CacheTTL = cacheTTL, JsonText = json });
                }
                else
                {
                    jsonCacheObject.CacheTTL = cacheTTL;
                    jsonCacheObject.JsonText = json;
                    db.Update(jsonCacheObject);
                }
                db.Commit();
            }
        }
        /// <summary>
        /// Scan rows are keyed by barCode. A row already stored for that barcode is left unchanged,
        /// and a response with neither GiftCardResult nor FredHopperResult stores nothing, although
        /// the transaction still commits.
        /// </summary>
        public void DbSaveScan(string cacheKey, BarcodeScanResponse json, DateTime cacheTTL, string barCode)
        {
            lock (_dbLock)
            {
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                db.BeginTransaction();

                db.CreateTable<ScannedItem>();
                var jsonCacheObject = db.Table<ScannedItem>().FirstOrDefault(x => x.Id == barCode);
                if (jsonCacheObject == null)
                {
                    if (json.GiftCardResult != null || json.FredHopperResult != null)
                    {
                        // Only gift card responses fill Saldo and ValidTill. A FredHopper-only
                        // response stores both as null.
                        if (json.GiftCardResult != null)
                        {
                            db.Insert(
                        new ScannedItem
                        {
                            Id = barCode,
                            BarcodeType = json.BarcodeType.ToString(),
                            Saldo = json.GiftCardResult.Saldo.ToString(),
                            ValidTill = json.GiftCardResult.ValidTill.ToLongDateString(),
                            ResponseCode = json.ResponseCode,
                            ResponseMessage = json.ResponseMessage,
                            ScanDate = DateTime.Now.GetFormattedDate()
                        });
                        }
                        else
                        {
                            db.Insert(
                       new ScannedItem
                       {
                           Id = barCode,
                           BarcodeType = json.BarcodeType.ToString(),
                           Saldo = null,
                           ValidTill = null,
                           ResponseCode = json.ResponseCode,
                           ResponseMessage = json.ResponseMessage,
                           ScanDate = DateTime.Now.GetFormattedDate()
                       });
                        }
                    }
                }
                db.Commit();
            }
        }
        /// <summary>
        /// Thin wrapper that uses the general upsert with the caller's expiry.
        /// </summary>
        public void DbSaveCustomer(string cacheKey, String json, DateTime cacheTTL)
        {
            DbSave(cacheKey, json, cacheTTL);
        }

        public JsonCacheObject DbLoadCustomer(string cacheKey)
        {
            return DbLoad(cacheKey);
        }

        /// <summary>
        /// Tokens are stored with DateTime.MinValue as expiry, so the freshness check in the web
        /// loaders never treats them as valid. They are read back through DbNegotiationLoad, which
        /// ignores expiry.
        /// </summary>
        public void DbSaveNegotiationToken(string cacheKey, String token)
        {
            DbSave(cacheKey, token, DateTime.MinValue);
        }

        /// <summary>
        /// Skips CreateTable and the null check. A missing table or key raises an exception that is
        /// caught, and the method returns null.
        /// </summary>
        public string DbNegotiationLoad(string cacheKey)
        {
            try
            {
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                var result = db.Table<JsonCacheObject>().FirstOrDefault(x => x.CacheKey == cacheKey);
                return result.JsonText;
            }
            catch (Exception ex)
            {
                ReportError("Sorry - problem seen: DbLoad: " + ex.Message);
            }
            return null;
        }


        /// <summary>
        /// Stored with DateTime.MinValue like the negotiation token, and read by DbSessionTokenLoad
        /// regardless of expiry.
        /// </summary>
        public void DbSaveSessionToken(string cacheKey, string token)
        {
            DbSave(cacheKey, token, DateTime.MinValue);
        }

        public string DbSessionTokenLoad(string cacheKey)
        {
            try
            {
                var db = NativeBridge.GetConnection(BaseViewModel.CACHE_DB_NAME);
                var result = db.Table<JsonCacheObject>().FirstOrDefault(x => x.CacheKey == cacheKey);
                return result.JsonText;
            }
            catch (Exception ex)
            {
                ReportError("Sorry - problem seen: DbSessionTokenLoad: " + ex.Message);
            }
            return null;
        }

        public void DbSaveVouchers(string cacheKey, String json, DateTime cacheTTL)
        {
            DbSave(cacheKey, json, cacheTTL);
        }

        #region Webcode
        /// <summary>
        /// An empty dbKey falls back to the DbKey property. On an unexpired cache hit the callback
        /// runs synchronously on the caller's thread. Otherwise HttpRequestAsync is started on a
        /// background task and the method returns at once, so the callback arrives later on another
        /// thread.
        /// </summary>
        public void WebAsyncLoad(string url, Action<string, string, bool> responseJsonHandler, string dbKey = "", bool useCache = true)
        {
            if (string.IsNullOrEmpty(dbKey))
                dbKey = DbKey;

            var cacheKey = dbKey;

            try
            {
                //load cached version
                var jsonCacheObject = useCache == true ? DbLoad(cacheKey) : null;

                // The expiry is compared with UtcNow, so callers must store expiry times in UTC
                // for the cache to behave as intended.
                if (jsonCacheObject != null && jsonCacheObject.CacheTTL > DateTime.UtcNow)
                {
                    responseJsonHandler(jsonCacheObject.JsonText, cacheKey, useCache);
                    return;
                }

                Task.Factory.StartNew(async () =>
              {
                  await HttpRequestAsync(url, responseJsonHandler, dbKey, useCache);
              });
            }
            catch (Exception ex)
            {
                ReportError("Sorry - problem seen: WebAsyncLoad: " + ex.Message);
                // With a null request, EndGetResponse throws inside ResponseJsonHandler. That
                // catch delivers (null, cacheKey, true) to the caller's callback.
                ResponseJsonHandler(null, null, cacheKey, responseJsonHandler);
            }
        }

        /// <summary>
        /// Repeats the cache check so it can also be awaited directly. On a miss it downloads with
        /// HttpClient over NativeMessageHandler and reads the whole body into one string.
        /// </summary>
        public async Task HttpRequestAsync(string url, Action<string, string, bool> responseJsonHandler, string dbKey = "", bool useCache = true)
        {
            if (string.IsNullOrEmpty(dbKey))
                dbKey = DbKey;

            var cacheKey = dbKey;

            try
            {
                //load cached version
                var jsonCacheObject = useCache == true ? DbLoad(cacheKey) : null;

                if (jsonCacheObject != null && jsonCacheObject.CacheTTL > DateTime.UtcNow)
                {
                    // On a cache hit the third callback argument echoes useCache, while the
                    // network path below always passes true.
                    responseJsonHandler(jsonCacheObject.JsonText, cacheKey, useCache);
                    return;
                }

                using (var client = new HttpClient(new NativeMessageHandler()))
                {
                    try
                    {
                        using (var stream = await client.GetStreamAsync(url))
                        {
                            var responseText = new StreamReader(stream).ReadToEnd();
                            responseJsonHandler(responseText, cacheKey, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed download still reaches the callback, with null text, before the
                        // error is reported.
                        responseJsonHandler(null, cacheKey, true);
                        ReportError(string.Format("{0} : Sorry - problem seen {1}", GetType().FullName, ex.Message));
                    }
                }
            }
            catch (Exception ex)
            {
                ReportError("Sorry - problem seen: WebAsyncLoad: " + ex.Message);
                ResponseJsonHandler(null, null, cacheKey, responseJsonHandler);
            }
        }

        /// <summary>
        /// Completes a WebRequest-style asynchronous call. It clears IsLoading, reads the full
        /// response body and passes it to the callback, and any failure delivers null text instead.
        /// </summary>
        void ResponseJsonHandler(System.Net.WebRequest webRequest, IAsyncResult asyncResult, string cacheKey, Action<string, string, bool> responseJsonHandler)
        {
            IsLoading = false;
            try
            {
                var webResponse = webRequest.EndGetResponse(asyncResult);

                using (var stream = webResponse.GetResponseStream())
                {
                    var responseText = new StreamReader(stream).ReadToEnd();
                    responseJsonHandler(responseText, cacheKey, true);
                }
            }
            catch (Exception ex)
            {
                responseJsonHandler(null, cacheKey, true);
                ReportError(string.Format("{0} : Sorry - problem seen {1}", GetType().FullName, ex.Message));
            }
        }
        #endregion
    }
}
