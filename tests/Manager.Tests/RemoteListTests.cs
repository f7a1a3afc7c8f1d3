/*
 * Exercises the context-menu actions of the remotes grid with admin mode on. It covers configuring
 * one or several remotes in the relay dialog, the number checks in that dialog, per-remote events,
 * copy and paste across a loaded file, removing from the list only, selecting modified remotes,
 * menu item states and row formatting. Start saves the given remotes, or by default 10, 20 and 30
 * in slots 0 to 2 with numbers 1 to 3, then opens the window and keeps its grid. Select picks rows
 * by serial, and Shown reads the serials in display order. Modal dialogs are handled by an Answer
 * thread set up before the click that opens them and joined afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using RE434_Manager.Logic.Clipboard;
using Xunit;

namespace Manager.Tests
{
    /// <summary>
    /// The remotes grid and its context menu, started with remotes 10, 20 and 30 numbered 1 to 3.
    /// </summary>
    public class RemoteListTests : AppTest
    {
        private MainForm form;
        private DataGridView grid;

        private void Start(params RemoteDeviceUser[] remotes)
        {
            SaveConfiguration("DeviceConfiguration.dcf", remotes.Length > 0 ? remotes : new[] { Remote(10, 0, 1), Remote(20, 1, 2), Remote(30, 2, 3) });
            form = ShowMainForm();
            TurnOnAdminMode(form);
            grid = Get<DataGridView>(form, "dataGridViewDevices");
        }

        private void Select(params uint[] serials)
        {
            SelectRemotes(form, serials);
        }

        private static RemoteDeviceUser User(uint serial)
        {
            return DeviceConfiguration.Instance.FindUser(serial);
        }

        private uint[] Shown()
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => ((RemoteDeviceUser)r.DataBoundItem).SerialNumber).ToArray();
        }

        private static void CheckRelay(Form dialog, int button, int relay, bool check)
        {
            // Reaches the checkbox for the given relay inside the given button's ButtonRelayConfig
            // in the dialog.
            Get<CheckBox>(Get<ButtonRelayConfig>(dialog, "buttonRelayConfig" + button), "checkBoxRelay" + relay).Checked = check;
        }

        [Fact]
        public void ConfiguringOneRemoteSetsItsButtonsAndUserData()
        {
            Start();
            Select(20);
            DateTime expiry = DateTime.Today.AddDays(30);

            var answer = Answer(f => f is RemoteDeviceRelayConfig, f =>
            {
                CheckRelay(f, 1, 1, false);
                CheckRelay(f, 1, 4, true);
                Get<TextBox>(f, "textBoxUser").Text = "Jan";
                Get<TextBox>(f, "textBoxDescription").Text = "Brama";
                Get<CheckBox>(f, "checkBoxExpiryActive").Checked = true;
                Get<DateTimePicker>(f, "dateTimePickerExpiryDate").Value = expiry;
                Get<TextBox>(f, "textBoxVisibleIndex").Text = "7";
                Get<Button>(f, "buttonOK").PerformClick();
            });
            Click(form, "configureDeviceButtonsToolStripMenuItem_Click");
            answer.Join();

            RemoteDeviceUser user = User(20);
            // Button 1 is the low nibble of 0x8421. Turning relay 1 (0x1) off and relay 4 (0x8) on
            // makes that nibble 8, giving 0x8428.
            Assert.Equal(0x8428, user.RemoteDevice.RelayConf);
            Assert.True(user.Modified);
            Assert.Equal("Jan", user.Name);
            Assert.Equal("Brama", user.Description);
            Assert.True(user.Expires);
            Assert.Equal(expiry, user.ExpiryDate.Date);
            Assert.Equal(7, user.VisibleIndex);
            // With number 7, remote 20 moves after 30 (number 3), because the grid is ordered by
            // number.
            Assert.Equal(new uint[] { 10, 30, 20 }, Shown());
            Assert.False(User(10).Modified);
        }

        [Fact]
        public void ConfiguringSeveralRemotesMarksOnlyThoseWhoseButtonsChanged()
        {
            // Remote 30 starts with relay conf 0x0001, unlike the others' 0x8421, so only its
            // buttons change when the dialog applies 0x8421 to all three.
            RemoteDeviceUser other = Remote(30, 2, 3);
            other.RemoteDevice.RelayConf = 0x0001;
            Start(Remote(10, 0, 1), Remote(20, 1, 2), other);
            Select(10, 20, 30);
            bool userBoxEnabled = true;

            var answer = Answer(f => f is RemoteDeviceRelayConfig, f =>
            {
                userBoxEnabled = Get<TextBox>(f, "textBoxUser").Enabled;
                Get<CheckBox>(f, "checkBoxExpiryActive").Checked = true;
                Get<Button>(f, "buttonOK").PerformClick();
            });
            Click(form, "configureDeviceButtonsToolStripMenuItem_Click");
            answer.Join();

            // With several remotes selected, the user box is disabled and names are kept, while
            // the expiry is applied to every remote.
            Assert.False(userBoxEnabled);
            Assert.Equal(new[] { false, false, true }, new[] { User(10).Modified, User(20).Modified, User(30).Modified });
            Assert.All(new uint[] { 10, 20, 30 }, s => Assert.Equal(0x8421, User(s).RemoteDevice.RelayConf));
            Assert.All(new uint[] { 10, 20, 30 }, s => Assert.True(User(s).Expires));
            Assert.Equal(new[] { "User 10", "User 20", "User 30" }, new[] { User(10).Name, User(20).Name, User(30).Name });
        }

        [Fact]
        public void NumberInUseDisablesOk()
        {
            Start();
            Select(10);
            var states = new List<Tuple<bool, string>>();

            var answer = Answer(f => f is RemoteDeviceRelayConfig, f =>
            {
                TextBox number = Get<TextBox>(f, "textBoxVisibleIndex");
                // 2 belongs to remote 20, so OK is disabled and the VisibleIndexInUse error is
                // shown; 1 is 10's own number and 4 is free, so both are accepted.
                foreach (string typed in new[] { "2", "1", "4" })
                {
                    number.Text = typed;
                    states.Add(Tuple.Create(Get<Button>(f, "buttonOK").Enabled, Get<ErrorProvider>(f, "errorProvider1").GetError(number)));
                }
                number.Text = "3";
                Get<Button>(f, "buttonCancel").PerformClick();
            });
            Click(form, "configureDeviceButtonsToolStripMenuItem_Click");
            answer.Join();

            Assert.Equal(Tuple.Create(false, Resource("VisibleIndexInUse")), states[0]);
            Assert.Equal(Tuple.Create(true, ""), states[1]);
            Assert.Equal(Tuple.Create(true, ""), states[2]);
            // Cancel leaves the number at 1 although 3 was typed.
            Assert.Equal(1, User(10).VisibleIndex);
        }

        [Fact]
        public void EnterAppliesTheDialogOnlyWhenOkIsEnabled()
        {
            Start();
            Select(10);
            DialogResult afterNumberInUse = DialogResult.Abort;

            var answer = Answer(f => f is RemoteDeviceRelayConfig, f =>
            {
                // OnKeyPress is protected, so it is called through reflection to send Enter to the
                // form.
                MethodInfo keyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
                TextBox number = Get<TextBox>(f, "textBoxVisibleIndex");
                number.Text = "2";
                keyPress.Invoke(f, new object[] { new KeyPressEventArgs('\r') });
                afterNumberInUse = f.DialogResult;
                number.Text = "4";
                keyPress.Invoke(f, new object[] { new KeyPressEventArgs('\r') });
            });
            Click(form, "configureDeviceButtonsToolStripMenuItem_Click");
            answer.Join();

            // Enter with the number 2 in use does not close the dialog. With 4 it applies, so 10
            // becomes 4 and the others keep 2 and 3.
            Assert.Equal(DialogResult.None, afterNumberInUse);
            Assert.Equal(new ushort[] { 4, 2, 3 }, new[] { User(10).VisibleIndex, User(20).VisibleIndex, User(30).VisibleIndex });
        }

        [Fact]
        public void EventsForRemotesShowsOnlyTheSelectedRemotesEvents()
        {
            DeviceEventLog log = new DeviceEventLog();
            log.AddEvent(new RemoteDeviceEvent(10, 1, 1));
            log.AddEvent(new RemoteDeviceEvent(20, 2, 1));
            log.AddEvent(new RemoteDeviceEvent(30, 3, 1));
            log.Save("log.xml");
            Start();
            Select(10, 30);
            uint[] shown = null;

            var answer = Answer(f => f is EventsForUserForm, f =>
            {
                shown = Get<DataGridView>(f, "dataGridViewEvents").Rows.Cast<DataGridViewRow>()
                    .Select(r => ((RemoteDeviceEvent)r.DataBoundItem).EventNumber).ToArray();
                f.Close();
            });
            Click(form, "viewEventForDeviceToolStripMenuItem_Click");
            answer.Join();

            // Event numbers 1 and 3 are the events of remotes 10 and 30.
            Assert.Equal(new uint[] { 1, 3 }, shown);
        }

        [Fact]
        public void PastedRemotesUpdateKnownSerialsAndAddNewOnes()
        {
            Start();
            User(10).Name = "Jan";
            Select(10, 20);
            // The copy holds 10, now named Jan, and 20. Loading other.dcf then replaces the list
            // with 10 (named Old, number 9) and 40.
            Click(form, "copySelectedDevicesMenuItem_Click");
            RemoteDeviceUser known = Remote(10, 4, 9);
            known.Name = "Old";
            SaveConfiguration("other.dcf", known, Remote(40, 0, 1));
            var answer = AnswerFileDialog(Path.Combine(Dir, "other.dcf"));
            Click(form, "loadDevicesToolStripMenuItem_Click");
            answer.Join();

            Click(form, "pasteSelectedDevicesMenuItem_Click");

            // 10 takes the copied name but keeps number 9 from the list, and 20 is added with its
            // number 2; rows are ordered by number.
            Assert.Equal(new uint[] { 40, 20, 10 }, Shown());
            Assert.Equal("Jan", User(10).Name);
            Assert.Equal(9, User(10).VisibleIndex);
            Assert.Equal("User 20", User(20).Name);
        }

        [Fact]
        public void RemovingFromListOnlyDropsTheSelectedRemotes()
        {
            Start();
            Select(10, 30);

            Click(form, "usuńPilotyTylkoZListyToolStripMenuItem_Click");

            Assert.Equal(new uint[] { 20 }, Shown());
            // The memory status count follows the list, and backup1.dcf holds all three remotes as
            // they were before the removal.
            Assert.Equal(1, DeviceConfiguration.Instance.MemoryStatus.DeviceCount);
            Assert.Equal(3, DeviceConfiguration.Load("backup1.dcf").Users.Count);
        }

        [Fact]
        public void SelectModifiedSelectsExactlyTheModifiedRemotes()
        {
            RemoteDeviceUser modified = Remote(30, 2, 3);
            modified.Modified = true;
            Start(Remote(10, 0, 1), Remote(20, 1, 2), modified);
            Select(10, 20);

            Click(form, "zaznaczZmodyfikowaneToolStripMenuItem_Click");

            // The earlier selection of 10 and 20 is replaced by 30 alone.
            Assert.Equal(new uint[] { 30 }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => ((RemoteDeviceUser)r.DataBoundItem).SerialNumber));
        }

        [Fact]
        public void MenuItemsFollowTheSelectionAndMasterOffersReset()
        {
            // Remote 20 is the master; its slot in the receiver (0) differs from its row (1).
            Start(Remote(10, 1, 1), Remote(20, 0, 2));
            DeviceConfiguration.Instance.MasterDeviceIndex = 0;
            ContextMenuStrip menu = Get<ContextMenuStrip>(form, "contextMenuStripDevices");
            ToolStripMenuItem configure = Get<ToolStripMenuItem>(form, "configureDeviceButtonsToolStripMenuItem");
            ToolStripMenuItem master = Get<ToolStripMenuItem>(form, "setAsMasterMenuItem");
            var seen = new List<string>();
            foreach (uint[] selection in new[] { new uint[0], new uint[] { 10 }, new uint[] { 20 }, new uint[] { 10, 20 } })
            {
                Select(selection);
                // The menu is shown so it can set its items for the current selection before they
                // are read.
                menu.Show(grid, new Point(10, 10));
                seen.Add(configure.Enabled + " " + master.Enabled + " " + (master.Text == Resource("ResetAsMaster") ? "reset" : "set"));
                menu.Close();
            }

            // With nothing selected, both items are off. With one remote, both are on, and the
            // item reads reset only for 20, the master by slot. With two remotes, master is off.
            Assert.Equal(new[] { "False False set", "True True set", "True True reset", "True False set" }, seen);
        }

        [Fact]
        public void GridShowsMasterBoldAndModifiedLightBlue()
        {
            RemoteDeviceUser modified = Remote(30, 2, 3);
            modified.Modified = true;
            Start(Remote(10, 0, 1), Remote(20, 1, 2), modified);
            DeviceConfiguration.Instance.MasterDeviceIndex = 1;
            var styles = new Dictionary<int, DataGridViewCellStyle>();
            // Keeps the last style formatted for each row; DrawToBitmap paints the grid so that
            // the event fires.
            grid.CellFormatting += (s, e) => styles[e.RowIndex] = e.CellStyle;

            grid.DrawToBitmap(new Bitmap(grid.Width, grid.Height), new Rectangle(0, 0, grid.Width, grid.Height));

            // Row 1 is remote 20, whose slot 1 equals master index 1, so it is bold; row 2, the
            // modified remote 30, is light blue.
            Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => styles[i].Font.Bold));
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => styles[i].BackColor == Color.LightBlue));
        }
    }
}
