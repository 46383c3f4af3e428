/*
 * Watches the SynchronizationRequest table in the downstream database through SqlTableDependency.
 * Each unsynced request for this site is turned into a realtime upsert or delete via
 * RealtimeProcessDownstreamData. Callers build the instance with BuildInstance, then call
 * StartSynchronizationCall; Stop unhooks the handlers and disposes. When an error leaves the
 * dependency stopped, the error handler discards it, rebuilds it every 10 seconds until
 * construction succeeds, and starts it again. Email alerts go out on start, on a failed start and
 * on every reported error.
 */
using log4net;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Threading.Tasks;
using TableDependency.SqlClient;
using TableDependency.SqlClient.Base.Enums;
using TableDependency.SqlClient.Base.EventArgs;

namespace ZaltaLin.RealtimeDownstreamWinService
{
    public class SyncInitiator
    {
        /// <summary>
        /// Replaced by the error handler and left null while it is being rebuilt.
        /// </summary>
        private SqlTableDependency<SynchronisationRequestModel> _dependency;
        private readonly ILog _logger;
        private readonly GeneralCustomConfigurationModel _generalConfig;
        public SyncInitiator(ILog logger, GeneralCustomConfigurationModel generalConfig)
        {
            _logger = logger;
            _generalConfig = generalConfig;
        }

        /// <summary>
        /// SqlTableDependency Sql Server service broker requires CLR to work.
        /// </summary>
        public void BuildInstance()
        {
            try
            {
                // If construction throws, the error is only logged and _dependency keeps its
                // previous value; the rebuild loop in the error handler relies on it staying null.
                _dependency = new SqlTableDependency<SynchronisationRequestModel>(Globals.DownstreamDBConnectionString, tableName: "SynchronizationRequest");
                _dependency.OnChanged += DependencyOnOnChanged;
                _dependency.OnError += DependencyOnOnError;
            }
            catch (Exception e)
            {
                _logger?.Error(e);
            }
        }

        public void StartSynchronizationCall()
        {
            // Passes 120 seconds as the timeout and 180 seconds as the watchdog timeout to
            // SqlTableDependency.
            _dependency.Start(120, 180);

            // Only the Starting status counts as success; any other status after Start is reported
            // as a failed start by email and error log.
            if (_dependency.Status == TableDependencyStatus.Starting)
            {
                Task.Run(() => new ServiceEmailAlert().SendEmailAlertOnRealtimeSyncStarted());

                _logger?.Info($"SqlTableDependency {_dependency.Status}...");

                return;
            }

            Task.Run(() => new ServiceEmailAlert().SendEmailAlertOnRealtimeSyncStopped("Cannot able to start synchronization instance."));

            _logger?.Error($"SqlTableDependency cannot able to start. {_dependency.Status}");
        }

        public void Stop()
        {
            _dependency.Stop();
            _dependency.OnChanged -= DependencyOnOnChanged;
            _dependency.OnError -= DependencyOnOnError;
            _dependency.Dispose();
        }

        /// <summary>
        /// Every error is logged and emailed. The dependency is torn down and rebuilt only when its
        /// status is StopDueToError; other errors leave it as it is.
        /// </summary>
        private async void DependencyOnOnError(object sender, TableDependency.SqlClient.Base.EventArgs.ErrorEventArgs e)
        {
            _logger?.Error(e.Message);

            Task.Run(() => new ServiceEmailAlert().SendEmailAlertOnRealtimeSyncStopped(e.Message));

            if (_dependency.Status == TableDependencyStatus.StopDueToError)
            {
                _dependency.OnChanged -= DependencyOnOnChanged;
                _dependency.OnError -= DependencyOnOnError;
                _dependency.Dispose();
                // Cleared so the rebuild loop below runs at least once.
                _dependency = null;

                // Rebuild after a 10 second pause, again while the rebuild fails (it leaves
                // _dependency unset), then restart; repeated failures retry in a loop with that gap.
                while (_dependency == null)
                {
                    //wait 10 seconds
                    await Task.Delay(10000);

                    //reinit setting instance
                    BuildInstance();
                }
                // If this start fails, it is only reported by StartSynchronizationCall; no further
                // retry happens here.
                StartSynchronizationCall();
            }
        }

        /// <summary>
        /// Ignores rows with no change type, rows for another site and rows already marked as
        /// synced. It waits 10 seconds, optionally logs the row, maps Activity to an operation, and
        /// then deletes or upserts.
        /// </summary>
        private async void DependencyOnOnChanged(object sender, RecordChangedEventArgs<SynchronisationRequestModel> e)
        {
            bool enabled = false;
            if (e.ChangeType == ChangeType.None)
            {
                return;
            }

            // Compares the configured site ID string with the row's site ID as text, so "12"
            // matches 12 but "012" does not.
            if (!_generalConfig.SiteInformation.SiteId.Equals(e.Entity.SIC_SiteID.ToString()))
            {
                return;
            }

            if (e.Entity.IsSync)
            {
                return;
            }

            //Wait for a short while until all transaction completed ands synchronisation table committed.
            await Task.Delay(10000);

            // Logging is off when EnableDataLogging is missing or unparsable; bool.TryParse
            // accepts "true" in any letter case.
            if (bool.TryParse(ConfigurationManager.AppSettings["EnableDataLogging"], out enabled) && enabled)
            {
                {
                    string changeTypeMessage = $"{e.ChangeType}";
                    string entityMessage = $"{e.Entity.ID} | {e.Entity.TableName} | {e.Entity.PrimaryIDGuid} | {e.Entity.PrimaryIDInt} | {e.Entity.Activity} | {e.Entity.SIC_SiteID} | {e.Entity.IsSync} | {e.Entity.Created}";

                    Console.WriteLine(changeTypeMessage);
                    Console.WriteLine(entityMessage);

                    _logger?.Info($"{changeTypeMessage}:::{entityMessage}");
                }
            }

            // Starts as Update, so any Activity other than the exact upper-case strings below, for
            // example "insert", is processed as an upsert.
            DataOperation operationType = DataOperation.Update;
            switch (e.Entity.Activity)
            {
                case "INSERT":
                    operationType = DataOperation.Insert;
                    break;
                case "UPDATE":
                    operationType = DataOperation.Update;
                    break;
                case "DELETE":
                    operationType = DataOperation.Delete;
                    break;
                default:
                    break;
            }

            var processor = new RealtimeProcessDownstreamData(e.Entity);
            // When EnableDataProcessing is missing, false or unparsable, the change is seen and
            // possibly logged but never applied.
            if (!bool.TryParse(ConfigurationManager.AppSettings["EnableDataProcessing"], out enabled) || !enabled)
            {
                return;
            }

            // Insert and Update both take the upsert path; only Delete is handled differently.
            switch (operationType)
            {
                case DataOperation.Delete:
                    await processor.DeleteAsync();
                    break;
                default:
                    await processor.UpsertDataAsync();
                    break;
            }
        }

        /// <summary>
        /// Opens a connection to the downstream database and reports whether it reached the Open
        /// state. A failed open is printed to the console and rethrown rather than returning false.
        /// </summary>
        public static bool TestDatabaseConnection()
        {
            try
            {
                using (SqlConnection sqlConnection = new SqlConnection(Globals.DownstreamDBConnectionString))
                {
                    sqlConnection.Open();
                    if (sqlConnection.State == System.Data.ConnectionState.Open)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
