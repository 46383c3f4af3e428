/*
 * Shows the failed job rows of one job kind, newest first, in a read-only grid that fills the
 * form. The caller sets JobType, and the Load handler then queries SIA_FailedJobs through Dapper
 * and binds the result.
 */
using Dapper;
using log4net;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// Lists the SIA_FailedJobs rows of one job kind. The screens set JobType (and Text) before
    /// ShowDialog; rows are matched on the name the helpers write, CommonDataAccessHelper.TaskName.
    /// </summary>
    public class FailedChargeJobsForm : Form
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(FailedChargeJobsForm));
        private readonly DataGridView FailedJobsDatagridview = new DataGridView();

        /// <summary>
        /// Read only when Load fires, so it must be set before Show or ShowDialog. Changing it
        /// later does not refresh the grid.
        /// </summary>
        public JobType JobType { get; set; }

        public FailedChargeJobsForm()
        {
            FailedJobsDatagridview.Dock = DockStyle.Fill;
            FailedJobsDatagridview.ReadOnly = true;
            // No blank new row at the bottom, since the grid only lists records.
            FailedJobsDatagridview.AllowUserToAddRows = false;
            FailedJobsDatagridview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Controls.Add(FailedJobsDatagridview);
            ClientSize = new System.Drawing.Size(800, 400);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Failed Jobs";
            Load += FailedChargeJobsForm_Load;
        }

        private void FailedChargeJobsForm_Load(object sender, EventArgs e)
        {
            try
            {
                using (var db = new SqlConnection(CommonDataAccessHelper.DatabaseConnectionString))
                {
                    // ToList turns the rows into a list, which the grid can bind to, before the
                    // using block disposes the connection.
                    FailedJobsDatagridview.DataSource = db.Query<GetFailedJobModel>(
                        "SELECT Id, JobType, JobId, RunDate, Created, Exception FROM SIA_FailedJobs WHERE JobType = @JobType ORDER BY Created DESC",
                        new { JobType = CommonDataAccessHelper.TaskName(JobType) }).ToList();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading failed jobs", ex);
                // On failure the grid stays empty, and the user sees the error after it is logged.
                MessageBox.Show("An error occured while loading the failed jobs.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
