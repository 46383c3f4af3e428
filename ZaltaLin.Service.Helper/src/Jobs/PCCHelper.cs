/*
 * Pulls resident lists for facility rows in SIC_PccOrgMasterList from an upstream care platform
 * through a relay service, and upserts them into the Customer table one page at a time.
 * TriggerPccCall either walks every auto-sync facility or handles one given facility. For each, it
 * gets a relay token and a platform token through the two GetAccess overloads, then calls
 * GetPatients, which posts page requests and hands each page to customerbuild. customerbuild
 * matches or inserts each resident and writes the next page number back to the facility row, and
 * GetPatients rereads that row before each further page. TriggerCustomerUpdate refreshes
 * already-stored customers one at a time through GetPatient. HTTP failures become failed-job
 * records rather than exceptions, and the shared _pccConfig must be built by a trigger method
 * before any HTTP method runs.
 */
namespace ZaltaLin.Service.Helper.Jobs
{
    using Newtonsoft.Json;
    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using ZaltaLin.Service.Helper.Model;
    using System.Configuration;
    using System.Net.Http;
    using System.Text;
    using ZaltaLin.Service.Helper.Utilities;
    using System.Data;
    using System.Linq;
    using ZaltaLin.Service.Helper.Enums;
    using System.Data.SqlClient;
    using Dapper;
    using log4net;
    using ZaltaLin.Service.Helper.DTO;

    /// <summary>
    /// All database access here goes through the DBFactoryBase helpers (DbQueryAsync,
    /// DbQuerySingleAsync, DbExecuteScalarAsync, ExecuteDataAsync). Where a store argument is
    /// passed to them, it is the facility's SiteId as text.
    /// </summary>
    public class PCCHelper : DBFactoryBase
    {
        /// <summary>
        /// Optional. Every logging site checks it for null first, so a helper built without a
        /// logger reports errors caught in the trigger methods only through their returned
        /// dictionary.
        /// </summary>
        private ILog _logger = null;
        /// <summary>
        /// Chooses the branch of TriggerPccCall. False walks every auto-sync facility and ignores
        /// the facility argument, while true handles only the facility passed in.
        /// </summary>
        public bool _manualRun = false;
        public GeneralCustomConfigurationModel _GeneralConfig { get; private set; }

        /// <summary>
        /// Rebuilt from app settings by TriggerPccCall and TriggerCustomerUpdate. GetAccess,
        /// GetPatients and GetPatient read PccUrl, PccLoginLink and PccKey from it, so calling them
        /// before a trigger method leaves it null. PccKey is overwritten per facility before tokens
        /// are fetched.
        /// </summary>
        public PCCModel _pccConfig { get; private set; }

        /// <summary>
        /// Only stores its arguments; configuration and tokens are not loaded until a trigger
        /// method runs.
        /// </summary>
        public PCCHelper(GeneralCustomConfigurationModel generalConfig,
                        ILog logger = null,
                        bool manualRun = false)
        {
            _GeneralConfig = generalConfig;
            _logger = logger;
            _manualRun = manualRun;
        }
        /// <summary>
        /// Returns a dictionary with a single key, either "Success" mapped to true or "Failed"
        /// mapped to false. pageNumberStarting is read only in the manual branch. The auto branch
        /// returns an empty dictionary when no facility row has AutoSync set, because neither key
        /// is ever written.
        /// </summary>
        public async Task<Dictionary<string, bool>> TriggerPccCall(SIC_PccOrgMasterList facility, int pageNumberStarting = 0)
        {
            string _sictoken;
            string _pccToken;
            // The auto branch uses neither the facility argument nor pageNumberStarting; its
            // facilities come from the database.
            if (!_manualRun)
            {
                _pccConfig = new PCCModel();
                // Both settings are read with ToString outside the try block, so a missing key
                // throws here and reaches the caller instead of producing a "Failed" result.
                _pccConfig.PccUrl = ConfigurationManager.AppSettings["SIConnectUrl"].ToString();
                _pccConfig.PccLoginLink = ConfigurationManager.AppSettings["PCC_LoginLink"].ToString();
                var _autoResult = new Dictionary<string, bool>();
                try
                {
                    _sictoken = string.Empty;
                    _pccToken = string.Empty;
                    // Records which secret-key/store pair the current tokens belong to. Starting
                    // at null makes the first row always fetch tokens.
                    string _tokensFor = null;
                    // Rows arrive in SIC_ID order, and token reuse depends on that order. For
                    // example, facilities keyed A, A, B, A fetch tokens three times, because only
                    // adjacent rows with the same key share them.
                    var _sICPccOrgMaster = await GetSICPccOrgMaster(true);
                    // The try block wraps the whole loop, so the first facility that throws ends
                    // the run and later facilities are not processed.
                    foreach (var item in _sICPccOrgMaster.ToList())
                    {
                        // Each facility's stored pageNumber is sent unchanged, so an auto run
                        // resumes at the page the last run for that facility stored.
                        Pccpayload pccpayload = new Pccpayload
                        {
                            StoreNumber = item.StoreNumber,
                            FacilityId = item.facId,
                            OrgUuid = item.OrgUUID,
                            pageNumber = item.pageNumber,
                            pageSize = item.pageSize,
                            pccSecretkey = item.Secretkey,
                            patientStatus = "",
                            facilitycode = item.Facility_code
                        };
                        // GetAccess() reads PccKey for its Basic header, so the key must be set
                        // before the token fetch below.
                        _pccConfig.PccKey = item.Secretkey;
                        // Both tokens are fetched for the first row and again for each row whose secret
                        // key or store differs from the row they were fetched for.
                        if (_tokensFor != item.Secretkey + "/" + item.StoreNumber)
                        {
                            _tokensFor = item.Secretkey + "/" + item.StoreNumber;
                            // The relay token becomes the Bearer header of the relay calls, and
                            // the platform token is carried inside the JSON payload as
                            // access_token.
                            _sictoken = GetAccess(item.StoreNumber).Result.AccessToken;
                            _pccToken = GetAccess().Result.access_token;
                        }
                        pccpayload.access_token = _pccToken;

                        string jsonPayload = JsonConvert.SerializeObject(pccpayload);

                        // GetPatients turns HTTP failures into failed jobs and returns normally,
                        // so only thrown exceptions reach the catch below.
                        await GetPatients(_sictoken, jsonPayload, item, "auto");
                        // The indexer overwrites the key for every facility, so a run over many
                        // facilities still leaves one "Success" entry and never throws on a
                        // duplicate.
                        _autoResult["Success"] = true;
                    }
                }
                catch (Exception ex)
                {
                    if (_logger != null)
                    {
                        _logger.Error("Error on auto PointClickCare", ex);
                    }
                    // A facility that fails after others succeeded still makes the run a failure.
                    _autoResult.Remove("Success");
                    // Add cannot hit a duplicate here, because "Failed" is written only in this
                    // catch, which runs at most once.
                    _autoResult.Add("Failed", false);
                }
                return _autoResult;
            }

            // Manual branch: the facility argument supplies every field of the request.
            _pccConfig = new PCCModel();
            _pccConfig.PccUrl = ConfigurationManager.AppSettings["SIConnectUrl"].ToString();
            _pccConfig.PccLoginLink = ConfigurationManager.AppSettings["PCC_LoginLink"].ToString();
            var result = new Dictionary<string,bool>();
            try
            {
                _pccToken = string.Empty;
                _sictoken = string.Empty;
                // The rows read here are not kept; the payload below is built from the facility
                // argument.
                await GetSICPccOrgMaster(false);
                // A pageNumberStarting of 1 restarts at page 1, and any other value, 0 included,
                // resumes at the stored page. For example, with stored page 4, passing 0 sends
                // page 4 and passing 1 sends page 1.
                Pccpayload pccpayload = new Pccpayload
                {
                    StoreNumber = facility.StoreNumber,
                    FacilityId = facility.facId,
                    OrgUuid = facility.OrgUUID,
                    pageNumber = (pageNumberStarting == 1) ? pageNumberStarting : facility.pageNumber,
                    pageSize = facility.pageSize,
                    pccSecretkey = facility.Secretkey,
                    patientStatus = "",
                    facilitycode = facility.Facility_code

                };
                _pccConfig.PccKey = facility.Secretkey;
                // Both tokens were cleared just above, so this block runs on every manual call.
                if (string.IsNullOrEmpty(_pccToken) && string.IsNullOrEmpty(_sictoken))
                {
                    // In this branch the relay token is requested with SiteId rather than
                    // StoreNumber.
                    _sictoken = GetAccess(facility.SiteId).Result.AccessToken;
                    _pccToken = GetAccess().Result.access_token;
                }

                pccpayload.access_token = _pccToken;
                var jsonPayload = JsonConvert.SerializeObject(pccpayload);
                // The model's page must match the page sent, because customerbuild stores
                // pageNumber + 1 from the model. A restart at 1 therefore stores 2 once the first
                // page is written.
                facility.pageNumber = (pageNumberStarting == 1) ? pageNumberStarting : facility.pageNumber;
                await GetPatients(_sictoken, jsonPayload, facility, "manual");
                result.Add("Success", true);
            }
            catch (Exception ex)
            {
                if (_logger != null)
                {
                    _logger.Error("Error on PointClickCare", ex);
                }
                
                // Unlike the auto branch, nothing needs removing first, because "Success" is added
                // only after GetPatients returns.
                result.Add("Failed", false);
            }
            return result;
        }

