/*
 * A Windows Forms screen that lists SQL job scripts in a grid, saves them and a folder path
 * through CommonDataAccessHelper, runs one script against a chosen server, and resets stored jobs.
 * On load it binds the server list, fills the grid from stored jobs or from the *.sql files in the
 * folder shown in the path label, and then shows the saved folder path. Rows filled by the loader
 * carry their DataSyncModel in Tag. Save copies the edited cells back into those models and
 * inserts or updates them. Execute reads the current row's file and runs it at most once per
 * server and filename. The path label is the state shared by the folder picker, the file scan and
 * the config save.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs.ExecuteQuery;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CalbeTec
{
    public class SIC_Newdataflow : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView DataPortalGridView;
        /// <summary>
        /// Column8 is the first grid column, the IsSelected check box, followed by Column7, Column5
        /// and Column6. The AddRange order in InitializeComponent, not the names, fixes the cell
        /// indexes that the load and save code use.
        /// </summary>
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.GroupBox groupBox15;
        private System.Windows.Forms.PictureBox QueryPathPictureBox;
        /// <summary>
        /// The folder scan and the config save both read their path from this label's text, so
        /// whatever it shows is the path they use.
        /// </summary>
        public System.Windows.Forms.Label DataSyncQueriesPathLabel;
        private System.Windows.Forms.Button btnExecute;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button btnSave;
        /// <summary>
        /// Items are bound with ValueMember "ID", so SelectedValue is the site ID as text. Execute
        /// converts it back with Convert.ToInt32.
        /// </summary>
        private System.Windows.Forms.ComboBox cboServerList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button SicNewDataResetJobsButton;

        public SIC_Newdataflow()
        {
            InitializeComponent();
        }
        private void QueryPathPictureBox_Click(object sender, EventArgs e)
        {
            // On cancel the label and the grid stay as they are.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            // The chosen path is only displayed here. It reaches the store only when Save writes
            // the config.
            DataSyncQueriesPathLabel.Text = folderBrowserDialog1.SelectedPath;
            // The loader prefers stored jobs, so a newly picked folder's files appear only when
            // the store returns no jobs.
            LoadDataPortalQueryFilesToGridview();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. The folder picker, form load and a DataPortal reset all
        /// call it.
        /// </summary>
        private void LoadDataPortalQueryFilesToGridview()
        {
            DataPortalGridView.Rows.Clear();
            // Stored jobs take precedence. The folder is scanned only when the store returns null
            // or nothing.
            List<DataSyncModel> dataPortalModels = GetDataSyncJobsFromDB();

            if (dataPortalModels == null || dataPortalModels.Count <= 0)
            {
                dataPortalModels = GetDataSyncQueryFromFile();
            }

            // With no jobs from either source, the grid stays empty.
            if (dataPortalModels == null || dataPortalModels.Count <= 0) return;
            int index = 0;
            foreach (DataSyncModel dataportal in dataPortalModels)
            {
                // Value order must match the column order (check box, sequence, filename, path),
                // because SaveDataSyncJobs reads the cells back by index 0 to 3.
                DataPortalGridView.Rows.Add(dataportal.IsSelected, dataportal.Sequence, dataportal.Filename, dataportal.Path);
                // Rows were cleared and users cannot add rows, so the running index always matches
                // the row just added. Save and Execute cast Tag back to DataSyncModel, so every
                // row needs it.
                DataPortalGridView.Rows[index].Tag = dataportal;
                index++;
            }
        }

        /// <summary>
        /// Method to retrive data sync jobs stored in the database
        /// </summary>
        /// <returns></returns>
        private List<DataSyncModel> GetDataSyncJobsFromDB()
        {
            return CommonDataAccessHelper.GetNewdataflow(false);
        }

        /// <summary>
        /// Scans only the top level of the folder named in the label. Each file becomes a selected
        /// job with no Id, format "sql" and a next run two days ahead.
        /// </summary>
        private List<DataSyncModel> GetDataSyncQueryFromFile()
        {
            List<DataSyncModel> dataPortalModels = null;
            string QueriesFilePath = DataSyncQueriesPathLabel.Text;
            // An empty path yields null, not an empty list. A path that does not exist makes
            // Directory.EnumerateFiles throw.
            if (!string.IsNullOrEmpty(QueriesFilePath))
            {
                dataPortalModels = new List<DataSyncModel>();
                var fileIndex = 0;
                foreach (var path in Directory.EnumerateFiles(QueriesFilePath, "*.sql"))
                {
                    // Sequence is 1-based in enumeration order, so three files get 1, 2 and 3.
                    fileIndex++;
                    dataPortalModels.Add(new DataSyncModel
                    {
                        IsSelected = true,
                        Filename = Path.GetFileName(path),
                        Path = path,
                        NextRunDate = DateTime.Now.AddDays(2),
                        Format = "sql",
                        Sequence = fileIndex
                    });
                }
            }
            return dataPortalModels;
        }

        /// <summary>
        /// Because of &amp;&amp;, no job row is written when the config write returns 0. The ||
        /// lets an empty grid count as success once the config is saved.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Jobs are saved only after the folder-path config reports a nonzero count, and a job
            // write that reports no row (the last one written) shows the error.
            if (SaveDataSyncCustomConfig() > 0 && (SaveDataSyncJobs() > 0 || DataPortalGridView.Rows.Count == 0))
            {
                MessageBox.Show("Data Sync jobs has successfully saved.", "SI Agent",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while performing the request.", "SI Agent",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The stored config is read only to choose between insert and update. The return value is
        /// the count reported by that call.
        /// </summary>
        private int SaveDataSyncCustomConfig()
        {
            var DataSyncConfig = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.SicNewdataflow);
            var jsonConfig = JsonConvert.SerializeObject(GetDataSyncConfigFromUI());

            // No stored config means insert, otherwise overwrite. Only QueriesFilePath is
            // serialized.
            if (DataSyncConfig == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.SicNewdataflow
                    , jsonConfig);
            }
            else
            {
                return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.SicNewdataflow
                   , jsonConfig);
            }
        }

        /// <summary>
        /// Trim means the stored path can differ from the label text by surrounding spaces.
        /// </summary>
        private DataSyncCustomConfigModel GetDataSyncConfigFromUI()
        {
            return new DataSyncCustomConfigModel
            {
                QueriesFilePath = DataSyncQueriesPathLabel.Text.Trim()
            };
        }

        /// <summary>
        /// Each row's Tag model is changed in place before it is written, so the edits stay on the
        /// model even when a later write fails.
        /// </summary>
        private int SaveDataSyncJobs()
        {
            int saved = 0;
            if (DataPortalGridView.Rows.Count < 0) return 0;
            foreach (DataGridViewRow row in DataPortalGridView.Rows)
            {
                DataSyncModel migrationJob = (DataSyncModel)row.Tag;
                // Boolean.Parse and int.Parse throw if a cell is empty or holds text that is not a
                // bool or number.
                migrationJob.IsSelected = Boolean.Parse(row.Cells[0].Value.ToString());
                migrationJob.Sequence = int.Parse(row.Cells[1].Value.ToString());
                // An empty filename or path cell has a null Value, and calling ToString on it
                // throws before anything is written for that row.
                migrationJob.Filename = row.Cells[2].Value.ToString();
                migrationJob.Path = row.Cells[3].Value.ToString();
                // This replaces the two-day default set when jobs come from the folder.
                migrationJob.NextRunDate = DateTime.Now;
                // Every save clears OutputPath on each job, whatever it held before.
                migrationJob.OutputPath = "";
                // Id > 0 marks a job already in the store. Rows built from the folder have no Id
                // and are inserted.
                if (migrationJob.Id > 0)
                {
                    saved = CommonDataAccessHelper.UpdateJob(JobType.DataPortal, migrationJob);
                }
                else
                {
                    saved = CommonDataAccessHelper.InsertJob(JobType.DataPortal, migrationJob);
                }
            }
            // Holds only the result of the last row written, and 0 when the grid is empty.
            return saved;
        }

        /// <summary>
        /// Server Name
        /// </summary>
        private void ComboBindingServerList()
        {
            // Builds one list item per server, using SiteId as text for ID and SiteDescription for
            // the shown name.
            var collection = new List<SIC_SiteType>();
            List<MigrationModel> servers = CommonDataAccessHelper.GetAllServer(true);
            foreach (MigrationModel server in servers)
            {
                SIC_SiteType item = new SIC_SiteType
                {
                    ID = server.SiteId.ToString(),
                    Description = server.SiteDescription
                };

                collection.Add(item);
            }
            cboServerList.DataSource = collection;
            cboServerList.DisplayMember = "Description";
            cboServerList.ValueMember = "ID";
        }

        /// <summary>
        /// Order matters: the grid loads before the saved folder path reaches the label, so on open
        /// the folder fallback sees an empty path and the grid shows only stored jobs.
        /// </summary>
        private void SIC_Newdataflow_Load(object sender, EventArgs e)
        {
            ComboBindingServerList();
            LoadDataPortalQueryFilesToGridview();
            LoadDataSyncCustomConfigOnUI();
        }

        /// <summary>
        /// With no stored config, the label keeps its current text, which is empty on first open
        /// because the designer sets none.
        /// </summary>
        private void LoadDataSyncCustomConfigOnUI()
        {
            var customDataSync = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.SicNewdataflow);

            if (customDataSync != null)
            {
                DataSyncQueriesPathLabel.Text = customDataSync.QueriesFilePath;
            }
        }

        /// <summary>
        /// Executes the selected query script on the selected server
        /// </summary>
        private async void btnExecute_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no rows, for example when neither source
            // returned jobs.
            if (DataPortalGridView.CurrentRow == null)
            {
                MessageBox.Show("Select a table to migrate.", "SI Agent",
                          MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var migrationJob = (DataSyncModel)this.DataPortalGridView.CurrentRow.Tag;
            // The path comes from the row's Tag model, not from its cell. An edited path cell
            // takes effect here only after Save has copied it into the model.
            string sqlQuery = ZaltaLin.Service.Helper.Utilities.FileHelper.Read(migrationJob.Path);
            // Boolean.Parse throws when the UseNewDataFlow setting is missing or is not "true" or
            // "false".
            bool useNewDataFlow = Boolean.Parse(ConfigurationManager.AppSettings["UseNewDataFlow"]);
            ExecuteDataScripts data = new ExecuteDataScripts();
            // A nonzero count means this filename is already recorded for the server, so the
            // script is not run again.
            int Querycount = await data.SIA_QueryExists(Convert.ToInt32(cboServerList.SelectedValue), migrationJob.Filename);
            
            if (Querycount == 0)
            {
                if (useNewDataFlow)
                {
                    // The two branches differ only in the second argument: the selected server
                    // value as text, or an empty string.
                    await data.DbExecuteNonQueryAsync<Boolean>(sqlQuery, cboServerList.SelectedValue.ToString());
                }
                else
                {
                    await data.DbExecuteNonQueryAsync<Boolean>(sqlQuery, "");
                }

                // SUCCESS is recorded only after the script has run. If it throws, nothing is
                // recorded, and in this async void handler the exception reaches the UI thread.
                await data.SIA_Query(Convert.ToInt32(cboServerList.SelectedValue), "SUCCESS", migrationJob.Filename);
            }
            else
            {
                MessageBox.Show("Already Exists", "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Reached only when both awaited calls complete without throwing. The already-recorded
            // case returns earlier.
            MessageBox.Show("Sucess", "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Disposes the designer's component container when it exists, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); } base.Dispose(disposing);
        }

        /// <summary>
        /// Example: for DataPortal with stored jobs, the user confirms, ResetScheduledTask reports
        /// 3, the success box shows and the grid reloads. Because stored jobs are now gone, the
        /// reload falls back to the folder files. Answering No changes nothing.
        /// </summary>
        private void ResetJobs(JobType jobType)
        {
            // Jobs are looked up and reset by the enum name as text.
            if (!CommonDataAccessHelper.JobExist(jobType.ToString()))
            {
                MessageBox.Show("No jobs has been found.", "SI Agent",
                           MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show("Are you sure do you want to delete existing jobs?\nDeleted jobs cannot be recovered.", "SI Agent",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                var deletedCount = CommonDataAccessHelper.ResetScheduledTask(jobType.ToString());
                // A count of 0 after a confirmed reset is shown as an error, even though JobExist
                // reported jobs just before.
                if (deletedCount > 0)
                {
                    MessageBox.Show("Jobs is successfully deleted.\nReloading jobs script defined on query source.",
                        "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // Only DataPortal reloads the grid after a reset.
                    if (jobType == JobType.DataPortal)
                    {
                        LoadDataPortalQueryFilesToGridview();
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("An error occured while processing the action.", "SI Agent",
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void SicNewDataResetJobsButton_Click(object sender, EventArgs e)
        {
            // The handler dispatches on the control name. It throws if sender is not a Button, and
            // a name that matches no case does nothing. On this form only
            // SicNewDataResetJobsButton is wired to it.
            Button button = (Button)sender;
            // nameof follows the field name, but the Name string is a literal in
            // InitializeComponent. Renaming the field without updating Name stops the last case
            // from matching, and the click then does nothing.
            switch (button.Name)
            {
                case "ResetExistingChargeReportJobsButton":
                    ResetJobs(JobType.Charge);
                    break;
                case "CustomerResetJobsButton":
                    ResetJobs(JobType.Reset);
                    break;
                case "CustomerImportResetJobsButton":
                    ResetJobs(JobType.CustomerImport);
                    break;
                case "DataPortalResetJobsButton":
                    ResetJobs(JobType.DataPortal);
                    break;
                case "DownstreamResetButton":
                    ResetJobs(JobType.DownstreamSync);
                    break;
                case nameof(SicNewDataResetJobsButton):
                    ResetJobs(JobType.DataPortal);
                    break;
            }
        }

        /// <summary>
        /// Creates the controls, fixes the grid column order that the cell indexes depend on, and
        /// wires every event handler of this form. The folder icon is loaded from the form's
        /// resources under "QueryPathPictureBox.Image". A handler renamed in code must also be
        /// renamed here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SIC_Newdataflow));
            this.DataPortalGridView = new System.Windows.Forms.DataGridView();
            this.Column8 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.QueryPathPictureBox = new System.Windows.Forms.PictureBox();
            this.DataSyncQueriesPathLabel = new System.Windows.Forms.Label();
            this.btnExecute = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.btnSave = new System.Windows.Forms.Button();
            this.cboServerList = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SicNewDataResetJobsButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DataPortalGridView)).BeginInit();
            this.groupBox15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QueryPathPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // DataPortalGridView
            // 
            this.DataPortalGridView.AllowUserToAddRows = false;
            this.DataPortalGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataPortalGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column8,
            this.Column7,
            this.Column5,
            this.Column6});
            this.DataPortalGridView.Location = new System.Drawing.Point(16, 67);
            this.DataPortalGridView.Margin = new System.Windows.Forms.Padding(2);
            this.DataPortalGridView.Name = "DataPortalGridView";
            this.DataPortalGridView.RowTemplate.Height = 24;
            this.DataPortalGridView.Size = new System.Drawing.Size(918, 388);
            this.DataPortalGridView.TabIndex = 77;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "";
            this.Column8.Name = "Column8";
            this.Column8.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column8.Width = 50;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "Sequence";
            this.Column7.Name = "Column7";
            this.Column7.Width = 80;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "Filename";
            this.Column5.Name = "Column5";
            this.Column5.Width = 300;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "File path";
            this.Column6.Name = "Column6";
            this.Column6.Width = 600;
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.QueryPathPictureBox);
            this.groupBox15.Controls.Add(this.DataSyncQueriesPathLabel);
            this.groupBox15.Location = new System.Drawing.Point(16, 459);
            this.groupBox15.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox15.Size = new System.Drawing.Size(346, 45);
            this.groupBox15.TabIndex = 80;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "Query files path";
            // 
            // QueryPathPictureBox
            // 
            this.QueryPathPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("QueryPathPictureBox.Image")));
            this.QueryPathPictureBox.Location = new System.Drawing.Point(324, 20);
            this.QueryPathPictureBox.Name = "QueryPathPictureBox";
            this.QueryPathPictureBox.Size = new System.Drawing.Size(17, 20);
            this.QueryPathPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.QueryPathPictureBox.TabIndex = 75;
            this.QueryPathPictureBox.TabStop = false;
            this.QueryPathPictureBox.Click += new System.EventHandler(this.QueryPathPictureBox_Click);
            // 
            // DataSyncQueriesPathLabel
            // 
            this.DataSyncQueriesPathLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DataSyncQueriesPathLabel.Location = new System.Drawing.Point(8, 19);
            this.DataSyncQueriesPathLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DataSyncQueriesPathLabel.Name = "DataSyncQueriesPathLabel";
            this.DataSyncQueriesPathLabel.Size = new System.Drawing.Size(311, 19);
            this.DataSyncQueriesPathLabel.TabIndex = 73;
            // 
            // btnExecute
            // 
            this.btnExecute.Location = new System.Drawing.Point(665, 493);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(142, 45);
            this.btnExecute.TabIndex = 81;
            this.btnExecute.Text = "Execute script";
            this.btnExecute.UseVisualStyleBackColor = true;
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(813, 493);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(121, 45);
            this.btnSave.TabIndex = 82;
            this.btnSave.Text = "Save Changes";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // cboServerList
            // 
            this.cboServerList.FormattingEnabled = true;
            this.cboServerList.Location = new System.Drawing.Point(94, 41);
            this.cboServerList.Name = "cboServerList";
            this.cboServerList.Size = new System.Drawing.Size(268, 21);
            this.cboServerList.TabIndex = 83;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 84;
            this.label1.Text = "Server  Name:";
            // 
            // SicNewDataResetJobsButton
            // 
            this.SicNewDataResetJobsButton.BackColor = System.Drawing.Color.Red;
            this.SicNewDataResetJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.SicNewDataResetJobsButton.Location = new System.Drawing.Point(821, 460);
            this.SicNewDataResetJobsButton.Margin = new System.Windows.Forms.Padding(2);
            this.SicNewDataResetJobsButton.Name = "SicNewDataResetJobsButton";
            this.SicNewDataResetJobsButton.Size = new System.Drawing.Size(113, 28);
            this.SicNewDataResetJobsButton.TabIndex = 85;
            this.SicNewDataResetJobsButton.Text = "Reset Jobs";
            this.SicNewDataResetJobsButton.UseVisualStyleBackColor = false;
            this.SicNewDataResetJobsButton.Click += new System.EventHandler(this.SicNewDataResetJobsButton_Click);
            // 
            // SIC_Newdataflow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(939, 573);
            this.Controls.Add(this.SicNewDataResetJobsButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboServerList);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.groupBox15);
            this.Controls.Add(this.DataPortalGridView);
            this.Name = "SIC_Newdataflow";
            this.Text = "SIC_Newdataflow";
            this.Load += new System.EventHandler(this.SIC_Newdataflow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DataPortalGridView)).EndInit();
            this.groupBox15.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.QueryPathPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
