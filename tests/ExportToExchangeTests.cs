using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PrinoVex.Recovery.EDB;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    // The accounts typed for an export to Exchange are checked against the directory stand-in
    // (stubs/ldap, started by the RunTests target): alice and bob have a home server, dave has none.
    public class ExportToExchangeTests
    {
        /// <summary>
        /// The account is typed into the selected mailbox's row and checked when the cell edit is
        /// committed; an Underline font on the row marks an account the export accepts.
        /// </summary>
        [Fact]
        public void AccountWithHomeServerValidatesAndIsHandedToTheExport()
        {
            // Stays null when the event never fires, so the ToArray below then throws instead of
            // passing.
            ArrayList exported = null;
            List<string> alerts = Run("bob", control =>
                control.ExportMailboxesClicked += (sender, cee) => exported = cee.m_arlMailboxesServer,
                (control, row) =>
                {
                    Assert.True(row.DefaultCellStyle.Font.Underline);
                    control.btnExport.PerformClick();
                });
            Assert.Empty(alerts);
            Assert.Equal(new object[] { "bob" }, exported.ToArray());
        }

        [Theory]
        [InlineData("dave", 1)]   // in the directory without a mailbox: "User dave does not have mailbox."
        [InlineData("zed", 0)]    // not in the directory
        public void AccountWithoutMailboxIsRefused(string account, int alertCount)
        {
            bool exported = false;
            List<string> alerts = Run(account, control =>
                control.ExportMailboxesClicked += (sender, cee) => exported = true,
                (control, row) =>
                {
                    // A Strikeout font marks a refused account, whether it lacks a mailbox or is
                    // missing from the directory.
                    Assert.True(row.DefaultCellStyle.Font.Strikeout);
                    control.btnExport.PerformClick();
                });
            Assert.False(exported);
            // The alerts shown while typing (alertCount), plus the one Export shows for the
            // refused row.
            Assert.Equal(alertCount + 1, alerts.Count);   // then Export: EXPORT_EXCH_VALIDATE
        }

        [Fact]
        public void ChangedAccountReplacesTheValidatedOne()
        {
            ArrayList exported = null;
            List<string> alerts = Run("bob alice", control =>
                control.ExportMailboxesClicked += (sender, cee) => exported = cee.m_arlMailboxesServer,
                (control, row) => control.btnExport.PerformClick());
            Assert.Empty(alerts);
            Assert.Equal(new object[] { "alice" }, exported.ToArray());

            // Reset so that the Null check below sees only the second run.
            exported = null;
            alerts = Run("bob zed", control =>
                control.ExportMailboxesClicked += (sender, cee) => exported = cee.m_arlMailboxesServer,
                (control, row) => control.btnExport.PerformClick());
            Assert.Null(exported);
            // Typing zed raises no alert of its own, as in the "zed", 0 case, so only Export's
            // alert is left.
            Assert.Single(alerts);   // zed is not in the directory; Export: EXPORT_EXCH_VALIDATE
        }

        // Types the account (or, space-separated, each account in turn) into the row of one selected mailbox,
        // as the user does; returns the captions of the alerts shown (each one closed as it appears).
        static List<string> Run(string account, System.Action<ExportToExchange> subscribe, System.Action<ExportToExchange, DataGridViewRow> then)
        {
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
            List<string> alerts = new List<string>();
            using (Form host = new Form())
            using (Timer closer = new Timer { Interval = 100 })
            {
                ExportToExchange control = new ExportToExchange(new Hashtable { { "Mailbox - Sample", "0001" } });
                subscribe(control);
                host.Controls.Add(control);
                host.Show();
                control.InitializeView();
                closer.Tick += delegate
                {
                    // Any open form other than the host counts as an alert.
                    Form alert = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != host);
                    if (alert != null) { alerts.Add(alert.Text); alert.Close(); }
                };
                closer.Start();
                DataGridView grid = (DataGridView)control.Controls[0].Controls.Cast<Control>().First(c => c is DataGridView);
                // Column 1 holds the account. Setting CurrentCell first makes BeginEdit open that
                // cell.
                grid.CurrentCell = grid.Rows[0].Cells[1];
                // Each value is committed by EndEdit before the next is typed, so a later account
                // replaces one already validated.
                foreach (string typed in account.Split(' '))
                {
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = typed;
                    grid.EndEdit();
                }
                then(control, grid.Rows[0]);
            }
            return alerts;
        }
    }
}
