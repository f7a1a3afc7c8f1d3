using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using RE434_Manager.UI.Filters;
using Xunit;

namespace Manager.Tests
{
    public class ConfigurationFileTests : AppTest
    {
        private const string OldConfig = "<?xml version=\"1.0\"?><Config><ComPort>COM9</ComPort></Config>";

        /// <summary>
        /// config.xml as the next start of the program reads it.
        /// </summary>
        private static Config ReadConfigFile()
        {
            typeof(Config).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Config.Instance;
        }

        [Fact]
        public void PreferencesSaveWritesConfigFile()
        {
            File.WriteAllText("config.xml", OldConfig);
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            Assert.True(Get<ToolStripMenuItem>(form, "preferencesToolStripMenuItem").Available);
            object[] listed = null;

            var answer = Answer(f => f is PreferencesForm, f =>
            {
                ComboBox ports = Get<ComboBox>(f, "comboBoxComPort");
                listed = ports.Items.Cast<object>().ToArray();
                ports.SelectedIndex = 0;
                Get<CheckBox>(f, "OpenReportAfterSaveCheckBox").Checked = false;
                Get<CheckBox>(f, "playSoundOnEventCheckbox").Checked = false;
                Get<CheckBox>(f, "autoSaveOnExitCheckBox").Checked = false;
                Get<Button>(f, "buttonSave").PerformClick();
            });
            Click(form, "preferencesToolStripMenuItem_Click");
            answer.Join();

            Assert.Equal(SerialPort.GetPortNames(), listed);
            Config saved = ReadConfigFile();
            Assert.Equal(SerialPort.GetPortNames()[0], saved.ComPort);
            Assert.False(saved.OpenReportAfterPrint);
            Assert.False(saved.PlaySoundOnEvent);
            Assert.False(saved.AutoSaveDeviceStatusOnExit);
        }

        [Fact]
        public void PreferencesSaveKeepsTheSavedPortWhenItIsNotListed()
        {
            File.WriteAllText("config.xml", OldConfig);
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);

            var answer = Answer(f => f is PreferencesForm, f =>
            {
                Get<CheckBox>(f, "playSoundOnEventCheckbox").Checked = false;
                Get<Button>(f, "buttonSave").PerformClick();
            });
            Click(form, "preferencesToolStripMenuItem_Click");
            answer.Join();

            Config saved = ReadConfigFile();
            Assert.Equal("COM9", saved.ComPort);
            Assert.False(saved.PlaySoundOnEvent);
        }

        [Fact]
        public void PreferencesCancelChangesNothing()
        {
            File.WriteAllText("config.xml", OldConfig);
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);

            var answer = Answer(f => f is PreferencesForm, f =>
            {
                Get<ComboBox>(f, "comboBoxComPort").SelectedIndex = 0;
                Get<CheckBox>(f, "autoSaveOnExitCheckBox").Checked = false;
                Get<Button>(f, "buttonCancel").PerformClick();
            });
            Click(form, "preferencesToolStripMenuItem_Click");
            answer.Join();

