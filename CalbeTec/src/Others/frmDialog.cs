/*
 * Modal dialog that records a SIC account text and a site location into static MainConfiguration
 * fields. The combo box is bound to three site types, and their ID chooses which app setting
 * supplies MainConfiguration.baseAddress. Both a selection change and OK apply the same mapping,
 * so the base address follows the current choice. Cancel clears only the account email.
 */
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalbeTec.Others
{
	public partial class frmDialog : Form
	{
		private string baseAddress = string.Empty;

		public frmDialog()
		{
			InitializeComponent();
		}

		private void frmDialog_Load(object sender, EventArgs e)
		{
			// Binding on load fills the combo box before the user can interact with it.
			ComboBindingCreateTo();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// Stored exactly as typed, with no trimming or validation.
			MainConfiguration.sicAccountEmail = txtSicAccount.Text;
			// OK applies the mapping again using the final selection, then closes the form.
			if (cboDCreateTo.SelectedValue.ToString() == "QA")
			{
				MainConfiguration.baseAddress = System.Configuration.ConfigurationManager.AppSettings["SIConnectUrl"].ToString();
				MainConfiguration.SiteLocation = cboDCreateTo.SelectedValue.ToString();
			}
			else if (cboDCreateTo.SelectedValue.ToString() == "PROD")
			{
				MainConfiguration.baseAddress = System.Configuration.ConfigurationManager.AppSettings["SIConnectUrl_PROD"].ToString();
				MainConfiguration.SiteLocation = cboDCreateTo.SelectedValue.ToString();
			}
			else
            {
				// Reached for "MI" and for any ID other than "QA" or "PROD".
				MainConfiguration.baseAddress = System.Configuration.ConfigurationManager.AppSettings["SIConnectUrl_AzureMI"].ToString();
				MainConfiguration.SiteLocation = cboDCreateTo.SelectedValue.ToString();
			}
			Close();
		}
		private void ComboBindingCreateTo()
		{
			// ID serves as the value and Description as the displayed text, so "MI" appears as
			// "AzureMI".
			List<SIC_SiteType> list = new List<SIC_SiteType>()
			{
				new SIC_SiteType(){ ID = "QA", Description="QA"},
				new SIC_SiteType(){ ID = "PROD", Description="PROD"},
				new SIC_SiteType(){ ID = "MI", Description="AzureMI"}
			};

			cboDCreateTo.DataSource = list;
			cboDCreateTo.DisplayMember = "Description";
			cboDCreateTo.ValueMember = "ID";
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// baseAddress and SiteLocation, already set by the selection-change handler, are left
			// unchanged here.
			MainConfiguration.sicAccountEmail = "";
			Close();
		}

		private void cboDCreateTo_SelectedValueChanged(object sender, EventArgs e)
		{
			// Same mapping as OK: "QA" uses SIConnectUrl, "PROD" uses SIConnectUrl_PROD, and any
			// other ID uses SIConnectUrl_AzureMI.
			if (cboDCreateTo.SelectedValue.ToString() == "QA")
			{
				MainConfiguration.baseAddress = System.Configuration.ConfigurationManager.AppSettings["SIConnectUrl"].ToString();
				MainConfiguration.SiteLocation = cboDCreateTo.SelectedValue.ToString();
			}
			else if (cboDCreateTo.SelectedValue.ToString() == "PROD")
			{
				MainConfiguration.baseAddress = System.Configuration.ConfigurationManager.AppSettings["SIConnectUrl_PROD"].ToString();
				MainConfiguration.SiteLocation = cboDCreateTo.SelectedValue.ToString();
			}
			else
            {
				MainConfiguration.baseAddress = System.Configuration.ConfigurationManager.AppSettings["SIConnectUrl_AzureMI"].ToString();
				MainConfiguration.SiteLocation = cboDCreateTo.SelectedValue.ToString();
			}
		}
	}
}