        /// <summary>
        /// Fetches the relay token for one store number. The relay wraps its answer: the body is an
        /// SIConnectResponse whose Result string is itself JSON for an SICToken, hence the two
        /// deserialisations. A non-success status writes a failed job with JobId 100 and returns
        /// the SICToken created at the top instead of throwing.
        /// </summary>
        public async Task<SICToken> GetAccess(int storenumber)
        {
            var tokonResponse = new SICToken();
            var result = new SIConnectResponse();
            using (var client = new HttpClient())
            {
                // Needs _pccConfig to have been built by a trigger method.
                client.BaseAddress = new Uri(_pccConfig.PccUrl);
                client.DefaultRequestHeaders.Accept.Clear();
                // The number becomes part of the path. For example, 12 gives
                // api/account/v1/access/12, resolved against the relay base URL.
                var response = client.GetAsync($"api/account/v1/access/{storenumber}").Result;
                if (response.IsSuccessStatusCode)
                {
                    result = JsonConvert.DeserializeObject<SIConnectResponse>(response.Content.ReadAsStringAsync().Result);
                    tokonResponse = JsonConvert.DeserializeObject<SICToken>(result.Result);
                }
                else
                {
                    // Insert to failed job
                    CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                    {
                        JobType = JobType.PCC,
                        JobId = 100,
                        RunDate = DateTime.Now,
                        Exception = $"Failed to SIconnect access call. api error call status code: {response.StatusCode}"
                    });
                }
            }
            // On a failed call this is the fresh SICToken, so callers read whatever AccessToken a
            // new instance holds and carry on with it.
            return tokonResponse;
        }

