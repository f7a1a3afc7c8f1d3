/*
 * Checks the main window's start and exit against files in the test directory. It covers which
 * grids are bound to the shared configuration and event log, what is loaded from saved files
 * (including an event log path named in config.xml), and what is written or kept on closing. Where
 * an action shows a MessageBox, the answering thread from AnswerMessageBox is started first,
 * because the action blocks until the box closes. That thread is joined afterwards, so the asserts
 * run only once the reply has been given.
 */
using System.IO;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using RE434_Manager.UI;
using Xunit;

namespace Manager.Tests
{
    public class MainFormTests : AppTest
    {
        [Fact]
        public void StartsInAnEmptyDirectoryAndSavesOnExit()
        {
            MainForm form = ShowMainForm();

            // Assert.Same checks that the grids hold the singleton collections themselves, so
            // changes made through DeviceConfiguration.Instance and DeviceEventLog.Instance show
            // up without rebinding.
            Assert.Same(DeviceConfiguration.Instance.Users, Get<DataGridView>(form, "dataGridViewDevices").DataSource);
            Assert.Same(DeviceEventLog.Instance.Events, Get<DataGridView>(form, "dataGridViewEvents").DataSource);
            Assert.False(Get<GroupBox>(form, "groupBoxRelayConfig").Visible);
            Assert.False(Get<Button>(form, "buttonLearnDevice").Visible);

            // Started before Close, since closing asks a question and blocks until it is answered.
            var answer = AnswerMessageBox(DialogResult.Yes);
            form.Close();
            answer.Join();

            // No paths are named in config here, so the exit save goes to DeviceConfiguration.dcf
            // and log.xml in the test directory.
            Assert.True(File.Exists(Path.Combine(Dir, "DeviceConfiguration.dcf")));
            Assert.True(File.Exists(Path.Combine(Dir, "log.xml")));
        }

        [Fact]
        public void StartsWithTheSavedFiles()
        {
            // config.xml names events.xml as the event log, so the single event below must come
            // from there and not from log.xml.
            File.WriteAllText("config.xml", "<?xml version=\"1.0\"?><Config><DefaultEventLogPath>events.xml</DefaultEventLogPath></Config>");
            DeviceConfiguration saved = SaveConfiguration("DeviceConfiguration.dcf", Remote(20, 0, 2), Remote(10, 1, 1));
            // The returned configuration is changed and saved again to the same file, so the
            // window also loads the device name and relay 3's label.
            saved.DeviceName = "Brama";
            saved.RelayConfig.SetRelayName(Relay.Relay3, "Garaż");
            saved.Save("DeviceConfiguration.dcf");
            DeviceEventLog log = new DeviceEventLog();
            log.AddEvent(new RemoteDeviceEvent(10, 7, 4));
            log.Save("events.xml");

            MainForm form = ShowMainForm();

            DataGridView remotes = Get<DataGridView>(form, "dataGridViewDevices");
            Assert.Equal(2, remotes.Rows.Count);
            // Remote 10 is shown first although it was saved second: its third Remote argument, 1,
            // is lower than remote 20's 2, and that argument becomes VisibleIndex.
            Assert.Equal("User 10", remotes.Rows[0].Cells["UserName"].FormattedValue);
            // In the 0x8421 layout, button 3 drives relay 3, so the cell shows that relay's new
            // name.
            Assert.Equal("Garaż", remotes.Rows[0].Cells["Button3"].FormattedValue);
            DataGridView events = Get<DataGridView>(form, "dataGridViewEvents");
            Assert.Equal(1, events.Rows.Count);
            Assert.Equal("User 10", events.Rows[0].Cells["User"].FormattedValue);
            Assert.Equal("Garaż", Get<RelayConfigControl>(form, "relayConfigControl3").DisplayName);
            Assert.Equal("Brama", Get<TextBox>(form, "textBoxHeading").Text);
        }

        [Fact]
        public void ExitAsksAndNoKeepsTheProgramOpen()
        {
            MainForm form = ShowMainForm();

            var answer = AnswerMessageBox(DialogResult.No);
            // Exit from the menu asks the same question as closing; No cancels it, so the window
            // stays open and no configuration file is written.
            Click(form, "exitToolStripMenuItem_Click");
            answer.Join();

            Assert.True(form.Visible);
            Assert.False(File.Exists("DeviceConfiguration.dcf"));
        }

        [Fact]
        public void ClosingWithAutoSaveOffSavesNothing()
        {
            File.WriteAllText("config.xml", "<?xml version=\"1.0\"?><Config><AutoSaveDeviceStatusOnExit>false</AutoSaveDeviceStatusOnExit></Config>");
            MainForm form = ShowMainForm();

            var answer = AnswerMessageBox(DialogResult.Yes);
            form.Close();
            answer.Join();

            Assert.False(form.Visible);
            // Only the config.xml written above remains: with auto-save off, answering Yes closes
            // the window without writing DeviceConfiguration.dcf or log.xml.
            Assert.Equal(new[] { Path.Combine(Dir, "config.xml") }, Directory.GetFiles(Dir));
        }

        /// <summary>
        /// Yes empties both the log and its grid; No leaves both events in place.
        /// </summary>
        [Theory]
        [InlineData(DialogResult.Yes, 0)]
        [InlineData(DialogResult.No, 2)]
        public void ClearingTheEventListAsksFirst(DialogResult reply, int eventsLeft)
        {
            DeviceEventLog log = new DeviceEventLog();
            log.AddEvent(new RemoteDeviceEvent(10, 1, 1));
            log.AddEvent(new RemoteDeviceEvent(10, 2, 1));
            log.Save("log.xml");
            MainForm form = ShowMainForm();

            var answer = AnswerMessageBox(reply);
            Click(form, "buttonClearEventList_Click_1");
            answer.Join();

            Assert.Equal(eventsLeft, DeviceEventLog.Instance.Events.Count);
            Assert.Equal(eventsLeft, Get<DataGridView>(form, "dataGridViewEvents").Rows.Count);
        }
    }
}
