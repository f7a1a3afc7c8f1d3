/*
 * Tests drive the main form's report menu items end to end. Each test seeds users, events or relay
 * settings, answers the report dialog and the save-file dialog through the AppTest helpers, and
 * clicks the menu handler. It then reads the saved XML Spreadsheet file back to check its sheets,
 * headers and rows. Rows reads one sheet by name, and PrintFromDialog handles the dialog for the
 * two user-list reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using RE434_Manager;
using RE434_Manager.Logic;
using Xunit;

namespace Manager.Tests
{
    public class ReportTests : AppTest
    {
        private readonly MainForm form;
        private readonly string report;

        public ReportTests()
        {
            form = ShowMainForm();
            report = Path.Combine(Dir, "raport.xml");
            // Turned off so that printing launches no spreadsheet program unless a test turns it
            // back on.
            Config.Instance.OpenReportAfterPrint = false;
        }

        /// <summary>
        /// The cells of each row of the sheet, as a spreadsheet program reads them.
        /// </summary>
        private List<string[]> Rows(string sheet)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(report);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet");
            List<string[]> rows = new List<string[]>();
            // Rows come in document order, and a row with no Data cells becomes an empty array.
            // Title and blank rows therefore keep their indexes, which is why the tests find the
            // header at rows[2].
            foreach (XmlNode row in doc.SelectNodes("/ss:Workbook/ss:Worksheet[@ss:Name='" + sheet + "']/ss:Table/ss:Row", ns))
            {
                List<string> cells = new List<string>();
                // A cell without a Data child adds nothing, so an array index counts filled cells
                // rather than column positions.
                foreach (XmlNode data in row.SelectNodes("ss:Cell/ss:Data", ns))
                {
                    cells.Add(data.InnerText);
                }
                rows.Add(cells.ToArray());
            }
            return rows;
        }

        /// <summary>
        /// Opens a report dialog from its menu item, prints with one of its buttons into the
        /// report file and closes it; returns the dialog's captions.
        /// </summary>
        private string PrintFromDialog(string menuHandler, string button)
        {
            string captions = "";
            // The handler is registered before Click opens the dialog. It matches any form whose
            // type lives in the reports namespace.
            Answer(f => f.GetType().Namespace == "RE434_Manager.UI.Reports", delegate (Form dialog)
            {
                // Only the controls nested one level inside the dialog's own controls are read,
                // and their texts are joined with ';'. This gives a string such as "Lista
                // zaznaczonych [1];".
                foreach (Control control in dialog.Controls)
                {
                    foreach (Control inner in control.Controls)
                    {
                        captions += inner.Text + ";";
                    }
                }
                // The save path is queued before the button click that asks for it.
                AnswerFileDialog(report);
                Get<Button>(dialog, button).PerformClick();
                dialog.Close();
            });
            Click(form, menuHandler);
            return captions;
        }

        [Fact]
        public void UsersReportPrintsTheSelectedRemotes()
        {
            AddUser(100, "Anna", 0x8421);
            AddUser(200, "Jan", 0x0003);
            // Pending window messages are processed before the selection is made on the form.
            Application.DoEvents();
            SelectRemotes(form, 200);

            string captions = PrintFromDialog("usersToolStripMenuItem_Click", "buttonSelectedUsers");

            Assert.Contains("Lista zaznaczonych [1]", captions);
            Assert.Contains("Lista widocznych [2]", captions);
            List<string[]> rows = Rows("Lista pilotów");
            Assert.StartsWith("Lista pilotów", rows[0][0]);
            Assert.Equal(new[] { "Użytkownik", "Opis", "Nr urzadzenia", "Przycisk 1", "Przycisk 2", "Przycisk 3", "Przycisk 4" }, rows[2]);
            Assert.Equal(new[] { "Jan", "Jan opis", "200", "Wyjście 1, Wyjście 2", "", "", "" }, rows[3]);
            // Four rows means the title rows, the header and Jan's row only, so the unselected
            // Anna is left out.
            Assert.Equal(4, rows.Count);
        }

        [Fact]
        public void EventsReportPrintsOnlyTheEventsOfTheSelectedRemotes()
        {
            AddUser(100, "Anna", 0x8421);
            AddUser(200, "Jan", 0x8421);
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(100, 1, 1));
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(200, 2, 6));
            Application.DoEvents();
            SelectRemotes(form, 200);

            string captions = PrintFromDialog("eventsToolStripMenuItem_Click", "buttonSelectedUsers");

            Assert.Contains("Lista widocznych [2]", captions);
            List<string[]> rows = Rows("Lista zdarzeń");
            Assert.Equal(new[] { "ID", "Data", "Użytkownik", "Zdarzenie", "Nr pilota" }, rows[2]);
            // Both events sit in the log, but only Jan's event follows the header.
            Assert.Equal(4, rows.Count);
            Assert.Equal("2", rows[3][0]);
            Assert.Equal("Jan", rows[3][2]);
            // The event text ends with a trailing space after each output name.
            Assert.Equal("Wyjście 2 Wyjście 3 ", rows[3][3]);
            Assert.Equal("200", rows[3][4]);
        }

        [Fact]
        public void ChannelsReportPrintsOnlyTheCheckedRelaysWithTheirFunction()
        {
            DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay1, 0);
            // Function 25 is expected to print as 2.5 seconds. It is formatted with "0.0 [s]" in
            // the current culture, so the expected text follows the test machine's decimal
            // separator.
            DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay2, 25);
            DeviceConfiguration.Instance.RelayConfig.SetRelayName(Relay.Relay2, "Brama");

            Answer(f => f is RE434_Manager.UI.Reports.RelayReport, delegate (Form dialog)
            {
                Assert.Equal("Brama", Get<CheckBox[]>(dialog, "checkBoxRelays")[1].Text);
                // Unchecking boxes 2 and 3 leaves channels 1 and 2. With the three leading rows,
                // the sheet has five rows.
                Get<CheckBox[]>(dialog, "checkBoxRelays")[2].Checked = false;
                Get<CheckBox[]>(dialog, "checkBoxRelays")[3].Checked = false;
                AnswerFileDialog(report);
                Get<Button>(dialog, "buttonPrint").PerformClick();
                dialog.Close();
            });
            Click(form, "kanałyToolStripMenuItem_Click");

            List<string[]> rows = Rows("Konfiguracja kanałów");
            Assert.Equal(new[] { "Kanał", "Nazwa", "Funkcja" }, rows[2]);
            Assert.Equal(new[] { "1", "Wyjście 1", "Bistabilne" }, rows[3]);
            Assert.Equal(new[] { "2", "Brama", 2.5.ToString("0.0 [s]") }, rows[4]);
            Assert.Equal(5, rows.Count);
        }

        [Fact]
        public void ConfigurationReportHoldsTheRemotesAndTheChannels()
        {
            AddUser(100, "Anna", 0x8421);
            // This report opens no options dialog, so only the save dialog needs an answer.
            AnswerFileDialog(report);

            Click(form, "konfiguracjaToolStripMenuItem_Click");

            Assert.Equal("Anna", Rows("Lista pilotów")[3][0]);
            // Seven rows are the three leading rows plus four channel rows, since no channel is
            // unchecked here.
            Assert.Equal(7, Rows("Konfiguracja kanałów").Count);
        }

        [Fact]
        public void CancelledSaveWritesNothingAndASavedReportReachesTheSpreadsheetProgram()
        {
            // A null answer cancels the save dialog, and no file may appear.
            AnswerFileDialog(null);
            Click(form, "konfiguracjaToolStripMenuItem_Click");
            Assert.False(File.Exists(report));

            string bin = Path.Combine(Dir, "bin");
            Directory.CreateDirectory(bin);
            string opened = Path.Combine(Dir, "opened.txt");
            // A shell script named EXCEL.EXE writes its arguments into opened.txt. It then serves
            // as proof of which file the report would open.
            File.WriteAllText(Path.Combine(bin, "EXCEL.EXE"), "#!/bin/sh\necho \"$@\" > '" + opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "EXCEL.EXE")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // The bin folder goes first on PATH, so the launch by name finds the script.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                Config.Instance.OpenReportAfterPrint = true;
                AnswerFileDialog(report);
                Click(form, "konfiguracjaToolStripMenuItem_Click");
                // The program starts asynchronously, so the test polls 50 times at 100 ms, about
                // five seconds, for the file.
                for (int i = 0; i < 50 && !File.Exists(opened); i++)
                {
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Equal(report, File.ReadAllText(opened).Trim());
            }
            finally
            {
                // PATH is restored even when the assertion fails, so later tests see the original
                // search path.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
