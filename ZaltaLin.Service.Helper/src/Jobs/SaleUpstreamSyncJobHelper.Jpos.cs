/*
 * Sends locally recorded sales to an HTTP API. In SyncFromJPOSToSIAProcess, it also replays each
 * API reply into local stored procedures. Both sync methods read a sale query from a file, fill in
 * placeholders, and for each pending sale gather line items, payments and tax data through further
 * file-based queries. They then post the result through CustomApiHelper, save and upload a reply
 * file, and log the call with InsertAPICalllogs. SendToJPOS turns one reply into a chain of
 * procedure calls (NextTillReceiptNo, then SIDB, SILID, SIPD and SITD), and OutboundResponse
 * builds its answer.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Newtonsoft.Json.Linq;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class SaleUpstreamSyncJobHelper
    {
        public SaleUpstreamSyncJobHelper()
        {

        }

        /// <summary>
        /// Processes the sales returned by the upstream query. In non-manual runs, a sale is
        /// skipped when the reference query returns non-zero, and the loop stops after the number
        /// of sales given by GetHowManyItemToSyncAtOneTime. Manual runs check neither and send
        /// every row. An empty query file ends the method with no history update. An exception
        /// anywhere ends the whole batch; sales already sent keep their files and log rows.
        /// </summary>
        public async Task<Dictionary<string, string>> AutoSyncProcess(int _Id, string _SiteName, string LocalDbName, GeneralCustomConfigurationModel generalConfig, SaleEJConfigModel job, ILog logger, bool manualRun)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            List<SaleUpstreamSyncJobModel> saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
            DataSyncModel parameters = new DataSyncModel();
            var syncId = 0;
            var siteId = 0;
            string sqlQuery = "";
            string sqlData;
            // This stays 0 in manual runs, so every sale passes the check at the top of the loop.
            int syncAPI_success = 0;
            int processId = 0;
            // The upper bound on sales sent per call in non-manual runs; it is counted down after
            // each sent sale.
            int HowManyItemToSyncAtOneTime = 0;

            try
            {
                processId = Process.GetCurrentProcess().Id;
                syncId = _Id;

                // get process frequency
                if (!manualRun)
                {
                    // Both lookups run only in non-manual runs. In manual runs siteId stays 0, and
                    // that 0 is what goes into the reference query and the log rows.
                    HowManyItemToSyncAtOneTime = await GetHowManyItemToSyncAtOneTime();
                    siteId = await GetRetailSiteID();
                }


                //Get data from upstream sale file
                sqlQuery = FileHelper.Read(job.SyncUpstreamQuerySourcePath);


                if (!string.IsNullOrEmpty(sqlQuery))
                {
                    // Placeholder substitution is a plain case-sensitive text replace, so the
                    // query file must spell <<LocalDBName>> exactly.
                    sqlQuery = sqlQuery.Replace("<<LocalDBName>>", LocalDbName);

                    var data = await DbExecuteAsync<SaleUpstreamSyncJobModel>(sqlQuery);
                    if (data != null)
                    {
                        if (data.Count() > 0)
                        {
                            saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
                            // lineItems and payItems are replaced by each sale's query results
                            // rather than accumulated across sales.
                            var lineItems = new List<SaleUpstreamSyncLineItemsJobModel>();
                            var payItems = new List<SaleUpstreamSyncPaymentTypeJobModel>();
                            foreach (var sale in data)
                            {
                                // check if Business Trans exist in SyncAPICalllogs
                                if (!manualRun)
                                {
                                    // The reference query is reread from disk and filled with the
                                    // site id and this sale's Id for every sale. A non-zero result
                                    // skips the sale without counting it against the cap.
                                    var API_sqlQuery = FileHelper.Read(job.APIReferenceQuerySourcePath);
                                    API_sqlQuery = API_sqlQuery.Replace("<<SiteId>>", Convert.ToString(siteId));
                                    API_sqlQuery = API_sqlQuery.Replace("<<APIReference>>", Convert.ToString(sale.Id));
                                    syncAPI_success = await DbExecuteAsync<int>(API_sqlQuery);
                                }

                                if (syncAPI_success == 0)
                                {
                                    //get other line items based on syncJob.Id
                                    sqlData = FileHelper.Read(job.LineItemsQuerySourcePath);
                                    sqlData = sqlData.Replace("<<SaleId>>", Convert.ToString(sale.Id));
                                    sqlData = sqlData.Replace("<<LocalDBName>>", LocalDbName);
                                    lineItems = await DbExecuteAsync<SaleUpstreamSyncLineItemsJobModel>(sqlData);

                                    //get payment type and payment details of included the line items
                                    sqlData = FileHelper.Read(job.PaymentDetailsQuerySourcePath);
                                    sqlData = sqlData.Replace("<<SaleId>>", Convert.ToString(sale.Id));
                                    sqlData = sqlData.Replace("<<LocalDBName>>", LocalDbName);
                                    payItems = await DbExecuteAsync<SaleUpstreamSyncPaymentTypeJobModel>(sqlData);

                                    // get Tax Exemption
                                    IEnumerable<TaxExemption> cusTaxRegistration = null;
                                    if (!String.IsNullOrEmpty(sale.Business_Reg_No))
                                    {
                                        sqlData = FileHelper.Read(job.TaxExemption_Query_SourcePath);
                                        // Single quotes in the registration number are doubled
                                        // before it goes into the query text.
                                        sqlData = sqlData.Replace("<<cusTaxRegID>>", Convert.ToString(sale.Business_Reg_No).Replace("'", "''"));
                                        cusTaxRegistration = await DbExecuteAsync<TaxExemption>(sqlData);
                                    }

                                    // A single DataSyncModel is reused for all sales, so every
                                    // field assigned below is overwritten on each pass. Any field
                                    // not assigned here keeps the value from the previous sale.
                                    parameters.method_name = job.Method_Name;
                                    parameters.payment_amount = payItems;
                                    parameters.transactionContent = lineItems;
                                    parameters.scDate = sale.SalesDate;
                                    parameters.cusTaxRegID = sale.Business_Reg_No;
                                    parameters.tillNo = sale.Till_No;
                                    parameters.cashierID = sale.Sales_Rep;
                                    // customerName is a fresh 10-character random string for each
                                    // sale, not a value taken from the sale.
                                    parameters.customerName = GenerateRandomString(10);
                                    parameters.synAPIID = sale.Id;
                                    parameters.scType = sale.ActualReceiptType;
                                    parameters.JTaxCodetype = generalConfig.JPOSServices.JTaxCodeType;

                                    string ApiResult = "";
                                    var APIData = await CustomApiHelper.Instance.SendAsync("Api", job.API, "post", parameters, "", "", job.Username, job.Password, job.AuthenticationType);
                                    logger?.Info(JsonConvert.SerializeObject(parameters));

                                    // string.Format turns a null reply into an empty string, so a
                                    // null reply produces an empty file and log entry instead of
                                    // an exception.
                                    ApiResult = string.Format(@"{0}", APIData);
                                    logger?.Span($"Result of {nameof(CustomApiHelper.SendAsync)} - {(ApiResult ?? "NULL :|")}");

                                    //Get file name for saving
                                    string AvailableFilename = DataSyncHelper.GetFilename(job.FilePath, job.FileName);
                                    // The folder and file name are joined by plain concatenation
                                    // with no separator added.
                                    string fullpath = job.FilePath + AvailableFilename;
                                    // The reply is saved before the upload and before the call
                                    // log. If UploadFile or logging fails, the file stays on disk
                                    // but the sale gets no log row.
                                    FileHelper.SaveTextToFile(ApiResult, fullpath);

                                    //uploadFile to server
                                    UploadFile(fullpath, "", generalConfig);

                                    //log in DB
                                    await InsertAPICalllogs(sale.Id, ApiResult, 0, siteId);

                                    // TsnsSiteReceipt returns 0 on failure without throwing, so a
                                    // failed receipt insert does not stop the loop.
                                    await TsnsSiteReceipt(sale.Id, siteId);

                                    if (!manualRun)
                                    {
                                        // Worked example: with PingFreq 3, the third sent sale
                                        // brings the count to 0 and ends the loop. A value of 0 or
                                        // 1 lets exactly one sale through, because the first
                                        // decrement already reaches 0 or below.
                                        HowManyItemToSyncAtOneTime--;
                                        if (HowManyItemToSyncAtOneTime <= 0)
                                        {
                                            break;
                                        }
                                    }
                                }

                            } //end loop

                            // saleUpstreamSyncJobModel is never filled in this method, so the
                            // history records an empty JSON array here and in both branches below.
                            await UpdateProcessHisory(syncId, processId, "", "", JsonConvert.SerializeObject(saleUpstreamSyncJobModel), null, generalConfig);
                        }
                        else
                        {
                            saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
                            await UpdateProcessHisory(syncId, processId, "", "", JsonConvert.SerializeObject(saleUpstreamSyncJobModel), null, generalConfig);
                        }
                    }
                    else
                    {
                        saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
                        await UpdateProcessHisory(syncId, processId, "", "", JsonConvert.SerializeObject(saleUpstreamSyncJobModel), null, generalConfig);
                    }
                }
            }
            catch (Exception e)
            {
                // The history row records API Error plus the exception detail. The process id and
                // syncId are still written if they were set before the failure.
                await UpdateProcessHisory(syncId, processId, "", "", "API Error", HelperFunctions.Instance.GetExceptionLog(nameof(SaleUpstreamSyncJobHelper), e), generalConfig);
                logger?.Error(e);
            }
            // info is never populated, so callers receive an empty dictionary both on success and
            // after a caught exception.
            return info;
        }


        // to get data from API, and then will send to JPOS
        // only once per trigger
        public async Task<string> SyncFromJPOSToSIAProcess(int _Id, string _SiteName, string LocalDbName, GeneralCustomConfigurationModel generalConfig, SaleEJConfigModel job, ILog logger, bool manualRun)
        {
            // Same pending-sale check and data gathering as AutoSyncProcess. Here, though, the
            // per-call cap comes from the BatchProcess app setting, a store id is required, and
            // each API reply is replayed through SendToJPOS before anything is saved. It returns a
            // message string: Success, or an error text from one of the early returns. The early
            // returns skip the process history update and leave earlier sales of the batch fully
            // processed.
            List<SaleUpstreamSyncJobModel> saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
            DataSyncModel parameters = new DataSyncModel();
            var syncId = 0;
            var siteId = 0;
            var API_Result = "";
            string sqlQuery = "";
            string sqlData;
            int syncAPI_success = 0;
            int processId = 0;
            // Counts the files saved in this call and is written to each API call log, so the nth
            // sale sent in a batch logs n.
            int fileCount = 0;
            int storeId = 0;
            int count = 0;

            JObject convert = new JObject();
            string receivedFromAPI = "";
            string sendToJposActualReceiptType = "";

            try
            {
                processId = Process.GetCurrentProcess().Id;
                syncId = _Id;
                DateTime sqlDate;
                string fileDate = "";
                string fileUploadDate = null;

                // get process frequency
                if (!manualRun)
                {
                    siteId = await GetRetailSiteID();
                }
                // Read in manual runs too. A store code that cannot convert to an int throws into
                // the catch below.
                storeId = GetStoreID();

                //Get data from upstream sale file
                sqlQuery = FileHelper.Read(job.SyncUpstreamQuerySourcePath);

                if (!string.IsNullOrEmpty(sqlQuery))
                {
                    sqlQuery = sqlQuery.Replace("<<LocalDBName>>", LocalDbName);

                    var data = await DbExecuteAsync<SaleUpstreamSyncJobModel>(sqlQuery);
                    if (data != null)
                    {
                        if (data.Count() > 0)
                        {
                            saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
                            var lineItems = new List<SaleUpstreamSyncLineItemsJobModel>();
                            var payItems = new List<SaleUpstreamSyncPaymentTypeJobModel>();
                            foreach (var sale in data)
                            {
                                // check if Business Trans exist in SyncAPICalllogs
                                if (!manualRun)
                                {
                                    var API_sqlQuery = FileHelper.Read(job.APIReferenceQuerySourcePath);
                                    API_sqlQuery = API_sqlQuery.Replace("<<SiteId>>", Convert.ToString(siteId));
                                    API_sqlQuery = API_sqlQuery.Replace("<<APIReference>>", Convert.ToString(sale.Id));
                                    syncAPI_success = await DbExecuteAsync<int>(API_sqlQuery);
                                }

                                if (syncAPI_success == 0)
                                {
                                    //get other line items based on syncJob.Id
                                    sqlData = FileHelper.Read(job.LineItemsQuerySourcePath);
                                    sqlData = sqlData.Replace("<<SaleId>>", Convert.ToString(sale.Id));
                                    sqlData = sqlData.Replace("<<LocalDBName>>", LocalDbName);
                                    lineItems = await DbExecuteAsync<SaleUpstreamSyncLineItemsJobModel>(sqlData);

                                    //get payment type and payment details of included the line items
                                    sqlData = FileHelper.Read(job.PaymentDetailsQuerySourcePath);
                                    sqlData = sqlData.Replace("<<SaleId>>", Convert.ToString(sale.Id));
                                    sqlData = sqlData.Replace("<<LocalDBName>>", LocalDbName);
                                    payItems = await DbExecuteAsync<SaleUpstreamSyncPaymentTypeJobModel>(sqlData);

                                    // get Tax Exemption
                                    IEnumerable<TaxExemption> cusTaxRegistration = null;
                                    if (!String.IsNullOrEmpty(sale.Business_Reg_No))
                                    {
                                        sqlData = FileHelper.Read(job.TaxExemption_Query_SourcePath);
                                        sqlData = sqlData.Replace("<<cusTaxRegID>>", Convert.ToString(sale.Business_Reg_No).Replace("'", "''"));
                                        cusTaxRegistration = await DbExecuteAsync<TaxExemption>(sqlData);
                                    }

                                    parameters.method_name = job.Method_Name;
                                    parameters.payment_amount = payItems;
                                    parameters.transactionContent = lineItems;
                                    parameters.scDate = sale.SalesDate;
                                    parameters.cusTaxRegID = sale.Business_Reg_No;
                                    parameters.tillNo = sale.Till_No;
                                    parameters.cashierID = sale.Sales_Rep;
                                    parameters.customerName = GenerateRandomString(10);
                                    parameters.synAPIID = sale.Id;
                                    parameters.scType = sale.ActualReceiptType;
                                    parameters.JTaxCodetype = generalConfig.JPOSServices.JTaxCodeType;

                                    // A non-JSON reply ends the whole call immediately. The
                                    // returned text starts with the process id, for example 4321
                                    // API_Result not a JSON followed by the reply.
                                    API_Result = await CustomApiHelper.Instance.SendAsync("Api", job.API, "post", parameters, "", "", job.Username, job.Password, job.AuthenticationType);
                                    // check if API_Result is JSON?
                                    if (!IsValidJson(API_Result))
                                    {
                                        // API_Result not JSON, send request
                                        return (processId+" API_Result not a JSON " + API_Result);
                                    }

                                    // transactionResult holds the payload passed on to SendToJPOS,
                                    // and ScType holds the receipt type forwarded with every
                                    // procedure call. A missing key gives an empty string through
                                    // Convert.ToString.
                                    convert = JObject.Parse(API_Result);

                                    // receivedFromAPI   =>   used in SendToJPOS()
                                    receivedFromAPI = Convert.ToString(convert["transactionResult"]);

                                    // sendToJposActualReceiptType
                                    sendToJposActualReceiptType = Convert.ToString(convert["ScType"]);

                                    logger?.Info(JsonConvert.SerializeObject(parameters));
                                    logger?.Info(API_Result);
                                    logger?.Span($"Result of {nameof(CustomApiHelper.SendAsync)} - {(receivedFromAPI ?? "NULL :|")}");


                                    // This is checked only after the API call for the current sale
                                    // has been made.
                                    if (storeId == 0)
                                        return "Error Storeid Zero";

                                    // Send to JPOS.
                                    var response = SendToJPOS(receivedFromAPI, storeId, sendToJposActualReceiptType);
                                    // A response that fails the JSON check is logged and returned
                                    // with a prefix, ending the batch.
                                    if(!IsValidJson(response)){
                                        logger?.Error(response);
                                        return "Error `response` not a JSON " + response;
                                    }
                                    var responseResult = JObject.Parse(response);
                                    // OutboundResponse sets transactionResult to S-OK, which
                                    // lower-cases to s-ok and contains -ok. The transaction date
                                    // comes from the API reply, not from the procedure response.
                                    // It is formatted twice: yyyyMMddHHmmss for the file name and
                                    // yyyy-MM-dd for the upload.
                                    if (Convert.ToString(responseResult["transactionResult"]).ToLower().Contains("-ok")){
                                        sqlDate = DateTime.Parse(Convert.ToString(convert["transactionDate"]));
                                        fileDate = sqlDate.ToString("yyyyMMddHHmmss");
                                        fileUploadDate = sqlDate.ToString("yyyy-MM-dd");
                                    }else{
                                        logger.Error(Convert.ToString(responseResult["responseDescription"]));
                                        return "Error Posting to JPOS: " + responseResult;
                                    }

                                    //Get file name for saving
                                    string AvailableFilename = DataSyncHelper.GetFilename(job.FilePath, job.FileName, fileDate);
                                    string fullpath = job.FilePath + AvailableFilename;

                                    // Store JPOS Response.
                                    FileHelper.SaveTextToFile(response, fullpath);

                                    //uploadFile to server
                                    UploadFile(fullpath, fileUploadDate, generalConfig);
                                    // Incremented only after the file is saved and uploaded, so
                                    // the first sale sent logs 1.
                                    fileCount += 1;

                                    //log in DB
                                    await InsertAPICalllogs(sale.Id, Convert.ToString(responseResult["latestReceiptNo"]), fileCount, siteId);

                                    if (!manualRun)
                                    {
                                        count++;
                                        // BatchProcess is reread and parsed on every pass, and
                                        // int.Parse throws on a missing or non-numeric value,
                                        // which ends in the catch. Worked example: with
                                        // BatchProcess 5, the loop stops right after the fifth
                                        // sale sent.
                                        if (count >= int.Parse(ConfigurationManager.AppSettings["BatchProcess"]))
                                        {
                                            break;
                                        }
                                    }
                                }
                            } //end loop

                            // As in AutoSyncProcess, the list is never filled here, so this
                            // records an empty array.
                            await UpdateProcessHisory(syncId, processId, "", "", JsonConvert.SerializeObject(saleUpstreamSyncJobModel), null, generalConfig);

                        }
                        else
                        {
                            saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
                            await UpdateProcessHisory(syncId, processId, "", "", JsonConvert.SerializeObject(saleUpstreamSyncJobModel), null, generalConfig);
                        }
                    }
                    else
                    {
                        saleUpstreamSyncJobModel = new List<SaleUpstreamSyncJobModel>();
                        await UpdateProcessHisory(syncId, processId, "", "", JsonConvert.SerializeObject(saleUpstreamSyncJobModel), null, generalConfig);
                    }
                }
            }
            catch (Exception e)
            {
                // The last API reply, if any, is logged alongside the exception.
                await UpdateProcessHisory(syncId, processId, "", "", "API Error", HelperFunctions.Instance.GetExceptionLog(nameof(SaleUpstreamSyncJobHelper), e), generalConfig);
                logger?.Error(e);
                if(API_Result!="")
                    logger?.Error(API_Result);
            }
            // Also returned after a caught exception, so this value alone does not tell a failed
            // batch from a completed one.
            return "Success";
        }

        // SaleUpstreamSyncJobHelper
        private string SendToJPOS(string requestersMessage , int storeId, string sendToJposActualReceiptType){
            // Replays one API transaction into local stored procedures and returns the
            // OutboundResponse JSON, or the text error if anything throws. NextTillReceiptNo must
            // succeed first, because its result supplies the business dates, till number and
            // receipt number shared by SIDB and by every following SILID, SIPD and SITD call. Each
            // step is written to JsonReceiver through InsertJposLogs before it runs.
            try{
                string aucStatusCode;
                string posBusinessDate;
                string resultSet="";
                string buStandardTimeZone = "Asia/Kuala_Lumpur";
                InsertJposLogs(requestersMessage);
                // GET NextTillReceiptNo
                requestersMessage = RemoveEmptyBraces(requestersMessage);
                // Missing keys index to null. Convert.ToString turns that null into an empty
                // string, and Convert.ToInt32 or ToDecimal turn it into 0, so absent fields become
                // blanks and zeros rather than errors.
                JObject convert = JObject.Parse(requestersMessage);

                var posBusinessDateConv = DateTimeHelper.ConvertDateTime("yyyyMMdd", "Asia/Kuala_Lumpur",DateTime.UtcNow, buStandardTimeZone);
                var workDateConv = DateTimeHelper.ConvertDateTime("yyyyMMdd", "Asia/Kuala_Lumpur",DateTime.UtcNow, buStandardTimeZone);

                // Employee Id
                string empId =   Convert.ToString(convert["employeeId"]);
                
                // Wrokstation Id
                int wkstnId = Convert.ToInt32(convert["till"]);

                // SalesUnitId	=   employeeId
                int? salesUnitId = Convert.ToInt32(convert["employeeId"]);

                InsertJposLogs("StoreId "+storeId);
                // empId is sent as an int in these two requests and as a string in the line,
                // promotion and payment records. salesUnitId is taken from the same employeeId
                // field.
                JObject jsonObj = new JObject();
                InsertJposLogs("workDate "+ workDateConv);
                // workDate and tranBusinessDate use the UTC calendar date. posBusinessDate uses
                // the DateTimeHelper conversion, and workDateConv is only logged.
                jsonObj.Add("workDate" , DateTime.UtcNow.ToString("yyyyMMdd"));
                jsonObj.Add("empId" , Convert.ToInt32(empId));
                jsonObj.Add("wkstnId" , wkstnId);
                // The same transType 11 and tenderSeqNo 1 are repeated in every record built for
                // this transaction.
                jsonObj.Add("transType" , 11);
                jsonObj.Add("tenderSeqNo" , 1);
                jsonObj.Add("storeId" , storeId);
                jsonObj.Add("tranBusinessDate" , DateTime.UtcNow.ToString("yyyyMMdd"));
                jsonObj.Add("posBusinessDate" , posBusinessDateConv);
                jsonObj.Add("salesUnitId" , salesUnitId);
                jsonObj.Add("actualReceiptType" , sendToJposActualReceiptType);

                InsertJposLogs("Begin---- NextTillReceiptNo "+jsonObj.ToString());
                // The procedure result must parse as JSON with codeNo 1. Otherwise the thrown
                // exception carries the raw result, and the method returns error before SIDB runs.
                resultSet = CommonDataAccessHelper.ExecProcedure("NextTillReceiptNo", jsonObj);
                InsertJposLogs(resultSet);
                jsonObj = JObject.Parse(resultSet);
                if (Convert.ToString(jsonObj["codeNo"]) != "1")
                    throw new Exception("Error on function NextTillReceiptNo " + resultSet);

                // External Trnx Id.
                int externalTransationId = Convert.ToInt32(convert["externalTransactionId"]);

                // Business Reg No
                string cusTaxRegId = Convert.ToString(convert["cusTaxRegId"]);
                string buRegId = Convert.ToString(convert["buTaxRegId"]); //No business name in Flagship.
                string buStateCode = Convert.ToString(convert["stateCode"]);

                // re-assign variables from results of NextTillReceiptNo
                posBusinessDate = Convert.ToString(jsonObj["posBusinessDate"]);
                int actualBusinessDate = Convert.ToInt32(jsonObj["actualBusinessDate"]);
                int currentTillNo = Convert.ToInt32(jsonObj["currentTillNo"]);
                int currentTillReceiptNo = Convert.ToInt32(jsonObj["currentTillReceiptNo"]);
                string returnReceiptNo = Convert.ToString(convert["returnReceiptNo"]);
                var OfflineSalesTerminal = TerminalVerification();

                // Keys are added to the parsed procedure result rather than to a fresh object, and
                // JObject.Add throws on a name already present. That is why posBusinessDate is set
                // through the indexer. Any other key here that the procedure also returns would
                // end the call with error.
                jsonObj.Add("empId", Convert.ToInt32(empId));
                jsonObj.Add("wkstnId", wkstnId);
                jsonObj.Add("workDate", actualBusinessDate);
                jsonObj.Add("numTillRetries", currentTillNo);
                jsonObj.Add("tenderSeqNo", 1);
                jsonObj.Add("storeId", storeId);
                jsonObj.Add("tranBusinessDate", actualBusinessDate);
                jsonObj["posBusinessDate"] = posBusinessDate;
                jsonObj.Add("salesUnitId", salesUnitId);
                jsonObj.Add("tillReceiptNo", currentTillReceiptNo);
                jsonObj.Add("actualReceiptType", sendToJposActualReceiptType);
                jsonObj.Add("buRegId", buRegId);
                jsonObj.Add("buStateCode", buStateCode);
                jsonObj.Add("ejTranNo", 1);
                jsonObj.Add("returnReceiptNo", returnReceiptNo);
                // The reply's cusTaxRegId is sent under buTaxRegId, while buRegId carries the
                // reply's buTaxRegId.
                jsonObj.Add("buTaxRegId", cusTaxRegId); 
                jsonObj.Add("transactionRegNo", "");                     // Premium Fees related, not applicable to Flagship.
                jsonObj.Add("transactionMemberTier", "");                // Premium Fees related, not applicable to Flagship.
                jsonObj.Add("transactionParentMemberId", "");            // Premium Fees related, not applicable to Flagship.
                jsonObj.Add("referenceNo", "");                          // Premium Fees related, not applicable to Flagship.
                jsonObj.Add("referenceType", "");                        // Premium Fees related, not applicable to Flagship.
                jsonObj.Add("workstationId", 0);                         // Premium Fees related, not applicable to Flagship.
                jsonObj.Add("offlineWorkstationId", OfflineSalesTerminal);

                // SEND SIDB
                InsertJposLogs(jsonObj.ToString());
                aucStatusCode = Convert.ToString(CommonDataAccessHelper.ExecProcedure("SIDB", jsonObj));
                // return business trans status 
                jsonObj = new JObject();     //Reset JSON
                jsonObj.Add("aucStatusCode ", aucStatusCode );

                // Loop lineItems
                // lineItems Variables
                string skuItemCode;
                string barcode;
                decimal regularPrice;
                decimal actualSalesPrice;
                decimal itemQuantity;
                string orgSkuItemCode;
                decimal orgSalesQty;
                string itemTaxType;
                decimal salesDiscountPercentage;
                int lineItemNo;
                int displaySeqNo;
                decimal? promoValue;
                string cusUniqueId;
                // Each entry in transactionContent becomes one SILID call carrying the same till
                // receipt number and dates. promoValue is never null here, because
                // Convert.ToDecimal turns a missing value into 0.
                foreach (var lineItem in convert["transactionContent"]){
                    skuItemCode = Convert.ToString(lineItem["itemSku"]);
                    barcode = Convert.ToString(lineItem["barcode"]); // Not Nullable, parse to String.
                    regularPrice = Convert.ToDecimal(lineItem["regularPrice"]);
                    actualSalesPrice = Convert.ToDecimal(lineItem["actualSalesPrice"]);
                    itemQuantity = Convert.ToDecimal(lineItem["itemQuantity"]);
                    orgSkuItemCode = Convert.ToString(lineItem["orgItemSku"]);  // Not Nullable, parse to String.
                    orgSalesQty = Convert.ToDecimal(lineItem["orgSalesQty"]);
                    itemTaxType = Convert.ToString(lineItem["itemTaxType"]); // Not Nullable, parse to String.
                    salesDiscountPercentage = Convert.ToDecimal(lineItem["salesDiscountPercentage"]);
                    lineItemNo = Convert.ToInt32(lineItem["lineItemNo"]);
                    displaySeqNo = Convert.ToInt32(lineItem["displaySeqNo"]);
                    promoValue = Convert.ToDecimal(lineItem["promoValue"]);
                    cusUniqueId = "";

                    // Each record starts from a new object, so no keys carry over between lines.
                    jsonObj = new JObject();
                    jsonObj.Add("workDate", actualBusinessDate);
                    jsonObj.Add("posBusinessDate", posBusinessDate);
                    jsonObj.Add("empId", empId);
                    jsonObj.Add("wkstnId", wkstnId);
                    jsonObj.Add("transType", 11);
                    jsonObj.Add("tillReceiptNo", currentTillReceiptNo);
                    jsonObj.Add("tenderSeqNo", 1);
                    jsonObj.Add("storeId", storeId);
                    jsonObj.Add("tranBusinessDate", actualBusinessDate);
                    jsonObj.Add("skuItemCode", skuItemCode);
                    jsonObj.Add("barcode", barcode);
                    jsonObj.Add("regularPrice", regularPrice);
                    jsonObj.Add("actualSalesPrice", actualSalesPrice);
                    jsonObj.Add("itemQuantity", itemQuantity);
                    jsonObj.Add("orgSkuItemCode", orgSkuItemCode);
                    jsonObj.Add("orgSalesQty", orgSalesQty);
                    jsonObj.Add("salesUnitId", salesUnitId);
                    jsonObj.Add("itemTaxType", itemTaxType);
                    jsonObj.Add("salesDiscountPercentage", salesDiscountPercentage);
                    jsonObj.Add("lineItemNo", lineItemNo);
                    jsonObj.Add("displaySeqNo", displaySeqNo);
                    jsonObj.Add("promoValue", promoValue);
                    jsonObj.Add("cusUniqueId", cusUniqueId);
                    jsonObj.Add("actualReceiptType", sendToJposActualReceiptType);

                    InsertJposLogs("lineitem "+jsonObj.ToString());
                    // SEND SILID
                    var dbResponse = Convert.ToString(CommonDataAccessHelper.ExecProcedure("SILID", jsonObj));
                    jsonObj = new JObject();     //Reset JSON
                    jsonObj.Add("SILIDResponse ", dbResponse );
                }

                // promotions
                if (convert["specialPromotion"] is JArray)
                {
                    string cspPromoTypeId;
                    decimal cspTotalPromoQty;
                    decimal cspTotalPromoValue;
                    foreach (var promo in convert["specialPromotion"])
                    {
                        cspPromoTypeId = Convert.ToString(promo["promoTypeId"]);
                        cspTotalPromoQty = Convert.ToDecimal(promo["totalPromoQty"]);
                        cspTotalPromoValue = Convert.ToDecimal(promo["totalPromoValue"]);

                        jsonObj = new JObject();
                        jsonObj.Add("workDate", actualBusinessDate);
                        jsonObj.Add("posBusinessDate", posBusinessDate);
                        jsonObj.Add("empId", empId);
                        jsonObj.Add("wkstnId", wkstnId);
                        jsonObj.Add("transType", 11);
                        jsonObj.Add("tillReceiptNo", currentTillReceiptNo);
                        jsonObj.Add("tenderSeqNo", 1);
                        jsonObj.Add("storeId", storeId);
                        jsonObj.Add("tranBusinessDate", actualBusinessDate);
                        jsonObj.Add("cspPromoTypeId", cspPromoTypeId);
                        jsonObj.Add("cspTotalPromoQty", cspTotalPromoQty);
                        jsonObj.Add("cspTotalPromoValue", cspTotalPromoValue);
                        jsonObj.Add("actualReceiptType", sendToJposActualReceiptType);

                        InsertJposLogs("promo "+jsonObj.ToString());
                        // SEND SIPD
                        var dbResponse = Convert.ToString(CommonDataAccessHelper.ExecProcedure("SIPD", jsonObj));
                        jsonObj = new JObject();     //Reset JSON
                        jsonObj.Add("dbResponse ", dbResponse );
                    }
                }

                // loop payment_type
                if (convert["payment_amount"] is JArray)
                {
                    // paymentType Variables
                    int tenderType;
                    string tenderSubType;
                    decimal paymentAmount;
                    int paymentTransactionSeqNo;
                    decimal foreignCurrencyValue;
                    decimal roundAmount;
                    decimal amountRoundOff;
                    string tenderDataType;
                    int tenderSeqNo;
                    string tenderRemark;
                    string tenderCardNo;
                    decimal tenderRate;
                    string fcTenderCode;
                    int tenderExchRate;
                    string merchantIc;
                    string approvalCode;
                    string authCode;
                    string cardHolderName;
                    decimal givenChangeAmt;
                    decimal creditCardCharges;
                    string tenderBatchNo;
                    string tenderBank;
                    foreach (var payAmt in convert["payment_amount"]){
                        tenderType = Convert.ToInt32(payAmt["transactionTenderTypeCode"]);
                        tenderSubType = Convert.ToString(payAmt["transactionTenderName"]);
                        paymentAmount = Convert.ToDecimal(payAmt["tenderAmount"]);
                        paymentTransactionSeqNo = Convert.ToInt32(payAmt["transactionPaymentSeqNo"]);
                        foreignCurrencyValue = Convert.ToDecimal(payAmt["foreignCurrencyValue"]);
                        roundAmount = Convert.ToDecimal(payAmt["roundAmount"]);
                        amountRoundOff = Convert.ToDecimal(payAmt["amountRoundOff"]);
                        tenderDataType = Convert.ToString(payAmt["tenderDataType"]); // Not Nullable, parse to String.
                        tenderSeqNo = Convert.ToInt32(payAmt["tenderSeqNo"]);
                        tenderRemark = Convert.ToString(payAmt["tenderRemark"]); // Not Nullable, parse to String.
                        tenderCardNo = Convert.ToString(payAmt["tenderCardNo"]); // Not Nullable, parse to String.
                        tenderRate = Convert.ToDecimal(payAmt["tenderRate"]);
                        fcTenderCode = Convert.ToString(payAmt["fcTenderCode"]); // Not Nullable, parse to String.
                        tenderExchRate =  Convert.ToInt32(payAmt["tenderExchRate"]);
                        merchantIc = Convert.ToString(payAmt["merchantIc"]); // Not Nullable, parse to String.
                        approvalCode = Convert.ToString(payAmt["approvalCode"]); // Not Nullable, parse to String.
                        authCode = Convert.ToString(payAmt["authCode"]); // Not Nullable, parse to String.
                        cardHolderName = Convert.ToString(payAmt["cardHolderName"]); // Not Nullable, parse to String.
                        givenChangeAmt = Convert.ToDecimal(payAmt["givenChangeAmt"]);
                        creditCardCharges = Convert.ToDecimal(payAmt["creditCardCharges"]);
                        tenderBatchNo = Convert.ToString(payAmt["tenderBatchNo"]); // Not Nullable, parse to String.
                        tenderBank = Convert.ToString(payAmt["issuingBank"]); // Not Nullable, parse to String.

                        jsonObj = new JObject();
                        jsonObj.Add("workDate", actualBusinessDate);
                        jsonObj.Add("posBusinessDate", posBusinessDate);
                        jsonObj.Add("empId", empId);
                        jsonObj.Add("wkstnId", wkstnId);
                        jsonObj.Add("transType", 11);
                        jsonObj.Add("tillReceiptNo", currentTillReceiptNo);
                        jsonObj.Add("tenderSeqNo", 1);
                        jsonObj.Add("storeId", storeId);
                        jsonObj.Add("tranBusinessDate", actualBusinessDate);
                        jsonObj.Add("tenderType", tenderType);
                        jsonObj.Add("tenderSubType", tenderSubType);
                        jsonObj.Add("paymentAmount", paymentAmount);
                        jsonObj.Add("paymentTransactionSeqNo", paymentTransactionSeqNo);
                        jsonObj.Add("foreignCurrencyValue", foreignCurrencyValue);
                        jsonObj.Add("roundAmount", roundAmount);
                        jsonObj.Add("amountRoundOff", amountRoundOff);
                        jsonObj.Add("tenderDataType", tenderDataType);
                        // tenderSeqNo is first added as 1, like in the other records, and is then
                        // overwritten with the payment's own value. A payment with tenderSeqNo 2
                        // is therefore sent with 2.
                        jsonObj["tenderSeqNo"] = tenderSeqNo;
                        jsonObj.Add("tenderRemark", tenderRemark);
                        jsonObj.Add("tenderCardNo", tenderCardNo);
                        jsonObj.Add("tenderRate", tenderRate);
                        jsonObj.Add("fcTenderCode", fcTenderCode);
                        jsonObj.Add("tenderExchRate", tenderExchRate);
                        jsonObj.Add("merchantIc", merchantIc);
                        jsonObj.Add("approvalCode", approvalCode);
                        jsonObj.Add("authCode", authCode);
                        jsonObj.Add("cardHolderName", cardHolderName);
                        jsonObj.Add("givenChangeAmt", givenChangeAmt);
                        jsonObj.Add("creditCardCharges", creditCardCharges);
                        jsonObj.Add("tenderBatchNo", tenderBatchNo);
                        jsonObj.Add("tenderBank", tenderBank);
                        jsonObj.Add("tenderChequeNo", "");              // not in Upstream Sales
                        jsonObj.Add("tenderChequeBank", "");            // not in Upstream Sales
                        jsonObj.Add("spendPowerPTS", 0);                // not in Upstream Sales
                        jsonObj.Add("actualReceiptType", sendToJposActualReceiptType);

                        InsertJposLogs("pay "+jsonObj.ToString());
                        // SEND SITD
                        var dbResponse = Convert.ToString(CommonDataAccessHelper.ExecProcedure("SITD", jsonObj));
                        jsonObj = new JObject();     //Reset JSON
                        jsonObj.Add("dbResponse ", dbResponse );
                    }
                }

                // posBusinessDate is passed as merchantCode and the workstation id as machineId.
                InsertJposLogs("Complete External TRANSACTION ID :" + externalTransationId);
                return OutboundResponse(posBusinessDate, wkstnId.ToString(), currentTillReceiptNo.ToString(),
                                currentTillNo.ToString(), externalTransationId.ToString(), returnReceiptNo);
            }
            catch (Exception e){
                // Any failure in the chain returns error. Procedure calls already made for this
                // sale are not undone here.
                _logger?.Error(e);
            }
            return "error";
        }

        /// <summary>
        /// sc_rate comes from the DefaultValue app setting: a missing setting converts to 0 and a
        /// non-numeric one throws. transactionResult is fixed at S-OK, which is what the caller's
        /// -ok check matches.
        /// </summary>
        private string OutboundResponse (string merchantCode, string machineId, string receiptNo, string currentTill, string txID, string returnReceiptNo="")
        {
            JObject datas = new JObject();
            datas.Add("sc_rate", Convert.ToDecimal(ConfigurationManager.AppSettings["DefaultValue"]));
            datas.Add("storeMerchantCode", merchantCode);
            datas.Add("terminalMachineId", machineId);
            datas.Add("receiptNo", receiptNo);
            datas.Add("returnReceiptNo", returnReceiptNo);
            datas.Add("retryTillNo", currentTill);
            datas.Add("transactionId", txID);
            datas.Add("transactionResult", "S-OK");

            return datas.ToString();
        }

        // get HowManyItemToSyncAtOneTime
        public async Task<int> GetHowManyItemToSyncAtOneTime()
        {
            // Reads PingFreq from the SysIntegratorMaster row that is active now for
            // SaleUpstreamSyncJob. The row needs FromDt at or before now and ToDt at or after now
            // or null, and the same full timestamp is compared against FromTm and ToTm. A null
            // result converts to 0 and any exception yields 1, and the caller treats both as one
            // sale per call.
            int HowManyItemToSyncAtOneTime;
            string date;
            string query;
            string res;

            try
            {
                // Local time, not UTC, is used for the window comparison.
                date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                query = @"";
                query += "SELECT PingFreq FROM SysIntegratorMaster (NOLOCK) ";
                query += string.Format("WHERE FromDt <= '{0}' and (ToDt >='{0}' or ToDt IS NULL) ", date);
                query += string.Format("and FromTm <= '{0}' and ToTm >= '{0}'  ", date);
                query += "and SyncAgentFunction='SaleUpstreamSyncJob'  ";

                res = await DbExecuteAsync<string>(query);

                HowManyItemToSyncAtOneTime = Convert.ToInt32(res);
            }
            catch (Exception e)
            {
                HowManyItemToSyncAtOneTime = 1;
                _logger?.Error(e);
            }
            return HowManyItemToSyncAtOneTime;
        }

        /// <summary>
        /// Inserts one row into SyncAPICalllogs through a four-part name and returns the new Id
        /// from OUTPUT Inserted.Id, or 0 when the insert throws. CreatedDt and UploadedToServerDt
        /// get the same timestamp, local time plus 8 hours. CreatedBy and SoftDeleteStatus are
        /// written as 0.
        /// </summary>
        public async Task<int> InsertAPICalllogs(int APIReference, string APIJsonPayload, int FileCountVar, int SiteIdVar)
        {
            int insertId;
            string sqlQuery;
            string date = DateTime.Now.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss");
            // Looked up outside the try, so a failure here reaches the caller instead of returning
            // 0.
            int SIAAgentVar = CommonDataAccessHelper.GetSIAAgentId((_logger));

            try
            {
                // Single quotes become backticks rather than being escaped, so the stored payload
                // differs wherever it held a quote: it's is stored as it`s.
                APIJsonPayload = APIJsonPayload.Replace("'", "`");
                sqlQuery = "INSERT INTO [sqlhost.example].[ZaltaLin].[dbo].[SyncAPICalllogs] ([SiteId], [SIAAgentId], [APIReference], [APIJsonPayload], [CreatedDt], [CreatedBy], [FileCount], [UploadedToServerDt], [SoftDeleteStatus]) OUTPUT Inserted.Id";
                sqlQuery += string.Format(" VALUES ({0}, {1}, {2}, '{3}', '{4}', 0, {5}, '{4}', 0)", SiteIdVar, SIAAgentVar, APIReference, APIJsonPayload, date, FileCountVar);

                insertId = await DbExecuteAsync<int>(sqlQuery);
            }
            catch (Exception e)
            {
                insertId = 0;
                _logger?.Error(e);
            }
            return insertId;
        }

        /// <summary>
        /// Records a transaction id and site id in TSNS_SiteReceipt, stamped with local time plus 8
        /// hours. Returns the generated SeqNo, or 0 on any exception.
        /// </summary>
        public async Task<int> TsnsSiteReceipt(int TransactionId, int SiteId)
        {
            int insertId;
            string query;
            string date = DateTime.Now.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss");
            try
            {
                query = @"INSERT INTO [TSNS_SiteReceipt] (TransactionId, SiteId, CreatedDt) OUTPUT Inserted.SeqNo ";
                query += string.Format("VALUES({0}, {1}, '{2}')", TransactionId, SiteId, date);

                insertId = await DbExecuteAsync<int>(query);
            }
            catch (Exception e)
            {
                insertId = 0;
                _logger?.Error(e);
            }
            return insertId;
        }

        public class APIResult
        {
            public int transactionResult { get; set; }
            public string result { get; set; }
        }
        /// <summary>
        /// Appends one text entry to JsonReceiver under obj_id 1010, with a UTC plus 8 hours
        /// timestamp and backticks in place of single quotes. There is no catch here, so anything
        /// thrown, including on a null argument, propagates to SendToJPOS and ends that call with
        /// error.
        /// </summary>
        private void InsertJposLogs(string jsonValue)
        {
            string json;
            string query;
            string id = "1010";
            string date = DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss"); ;
            json = jsonValue.Replace("'", "`");
            query = string.Format("INSERT INTO JsonReceiver (jsonvalue, obj_id, created_dt) VALUES ('{0}', '{1}', '{2}')", json, id, date);
            CommonDataAccessHelper.ExecSql(query, _logger);
        }
        /// <summary>
        /// Returns, as text, the lowest SeqNo among OfflineSalesTerminal rows with SoftDeleteStatus
        /// 0, used as offlineWorkstationId. If the query throws, it returns 2.
        /// </summary>
        private string TerminalVerification()
        {
            string terminal;
            string query;
            try
            {
                query = @"SELECT TOP 1 SeqNo FROM OfflineSalesTerminal WITH (NOLOCK) WHERE SoftDeleteStatus = 0 ORDER BY SeqNo";
                terminal = CommonDataAccessHelper.GetResultFromDb(query, "seqNo");

            }
            catch (Exception e)
            {
                terminal = "2";
                _logger?.Error(e);
            }
            return terminal;
        }

        /// <summary>
        /// Flattens a payload whose nested objects arrive as escaped JSON strings, and strips empty
        /// placeholders before parsing. Order matters: newlines and backslashes go first, so the
        /// text "{\"a\":1}" loses its backslashes, then its outer quotes, leaving {"a":1} as a real
        /// nested object. Every occurrence of null becomes '', which Newtonsoft's parser reads as
        /// an empty single-quoted string. On null input the first Replace throws, the error is
        /// logged, and null is returned.
        /// </summary>
        private string RemoveEmptyBraces(string requestersMessage)
        {
            try
            {
                requestersMessage = requestersMessage.Replace("\n", "");
                requestersMessage = requestersMessage.Replace("\\", "");
                requestersMessage = requestersMessage.Replace("\"{", "{");
                requestersMessage = requestersMessage.Replace("}\"", "}");
                requestersMessage = requestersMessage.Replace(@"{}", "");
                requestersMessage = requestersMessage.Replace(@"[""""]", "");
                requestersMessage = requestersMessage.Replace(@"{""""}", "");
                requestersMessage = requestersMessage.Replace(@"[{}]", "");
                requestersMessage = requestersMessage.Replace(@"{""sales"":[{}]}", "");
                requestersMessage = requestersMessage.Replace(@"null", "''");
            }
            catch (Exception e)
            {
                _logger?.Error(e);
            }
            return requestersMessage;
        }
        #region Reusables
        /// <summary>
        /// Reads storeMerchantCode from the non-deleted SIA_Master row and converts it to int. A
        /// non-numeric value throws to the caller, and a value converting to 0 makes
        /// SyncFromJPOSToSIAProcess stop with Error Storeid Zero.
        /// </summary>
        private int GetStoreID()
        {
            int storeId;
            string query;
            query = @"SELECT storeMerchantCode FROM SIA_Master (NOLOCK) WHERE SoftDeleteStatus = 0";
            storeId = Convert.ToInt32(CommonDataAccessHelper.GetResultFromDb(query, "storeMerchantCode"));
            return storeId;
        }

        /// <summary>
        /// Null or empty input returns false. Because &amp;&amp; binds tighter than ||, a string
        /// whose trimmed and untrimmed forms both start with { and end with } passes without any
        /// parsing, so {not json} is accepted and fails later at JObject.Parse. Anything else, such
        /// as [1] or text with surrounding spaces, is decided by TryParseJson.
        /// </summary>
        private bool IsValidJson(string strInput){
            if (String.IsNullOrEmpty(strInput)){
                return false;
            }
            else{
                //Validate JSON.
                JToken outputTokenJson = null;
                return (strInput.Trim().StartsWith("{") && strInput.Trim().EndsWith("}")) && ((strInput.StartsWith("{") && strInput.EndsWith("}")) || (strInput.StartsWith("[") && strInput.EndsWith("]"))) || TryParseJson(strInput, out outputTokenJson);
            }
        }
        #endregion
    }
}
