/*
 * Edits the connection details of the destination database for the data migration. Load reads the
 * stored DataMigrationSettings and copies its DatabaseSettings into four text boxes. Test
 * Connection opens a SQL Server connection built from those boxes, and Save Changes stores them
 * back. Reading and writing go through the two virtual methods, so a subclass can replace the
 * config store while the UI logic stays the same. Save calls ReadSettings again to choose between
 * adding and updating the stored record.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// Settings > Data Migration > Destination Database: the database the Upstream migration writes
    /// to (DataMigrationSettings under DataMigration).
    /// </summary>
    public class DatabaseSettingsForm : Form
    {
        protected readonly ILog _logger = LogManager.GetLogger(typeof(DatabaseSettingsForm));
        private readonly TextBox ServerTextbox, DatabaseTextbox, UsernameTextbox, PasswordTextbox;
        /// <summary>
        /// Top of the next row. Each Field call uses it and moves it down by 28 pixels, so the
        /// fields stack in the order they are created.
        /// </summary>
        private int _nextY = 10;

        public DatabaseSettingsForm()
        {
            Text = "Destination Database";
            ClientSize = new Size(480, 190);
            StartPosition = FormStartPosition.CenterParent;
            // Rows land at y 10, 38, 66 and 94, leaving _nextY at 122, so the buttons below sit at
            // y 132 and end at 162, inside the 190-pixel client area.
            ServerTextbox = Field("Server");
            DatabaseTextbox = Field("Database");
            UsernameTextbox = Field("Username");
            PasswordTextbox = Field("Password");
            // This only masks what is shown; Text still returns the plain password used by the
            // connection test and the save.
            PasswordTextbox.PasswordChar = '*';
            var test = new Button { Text = "Test Connection" };
            test.SetBounds(130, _nextY + 10, 140, 30);
            test.Click += TestConnectionButton_Click;
            var save = new Button { Text = "Save Changes" };
            save.SetBounds(280, _nextY + 10, 140, 30);
            save.Click += SaveChangesButton_Click;
            Controls.AddRange(new Control[] { test, save });
            Load += DatabaseSettingsForm_Load;
        }

        private TextBox Field(string caption)
        {
            // The label sits 4 pixels lower than its box so that the two texts line up.
            Controls.Add(new Label { Text = caption, Location = new Point(10, _nextY + 4), Width = 110 });
            var box = new TextBox();
            box.SetBounds(130, _nextY, 320, 22);
            Controls.Add(box);
            _nextY += 28;
            return box;
        }

        /// <summary>The stored settings, or null when none is stored.</summary>
        protected virtual DataMigrationSettings ReadSettings()
        {
            return CommonDataAccessHelper.GetConfig<DataMigrationSettings>(CustomConfigurationType.DataMigration);
        }

        /// <summary>
        /// Serializes the whole settings object to JSON and updates the stored DataMigration record
        /// when exists is true, otherwise adds one. The returned count is what the save handler
        /// compares with zero.
        /// </summary>
        protected virtual int WriteSettings(DataMigrationSettings settings, bool exists)
        {
            var json = JsonConvert.SerializeObject(settings);
            return exists
                ? CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.DataMigration, json)
                : CommonDataAccessHelper.AddConfig(CustomConfigurationType.DataMigration, json);
        }

        private DatabaseModel GetDatabaseFromUI()
        {
            // Values are trimmed, so leading or trailing spaces typed into a field are neither
            // tested nor stored.
            return new DatabaseModel
            {
                Server = ServerTextbox.Text.Trim(),
                Database = DatabaseTextbox.Text.Trim(),
                Username = UsernameTextbox.Text.Trim(),
                Password = PasswordTextbox.Text.Trim()
            };
        }

        private void DatabaseSettingsForm_Load(object sender, EventArgs e)
        {
            try
            {
                // The null-conditional covers both a missing record and a record without
                // DatabaseSettings. In either case the boxes stay empty.
                var db = ReadSettings()?.DatabaseSettings;
                if (db == null) return;
                ServerTextbox.Text = db.Server;
                DatabaseTextbox.Text = db.Database;
                UsernameTextbox.Text = db.Username;
                PasswordTextbox.Text = db.Password;
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the form still opens, with any boxes filled before
                // the error.
                _logger.Error("Error loading the database settings", ex);
            }
        }

        private void TestConnectionButton_Click(object sender, EventArgs e)
        {
            var db = GetDatabaseFromUI();
            try
            {
                // The connection string is built from the current box values, not from the stored
                // settings, so unsaved edits can be tested. The using block closes the connection
                // as soon as Open succeeds.
                using (var connection = new SqlConnection($"Data Source={db.Server};Initial Catalog={db.Database};User ID={db.Username};Password={db.Password}"))
                {
                    connection.Open();
                }
                MessageBox.Show("Database connection succeeded.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                // Any exception from building or opening the connection ends here, including one
                // from a malformed connection string. The exception itself is not logged.
                MessageBox.Show("Cannot able to connect to database!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SaveChangesButton_Click(object sender, EventArgs e)
        {
            try
            {
                // A fresh DataMigrationSettings carrying only the database from the UI is written.
                // The second argument re-reads the store, so an existing record is updated and
                // none is added twice. A count of zero or less falls through to the error message
                // below.
                if (WriteSettings(new DataMigrationSettings { DatabaseSettings = GetDatabaseFromUI() }, ReadSettings() != null) > 0)
                {
                    MessageBox.Show("Database settings has successfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error saving the database settings", ex);
            }
            // Reached when the write reports no rows or throws.
            MessageBox.Show("An error occured while performing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