            Assert.Equal("COM9", Config.Instance.ComPort);
            Assert.True(Config.Instance.AutoSaveDeviceStatusOnExit);
            Assert.Equal(OldConfig, File.ReadAllText("config.xml"));
        }

        [Fact]
        public void SavedConfigurationFileLoadsBackAfterAnother()
        {
            SaveConfiguration("DeviceConfiguration.dcf", Remote(10, 0, 1));
            SaveConfiguration("other.dcf", Remote(20, 0, 1), Remote(30, 1, 2));
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            DataGridView remotes = Get<DataGridView>(form, "dataGridViewDevices");

            var answer = AnswerFileDialog(Path.Combine(Dir, "saved.dcf"));
            Click(form, "saveDevicesToolStripMenuItem_Click");
            answer.Join();
            answer = AnswerFileDialog(Path.Combine(Dir, "other.dcf"));
            Click(form, "loadDevicesToolStripMenuItem_Click");
            answer.Join();

            Assert.Equal(new uint[] { 20, 30 }, remotes.Rows.Cast<DataGridViewRow>().Select(r => ((RemoteDeviceUser)r.DataBoundItem).SerialNumber));

            answer = AnswerFileDialog(Path.Combine(Dir, "saved.dcf"));
            Click(form, "loadDevicesToolStripMenuItem_Click");
            answer.Join();

            Assert.Equal("10", remotes.Rows.Cast<DataGridViewRow>().Single().Cells["SerialNumber"].FormattedValue);
            Assert.Same(DeviceConfiguration.Instance.Users, remotes.DataSource);
        }

        [Fact]
        public void LoadingAFileThatIsNoConfigurationKeepsTheCurrentOne()
        {
            SaveConfiguration("DeviceConfiguration.dcf", Remote(10, 0, 1));
            File.WriteAllText("notes.dcf", "<?xml version=\"1.0\"?><Notes>not a configuration</Notes>");
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            DeviceConfiguration current = DeviceConfiguration.Instance;

            var answer = AnswerFileDialog(Path.Combine(Dir, "notes.dcf"));
            Click(form, "loadDevicesToolStripMenuItem_Click");
            answer.Join();

            Assert.Same(current, DeviceConfiguration.Instance);
            Assert.Equal(1, Get<DataGridView>(form, "dataGridViewDevices").Rows.Count);
            Assert.Contains(Resource("MessageDeviceListLoadFailed"), Get<RichTextBox>(form, "richTextBox1").Text);
        }

        [Fact]
        public void SaveCurrentConfigurationWritesDefaultFileAndLog()
        {
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(10, 3, 1));

            Click(form, "saveCurrentConfigMenuItem_Click");

            Assert.NotNull(DeviceConfiguration.Load("DeviceConfiguration.dcf"));
            Assert.Equal(3u, DeviceEventLog.Load("log.xml").Events.Single().EventNumber);
            Assert.False(File.Exists("backup1.dcf"));
        }

        [Fact]
        public void SavingWithTheFilterOnWritesTheHiddenRemotesAndEventsToo()
        {
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            AddUser(1, "Anna", 0x1111);
            AddUser(2, "Jan", 0x2222);
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(1, 1, 1));
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(2, 2, 2));
            FilterUser filter = Get<FilterUser>(form, "eventFilter1");
            Get<CheckBox>(filter, "checkBoxActive").Checked = true;
            Get<CheckBox>(filter, "checkBoxOutput2").Checked = false;

            Click(form, "saveCurrentConfigMenuItem_Click");

            Assert.Equal(new uint[] { 1, 2 }, DeviceConfiguration.Load("DeviceConfiguration.dcf").Users.Select(u => u.SerialNumber).ToArray());
            Assert.Equal(new uint[] { 1, 2 }, DeviceEventLog.Load("log.xml").Events.Select(e => e.EventNumber).ToArray());
            Assert.Equal("Anna", Assert.Single(DeviceConfiguration.Instance.Users).Name);
            Assert.Single(DeviceEventLog.Instance.Events);
        }

        [Fact]
        public void AutoSaveRotatesFiveBackups()
        {
            MainForm form = ShowMainForm();

            for (int save = 1; save <= 7; save++)
            {
                DeviceConfiguration.Instance.DeviceName = "save " + save;
                Click(form, "autoSaveTimer_Tick");
            }

            Assert.Equal("save 7", DeviceConfiguration.Load("DeviceConfiguration.dcf").DeviceName);
            for (int backup = 1; backup <= 5; backup++)
            {
                Assert.Equal("save " + (7 - backup), DeviceConfiguration.Load("backup" + backup + ".dcf").DeviceName);
            }
            Assert.False(File.Exists("backup6.dcf"));
        }

        [Fact]
        public void HeadingTypedInAdminModeIsTheSavedDeviceName()
        {
            MainForm form = ShowMainForm();
            TextBox heading = Get<TextBox>(form, "textBoxHeading");
            Assert.True(heading.ReadOnly);
            TurnOnAdminMode(form);
            Assert.False(heading.ReadOnly);

            heading.Focus();
            heading.Text = "Parking";
            Get<Button>(form, "buttonChangeAdminMode").Focus();
            Click(form, "saveCurrentConfigMenuItem_Click");

            Assert.Equal("Parking", DeviceConfiguration.Load("DeviceConfiguration.dcf").DeviceName);
        }

        [Fact]
        public void VirtualRemoteSettingsSaveRelayConfigToConfigFile()
        {
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            bool[] userFieldsShown = null;

            var answer = Answer(f => f is RemoteDeviceRelayConfig, f =>
            {
                userFieldsShown = new[]
                {
                    Get<TextBox>(f, "textBoxUser").Visible, Get<TextBox>(f, "textBoxDescription").Visible,
                    Get<TextBox>(f, "textBoxVisibleIndex").Visible, Get<Panel>(f, "panelExpiry").Visible
                };
                Get<CheckBox>(Get<ButtonRelayConfig>(f, "buttonRelayConfig1"), "checkBoxRelay2").Checked = true;
                Get<CheckBox>(Get<ButtonRelayConfig>(f, "buttonRelayConfig3"), "checkBoxRelay1").Checked = true;
                Get<Button>(f, "buttonOK").PerformClick();
            });
            Click(form, "buttonRemoteSettings_Click");
            answer.Join();

            Assert.Equal(new[] { false, false, false, false }, userFieldsShown);
            // Button 3 has the third nibble, as in the remotes grid.
            Assert.Equal(0x8523, ReadConfigFile().RelayConfig);
        }
    }
}
