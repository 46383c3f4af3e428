/*
 * Lists the distinct table prefixes of the .sql files in a chosen folder as check boxes and, on
 * confirmation, drops and re-initializes sync objects for the checked names only. The folder
 * starts from the stored DataSyncing configuration on load and can be replaced through the folder
 * picker. Either way the flow ends in LoadTables, which rebuilds the list from scratch.
 * InitializeButton_Click hands the checked names, as strings, to CommonDataAccessHelper in two
 * calls: drop first, then initialize.
 */
using log4net;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// Utilities > Manual Initialize Table: lists the data-sync tables of a query folder (the
    /// table is the file name up to its first dot, as in Initialize Data Sync) and re-creates the
    /// sync table and trigger of the ticked ones only.
    /// </summary>
    public class ManualInitializeTable : Form
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(ManualInitializeTable));
        private readonly FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
        private readonly Label QueriesPathLabel = new Label();
        /// <summary>
        /// CheckOnClick makes a single click toggle a box instead of first selecting the row.
        /// </summary>
        private readonly CheckedListBox TablesCheckedListBox = new CheckedListBox { CheckOnClick = true };

        public ManualInitializeTable()
        {
            Text = "Manual Initialize Table";
            ClientSize = new Size(700, 460);
            Controls.Add(new Label { Text = "Queries File Path", Location = new Point(10, 14), Width = 120 });
            var browse = new Button { Text = "..." };
            browse.SetBounds(140, 10, 30, 24);
            browse.Click += QueryPathButton_Click;
            QueriesPathLabel.SetBounds(180, 14, 500, 20);
            QueriesPathLabel.BorderStyle = BorderStyle.FixedSingle;
            TablesCheckedListBox.SetBounds(10, 44, 670, 340);
            var initialize = new Button { Text = "Initialize Selected" };
            initialize.SetBounds(10, 394, 160, 30);
            initialize.Click += InitializeButton_Click;
            Controls.AddRange(new Control[] { browse, QueriesPathLabel, TablesCheckedListBox, initialize });
            Load += ManualInitializeTable_Load;
        }

        private void ManualInitializeTable_Load(object sender, EventArgs e)
        {
            // Starts from the query folder saved on the Upstream screen.
            try
            {
                // A null config leaves no usable path, and LoadTables then shows an empty list
                // because Directory.Exists is false for it; a failure here is only logged so the
                // list still loads.
                QueriesPathLabel.Text = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncing)?.QueriesFilePath;
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading the data sync settings", ex);
            }
            LoadTables();
        }

        private void QueryPathButton_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            QueriesPathLabel.Text = folderBrowserDialog1.SelectedPath;
            LoadTables();
        }

        private void LoadTables()
        {
            // Cleared first so that a new folder, or one that no longer exists, never shows names
            // from the previous folder.
            TablesCheckedListBox.Items.Clear();
            if (!Directory.Exists(QueriesPathLabel.Text)) return;

            // The part before the first dot is the table: Customer.Insert.sql and
            // Customer.Update.sql both give Customer, which Distinct keeps once, and Orders.sql
            // gives Orders.
            foreach (var table in Directory.EnumerateFiles(QueriesPathLabel.Text, "*.sql")
                .Select(file => Path.GetFileNameWithoutExtension(file).Split('.')[0]).Distinct())
            {
                TablesCheckedListBox.Items.Add(table);
            }
        }

        private void InitializeButton_Click(object sender, EventArgs e)
        {
            // Items were added as strings in LoadTables, so the cast holds; the names come back in
            // list order.
            var tables = TablesCheckedListBox.CheckedItems.Cast<string>().ToList();
            if (tables.Count == 0)
            {
                MessageBox.Show("Please select the tables to initialize.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (MessageBox.Show("Are you sure do you want to initialize the selected tables?\nThis will re-create their tables and triggers.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            try
            {
                // Drop runs before initialize, as the confirmation's re-create wording describes;
                // if the drop throws, InitializeSync is not reached and only the generic error is
                // shown.
                CommonDataAccessHelper.DropTableAndTrigger(tables);
                CommonDataAccessHelper.InitializeSync(tables);
                MessageBox.Show("Initialization completed.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                _logger.Error("Error initializing tables", ex);
                MessageBox.Show("An error occured while performing the action.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