        /// <summary>
        /// Posts one page request to the relay. If the platform reports more pages, it keeps
        /// requesting pages until hasMore is false or a page fails. It always returns true, and
        /// failures surface only as failed jobs.
        /// </summary>
        public async Task<object> GetPatients(string access_token, string jsonPayload, SIC_PccOrgMasterList payloadModel, string process = "manual")
        {
            string resultResponse = string.Empty;
            var result = new SIConnectResult();
            var pccdata = new PCCResult();
            string insertResult = string.Empty;
            HttpResponseMessage response = null;
            // The first page uses the payload built by the caller; only later pages are rebuilt
            // from the facility's database row.
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(_pccConfig.PccUrl);
                client.DefaultRequestHeaders.Accept.Clear();
                // The relay token authorises the call to the relay, and the platform token travels
                // inside jsonPayload.
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + access_token);
                response = await client.PostAsync("/api/v1/PointClickCare/GetPatients", new StringContent(jsonPayload, Encoding.UTF8, "application/json"));
            }
            

            if (response.IsSuccessStatusCode)
            {
                result = new SIConnectResult();
                pccdata = new PCCResult();
                resultResponse =  response.Content.ReadAsStringAsync().Result;
                // The relay wraps the platform reply: SIConnectResult.PccResponse is a JSON string
                // that is deserialised again into a PCCResult holding data and paging.
                result = JsonConvert.DeserializeObject<SIConnectResult>(resultResponse);
                pccdata = JsonConvert.DeserializeObject<PCCResult>(result.PccResponse);
                // customerbuild is skipped when the first page has no rows, so the stored page
                // number is not advanced for that page.
                if (pccdata.data.Count > 0)
                {
                   // In auto mode, customerbuild returns early when every resident on the page
                   // already exists, which leaves the stored page unchanged. If hasMore is set,
                   // the first loop pass then reads that same page number and requests the page
                   // again.
                   await customerbuild(pccdata, jsonPayload, payloadModel,process);
                }
                // If customerbuild fails, it sets hasMore to false on this same pccdata object, so
                // the do-while below stops after that page.
                if (pccdata.paging.hasMore)
                {
                    do
                    {
                        // Rereads the facility row to pick up the page number customerbuild just
                        // stored. For example, once page 4 is written the row holds 5, and page 5
                        // is requested next.
                        var query = $"SELECT * FROM SIC_PccOrgMasterList WHERE SiteID = {payloadModel.SiteId} AND facId = {payloadModel.facId}";
                        // The facility row read as a Pccpayload becomes the body of the next
                        // request.
                        Pccpayload pccpayload = await this.DbQuerySingleAsync<Pccpayload>(query, "");
                        // The previous payload is parsed only to carry its platform token forward
                        // into the new request.
                        var prevPayload = JsonConvert.DeserializeObject<Pccpayload>(jsonPayload);
                        pccpayload.FacilityId = payloadModel.facId;
                        // The in-memory model follows the database page, so the page stored next
                        // counts from the page just requested. For example, stored page
                        // 4 -> request page 4 -> store 5.
                        payloadModel.pageNumber = pccpayload.pageNumber;
                        pccpayload.patientStatus = "";
                        // The secret key comes from the in-memory model, not from the row just
                        // read.
                        pccpayload.pccSecretkey = payloadModel.Secretkey;
                        pccpayload.access_token = prevPayload.access_token;
                        jsonPayload = JsonConvert.SerializeObject(pccpayload);
                        using (var client = new HttpClient())
                        {
                            client.BaseAddress = new Uri(_pccConfig.PccUrl);
                            client.DefaultRequestHeaders.Accept.Clear();
                            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + access_token);
                            response = await client.PostAsync("/api/v1/PointClickCare/GetPatients", new StringContent(jsonPayload, Encoding.UTF8, "application/json"));
                            if (response.IsSuccessStatusCode)
                            {
                                result = new SIConnectResult();
                                pccdata = new PCCResult();
                                resultResponse = response.Content.ReadAsStringAsync().Result;
                                result = JsonConvert.DeserializeObject<SIConnectResult>(resultResponse);
                                pccdata = JsonConvert.DeserializeObject<PCCResult>(result.PccResponse);

                                // Later pages are passed as "manual", so customerbuild upserts
                                // every row on them without first dropping residents whose number
                                // already exists. It also runs when such a page is empty, which
                                // still advances the stored page.
                                await customerbuild(pccdata, jsonPayload, payloadModel, "manual");
                            }
                            else
                            {
                                // Insert to failed job
                                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                                {
                                    JobType = JobType.PCC,
                                    JobId = 105,
                                    RunDate = DateTime.Now,
                                    Exception = $"Failed to insert GetPatients. error call status code: {response.StatusCode}"
                                });
                                // The stored page is unchanged, so the next run asks for it again.
                                break;
                            }
                        }
                    }
                    while (pccdata.paging.hasMore);
                }
            }
            else
            {
                // Insert to failed job
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                {
                    JobType = JobType.PCC,
                    JobId = 105,
                    RunDate = DateTime.Now,
                    Exception = $"Failed to insert GetPatients. error call status code: {response.StatusCode}"
                });
            }
            return true;
        }

        /// <summary>
        /// Default Fields Settings for SIC insertion.
        /// </summary>
        private List<SICDefault> DefaultSICFieldTable(string storeId, string siteId, bool recordExist)
        {
            // Each entry pairs a column name with a type name and a value. storeId fills both the
            // created-by and the last-modified-by columns.
            List<SICDefault> columnSICDefaults = new List<SICDefault>();

            // SIC_CreateDate is added only for a new record, so a new record gets six entries and
            // an existing record gets five.
            if (!recordExist)
            {
                columnSICDefaults.Add(new SICDefault { ColumnName = "SIC_CreateDate", DataType = "datetime", Value = DateTime.Now });
            }

            columnSICDefaults.Add(new SICDefault { ColumnName = "SIC_CreatedBy", DataType = "varchar", Value = storeId });
            columnSICDefaults.Add(new SICDefault { ColumnName = "SIC_LastModifiedDate", DataType = "datetime", Value = DateTime.Now });
            columnSICDefaults.Add(new SICDefault { ColumnName = "SIC_LastModifiedBy", DataType = "varchar", Value = storeId });
            // The sync flag starts at 1 here, whereas the customer inserts and updates below write
            // SIC_IsSync as false.
            columnSICDefaults.Add(new SICDefault { ColumnName = "SIC_IsSync", DataType = "bit", Value = 1 });
            columnSICDefaults.Add(new SICDefault { ColumnName = "SIC_SiteID", DataType = "int", Value = siteId });
            return columnSICDefaults;
        }

        /// <summary>
        /// Upserts one page of residents into Customer, in last-name order. When the page is done
        /// it advances the stored page number by one. When anything throws, it records a failed job,
        /// keeps the stored page at the failed one and ends the paging.
        /// </summary>
        private async Task customerbuild(PCCResult pccdata, string jsonPayload, SIC_PccOrgMasterList payloadModel, string process = "manual")
        {
            string pageUpdateQuery = string.Empty;
            string patientResponse = string.Empty;
            var serviceEmailAlert = new ServiceEmailAlert();
            try
            {
                var dataSource = new List<Data>();
                var userLoginQuery = $"SELECT ISNULL(LoginID,'') FROM UserLogins WHERE SiteId = {payloadModel.SiteId}";
                var loginAccount = await this.DbQuerySingleAsync<string>(userLoginQuery, null, payloadModel.SiteId.ToString());
                // Auto runs keep only residents whose ompId is not yet a CustomerNumber; manual
                // runs process every resident on the page.
                if (process != "manual")
                {
                    var sqlselect = @"SELECT ISNULL(CustomerNumber,0) FROM  Customer";
                    // The customer numbers are loaded once per page. ISNULL turns a missing number
                    // into 0, so when such a row exists, a resident whose ompId is 0 is filtered
                    // out as existing.
                    var existingCustomerNumbers = await this.DbQueryAsync<int>(sqlselect, storeId: payloadModel.SiteId.ToString());
                    // Ordering by lastName fixes the write order. Residents who share a last name
                    // keep the platform's order, because LINQ OrderBy is stable.
                    dataSource = pccdata.data.Where(s => !existingCustomerNumbers.Contains(s.ompId)).OrderBy(a => a.lastName).ToList();

                    // Returning here skips the page-number update at the end, so the stored page
                    // stays where it was.
                    if (!(dataSource.Count() > 0))
                    {
                        return;
                    }
                }
                else
                {
                    dataSource = pccdata.data.OrderBy(a => a.lastName).ToList();
                }
               
                // build custom dataset
                foreach (Data itemData in dataSource)
                {
                    Data pccrespnseData = itemData ?? new Data();

                    // StringBuilder condition
                    StringBuilder updateQueryBuilder = new StringBuilder();

                    // StringBuilder insert into table
                    StringBuilder insertColumns = new StringBuilder();
                    StringBuilder insertValues = new StringBuilder();

                    //  fild sql parameter
                    var sqlCommand = new SqlCommand()
                    {
                        CommandType = CommandType.Text
                    };

                    // A null first name becomes empty, so the name test in the duplicate check
                    // compares against an empty string rather than NULL, which would never match.
                    var firstName = string.IsNullOrEmpty(itemData.firstName) ? string.Empty : itemData.firstName; 
                    var LastName = itemData.lastName;
                    // One parameter object serves both the COUNT check and the CustomerNumber
                    // lookup below, so the two queries select the same rows.
                    var duplicateParams = new
                    {
                        OmpIdText = itemData.ompId.ToString(),
                        PatientIdText = itemData.patientId.ToString(),
                        OmpId = itemData.ompId,
                        LastName = LastName ?? string.Empty,
                        FirstName = firstName,
                        SiteId = payloadModel.SiteId
                    };
                    // Within the site, a customer counts as a match when Userdata holds the ompId
                    // or patientId as text, when CustomerNumber equals the ompId, or when both
                    // first and last names are equal. For example, a resident with ompId 501
                    // matches a row whose CustomerNumber is 501 even if its names differ.
                    var sqlDuplicateCheck = @"SELECT COUNT(1) FROM Customer WITH (NOLOCK) 
                                      WHERE (CASE WHEN Userdata = @OmpIdText OR Userdata = @PatientIdText THEN 1
                                                  WHEN CustomerNumber = @OmpId THEN 1
			                                      WHEN LastName=@LastName AND FirstName  =@FirstName THEN 1
		                                     ELSE
		                                        0
		                                     END) = 1 
                                       AND SIC_SiteID = @SiteId";
                    // The count is used as a flag that chooses between the UPDATE and INSERT
                    // branches below.
                    var duplicateCheckResult = await DbExecuteScalarAsync(sqlDuplicateCheck, duplicateParams, payloadModel.SiteId.ToString());
                    if (duplicateCheckResult)
                    {
                        // Each SET item ends with a comma, and the trailing one is trimmed when
                        // the statement is built. First and last names are not in this list, so an
                        // update keeps the stored names.
                        updateQueryBuilder.Append("SIC_LastModifiedBy=@SIC_LastModifiedBy,");
                        updateQueryBuilder.Append("SIC_LastModifiedDate=@SIC_LastModifiedDate,");
                        updateQueryBuilder.Append("SIC_Gender=@SIC_Gender,");
                        updateQueryBuilder.Append("SIC_orgId=@SIC_orgId,");
                        updateQueryBuilder.Append("SIC_orgUuid=@SIC_orgUuid,");
                        updateQueryBuilder.Append("SIC_facId=@SIC_facId,");
                        updateQueryBuilder.Append("SIC_PatientId=@SIC_PatientId,");
                        updateQueryBuilder.Append("SIC_PatientStatus=@SIC_PatientStatus,");
                        updateQueryBuilder.Append("SIC_Prefix=@SIC_Prefix,");
                        updateQueryBuilder.Append("SIC_admissionDate=@SIC_admissionDate,");
                        updateQueryBuilder.Append("SIC_dischargeDate=@SIC_dischargeDate,");
                        updateQueryBuilder.Append("SIC_IsSync=@SIC_IsSync,");
                        updateQueryBuilder.Append("Userdata=@Userdata,");
                        updateQueryBuilder.Append("SIC_OmpId=@SIC_OmpId,");
                        updateQueryBuilder.Append("CustomerNumber=@CustomerNumber,");
                        updateQueryBuilder.Append("Address1=@Address1,");
                        updateQueryBuilder.Append("Address2=@Address2,");
                        updateQueryBuilder.Append("Company=@Company,");
                        updateQueryBuilder.Append("SIC_CareType=@SIC_CareType,");

                        // Every @name in the SET list needs a parameter added here, because SQL
                        // Server rejects a statement that uses an undeclared variable.
                        sqlCommand.Parameters.Add("@SIC_LastModifiedBy", SqlDbType.VarChar, 50).Value = "SIA_PCCUpdate";
                        sqlCommand.Parameters.Add("@SIC_LastModifiedDate", SqlDbType.DateTime).Value = DateTime.Now;
                        sqlCommand.Parameters.Add("@SIC_Gender", SqlDbType.NChar, 10).Value = pccrespnseData.gender;
                        sqlCommand.Parameters.Add("@SIC_orgId", SqlDbType.Int).Value = pccrespnseData.orgId;
                        sqlCommand.Parameters.Add("@SIC_orgUuid", SqlDbType.NVarChar, 50).Value = pccrespnseData.orgUuid;
                        sqlCommand.Parameters.Add("@SIC_facId", SqlDbType.Int).Value = pccrespnseData.facId;
                        sqlCommand.Parameters.Add("@SIC_PatientId", SqlDbType.Int).Value = pccrespnseData.patientId;
                        sqlCommand.Parameters.Add("@SIC_PatientStatus", SqlDbType.NVarChar, 50).Value = pccrespnseData.patientStatus;
                        sqlCommand.Parameters.Add("@SIC_Prefix", SqlDbType.NVarChar, 50).Value = (string.IsNullOrEmpty(pccrespnseData.prefix) ? string.Empty : pccrespnseData.prefix);
                        sqlCommand.Parameters.Add("@SIC_admissionDate", SqlDbType.Date).Value = ((pccrespnseData.admissionDate == null) ? DBNull.Value : (object)pccrespnseData.admissionDate);
                        sqlCommand.Parameters.Add("@SIC_dischargeDate", SqlDbType.Date).Value = ((pccrespnseData.dischargeDate == null) ? DBNull.Value : (object)pccrespnseData.dischargeDate);
                        sqlCommand.Parameters.Add("@SIC_IsSync", SqlDbType.Bit).Value = false;
                        // Userdata is written with patientExternalId, while the match above
                        // compared Userdata with the ompId and patientId text.
                        sqlCommand.Parameters.Add("@Userdata", SqlDbType.NVarChar, 20).Value = pccrespnseData.patientExternalId;
                        sqlCommand.Parameters.Add("@SIC_OmpId", SqlDbType.Int).Value = pccrespnseData.ompId;
                        // CustomerNumber is set to the ompId, so a row matched by name or by
                        // Userdata takes on the resident's ompId as its number.
                        sqlCommand.Parameters.Add("@CustomerNumber", SqlDbType.Int).Value = pccrespnseData.ompId;
                        sqlCommand.Parameters.Add("@Address1", SqlDbType.NVarChar, 20).Value = (string.IsNullOrEmpty(pccrespnseData.roomDesc) ? string.Empty : pccrespnseData.roomDesc);
                        // Facility_code is trimmed. A null code throws at this point and sends the
                        // whole page to the catch block.
                        sqlCommand.Parameters.Add("@Address2", SqlDbType.NVarChar).Value = payloadModel.Facility_code.Trim();
                        sqlCommand.Parameters.Add("@Company", SqlDbType.NVarChar).Value = pccrespnseData.patientId.ToString();
                        sqlCommand.Parameters.Add("@SIC_CareType", SqlDbType.NVarChar).Value = (string.IsNullOrEmpty(pccrespnseData.unitDesc) ? string.Empty : pccrespnseData.unitDesc);
                    }
                    else
                    {
                        // The column list and the value list must keep the same order and length,
                        // and each @name needs a parameter added below. Neither list ends in a
                        // comma, so TrimEnd leaves them unchanged.
                        insertColumns.Append(@"RegionID,Badge,StoreID,CustomerCard,
                                                        Company,BirthDate,Directions,Extension,Extension2 ,
                                                        Extension3 ,Extension4 ,Extension5,MiddleInitial,
                                                        Phone2,Phone3 ,Phone4,Phone5,UserData ,Address1,Address2,
                                                        City,State,Zip,Email ,Phone ,Comments,FirstName,
                                                        LastName,SIC_Gender,SIC_orgId,SIC_orgUuid,SIC_facId,SIC_PatientId,
                                                        SIC_PatientStatus, SIC_Prefix, SIC_admissionDate, 
                                                        SIC_dischargeDate, SIC_IsSync, SIC_IsInactive, SIC_SiteID, 
                                                        SIC_CreatedBy, SIC_CreateDate,SIC_LastModifiedDate,SIC_LastModifiedBy,
                                                        CustomerNumber,YtdYear,YtdTotal,YtxTotal,
                                                        MealCount,PriceLevel,SIC_OmpId,SIC_CareType,DeliveryZone,AvailableCredit,CreditLimit");

                        insertValues.Append(@"@RegionID,@Badge,@StoreID,@CustomerCard,
                                                        @Company,@BirthDate,@Directions,@Extension,@Extension2 ,
                                                        @Extension3 ,@Extension4 ,@Extension5,@MiddleInitial,
                                                        @Phone2,@Phone3 ,@Phone4,@Phone5,@UserData ,@Address1,@Address2,
                                                        @City,@State,@Zip,@Email ,@Phone ,@Comments,@FirstName,
                                                        @LastName,@SIC_Gender,@SIC_orgId,@SIC_orgUuid,@SIC_facId,@SIC_PatientId,
                                                        @SIC_PatientStatus, @SIC_Prefix, @SIC_admissionDate, 
                                                        @SIC_dischargeDate, @SIC_IsSync, @SIC_IsInactive, @SIC_SiteID, 
                                                        @SIC_CreatedBy, @SIC_CreateDate,@SIC_LastModifiedDate,@SIC_LastModifiedBy,
                                                        @CustomerNumber,@YtdYear,@YtdTotal,@YtxTotal,
                                                        @MealCount,@PriceLevel,@SIC_OmpId,@SIC_CareType,@DeliveryZone,@AvailableCredit,@CreditLimit");

                        // Columns with no source data get fixed values: empty strings, zero totals
                        // and an empty GUID for the region.
                        sqlCommand.Parameters.Add("@RegionID", SqlDbType.UniqueIdentifier).Value = Guid.Empty;
                        sqlCommand.Parameters.Add("@Badge", SqlDbType.NVarChar, 40).Value = string.Empty;
                        sqlCommand.Parameters.Add("@StoreID", SqlDbType.Int).Value = payloadModel.StoreNumber;
                        sqlCommand.Parameters.Add("@CustomerCard", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Company", SqlDbType.NVarChar, 32).Value = pccrespnseData.patientId.ToString();
                        sqlCommand.Parameters.Add("@BirthDate", SqlDbType.DateTime).Value = ((pccrespnseData.birthDate == null) ? DBNull.Value : (object)pccrespnseData.birthDate);
                        sqlCommand.Parameters.Add("@Directions", SqlDbType.NVarChar, 600).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Extension", SqlDbType.NVarChar, 6).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Extension2", SqlDbType.NVarChar, 6).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Extension3", SqlDbType.NVarChar, 6).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Extension4", SqlDbType.NVarChar, 6).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Extension5", SqlDbType.NVarChar, 6).Value = string.Empty;
                        sqlCommand.Parameters.Add("@MiddleInitial", SqlDbType.NChar, 1).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Phone2", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Phone3", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Phone4", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Phone5", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@UserData", SqlDbType.NVarChar, 20).Value = pccrespnseData.patientExternalId.ToString(); 
                        sqlCommand.Parameters.Add("@Address1", SqlDbType.NVarChar, 64).Value = (string.IsNullOrEmpty(pccrespnseData.roomDesc) ? string.Empty : pccrespnseData.roomDesc);
                        sqlCommand.Parameters.Add("@Address2", SqlDbType.NVarChar, 64).Value = payloadModel.Facility_code.Trim();
                        sqlCommand.Parameters.Add("@City", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@State", SqlDbType.NVarChar, 2).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Zip", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Email", SqlDbType.NVarChar, 100).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Phone", SqlDbType.NVarChar, 16).Value = string.Empty;
                        sqlCommand.Parameters.Add("@Comments", SqlDbType.NVarChar, 600).Value = string.Empty;
                        sqlCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar, 20).Value = firstName;
                        // LastName is sent as received here, without the ?? fallback used for the
                        // duplicate check.
                        sqlCommand.Parameters.Add("@LastName", SqlDbType.NVarChar, 20).Value = LastName;
                        sqlCommand.Parameters.Add("@SIC_Gender", SqlDbType.NChar, 10).Value = pccrespnseData.gender;
                        sqlCommand.Parameters.Add("@SIC_orgId", SqlDbType.Int).Value = pccrespnseData.orgId;
                        sqlCommand.Parameters.Add("@SIC_orgUuid", SqlDbType.NVarChar, 50).Value = pccrespnseData.orgUuid;
                        sqlCommand.Parameters.Add("@SIC_facId", SqlDbType.Int).Value = pccrespnseData.facId;
                        sqlCommand.Parameters.Add("@SIC_PatientId", SqlDbType.Int).Value = pccrespnseData.patientId;
                        sqlCommand.Parameters.Add("@SIC_PatientStatus", SqlDbType.NVarChar, 50).Value = pccrespnseData.patientStatus;
                        sqlCommand.Parameters.Add("@SIC_Prefix", SqlDbType.NVarChar, 50).Value = (string.IsNullOrEmpty(pccrespnseData.prefix) ? string.Empty : pccrespnseData.prefix);
                        sqlCommand.Parameters.Add("@SIC_admissionDate", SqlDbType.Date).Value = ((pccrespnseData.admissionDate == null) ? DBNull.Value : (object)pccrespnseData.admissionDate);
                        sqlCommand.Parameters.Add("@SIC_dischargeDate", SqlDbType.Date).Value = ((pccrespnseData.dischargeDate == null) ? DBNull.Value : (object)pccrespnseData.dischargeDate);
                        sqlCommand.Parameters.Add("@SIC_IsSync", SqlDbType.Bit).Value = false;
                        // New customers are written as inactive and unsynced.
                        sqlCommand.Parameters.Add("@SIC_IsInactive", SqlDbType.Bit).Value = true;
                        sqlCommand.Parameters.Add("@SIC_SiteID", SqlDbType.Int).Value = payloadModel.SiteId;
                        // Inserted rows get created-by SIA_GETPATIENTS and an empty
                        // last-modified-by, whereas updated rows get last-modified-by
                        // SIA_PCCUpdate.
                        sqlCommand.Parameters.Add("@SIC_CreatedBy", SqlDbType.VarChar, 50).Value = "SIA_GETPATIENTS";
                        sqlCommand.Parameters.Add("@SIC_CreateDate", SqlDbType.DateTime).Value = DateTime.Now;
                        sqlCommand.Parameters.Add("@SIC_LastModifiedDate", SqlDbType.DateTime).Value = DateTime.Now;
                        sqlCommand.Parameters.Add("@SIC_LastModifiedBy", SqlDbType.VarChar, 50).Value = string.Empty;
                        sqlCommand.Parameters.Add("@CustomerNumber", SqlDbType.Int).Value = pccrespnseData.ompId;
                        sqlCommand.Parameters.Add("@YtdYear", SqlDbType.SmallInt).Value = 0;
                        sqlCommand.Parameters.Add("@YtdTotal", SqlDbType.Int).Value = 0;
                        sqlCommand.Parameters.Add("@YtxTotal", SqlDbType.Int).Value = 0;
                        sqlCommand.Parameters.Add("@MealCount", SqlDbType.Int).Value = 0;
                        sqlCommand.Parameters.Add("@PriceLevel", SqlDbType.TinyInt).Value = 0;
                        sqlCommand.Parameters.Add("@SIC_OmpId", SqlDbType.Int).Value = pccrespnseData.ompId;
                        sqlCommand.Parameters.Add("@SIC_CareType", SqlDbType.NVarChar, 50).Value = (string.IsNullOrEmpty(pccrespnseData.unitDesc) ? string.Empty : pccrespnseData.unitDesc);
                        // The comparison is exact and case-sensitive. "New" and "Discharged" get
                        // the values below, and any other status, including null, gets zeros.
                        if (itemData.patientStatus == "New")
                        {
                            sqlCommand.Parameters.Add("@DeliveryZone", SqlDbType.TinyInt).Value = 0;
                            sqlCommand.Parameters.Add("@AvailableCredit", SqlDbType.Int).Value = 100000;
                            sqlCommand.Parameters.Add("@CreditLimit", SqlDbType.Int).Value = 100000;
                        }
                        else if(itemData.patientStatus == "Discharged")
                        {
                            sqlCommand.Parameters.Add("@DeliveryZone", SqlDbType.TinyInt).Value = 20;
                            sqlCommand.Parameters.Add("@AvailableCredit", SqlDbType.Int).Value = 0;
                            sqlCommand.Parameters.Add("@CreditLimit", SqlDbType.Int).Value = 0;
                        }
                        else
                        {
                            sqlCommand.Parameters.Add("@DeliveryZone", SqlDbType.TinyInt).Value = 0;
                            sqlCommand.Parameters.Add("@AvailableCredit", SqlDbType.Int).Value = 0;
                            sqlCommand.Parameters.Add("@CreditLimit", SqlDbType.Int).Value = 0;
                        }

                    }

                    string sqlInsert = "";

                    if (duplicateCheckResult)
                    {

                        // Uses the same predicate as the COUNT check but returns the matched
                        // CustomerNumber. The UPDATE then targets every row that holds that
                        // number.
                        string checkquery = @"SELECT CustomerNumber FROM Customer WITH (NOLOCK) 
                                      WHERE (CASE WHEN Userdata = @OmpIdText OR Userdata = @PatientIdText THEN 1
                                                  WHEN CustomerNumber = @OmpId THEN 1
			                                      WHEN LastName=@LastName AND FirstName  =@FirstName THEN 1
		                                     ELSE
		                                        0
		                                     END) = 1 
                                       AND SIC_SiteID = @SiteId";
                        string result = await DbQuerySingleAsync<string>(checkquery, duplicateParams, payloadModel.SiteId.ToString());
                        // The SET list loses its last comma here. For example,
                        // "...,SIC_CareType=@SIC_CareType," ends as
                        // "...,SIC_CareType=@SIC_CareType".
                        sqlInsert = $"UPDATE Customer SET {updateQueryBuilder.ToString().TrimEnd(',')} WHERE CustomerNumber = '{result}'";
                    }
                    else
                    {
                        sqlInsert = $"INSERT INTO Customer ({insertColumns.ToString().TrimEnd(',')}) VALUES({insertValues.ToString().TrimEnd(',')})";
                    }
                    // Each resident is executed by its own awaited call before the next one is
                    // built, so residents handled before a failing one have already been sent.
                    await ExecuteDataAsync(sqlInsert, sqlCommand, storeId: payloadModel.SiteId.ToString());
                }
                // Reached only after every resident on the page is written. It stores the model's
                // page plus one; for example, finishing page 4 stores 5.
                pageUpdateQuery = $@"UPDATE SIC_PccOrgMasterList
                                            SET pageNumber = {payloadModel.pageNumber + 1}
                                            WHERE SiteId = {payloadModel.SiteId}
                                            AND facId = {payloadModel.facId}";
                // The update is keyed by SiteId and facId, the same key GetPatients uses to reread
                // the row for the next page.
                var tranaction = await DbExecuteScalarAsync(pageUpdateQuery, string.Empty);
            }
            catch (Exception ex)
            {
                // Insert to failed job
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                {
                    JobType = JobType.PCC,
                    JobId = 105,
                    RunDate = DateTime.Now,
                    Exception = $"Failed to insert GetPatients. error Message: {ex.Message}"
                });
                // On failure the stored page stays at the model's page and the paging ends. For
                // example, a failure on page 3 stores 3, so the next run requests page 3 again.
                pageUpdateQuery = $@"UPDATE SIC_PccOrgMasterList
                                            SET pageNumber = {payloadModel.pageNumber}
                                            WHERE SiteId = {payloadModel.SiteId} 
                                            AND facId = {payloadModel.facId}";
                var tranaction = await DbExecuteScalarAsync(pageUpdateQuery, "");
                // pccdata is the caller's object, so clearing hasMore here ends GetPatients'
                // do-while after this page.
                pccdata.paging.hasMore = false;
            }
        }

        /// <summary>
        /// Refreshes every stored customer of one facility by requesting each patient in turn. It
        /// returns "Success" after the loop, including when no customers match, or "Failed" on the
        /// first exception, which also stops the loop.
        /// </summary>
        public async Task<Dictionary<string, bool>> TriggerCustomerUpdate(SIC_PccOrgMasterList facility)
        {
            _pccConfig = new PCCModel();
            _pccConfig.PccUrl = ConfigurationManager.AppSettings["SIConnectUrl"].ToString();
            _pccConfig.PccLoginLink = ConfigurationManager.AppSettings["PCC_LoginLink"].ToString();

            var sqlselect = $@"SELECT * FROM  Customer 
                                                     WHERE SIC_SiteID = @SiteId
                                                     AND SIC_facID = '{facility.facId}'";
            var result = new Dictionary<string, bool>();
            try
            {
                string _sictoken = string.Empty;
                string _pccToken = string.Empty;
                // Rows come back as dynamic, so item.SIC_PatientId below is resolved by column
                // name at run time.
                var data = await DbQueryAsync<dynamic>(sqlselect, new { SiteId = facility.SiteId});
                foreach (var item in data.ToList())
                {
                    // The key is the facility's, so it is the same on every row.
                    _pccConfig.PccKey = facility.Secretkey;
                    // Tokens are fetched on the first row and reused for the rest. If a fetch
                    // leaves both tokens empty, the next row tries again.
                    if (string.IsNullOrEmpty(_sictoken) && string.IsNullOrEmpty(_pccToken))
                    {
                        _sictoken = GetAccess(facility.StoreNumber).Result.AccessToken;
                        _pccToken = GetAccess().Result.access_token;
                    }
                    // StoreNumber carries the facility's SiteId, which GetPatient uses as the
                    // SIC_SiteID filter of its update.
                    var payload = new PCCGetPatientRequest
                    {
                        OrgUuid = facility.OrgUUID.ToString(),
                        StoreNumber = facility.SiteId,
                        PatientId = item.SIC_PatientId,
                        access_token = _pccToken
                    };
                    // GetPatient reports HTTP failures as failed jobs and returns normally, so one
                    // failed patient does not stop the loop.
                    await GetPatient(_sictoken, payload);
                }
                    result.Add("Success", true);
            }
            catch (Exception ex)
            {
                if (_logger != null)
                {
                    _logger.Error("Error on PointClickCare", ex);
                }
                result.Add("Failed", false);
            }
            return result;
        }

        /// <summary>
        /// Fetches one patient through the relay and overwrites the matching Customer row's
        /// details. It returns true whenever it does not throw. A non-success status writes a
        /// failed job and skips the update.
        /// </summary>
        public async Task<object> GetPatient(string access_token, PCCGetPatientRequest request)
        {
            string resultResponse = string.Empty;
            var result = new SIConnectResult();
            var responseData = new PccGetpatientResult();
            string insertResult = string.Empty;
            HttpResponseMessage response = null;
            //StringBuilder condition
            StringBuilder updateQueryBuilder = new StringBuilder();
            // StringBuilder insert into table
            StringBuilder insertColumns = new StringBuilder();
            StringBuilder insertValues = new StringBuilder();
            //  fild sql parameter
            var sqlCommand = new SqlCommand
            {
                CommandType = CommandType.Text
            };
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(_pccConfig.PccUrl);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + access_token);
                // The request is serialised unchanged, so its access_token field carries the
                // platform token while the relay token goes in the header.
                response = await client.PostAsync("/api/v1/PointClickCare/GetPatient/", new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
            }
            if (response.IsSuccessStatusCode)
            {
                result = new SIConnectResult();
                responseData = new PccGetpatientResult();
                resultResponse = response.Content.ReadAsStringAsync().Result;
                result = JsonConvert.DeserializeObject<SIConnectResult>(resultResponse);
                // This is the same double wrapping as the page call: PccResponse holds the patient
                // as a JSON string.
                responseData = JsonConvert.DeserializeObject<PccGetpatientResult>(result.PccResponse);
                updateQueryBuilder.Append("SIC_LastModifiedBy=@SIC_LastModifiedBy,");
                updateQueryBuilder.Append("SIC_LastModifiedDate=@SIC_LastModifiedDate,");
                updateQueryBuilder.Append("SIC_Gender=@SIC_Gender,");
                updateQueryBuilder.Append("SIC_orgId=@SIC_orgId,");
                updateQueryBuilder.Append("SIC_orgUuid=@SIC_orgUuid,");
                updateQueryBuilder.Append("SIC_facId=@SIC_facId,");
                updateQueryBuilder.Append("SIC_PatientId=@SIC_PatientId,");
                updateQueryBuilder.Append("SIC_PatientStatus=@SIC_PatientStatus,");
                updateQueryBuilder.Append("SIC_admissionDate=@SIC_admissionDate,");
                updateQueryBuilder.Append("FirstName=@FirstName,");
                updateQueryBuilder.Append("LastName=@LastName,");
                updateQueryBuilder.Append("SIC_IsSync=@SIC_IsSync,");
                updateQueryBuilder.Append("Phone=@Phone,");
                updateQueryBuilder.Append("BirthDate=@BirthDate,");
                updateQueryBuilder.Append("email=@email,");
                // Address columns are set only when previousAddress is present; otherwise the
                // stored address is left alone. The parameters below use the same test, so the SET
                // list and the parameters stay in step.
                if (responseData.previousAddress != null)
                {
                    updateQueryBuilder.Append("Address1=@Address1,");
                    updateQueryBuilder.Append("Address2=@Address2,");
                    updateQueryBuilder.Append("City=@City,");
                    updateQueryBuilder.Append("State=@State,");
                    updateQueryBuilder.Append("Zip=@Zip,");
                }


                sqlCommand.Parameters.Add("@SIC_LastModifiedBy", SqlDbType.VarChar, 50).Value = "SIA_PATIENT";
                sqlCommand.Parameters.Add("@SIC_LastModifiedDate", SqlDbType.DateTime).Value = DateTime.Now;
                sqlCommand.Parameters.Add("@SIC_Gender", SqlDbType.NChar, 10).Value = responseData.gender;
                sqlCommand.Parameters.Add("@SIC_orgId", SqlDbType.Int).Value = responseData.orgId;
                sqlCommand.Parameters.Add("@SIC_orgUuid", SqlDbType.NVarChar, 50).Value = responseData.orgUuid;
                sqlCommand.Parameters.Add("@SIC_facId", SqlDbType.Int).Value = responseData.facId;
                sqlCommand.Parameters.Add("@SIC_PatientId", SqlDbType.Int).Value = responseData.patientId;
                sqlCommand.Parameters.Add("@SIC_PatientStatus", SqlDbType.NVarChar, 50).Value = responseData.patientStatus;
                sqlCommand.Parameters.Add("@SIC_admissionDate", SqlDbType.Date).Value = ((responseData.admissionDate == null) ? DBNull.Value : (object)responseData.admissionDate);
                sqlCommand.Parameters.Add("@FirstName", SqlDbType.NVarChar, 20).Value = responseData.firstName;
                sqlCommand.Parameters.Add("@LastName", SqlDbType.NVarChar, 20).Value = responseData.lastName;
                sqlCommand.Parameters.Add("@SIC_IsSync", SqlDbType.Bit).Value = false;
                // A missing phone or birth date is written as NULL, while a missing email is
                // written as an empty string.
                sqlCommand.Parameters.Add("@Phone", SqlDbType.VarChar, 16).Value = ((responseData.homePhone == null) ? DBNull.Value : (object)responseData.homePhone);
                sqlCommand.Parameters.Add("@BirthDate", SqlDbType.DateTime).Value = ((responseData.birthDate == null) ? DBNull.Value : (object)responseData.birthDate);
                sqlCommand.Parameters.Add("@email", SqlDbType.NVarChar, 100).Value = (responseData.email != null) ? responseData.email : string.Empty;
                if (responseData.previousAddress != null)
                {
                    // Each address part falls back to NULL on its own, so a partial address clears
                    // whichever parts are missing.
                    sqlCommand.Parameters.Add("@Address1", SqlDbType.VarChar, 64).Value = ((responseData.previousAddress.addressLine1 == null) ? DBNull.Value : (object)responseData.previousAddress.addressLine1);
                    sqlCommand.Parameters.Add("@Address2", SqlDbType.VarChar, 64).Value = ((responseData.previousAddress.addressLine2 == null) ? DBNull.Value : (object)responseData.previousAddress.addressLine2);
                    sqlCommand.Parameters.Add("@City", SqlDbType.VarChar, 16).Value = ((responseData.previousAddress.city == null) ? DBNull.Value : (object)responseData.previousAddress.city);
                    sqlCommand.Parameters.Add("@State", SqlDbType.VarChar, 2).Value = ((responseData.previousAddress.state == null) ? DBNull.Value : (object)responseData.previousAddress.state);
                    sqlCommand.Parameters.Add("@Zip", SqlDbType.VarChar, 16).Value = ((responseData.previousAddress.postalCode == null) ? DBNull.Value : (object)responseData.previousAddress.postalCode);
                }
                string sqlUpdate = "";

                // Targets rows with this patient, facility and site. request.StoreNumber holds the
                // SiteId set by TriggerCustomerUpdate. When no row matches, nothing changes.
                sqlUpdate = $"UPDATE Customer with (rowlock) SET {updateQueryBuilder.ToString().TrimEnd(',')} WHERE SIC_PatientId='{responseData.patientId}' AND SIC_facId = '{responseData.facId}' AND  SIC_SiteID = '{request.StoreNumber}'";
                await ExecuteDataAsync(sqlUpdate, sqlCommand);
            }
            else
            {
                // Insert to failed job
                CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                {
                    JobType = JobType.PCC,
                    JobId = 105,
                    RunDate = DateTime.Now,
                    Exception = $"Failed to insert GetPatients. error call status code: {response.StatusCode}"
                });
            }
            return true;
        }


        /// <summary>
        /// Requests a platform token with the OAuth 2 client-credentials grant from PccLoginLink. A
        /// non-success status writes a failed job with JobId 100. In that case, and when the body
        /// deserialises to null, the result is an empty PCC_GetToken.
        /// </summary>
        public async Task<PCC_GetToken> GetAccess()
        {
            var tokonResponse = new PCC_GetToken();
            
            using (var client = new HttpClient())
            {
                var pair = new KeyValuePair<string, string>("grant_type", "client_credentials");
                List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
                pairs.Add(pair);
                using (var content = new FormUrlEncodedContent(pairs))
                {
                    // The form content's headers are cleared, and Content-Type is then set again
                    // explicitly.
                    content.Headers.Clear();
                    content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    // PccKey is appended after "Basic " unchanged; no encoding is applied here, so
                    // the stored key is sent as it is.
                    client.DefaultRequestHeaders.Add("Authorization", "Basic " + _pccConfig.PccKey);
                    HttpResponseMessage response = client.PostAsync(_pccConfig.PccLoginLink, content).Result;
                    if (response.IsSuccessStatusCode)
                    {
                        tokonResponse = JsonConvert.DeserializeObject<PCC_GetToken>(response.Content.ReadAsStringAsync().Result);
                        // A body of "null" deserialises to null. The fallback keeps the callers'
                        // read of access_token from throwing.
                        tokonResponse = tokonResponse != null ? tokonResponse : new PCC_GetToken();
                    }
                    else
                    {
                        // Insert to failed job
                        CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                        {
                            JobType = JobType.PCC,
                            JobId = 100,
                            RunDate = DateTime.Now,
                            Exception = $"Failed to PointClickCare access call. api error call status code: {response.StatusCode}"
                        });
                    }
                }
            }
            return tokonResponse;
        }

        /// <summary>
        /// Returns the facility rows whose AutoSync matches the flag, in SIC_ID order. The bool is
        /// formatted into the query text as 'True' or 'False'.
        /// </summary>
        public async Task<IEnumerable<SIC_PccOrgMasterList>> GetSICPccOrgMaster(bool status)
        {
            var sqlselect = $@"SELECT *
                                 FROM SIC_PccOrgMasterList WHERE AutoSync = '{status}' ORDER BY SIC_ID ASC";
            return await this.DbQueryAsync<SIC_PccOrgMasterList>(sqlselect);
        }
        /// <summary>
        /// Returns the same rows without the AutoSync filter, also in SIC_ID order.
        /// </summary>
        public async Task<IEnumerable<SIC_PccOrgMasterList>> GetSICPccOrgMaster()
        {
            var sqlselect = $@"SELECT *
                                 FROM SIC_PccOrgMasterList ORDER BY SIC_ID ASC";
            return await this.DbQueryAsync<SIC_PccOrgMasterList>(sqlselect);
        }

    }
}
