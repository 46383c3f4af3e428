// The configuration tool (008 CalbeTec) under Xvfb: MainConfiguration opens with General, every entry of its left
// list and every menu item that opens a screen or dialog opens it, and nothing throws on the way.
using CalbeTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Opens MainConfiguration and walks every entry of its left list plus a set of menu items,
    /// asserting which MDI child or dialog each one brings up. Modal dialogs are answered by a
    /// WinForms timer that clicks No or closes them and records each one's type and caption, so
    /// later checks can find dialogs that are already gone. Exceptions raised on the UI thread are
    /// collected and must come to none at the end. A second pass selects and then double-clicks the
    /// SIC account entry, expecting the invalid-account message each time.
    /// </summary>
    public class ToolScreensTests : ScreenHarness
    {
        [Fact]
        public void MainConfigurationOpensEveryScreen()
        {
            Sta(OpenEveryScreen);

            // A double click on the SIC account entry whose check request fails says the account is invalid.
            Ui(() =>
            {
                using (var main = Open(new MainConfiguration()))
                {
                    // Selecting the SICA entry alone is expected to run the account check and show
                    // its failure message.
                    Get<ListView>(main, "lstMenu").Items.Cast<ListViewItem>().Single(i => (string)i.Tag == "SICA").Selected = true;
                    WaitFor("Invalid SIC Account!!!");
                    // Said is cleared so that the second wait can only be met by a message from
                    // the double click.
                    lock (Said) Said.Clear();
                    // The double-click handler is private, so it is invoked by reflection with a
                    // null sender.
                    typeof(MainConfiguration).GetMethod("lstMenu_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(main, new object[] { null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                    WaitFor("Invalid SIC Account!!!");
                }
            });
        }

        private static void OpenEveryScreen()
        {
            var errors = new List<Exception>();
            // SetUnhandledExceptionMode must be called before any window is created.
            // CatchException sends UI-thread exceptions to ThreadException, where they are
            // collected instead of ending the walk.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => errors.Add(e.Exception);

            // Dialogs (the SIC account dialog, message boxes, Destination Database) are answered "No" / closed.
            var dialogs = new List<string>();
            // A WinForms timer ticks on the UI thread even while a modal dialog runs its own loop,
            // so it can close dialogs that would otherwise block the walk.
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    dialogs.Add(dialog.GetType().Name + ":" + dialog.Text);
                    // The mnemonic & is stripped before comparing, so a button captioned "&No"
                    // matches.
                    var no = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "No");
                    if (no != null) no.PerformClick(); else dialog.Close();
                }
            };

            // Maps each list tag to the form it should show; SICA is left out because it shows a
            // dialog instead.
            var expected = new Dictionary<string, Type>
            {
                ["GENERAL"] = typeof(General), ["CHARGEREPORT"] = typeof(ChageReport), ["RESET"] = typeof(Reset),
                ["IMPORT"] = typeof(Import), ["UPSTREAM"] = typeof(Upstream), ["DOWNSTREAM"] = typeof(Downstream),
                ["SALESUPSTREAM"] = typeof(CalbeTec.Sales.SaleUpstream), ["ONLINEORDER"] = typeof(OnlineOrdering),
                ["EXEC"] = typeof(Executables), ["PCC"] = typeof(frmPCC), ["GenericReport"] = typeof(CalbeTec.Others.GenericReportForm),
                ["DIGITALDISPLAY"] = typeof(DigitalDisplay), ["SDF"] = typeof(SIC_Newdataflow), ["MNU"] = typeof(AutoMenu),
                ["DS"] = typeof(DailySyncingReport), ["SCHM"] = typeof(CalbeTec.Others.DBSchema),
            };

            var main = new MainConfiguration();
            main.Show();
            Pump();
            // General is the only child expected right after the window is shown.
            Assert.IsType<General>(main.ActiveMdiChild);
            answer.Start();

            var list = Get<ListView>(main, "lstMenu");
            // 17 entries: the 16 tags in the map plus SICA.
            Assert.Equal(17, list.Items.Count);
            foreach (ListViewItem item in list.Items)
            {
                var tag = (string)item.Tag;
                item.Selected = true;
                if (tag == "SDF")
                {
                    // SIC Newdataflow is opened by a double click only.
                    typeof(MainConfiguration).GetMethod("lstMenu_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(main, new object[] { list, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                }
                // SICA gets the longer pump so that its check request can fail and its dialog can
                // appear.
                Pump(tag == "SICA" ? 3000 : 300);
                if (tag == "SICA")
                    Assert.Contains(dialogs, d => d.StartsWith("frmDialog"));
                else
                    Assert.IsType(expected[tag], main.ActiveMdiChild);
                // Deselecting lets the next item's selection register as a change of its own.
                item.Selected = false;
            }

            Get<ToolStripMenuItem>(main, "manualInitializeTableToolStripMenuItem").PerformClick();
            Pump();
            Assert.IsType<ManualInitializeTable>(main.ActiveMdiChild);

            // Destination Database is expected to open a modal dialog, which the timer closes,
            // while SIC Connection is found among the open forms.
            Get<ToolStripMenuItem>(main, "destinationDatabaseToolStripMenuItem").PerformClick();
            Get<ToolStripMenuItem>(main, "sICConnectionToolStripMenuItem").PerformClick();
            Pump();
            Assert.Contains(dialogs, d => d.StartsWith(nameof(DatabaseSettingsForm)));
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is CalbeTec.Others.SICConnection);

            // The once-unwired items now ask their question.
            var asked = dialogs.Count;
            // Each of these three items must add exactly one answered dialog.
            foreach (var name in new[] { "initializeSQLiteDBToolStripMenuItem", "installExecutableToolStripMenuItem", "uninstallExecutableToolStripMenuItem" })
            {
                Get<ToolStripMenuItem>(main, name).PerformClick();
                Pump();
            }
            Assert.Equal(asked + 3, dialogs.Count);

            answer.Stop();
            // ToList copies OpenForms first, because disposing a form removes it from that
            // collection.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            Assert.Empty(errors);
        }
    }
}
