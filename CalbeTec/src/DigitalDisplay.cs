/*
 * Edits the FTP account and the remote and local folders used for digital display files, and lets
 * the user test the account or download files at once. Load copies the stored DigitalDisplayModel
 * into the controls. Save Changes reads them back, trimmed, and adds or updates the stored record
 * depending on whether one exists. Test FTP and Download Now build an FtpHelper from the text
 * boxes as they stand, so both work on unsaved edits. The local folder can be chosen only through
 * a folder dialog, and it is shown in a bordered label.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// Digital display screen: the FTP account and the remote and local folders of the display
    /// files (DigitalDisplayModel under DigitalDisplay), and a download of the newer files through
    /// FtpHelper.DigitalDisplay.
    /// </summary>
    public class DigitalDisplay : Form
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(DigitalDisplay));
        private readonly FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
        private readonly TextBox FtpHostTextbox = new TextBox(), FtpPortTextbox = new TextBox(), FtpUsernameTextbox = new TextBox(),
            FtpPasswordTextbox = new TextBox(), RemotePathTextbox = new TextBox();
        private readonly Label LocalPathLabel = new Label();
        /// <summary>
        /// Top of the next layout row. Field advances it by 28 and the local path row by 40.
        /// </summary>
        private int _nextY = 10;

        public DigitalDisplay()
        {
            Text = "Digital Display";
            ClientSize = new Size(700, 320);
            // Five fields take y 10 to 122, leaving _nextY at 150 for the local path row. The
            // three buttons then go at 190, within the 320-pixel client height.
            Field("FTP Host", FtpHostTextbox);
            Field("FTP Port", FtpPortTextbox);
            Field("FTP Username", FtpUsernameTextbox);
            Field("FTP Password", FtpPasswordTextbox);
            FtpPasswordTextbox.PasswordChar = '*';
            Field("Remote Path", RemotePathTextbox);
            Controls.Add(new Label { Text = "Local Path", Location = new Point(10, _nextY + 4), Width = 120 });
            // The browse button is 30 pixels wide at x 140, so the path label starts at 180, just
            // to its right.
            Btn("...", LocalPathButton_Click, 140, _nextY, 30);
            LocalPathLabel.SetBounds(180, _nextY + 4, 500, 20);
            LocalPathLabel.BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(LocalPathLabel);
            _nextY += 40;
            Btn("Test FTP", TestFtpButton_Click, 10, _nextY, 130);
            Btn("Save Changes", SaveChangesButton_Click, 150, _nextY, 130);
            Btn("Download Now", DownloadButton_Click, 290, _nextY, 130);
            Load += DigitalDisplay_Load;
        }

        /// <summary>
        /// Places a caption at x 10 and the given box at x 140 on the current row. The boxes
        /// already exist as fields, so this only positions and adds them.
        /// </summary>
        private void Field(string caption, TextBox box)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(10, _nextY + 4), Width = 120 });
            box.SetBounds(140, _nextY, 300, 22);
            Controls.Add(box);
            _nextY += 28;
        }

        /// <summary>
        /// Buttons take explicit positions because the bottom row puts three of them side by side
        /// at x 10, 150 and 290.
        /// </summary>
        private void Btn(string caption, EventHandler click, int x, int y, int width)
        {
            var button = new Button { Text = caption };
            button.SetBounds(x, y, width, 30);
            button.Click += click;
            Controls.Add(button);
        }

        private void DigitalDisplay_Load(object sender, EventArgs e)
        {
            try
            {
                // A missing record returns before any control is touched, so every field keeps its
                // empty default.
                var config = CommonDataAccessHelper.GetConfig<DigitalDisplayModel>(CustomConfigurationType.DigitalDisplay);
                if (config == null) return;
                FtpHostTextbox.Text = config.Host;
                FtpPortTextbox.Text = config.Port;
                FtpUsernameTextbox.Text = config.Username;
                FtpPasswordTextbox.Text = config.Password;
                RemotePathTextbox.Text = config.Remotepath;
                // The local path goes into a label, so it changes only here or through the folder
                // dialog.
                LocalPathLabel.Text = config.localPath;
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading the digital display settings", ex);
            }
        }

        /// <summary>
        /// Every value is trimmed, and Port stays the string typed in its box.
        /// </summary>
        private DigitalDisplayModel GetConfigFromUI()
        {
            return new DigitalDisplayModel
            {
                Host = FtpHostTextbox.Text.Trim(),
                Port = FtpPortTextbox.Text.Trim(),
                Username = FtpUsernameTextbox.Text.Trim(),
                Password = FtpPasswordTextbox.Text.Trim(),
                Remotepath = RemotePathTextbox.Text.Trim(),
                localPath = LocalPathLabel.Text.Trim()
            };
        }

        /// <summary>
        /// Built without any SFTP options, from the four account fields as currently typed.
        /// </summary>
        private FtpHelper GetFtpHelper()
        {
            return new FtpHelper(FtpHostTextbox.Text.Trim(), FtpPortTextbox.Text.Trim(), FtpUsernameTextbox.Text.Trim(), FtpPasswordTextbox.Text.Trim());
        }

        private void LocalPathButton_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the previous local path in place.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            LocalPathLabel.Text = folderBrowserDialog1.SelectedPath;
        }

        private void TestFtpButton_Click(object sender, EventArgs e)
        {
            try
            {
                // A false result and an exception both fall through to the single error message
                // below. Only exceptions are logged.
                if (GetFtpHelper().TestConnection(RemotePathTextbox.Text.Trim()))
                {
                    MessageBox.Show("Ftp account is successfully connected.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error testing the digital display ftp account", ex);
            }
            MessageBox.Show("An error occured while connecting to Ftp Account.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void SaveChangesButton_Click(object sender, EventArgs e)
        {
            // Only the local path is required. An empty label stops the save before anything is
            // read or written.
            if (string.IsNullOrEmpty(LocalPathLabel.Text))
            {
                MessageBox.Show("Please select the local path.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                var json = JsonConvert.SerializeObject(GetConfigFromUI());
                // The existence check decides between adding and updating, so the first save
                // creates the record and later saves overwrite it with the full JSON.
                int saved = CommonDataAccessHelper.GetConfig<DigitalDisplayModel>(CustomConfigurationType.DigitalDisplay) == null
                    ? CommonDataAccessHelper.AddConfig(CustomConfigurationType.DigitalDisplay, json)
                    : CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.DigitalDisplay, json);
                if (saved > 0)
                {
                    MessageBox.Show("Digital display settings has successfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error saving the digital display settings", ex);
            }
            // Shown when the store reports zero rows or when an exception was logged above.
            MessageBox.Show("An error occured while performing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Reads the remote folder and local path from the controls rather than the stored
        /// settings, so a download works before the settings are saved.
        /// </summary>
        private void DownloadButton_Click(object sender, EventArgs e)
        {
            // DigitalDisplay returns 0 when the newer files were downloaded, 1 otherwise (also when
            // there is no newer file).
            if (GetFtpHelper().DigitalDisplay(RemotePathTextbox.Text.Trim(), LocalPathLabel.Text.Trim()) == 0)
            {
                MessageBox.Show("Display files has successfully downloaded.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("No display file was downloaded.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
