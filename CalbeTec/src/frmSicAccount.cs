/*
 * Collects site, company and FTP details, builds a SICAccountModel from them and sends it with
 * CreateAccount to the static baseAddress. It then checks with GetToken whether the new store has
 * a token. The two static fields must be set before the form loads, because Load shows them in the
 * header and the click handler sends to baseAddress. Numeric boxes go through ToInt, which turns
 * unparsable text into zero. Only the store number and the site name are checked before sending.
 */
using log4net;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.SicAccount;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// SIC account screen: sets up a site through SicAccountGeneration.CreateAccount on the address
    /// the SIC account dialog chose. MainConfiguration sets baseAddress and siteLocation before Show.
    /// </summary>
    public class frmSicAccount : Form
    {
        /// <summary>
        /// Static, so every instance shares the last values written; Load reads them when the form
        /// is shown.
        /// </summary>
        public static string baseAddress;
        public static string siteLocation;

        private readonly ILog _logger = LogManager.GetLogger(typeof(frmSicAccount));
        private readonly Label TargetLabel = new Label();
        private readonly TextBox StoreNumberTextbox, SiteNameTextbox, SiteDescriptionTextbox, TimezoneTextbox, CompanyNameTextbox,
            CompanyDescriptionTextbox, SiteTypeTextbox, FtpUrlTextbox, FtpPortTextbox, FtpUsernameTextbox, FtpPasswordTextbox,
            FtpDdPathTextbox, SiteIdToCopyFromTextbox;
        private readonly CheckBox IsNewCompanyCheckbox = new CheckBox { Text = "New company" };
        private readonly Button CreateAccountButton = new Button { Text = "Create Account" };
        /// <summary>
        /// Layout cursor for Field. It starts under the header, and each of the 13 fields moves it
        /// down 28, ending at 404, where the check box goes; the button sits 34 lower at 438.
        /// </summary>
        private int _nextY = 40;

        public frmSicAccount()
        {
            Text = "SIC Account";
            ClientSize = new Size(700, 520);
            TargetLabel.SetBounds(10, 10, 670, 20);
            Controls.Add(TargetLabel);
            // The order of these calls is the top-to-bottom order of the fields on screen.
            StoreNumberTextbox = Field("Store Number");
            SiteNameTextbox = Field("Site Name");
            SiteDescriptionTextbox = Field("Site Description");
            TimezoneTextbox = Field("Timezone");
            CompanyNameTextbox = Field("Company Name");
            CompanyDescriptionTextbox = Field("Company Description");
            SiteTypeTextbox = Field("Site Type");
            FtpUrlTextbox = Field("FTP Url");
            FtpPortTextbox = Field("FTP Port");
            FtpUsernameTextbox = Field("FTP Username");
            FtpPasswordTextbox = Field("FTP Password");
            FtpDdPathTextbox = Field("FTP DD Path");
            SiteIdToCopyFromTextbox = Field("Copy From Site Id");
            IsNewCompanyCheckbox.SetBounds(160, _nextY, 200, 24);
            CreateAccountButton.SetBounds(160, _nextY + 34, 150, 30);
            CreateAccountButton.Click += CreateAccountButton_Click;
            Controls.AddRange(new Control[] { IsNewCompanyCheckbox, CreateAccountButton });
            Load += frmSicAccount_Load;
        }

        /// <summary>
        /// The store number defaults to this site's own Store row.
        /// </summary>
        private async void frmSicAccount_Load(object sender, EventArgs e)
        {
            TargetLabel.Text = $"Create to: {siteLocation} ({baseAddress})";
            try
            {
                // Uses a new, unfilled GeneralCustomConfigurationModel; a failure is logged and
                // leaves the box empty.
                StoreNumberTextbox.Text = (await new SicAccountGeneration(new GeneralCustomConfigurationModel(), _logger).GetStoreNumber()).ToString();
            }
            catch (Exception ex)
            {
                _logger.Error("Error reading the store number", ex);
            }
        }

        /// <summary>
        /// Adds a caption and a 300-pixel box at the current cursor, with the caption 4 pixels
        /// lower to line up with the box text, then moves the cursor down by 28.
        /// </summary>
        private TextBox Field(string caption)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(10, _nextY + 4), Width = 140 });
            var box = new TextBox();
            box.SetBounds(160, _nextY, 300, 22);
            Controls.Add(box);
            _nextY += 28;
            return box;
        }

        private static int ToInt(TextBox box)
        {
            // TryParse leaves value at 0 on failure, so " 12 " gives 12, while "abc" or an empty
            // box gives 0.
            int.TryParse(box.Text.Trim(), out int value);
            return value;
        }

        private async void CreateAccountButton_Click(object sender, EventArgs e)
        {
            // A store number of 0 or below, including unparsable text, blocks the request, as does
            // a blank site name; the other numeric boxes are sent as 0 when they are empty.
            if (ToInt(StoreNumberTextbox) <= 0 || string.IsNullOrEmpty(SiteNameTextbox.Text.Trim()))
            {
                MessageBox.Show("Please enter the store number and the site name.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var request = new SICAccountModel
            {
                SiteIdToCopyFrom = ToInt(SiteIdToCopyFromTextbox),
                SiteRequest = new SiteRequest
                {
                    StoreNumber = ToInt(StoreNumberTextbox),
                    SiteName = SiteNameTextbox.Text.Trim(),
                    SiteDescription = SiteDescriptionTextbox.Text.Trim(),
                    Timezone = TimezoneTextbox.Text.Trim(),
                    CompanyName = CompanyNameTextbox.Text.Trim(),
                    CompanyDescription = CompanyDescriptionTextbox.Text.Trim(),
                    SiteType = ToInt(SiteTypeTextbox),
                    IsNewCompany = IsNewCompanyCheckbox.Checked,
                    Ftpurl = FtpUrlTextbox.Text.Trim(),
                    Ftpport = ToInt(FtpPortTextbox),
                    Ftpusername = FtpUsernameTextbox.Text.Trim(),
                    Ftppassword = FtpPasswordTextbox.Text.Trim(),
                    Ftpddpath = FtpDdPathTextbox.Text.Trim()
                }
            };

            // Disabled around the CreateAccount await, so a second click cannot send another
            // request while the first one runs.
            CreateAccountButton.Enabled = false;
            // CreateAccount answers the response text on success and a bare object otherwise.
            var generation = new SicAccountGeneration(new GeneralCustomConfigurationModel(), _logger);
            var result = await generation.CreateAccount(baseAddress, request);
            CreateAccountButton.Enabled = true;
            if (result is string)
            {
                // The new site's access on SIConnect (GetToken answers null when the store has none).
                var token = await generation.GetToken(request.SiteRequest.StoreNumber.ToString());
                MessageBox.Show("SIC account has successfully created." + (token == null ? " SIConnect gives no access to the store yet." : ""), "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while creating the SIC account.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
