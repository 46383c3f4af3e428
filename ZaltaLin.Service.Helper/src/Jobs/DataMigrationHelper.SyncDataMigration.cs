/*
 * Copies recently changed rows for a fixed set of tables inside one database transaction, running
 * the per-table work in parallel. The public SyncDataMigration opens a DI scope, takes one
 * IUnitOfWork from it, begins a transaction and runs one delegate per entity type. Each delegate
 * calls the generic SyncDataMigration<T>, which names the table after the type and hands off to
 * ExecuteAndInvokeStateChangeAsync<T>. That method queries the rows for the job and sync window
 * and, when any come back, writes them through one of two insert paths. All delegates share the
 * same unit of work, and the transaction is committed after every delegate has finished, or rolled
 * back if the run throws.
 */
using Dapper;
using Exceptionless;
using FluentFTP;
using LINQtoCSV;
using Newtonsoft.Json;
using OfficeOpenXml;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Model.Report;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZaltaLin.Service.Helper.Repositories;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;
using DocumentFormat.OpenXml.Drawing.Charts;

namespace ZaltaLin.Service.Helper.Jobs
{
    public partial class DataMigrationHelper
    {
        /// <summary>
        /// Returns 1 when the transaction commits and 0 on any error that reaches either catch;
        /// errors are logged, not thrown. For example, a missing IUnitOfWork registration makes
        /// GetRequiredService throw, which lands in the outer catch and yields 0.
        /// </summary>
        public async Task<int> SyncDataMigration(DataSyncModel job)
        {
            try
            {
                // The window starts ten days before the current UTC time, and every table gets
                // this one value, so all queries share the same cutoff even though they run at
                // different moments.
                DateTime syncDateRange = DateTime.UtcNow.AddDays(-10);
                // The scope owns the unit of work and is disposed when this block ends, so the
                // commit and the rollback must both happen inside it.
                using (var scope = serviceProvider.CreateScope())
                {
                    var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();

                    try
                    {
                        SubmitLog("Data Migration Sync Started");

                        SubmitLog("From Sync Date : " + syncDateRange);

                        // The transaction must be open before any delegate runs, since every
                        // per-table query and insert goes through this unitOfWork.
                        await unitOfWork.BeginTransactionAsync();

                        // Tables with primary keys that allows duplicatation edtiting
                        List<string> movableTablesWithDuplicatablePrimaryKey = new List<string>
                    {
                        "cardholders", "groups", "receipt_printer_model_actions", "receipt_printer_models", "action_device", "bio_device_model_types",
                        "sites", "devices", "users", "user_ref_events", "action_schedule", "ak_visits", "events", "status",
                        "intervals", "access_levels", "masters", "interval_acc_levels", "counters", "ak_cards", "ak_cardholders", "labels", "reporting_logs",
                        "license", "roles", "hold_events", "card_types", "sell_packages", "package_subscribes", "agents", "trigger_instances", "ref_module", "user_roles", "scheduled_tasks"
                    };

                        // Each entry binds one entity type and its key name; entries without a key
                        // argument use the default "Id". The list order is not the run order,
                        // because Parallel.ForEach may start entries in any order, so no entry may
                        // rely on another having finished first.
                        List<Func<Task>> syncActions = new List<Func<Task>>
                    {
                        async () => await SyncDataMigration<Cardholder>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Ids", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<status>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<intervals>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<access_levels>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<masters>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<counter>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<ak_cards>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<ak_cardholders>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<labels>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<license>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<roles>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<hold_events>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<card_types>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<sell_packages>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<package_subscribes>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<agents>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<trigger_instances>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<ref_module>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Ids", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<user_roles>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<scheduled_tasks>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<groups>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Ids", unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<receipt_printer_model_actions>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<receipt_printer_models>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<action_device>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<bio_device_model_types>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<sites>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<users>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<user_ref_events>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<action_schedule>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<ak_visits>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<events>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<interval_acc_levels>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<reporting_logs>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, unitOfWork: unitOfWork),
                        async () => await SyncDataMigration<devices>(job, syncDateRange, movableTablesWithDuplicatablePrimaryKey, "Id", unitOfWork: unitOfWork),
                    };

                        if (syncActions.Count > 0)
                        {
                            SubmitLog("From total " + syncActions.Count + " in queue for sync");
                            // At most 30 delegates run at once; the list holds more entries than
                            // that, so the rest wait for a free worker.
                            ParallelOptions parallelOptions = new ParallelOptions
                            {
                                MaxDegreeOfParallelism = 30
                            };
                            // Parallel.ForEach blocks its calling thread until every item is done,
                            // so it is wrapped in Task.Run to keep that wait off the caller's
                            // thread. Awaiting this task is what ensures all tables are done
                            // before the commit below.
                            await Task.Run(() => Parallel.ForEach(syncActions, parallelOptions, item =>
                            {
                                // Blocking on each async delegate keeps the worker busy until that
                                // table finishes; without it ForEach would return as soon as each
                                // delegate reached its first await.
                                item().GetAwaiter().GetResult();
                            }));
                        }

                        // Because SyncDataMigration<T> catches and logs its own errors, a table
                        // that fails does not stop this commit, and the rows written for the other
                        // tables are kept.
                        await unitOfWork.CommitAsync();

                        SubmitLog("Data Migration sync ended.");

                        return 1;

                    }
                    catch (Exception ex)
                    {
                        // The rollback undoes the work of every table written through this unit of
                        // work, not just one. This catch is reached by errors from beginning or
                        // committing the transaction, from the logging calls or from ForEach
                        // itself.
                        await unitOfWork.RollBackAsync();

                        // Log the error below
                        SubmitLog("Data Migration sync error." + ex);

                        return 0;
                    }

                }

            }
            catch (Exception ex)
            {
                // Reached when the scope or the unit of work cannot be created, or when the
                // rollback in the inner catch throws; nothing is rolled back here.
                SubmitLog(LogHelper.GetErrorDesc(ex));

                return 0;
            }

        }

