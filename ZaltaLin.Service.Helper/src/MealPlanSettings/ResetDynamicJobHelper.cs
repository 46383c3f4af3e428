/*
 * Drives a customer reset run. It first asks DataAccess whether the meal plan CSV must be
 * regenerated and rewrites it if so. It then hands control to ResetJobHelper, which receives the
 * same configuration and logger. Both configuration objects are required: the constructor throws
 * ArgumentNullException when either is null.
 */
#region

using log4net;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.ResetDynamic;
using System;

#endregion

namespace ZaltaLin.Service.Helper.MealPlanSettings
{
    /// <summary>
    ///     Reset Dynamic job helper.
    /// </summary>
    public class ResetDynamicJobHelper
    {
        #region Properties

        private GeneralCustomConfigurationModel _generalConfig;

        private CustomerResetCustomConfigModel _resetConfig;
        
        private ResetJobHelper _resetJob;

        private DataAccess _dataAccess;

        /// <summary>
        /// This logger is shared with ResetJobHelper, so entries from both classes appear under
        /// this class's name.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(nameof(ResetDynamicJobHelper));

        #endregion

        public ResetDynamicJobHelper(GeneralCustomConfigurationModel generalConfig, CustomerResetCustomConfigModel resetConfig)
        {
            _generalConfig = generalConfig ?? throw new ArgumentNullException(nameof(generalConfig));
            _resetConfig = resetConfig ?? throw new ArgumentNullException(nameof(resetConfig));
            _resetJob = new ResetJobHelper(_generalConfig, _resetConfig, _logger);
            _dataAccess = new DataAccess();
        }

        public void ExportToCsv()
        {
            var csvExporter = new CsvExporter();
            var destinationPath = _resetConfig.CsvFilePath;
            // GetMealPlan runs outside the try block, so its exceptions propagate to ExecuteReset
            // and stop the reset job from being triggered.
            var mealPlans = _dataAccess.GetMealPlan(false);

            try
            {
                csvExporter.Export(mealPlans, destinationPath);
                // The monitor is cleared only after Export returns without throwing.
                _dataAccess.UpdateMonitorAsNonDirty();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
            }
        }

        public void ExecuteReset(bool manualRun = false, CustomerResetModel jobToManuallyExecute = null)
        {
            _logger.Info("Execute reset triggered.");

            var requireToGenerateCsv = _dataAccess.IsNeedToReGenerateCsv();
            _logger.Info($"Checking if require to regenerate csv and the result is {requireToGenerateCsv}.");

            if (requireToGenerateCsv)
            {
                _logger.Info("Trying to regenerate csv.");
                ExportToCsv();
                _logger.Info("Csv regeneration is done.");
            }

            // Runs whether or not the CSV export succeeded, because ExportToCsv logs and swallows
            // export errors.
            _resetJob.TriggerCustomerResetJob(manualRun, jobToManuallyExecute);
        }
         
    }
}
