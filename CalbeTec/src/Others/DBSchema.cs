/*
 * Lets the user configure and run database schema update scripts. On load, the saved
 * SCHEMA_Settings config fills the folder label and the two DB name boxes, and the grid is then
 * filled from stored jobs, or from the folder's .sql files when no jobs are stored. Each grid row
 * carries its SchemaUpdateJobModel in Tag. Save copies the grid cells back into those models,
 * inserts or updates each as a DBSCHEMA job, then writes the UI fields as JSON config. Manual Run
 * builds a config from the selected row and runs it right away through SchemaJobHelper.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ZaltaLin.Service.Helper.Model;
using log4net;
using ZaltaLin.Service.Helper.Utilities;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;

namespace CalbeTec.Others
{
    public partial class DBSchema : Form
    {
        /// <summary>
        /// Passed to SchemaJobHelper when a script is run manually.
        /// </summary>
        private ILog _logger;
        public DBSchema()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A cancelled dialog keeps the label; the reload below reads the folder from this label.
        /// </summary>
        private void SchemaPictureBox_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            SchemaFilePathLabel.Text = folderBrowserDialog1.SelectedPath;
            // Stored jobs still take precedence in the reload, so the new folder's files appear
            // only when the database returns no jobs.
            LoadSchemaScriptsToGridview();
        }

        private void LoadSchemaScriptsToGridview()
        {
            // Falls back to scanning the folder only when the database returns null or an empty
            // list.
            List<SchemaUpdateJobModel> schemaScripts = GetSchemaScriptsFromDB();
            if (schemaScripts == null || schemaScripts.Count <= 0)
            {
                schemaScripts = GetSchemaScriptsFromFile();
            }

            // Clearing first keeps the counter equal to each new row's position;
            // AllowUserToAddRows is false, so there is no blank placeholder row to offset it.
            SchemaDatagridview.Rows.Clear();
            if (schemaScripts != null && schemaScripts.Count > 0)
            {
                int index = 0;
                foreach (SchemaUpdateJobModel script in schemaScripts)
                {
                    SchemaDatagridview.Rows.Add(new[] { script.Filename,script.Path });
                    // The Tag keeps the whole model, including its Id, which SaveSchemaJobs reads
                    // to choose between update and insert.
                    SchemaDatagridview.Rows[index].Tag = script;
                    index++;
                }
            }
        }

        private List<SchemaUpdateJobModel> GetSchemaScriptsFromDB()
        {
            return CommonDataAccessHelper.GetSchemaUpdateJobs(false);
        }

        /// <summary>
        /// Returns null when no folder is set or it does not exist, and an empty list when the
        /// folder has no .sql files.
        /// </summary>
        private List<SchemaUpdateJobModel> GetSchemaScriptsFromFile()
        {
            List<SchemaUpdateJobModel> schemaScripts = null;
            // The label serves as both the display and the stored source of the scripts folder.
            string scriptsFolderPath = SchemaFilePathLabel.Text.Trim();
            if (Directory.Exists(scriptsFolderPath))
            {
                schemaScripts = new List<SchemaUpdateJobModel>();
                foreach (string file in Directory.EnumerateFiles(scriptsFolderPath, "*.sql"))
                {
                    // Path holds the full file path and Filename only the name with its extension,
                    // e.g. "C:\s\a.sql" gives "a.sql".
                    schemaScripts.Add(new SchemaUpdateJobModel { Filename = Path.GetFileName(file), Path = file, NextRunDate = DateTime.Today, Format = "sql", OutputPath = "" });
                }
            }

            return schemaScripts;
        }

        private void SchemaSaveChangesButton_Click(object sender, EventArgs e)
        {
            #region Validation
            // Checks stop at the first blank field; IsNullOrEmpty lets whitespace-only text
            // through, although the values are trimmed when saved.
            if (string.IsNullOrEmpty(SchemaFilePathLabel.Text))
            {
                MessageBox.Show("Please select the source path of the query files.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (string.IsNullOrEmpty(SiteDbName.Text))
            {
                MessageBox.Show("Please enter Site-Local DB Name.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (string.IsNullOrEmpty(TerminalDbName.Text))
            {
                MessageBox.Show("Please enter Terminal DB Name.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            #endregion
            // The && short-circuits, so the config is written only when SaveSchemaJobs returned a
            // positive value.
            if (SaveSchemaJobs() > 0 && SaveSchemaConfig() > 0)
            {
                // Reloads so each row's Tag is replaced with what the database now returns for the
                // jobs.
                LoadSchemaScriptsToGridview();
                MessageBox.Show("Job configuration is successfully saved!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error has occured while performing the action.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private int SaveSchemaJobs()
        {
            // Each row overwrites result, so only the last row's insert or update decides the
            // return value; an empty grid returns 0, and the Save click then shows the error
            // message.
            int result = 0;
            if (SchemaDatagridview.Rows.Count < 0)
            {
                return 0;
            }

            foreach (DataGridViewRow row in SchemaDatagridview.Rows)
            {
                SchemaUpdateJobModel schemaJobModel = (SchemaUpdateJobModel)row.Tag;
                // Grid edits are copied into the Tag model itself, so the row's model is changed
                // in place before it is saved.
                schemaJobModel.Filename = row.Cells[0].Value.ToString();
                schemaJobModel.Path = row.Cells[1].Value.ToString();
                schemaJobModel.OutputPath = "";
                schemaJobModel.Sequence = 1;

                // A positive Id marks a job loaded from the database; models built from a folder
                // scan go through InsertJob.
                if (schemaJobModel.Id > 0)
                {
                    result = CommonDataAccessHelper.UpdateJob(JobType.DBSCHEMA, schemaJobModel);
                }
                else
                {
                    result = CommonDataAccessHelper.InsertJob(JobType.DBSCHEMA, schemaJobModel);
                }
            }

            return result;
        }

        private int SaveSchemaConfig()
        {
            // The current config is read only to choose between add and update; its contents are
            // replaced wholesale by the UI values.
            var currentConfig = CommonDataAccessHelper.GetConfig<SchemaCustomConfigModel>(CustomConfigurationType.SCHEMA_Settings);
            string content = JsonConvert.SerializeObject(GetSchemaConfigFromUI());

            if (currentConfig == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.SCHEMA_Settings, content);
            }

            return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.SCHEMA_Settings, content);
        }

        private SchemaCustomConfigModel GetSchemaConfigFromUI()
        {
            // All three values are trimmed here, whereas the manual run passes the DB names
            // exactly as typed.
            return new SchemaCustomConfigModel()
            {
                QueriesSourcePath = SchemaFilePathLabel.Text.Trim(),
                SiteDbName = SiteDbName.Text.Trim(),
                TerminalDbName = TerminalDbName.Text.Trim()
            };
        }

        #region Schema Form
        private void DBSchema_Load(object sender, EventArgs e)
        {
            // The config must be shown first so the folder label is filled before the grid load
            // may fall back to scanning it.
            DisplaySchemaConfigToUI();
            LoadSchemaScriptsToGridview();
        }

        private void DisplaySchemaConfigToUI()
        {
            var schemaSettings = CommonDataAccessHelper.GetConfig<SchemaCustomConfigModel>(CustomConfigurationType.SCHEMA_Settings);
            // With no saved config, the controls keep their empty designer values and the grid has
            // no folder to fall back to.
            if (schemaSettings == null)
            {
                return;
            }
            SchemaFilePathLabel.Text = schemaSettings.QueriesSourcePath;
            SiteDbName.Text = schemaSettings.SiteDbName;
            TerminalDbName.Text = schemaSettings.TerminalDbName;
        }

        private void SchemaManualRunButton_Click(object sender, EventArgs e)
        {
            // Kept so the caption can be restored after the temporary "Working..." text.
            string currentCaption = this.Text;
            if (SchemaDatagridview.CurrentRow == null || SchemaDatagridview.CurrentRow.Index < 0)
            {
                MessageBox.Show("Select a record to execute.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (string.IsNullOrEmpty(SiteDbName.Text))
            {
                MessageBox.Show("Please enter Site-Local DB Name.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (string.IsNullOrEmpty(TerminalDbName.Text))
            {
                MessageBox.Show("Please enter Terminal DB Name.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Reads the cell values rather than the Tag, so unsaved edits in the selected row are
            // what get run.
            var filename = SchemaDatagridview.CurrentRow.Cells[0].Value.ToString();

            if (MessageBox.Show("Are you sure do you want to run?\nFilename: " + filename, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            try
            {
                // Settings are read before the form is disabled; if this throws, the catch shows
                // the message and the restore lines below still run.
                GeneralCustomConfigurationModel settings = GetGeneralSettings();
                this.Text = "Working...";
                this.Enabled = false;
                // QueriesSourcePath receives the row's Path cell, which for folder-scanned rows is
                // the full file path.
                SchemaCustomConfigModel configModel = new SchemaCustomConfigModel
                {
                    FileName = SchemaDatagridview.CurrentRow.Cells[0].Value.ToString(),
                    QueriesSourcePath = SchemaDatagridview.CurrentRow.Cells[1].Value.ToString(),
                    SiteDbName = SiteDbName.Text,
                    TerminalDbName = TerminalDbName.Text
                };
                var schemaJob = new SchemaJobHelper(settings, _logger, configModel, true);
                // Runs synchronously on the UI thread, which is why the form is disabled and
                // re-captioned for the duration.
                schemaJob.SchemaUpdate(configModel);
            }
            catch (Exception)
            {
                // The exception's details are discarded; the user sees only this generic message.
                MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Placed after the try/catch so the caption and enabled state are restored on both
            // success and failure.
            this.Text = currentCaption;
            this.Enabled = true;
        }
        #endregion

        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            // These general settings are handed to SchemaJobHelper along with the schema config.
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GENERAL_Settings);
        }

    }
}