        /// <summary>
        /// Runs the sync for one entity type and does not throw: any error, including the wrapped
        /// one from ExecuteAndInvokeStateChangeAsync&lt;T&gt;, is logged and swallowed, so the
        /// other tables keep running.
        /// </summary>
        private async Task SyncDataMigration<T>(DataSyncModel job, DateTime syncDateRange, List<string> movableTablesWithDuplicatablePrimaryKey, string primaryKey = "Id", IUnitOfWork unitOfWork = null)
        {
            // The table name is the entity's class name exactly as written, so the type's name
            // must match the table it reads and writes; Cardholder gives "Cardholder".
            string tableName = typeof(T).Name;
            try
            {
                // A null or empty key takes the second branch, which passes primaryKey as null;
                // both branches then call the same method.
                if (!string.IsNullOrEmpty(primaryKey))
                {
                    // The log is started on the thread pool and not awaited, so its line may
                    // appear after later log lines or after the table has finished.
                    Task.Run(() => SubmitLog($"Device {job.DeviceID}: {tableName} table executes data syncing. SyncID:{job.SyncID}"));
                    await ExecuteAndInvokeStateChangeAsync<T>(job, syncDateRange, primaryKey, unitOfWork, tableName);
                }
                else
                {
                    Task.Run(() => SubmitLog(string.Format("{0} table executes data migration. With SyncID:{1} at ", tableName, job.SyncID)));
                    await ExecuteAndInvokeStateChangeAsync<T>(job, syncDateRange, primaryKey: null, unitOfWork: unitOfWork, tableName: tableName);

                }

            }
            catch (Exception ex)
            {
                SubmitLog(LogHelper.GetErrorDesc(ex));
            }
        }

        /// <summary>
        /// Reads the rows for one table and writes them back, turning any failure into an exception
        /// whose message names the table and SyncID, so the caller's log shows where it came from.
        /// </summary>
        private async Task ExecuteAndInvokeStateChangeAsync<T>(DataSyncModel job, DateTime syncDateRange, string primaryKey, IUnitOfWork unitOfWork, string tableName)
        {
            IReadOnlyList<T> payLoad = null;

            try
            {
                // Query migration data in db
                payLoad = await ExecuteQueryAsync<T>(job, syncDateRange, primaryKey, unitOfWork, tableName, false);

                // A null result and an empty list are handled alike: nothing is written and only a
                // log line is queued.
                if (payLoad != null && payLoad.Count() > 0)
                {
                    // The discard marks the log as fire-and-forget; the insert below does not wait
                    // for it.
                    _ = Task.Run(() => SubmitLog(string.Format("{0} table executes data syncing. SyncID:{1}", tableName, job.SyncID)));
                    // An empty primaryKey selects the insert-plus-bulk-copy path, and any other
                    // key selects the keyed insert. The insert is awaited, so it ends inside the
                    // transaction and its failure reaches the caller.
                    await (string.IsNullOrEmpty(primaryKey) ? PlayInsertAndBulkCopyQuery<T>(payLoad, job.SyncID, primaryKey, tableName, unitOfWork: unitOfWork)
                                                      : PlayInsertQuery<T>(payLoad, job.SyncID, primaryKey, tableName, unitOfWork: unitOfWork));
                }
                else
                {
                    _ = Task.Run(() => SubmitLog(string.Format("{0} has no data to sync. SyncID:{1}", tableName, job.SyncID)));
                }
            }
            catch (Exception ex)
            {
                // The original exception is not attached as InnerException, so callers see only
                // this message text built from GetErrorDesc.
                throw new Exception($"Table: {tableName} with SyncID:{job.SyncID}, ExceptionMsg: {LogHelper.GetErrorDesc(ex)}");
            }
        }
    }
}
