using System;
using System.Drawing;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using RE434_Manager.UI;
using RE434_Manager.UI.Filters;
using Xunit;

namespace Manager.Tests
{
    public class DialogTests : AppTest
    {
        private static void EnterPin(MainForm form, string pin)
        {
            Answer(f => f is PinCodeForm, f =>
            {
                Get<TextBox>(f, "textBoxPin").Text = pin;
                Get<Button>(f, "buttonOK").PerformClick();
            });
            Click(form, "buttonInputPin_Click");
        }

        private static bool AdminControlsShown(MainForm form)
        {
            return Get<Button>(form, "buttonLearnDevice").Visible && Get<GroupBox>(form, "groupBoxRelayConfig").Visible
                && Get<ToolStripMenuItem>(form, "preferencesToolStripMenuItem").Available;
        }

        [Fact]
        public void AdminModeNeedsThePinAndASecondClickTurnsItOff()
        {
            MainForm form = ShowMainForm();

            EnterPin(form, "admin");
            Assert.False(AdminControlsShown(form));
            Assert.Contains(Resource("AdminPasswordIncorrect"), Get<RichTextBox>(form, "richTextBox1").Text);

            EnterPin(form, "Admin");
            Assert.True(AdminControlsShown(form));

            Click(form, "buttonInputPin_Click");
            Assert.False(AdminControlsShown(form));
            Assert.False(Get<Button>(form, "buttonPairDevices").Visible);
        }

        [Fact]
        public void ChangedPinIsSavedAndTurnsAdminModeOn()
        {
            MainForm form = ShowMainForm();
            TurnOnAdminMode(form);
            bool openAfterDifferentEntries = false;
            string reason = null;
            Answer(f => f is ChangePinCodeForm, f =>
            {
                Get<TextBox>(f, "textBoxNew").Text = "1234";
                Get<TextBox>(f, "textBoxRepeat").Text = "4321";
                Get<Button>(f, "buttonOK").PerformClick();
                openAfterDifferentEntries = f.Visible && f.DialogResult == DialogResult.None;
                reason = Get<Label>(f, "labelError").Text;
                Get<TextBox>(f, "textBoxRepeat").Text = "1234";
                Get<Button>(f, "buttonOK").PerformClick();
            });

            Click(form, "buttonChangePIN_Click");

            Assert.True(openAfterDifferentEntries);
            Assert.NotEmpty(reason);
            Assert.Equal(Common.GetHash("1234"), DeviceConfiguration.Load("DeviceConfiguration.dcf").PasswordHash);
            Click(form, "buttonInputPin_Click");
            EnterPin(form, "1234");
            Assert.True(AdminControlsShown(form));
        }

        [Fact]
        public void RelayPanelShowsTheLoadedConfigurationAndTakesTheUsersEdits()
        {
            DeviceConfiguration saved = new DeviceConfiguration();
            saved.AdditionalDeviceConfig = 0xFD;
            saved.RelayConfig.SetRelayFunction(Relay.Relay2, 30);
            saved.Save("DeviceConfiguration.dcf");
            MainForm form = ShowMainForm();
            RelayConfigControl relay1 = Get<RelayConfigControl>(form, "relayConfigControl1");
            RelayConfigControl relay2 = Get<RelayConfigControl>(form, "relayConfigControl2");

            Assert.True(relay2.DoubleClickActivation);
            Assert.False(relay1.DoubleClickActivation);
            Assert.Equal(30, relay2.RelayTime);
            Assert.Equal(0xFD, DeviceConfiguration.Instance.AdditionalDeviceConfig);

            TurnOnAdminMode(form);
            Get<TextBox>(relay1, "textBoxName").Text = "Brama";
            Get<NumericUpDown>(relay1, "numericUpDownTime").Value = 25;
            Get<CheckBox>(relay1, "checkBoxDoubleClick").Checked = true;
            Get<CheckBox>(relay2, "checkBoxDoubleClick").Checked = false;

            Assert.Equal("Brama", DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay1));
            Assert.Equal(25, DeviceConfiguration.Instance.RelayConfig.GetRelayFunction(Relay.Relay1));
            Assert.Equal(0xFE, DeviceConfiguration.Instance.AdditionalDeviceConfig);
        }

        [Fact]
        public void FilterHidesEventsAndRemotesWhileItIsOn()
        {
            MainForm form = ShowMainForm();
            AddUser(1, "Anna", 0x1111);
            AddUser(2, "Jan", 0x2222);
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(1, 1, 1));
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(2, 2, 2));
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(1, 3, 1) { EventTime = DateTime.Today.AddDays(-3) });
            FilterUser filter = Get<FilterUser>(form, "eventFilter1");

            Get<CheckBox>(filter, "checkBoxActive").Checked = true;
            Get<CheckBox>(filter, "checkBoxOutput2").Checked = false;

            Assert.Equal(new uint[] { 1 }, EventNumbers());
            Assert.Equal("Anna", Assert.Single(DeviceConfiguration.Instance.Users).Name);

            Get<CheckBox>(filter, "checkBoxOutput2").Checked = true;
            Get<TextBox>(filter, "textBoxText").Text = "JAN";
            Assert.Equal(new uint[] { 2 }, EventNumbers());
            Assert.Equal("Jan", Assert.Single(DeviceConfiguration.Instance.Users).Name);

            Get<CheckBox>(filter, "checkBoxActive").Checked = false;
            Assert.Equal(new uint[] { 1, 2, 3 }, EventNumbers());
            Assert.Equal(2, DeviceConfiguration.Instance.Users.Count);
        }

        private static uint[] EventNumbers()
        {
            uint[] numbers = new uint[DeviceEventLog.Instance.Events.Count];
            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = DeviceEventLog.Instance.Events[i].EventNumber;
            }
            return numbers;
        }

        [Fact]
        public void AboutShowsTheLogoAndTheVersion()
        {
            MainForm form = ShowMainForm();
            Image logo = null;
            string version = null;
            Answer(f => f is AboutBox, f =>
            {
                logo = Get<PictureBox>(f, "pictureBoxLogo").Image;
                version = Get<Label>(f, "labelVersion").Text;
                f.Close();
            });

            Click(form, "aboutToolStripMenuItem_Click");

            Assert.NotNull(logo);
            Assert.Contains(typeof(MainForm).Assembly.GetName().Version.ToString(), version);
        }
    }
}
