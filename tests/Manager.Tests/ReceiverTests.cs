/*
 * Drives receiver jobs end to end. A test either builds a CommandManager on its own pumped port or
 * starts the main window and clicks its handlers. It then checks the receiver's state (Remotes,
 * Key, MasterIndex, its log) and the program's DeviceConfiguration.Instance and event log. Work
 * the receiver must do during a blocking click, such as presses in learn mode or a break request,
 * runs on a separate thread that watches the receiver and queues clicks with BeginInvoke. Failures
 * come from Receiver.Silent or CorruptNextReply, with retries declined through
 * AnswerEveryMessageBox.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RE434_Manager;
using RE434_Manager.Logic;
using Xunit;

namespace Manager.Tests
{
    /// <summary>
    /// The receiver jobs, through CommandManager and SerialCommunication on the stand-in's port.
    /// </summary>
    public class ReceiverTests : ReceiverTest
    {
        [Fact]
        public void ReadDeviceStatusFillsAnEmptyConfigurationFromTheReceiver()
        {
            DeviceConfiguration.Instance = new DeviceConfiguration();
            CommandManager manager = new CommandManager(new SerialCommunication(Pumped(new SerialPort(Receiver.LinkPath))));
            RelayConfig relays = new RelayConfig();
            relays.SetRelayFunction(Relay.Relay2, 25);
            // The relay config and master index are written with the manager's own commands, so
            // the read below checks both directions.
            Assert.True(manager.SetRelayConfig(relays));
            Assert.True(manager.SetMasterDeviceIndex(1));
            Receiver.Store(0x0ABCDEF1, 0x8421);
            Receiver.Store(22, 0x0012);
            // A separate empty configuration. The read must bring in the two stored remotes in
            // storage order, each one's relay conf, and the relay function and master index
            // written above.
            DeviceConfiguration read = new DeviceConfiguration();

            Assert.True(manager.ReadDeviceStatus(read));

            Assert.Equal(new uint[] { 0x0ABCDEF1, 22 }, read.Users.Select(u => u.SerialNumber).ToArray());
            Assert.Equal(0x0012, read.FindUser(22).RemoteDevice.RelayConf);
            Assert.Equal(25, read.RelayConfig.GetRelayFunction(Relay.Relay2));
            Assert.Equal(1, read.MasterDeviceIndex);
        }

        [Fact]
        public void StartSwitchesTheReceiverToNormalMode()
        {
            StartProgram();

            // Only starting the window is needed; its start sends the mode command.
            Assert.Contains("receiver: mode normal", ReceiverLog.ToString());
            Assert.False(Receiver.LearnMode);
        }

        [Fact]
        public void LearningTakesRemotesPressedTwice()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            // Once the receiver is in learn mode, presses 1001 and 2002 with two buttons each and
            // 3003 with one button, then queues the end click on the UI thread.
            Thread remotes = new Thread(delegate ()
            {
                while (!Receiver.LearnMode)
                {
                    Thread.Sleep(10);
                }
                Thread.Sleep(300);
                foreach (uint serial in new uint[] { 1001, 2002 })
                {
                    Receiver.Press(serial, 1);
                    Thread.Sleep(300);
                    Receiver.Press(serial, 2);
                    Thread.Sleep(300);
                }
                Receiver.Press(3003, 1);
                Thread.Sleep(300);
                form.BeginInvoke(new Action(delegate () { Click(form, "buttonEndLearnDevice_Click"); }));
            });
            remotes.Start();

            // The asserts below rely on this click returning only after the queued end click has
            // been handled.
            Click(form, "buttonLearnDevice_Click");

            Assert.False(Receiver.LearnMode);
            // 3003 was pressed only once and is missing. The two learnt remotes get 0x8421, are
            // marked modified and are numbered 1 and 2 in learning order.
            Assert.Equal(new uint[] { 1001, 2002 }, DeviceConfiguration.Instance.Users.Select(u => u.SerialNumber).ToArray());
            Assert.All(DeviceConfiguration.Instance.Users, u => Assert.Equal(0x8421, u.RemoteDevice.RelayConf));
            Assert.All(DeviceConfiguration.Instance.Users, u => Assert.True(u.Modified));
            Assert.Equal(new ushort[] { 1, 2 }, DeviceConfiguration.Instance.Users.Select(u => u.VisibleIndex).ToArray());
            Assert.Contains(Resource("MessageLearntRemote"), Log(form));
        }
    
        /// <summary>
        /// Adds a remote to the shared configuration by merging on serial, as learning does, then
        /// renumbers the list. Returns the user so a test can name it or set its expiry.
        /// </summary>
        private static RemoteDeviceUser Learnt(uint serial, ushort relayConf)
        {
            RemoteDeviceUser user = DeviceConfiguration.Instance.AddWithMerge(new RemoteDevice { SerialNumber = serial, RelayConf = relayConf });
            DeviceConfiguration.Instance.Users.AssignAutomaticNumbers();
            return user;
        }

        [Fact]
        public void WriteDeviceStatusRewritesTheRemotesOnlyWhenTheListDiffers()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            // Remote 99 is on the receiver but not in the list, so the first write sees differing
            // lists and clears the memory before storing 20 and then 10.
            Receiver.Store(99, 0x1111);
            Learnt(20, 0x0012);
            Learnt(10, 0x8421);
            DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay1, 25);
            DeviceConfiguration.Instance.MasterDeviceIndex = 1;
            DeviceConfiguration.Instance.AdditionalDeviceConfig = 0xFB;

            Click(form, "buttonSetAllDevices_Click");

            Assert.Equal(new uint[] { 20, 10 }, Receiver.Remotes.Select(r => r.Serial).ToArray());
            Assert.Equal(0x0012, Receiver.Remotes[0].RelayConf);
            Assert.Equal(DeviceConfiguration.Instance.RelayConfig.ConfigBytes, Receiver.RelayConfig);
            Assert.Equal(1, Receiver.MasterIndex);
            Assert.Equal(0xFB, Receiver.AdditionalConfig);
            Assert.Equal(1, Count("ClearMemory"));

            // Only a relay function changes before the second write. The counts show no second
            // ClearMemory and no further StoreDevice beyond the first write's two; only the new
            // relay config is sent.
            DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay4, 7);
            Click(form, "buttonSetAllDevices_Click");

            Assert.Equal(DeviceConfiguration.Instance.RelayConfig.ConfigBytes, Receiver.RelayConfig);
            Assert.Equal(1, Count("ClearMemory"));
            Assert.Equal(2, Count("StoreDevice"));
            Assert.True(Get<GroupBox>(form, "deviceStatusGroupBox").Enabled);
        }

        [Fact]
        public void ReadDeviceStatusKeepsKnownNamesAndDownloadsAnUnchangedListOnce()
        {
            MainForm form = StartProgram();
            // Remote 10 is known by name. The receiver holds 30, and 10 with another relay conf,
            // and gets the additional config byte and a relay config through the window's own
            // manager.
            Learnt(10, 0x8421).Name = "Anna";
            Receiver.Store(30, 0x0001);
            Receiver.Store(10, 0x0042);
            CommandManager manager = Manager(form);
            manager.SetAdditionalConfigByte(0xF7);
            RelayConfig relays = new RelayConfig();
            relays.SetRelayFunction(Relay.Relay2, 50);
            manager.SetRelayConfig(relays);

            Click(form, "buttonReadDeviceStatus_Click");

            // Sorted here so that the check does not depend on the list's order.
            Assert.Equal(new uint[] { 30, 10 }, DeviceConfiguration.Instance.Users.Select(u => u.SerialNumber).OrderByDescending(s => s).ToArray());
            Assert.Equal("Anna", DeviceConfiguration.Instance.FindUser(10).Name);
            Assert.Equal(0x0042, DeviceConfiguration.Instance.FindUser(10).RemoteDevice.RelayConf);
            Assert.Equal(0xF7, DeviceConfiguration.Instance.AdditionalDeviceConfig);
            Assert.Equal(50, Get<RE434_Manager.UI.RelayConfigControl>(form, "relayConfigControl2").RelayTime);
            Assert.True(Get<RE434_Manager.UI.RelayConfigControl>(form, "relayConfigControl4").DoubleClickActivation);
            // One GetDevice for each stored remote on the first read.
            Assert.Equal(2, Count("GetDevice"));

            // The second read fetches no remote again because the list is unchanged, and it logs
            // that the list is up to date.
            Click(form, "buttonReadDeviceStatus_Click");

            Assert.Equal(2, Count("GetDevice"));
            Assert.Contains(Resource("MessageDeviceListUpToDate"), Log(form));
        }

        [Theory]
        [InlineData(DialogResult.No, 2)]
        [InlineData(DialogResult.Yes, 0)]
        public void EraseAsksAndThenEmptiesTheReceiverAfterABackup(DialogResult answer, int remotesLeft)
        {
            MainForm form = StartProgram();
            Receiver.Store(10, 0x8421);
            Receiver.Store(20, 0x8421);
            // Answered before the click. No leaves both remotes and writes no backup; Yes writes
            // backup1.dcf and then erases.
            AnswerMessageBox(answer);

            Click(form, "buttonErase_Click");

            Assert.Equal(remotesLeft, Receiver.Remotes.Count);
            Assert.Equal(answer == DialogResult.Yes, System.IO.File.Exists("backup1.dcf"));
        }

        [Fact]
        public void PairingSendsANewKeyThatLaterCommandsUseAndKeepsTheOldOneWhenUnanswered()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);

            Click(form, "buttonPairDevices_Click");

            // Cloned, so later changes to the instance's array cannot change the expected key.
            uint[] key = (uint[])DeviceConfiguration.Instance.CipherCode.Clone();
            Assert.Equal(key, Receiver.Key);
            Assert.NotEqual(new uint[4], key);
            // The new key is also saved to DeviceConfiguration.dcf, and a firmware query made with
            // it gets the receiver's answer of 100.
            Assert.Equal(key, DeviceConfiguration.Load("DeviceConfiguration.dcf").CipherCode);
            Assert.Equal(100, Manager(form).GetFirmwareVersion());

            // Pairing again with an unanswering receiver, retries declined, keeps the old key on
            // both sides.
            Receiver.Silent = true;
            AnswerEveryMessageBox(DialogResult.No);
            Click(form, "buttonPairDevices_Click");

            Assert.Equal(key, DeviceConfiguration.Instance.CipherCode);
            Assert.Equal(key, Receiver.Key);
        }

        [Fact]
        public void RemovingRemotesTakesThemFromTheReceiverAndTheList()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            Learnt(10, 0x8421);
            Learnt(20, 0x8421);
            // Only 10 is on the receiver. Removing 20 there fails, so 20 stays in the list and the
            // failure is logged, while 10 goes from both.
            Receiver.Store(10, 0x8421);
            Application.DoEvents();
            SelectRemotes(form, 10, 20);
            AnswerEveryMessageBox(DialogResult.No);

            Click(form, "removeSelectedDeviceToolStripMenuItem_Click");

            Assert.Empty(Receiver.Remotes);
            Assert.Equal(20u, Assert.Single(DeviceConfiguration.Instance.Users).SerialNumber);
            Assert.Contains(Resource("MessageRemoveRemoteDeviceFailed"), Log(form));
        }

        [Fact]
        public void WritingSelectedRemotesStoresThemAndClearsTheirMark()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            RemoteDeviceUser written = Learnt(10, 0x0042);
            RemoteDeviceUser other = Learnt(20, 0x8421);
            Application.DoEvents();
            // Only 10 is selected: it alone is stored with its own relay conf and loses its
            // Modified mark, while 20 keeps its mark.
            SelectRemotes(form, 10);

            Click(form, "writeDevicesToolStripMenuItem_Click");

            Assert.Equal(0x0042, Assert.Single(Receiver.Remotes).RelayConf);
            Assert.False(written.Modified);
            Assert.True(other.Modified);
        }

        [Fact]
        public void SetAsMasterSetsAndOnTheMasterResetsTheIndexOnTheReceiver()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            Learnt(10, 0x8421);
            Learnt(20, 0x8421);
            Application.DoEvents();
            // 20 was added second, so the receiver gets index 1. A second click on the remote that
            // is now master resets the index, which the receiver shows as 0xFFFF.
            SelectRemotes(form, 20);

            Click(form, "setAsMasterMenuItem_Click");
            Assert.Equal(1, Receiver.MasterIndex);

            Click(form, "setAsMasterMenuItem_Click");
            Assert.Equal(0xFFFF, Receiver.MasterIndex);
        }

        [Fact]
        public void VirtualRemoteRunsItsButtonsRelaysAsAnEventByThePc()
        {
            MainForm form = StartProgram();

            Click(form, "buttonRemote2_Click");
            Click(form, "buttonRemote3_Click");

            // Relays are recorded as a mask: button 2 gives 2 and button 3 gives 4. The events
            // arrive through the pump, so the log is awaited; they carry the name "PC", and row 0
            // is the button 2 event.
            Assert.Equal(new[] { 2, 4 }, Receiver.Events.Select(e => (int)e.Relays).ToArray());
            Assert.True(WaitFor(() => DeviceEventLog.Instance.Events.Count == 2));
            RemoteDeviceEvent shown = (RemoteDeviceEvent)Get<DataGridView>(form, "dataGridViewEvents").Rows[0].DataBoundItem;
            Assert.Equal("PC", shown.UserName);
            Assert.Equal("Wyjście 2 ", shown.StartedRelaysText);
        }

        [Fact]
        public void APressOfAStoredRemoteAddsAnEventRow()
        {
            MainForm form = StartProgram();
            Learnt(10, 0x8421).Name = "Anna";
            Receiver.Store(10, 0x8421);

            // Press returns false for serial 77, which is not stored and adds no event. The event
            // for stored remote 10 shows the name given in the list and relay 1.
            Assert.False(Receiver.Press(77, 1));
            Assert.True(Receiver.Press(10, 1));

            Assert.True(WaitFor(() => Get<DataGridView>(form, "dataGridViewEvents").Rows.Count == 1));
            RemoteDeviceEvent shown = (RemoteDeviceEvent)Get<DataGridView>(form, "dataGridViewEvents").Rows[0].DataBoundItem;
            Assert.Equal("Anna", shown.UserName);
            Assert.Equal("Wyjście 1 ", shown.StartedRelaysText);
        }

        [Fact]
        public void StoredEventsTheLogLacksAreFetchedOnceAndSortedIn()
        {
            // Three events are on the receiver before the start, and event 2 is then put into the
            // log by hand.
            Receiver.Store(10, 0x8421);
            Receiver.Press(10, 1);
            Receiver.Press(10, 2);
            Receiver.Press(10, 3);
            MainForm form = StartProgram();
            DeviceEventLog.Instance.AddEvent(new RemoteDeviceEvent(10, 2, 2));
            // The private nextEventRetrieval field is set, as a long, to the current tick count
            // before the timer tick is clicked.
            typeof(MainForm).GetField("nextEventRetrieval", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, (long)Environment.TickCount);
            System.Collections.Generic.List<bool> busy = new System.Collections.Generic.List<bool>();
            // Records each BusyChanged value in the order it is raised.
            Manager(form).BusyChanged += busy.Add;

            Click(form, "retrieveEventsTimer_Tick");

            // Only 1 and 3 are fetched, with one GetEventById each, and they are sorted in around
            // event 2.
            Assert.Equal(new uint[] { 1, 2, 3 }, DeviceEventLog.Instance.Events.Select(e => e.EventNumber).ToArray());
            Assert.Equal(2, Count("GetEventById"));
            // Busy from the first command to the end of the fetching, not between commands.
            Assert.Equal(new[] { false }, busy.SkipWhile(b => b).ToArray());

            // Nothing is missing now, so no further GetEventById is sent.
            Click(form, "buttonGetMissingEvents_Click");

            Assert.Equal(3, DeviceEventLog.Instance.Events.Count);
            Assert.Equal(2, Count("GetEventById"));
        }

        [Fact]
        public void AnExpiredRemoteLosesItsRelaysOnceAndKeepsThemWhenTheWriteFails()
        {
            MainForm form = StartProgram();
            RemoteDeviceUser user = Learnt(10, 0x8421);
            user.Expires = true;
            user.ExpiryDate = DateTime.Now.AddMinutes(-1);
            Receiver.Store(10, 0x8421);

            // Two ticks: one StoreDevice zeroes the expired remote's relay conf on the receiver
            // and in the list, and the second tick writes nothing.
            Click(form, "deviceExpiryTimer_Tick");
            Click(form, "deviceExpiryTimer_Tick");

            Assert.Equal(0, Receiver.Remotes[0].RelayConf);
            Assert.Equal(0, user.RemoteDevice.RelayConf);
            Assert.Equal(1, Count("StoreDevice"));

            RemoteDeviceUser failing = Learnt(20, 0x8421);
            failing.Expires = true;
            failing.ExpiryDate = DateTime.Now.AddMinutes(-1);
            Receiver.Silent = true;
            AnswerEveryMessageBox(DialogResult.No);

            // The write for 20 gets no answer and the retry is declined, so its relays stay in the
            // list.
            Click(form, "deviceExpiryTimer_Tick");

            Assert.Equal(0x8421, failing.RemoteDevice.RelayConf);
        }

        [Fact]
        public void BreakStopsALongWriteAfterTheCurrentRemote()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            for (uint serial = 1; serial <= 6; serial++)
            {
                Learnt(serial, 0x8421);
            }
            // Queues the break click as soon as the first remote is on the receiver.
            Thread breaker = new Thread(delegate ()
            {
                while (Receiver.Remotes.Count == 0)
                {
                    Thread.Sleep(5);
                }
                form.BeginInvoke(new Action(delegate () { Click(form, "buttonBreakCurrentAction_Click"); }));
            });
            breaker.Start();

            Click(form, "buttonSetAllDevices_Click");

            // The write stops after the remote in progress, so one or two of the six remotes reach
            // the receiver, and the break flag is reset afterwards.
            Assert.InRange(Receiver.Remotes.Count, 1, 2);
            Assert.False(Manager(form).BreakCurrentOperation);
        }

        [Fact]
        public void BreakEndsLearningAndTheNextReadRunsWhole()
        {
            MainForm form = StartProgram();
            TurnOnAdminMode(form);
            Receiver.Store(11, 0x8421);
            Receiver.Store(22, 0x0012);
            // Waits for learn mode, then queues a break instead of the end click.
            Thread breaker = new Thread(delegate ()
            {
                while (!Receiver.LearnMode)
                {
                    Thread.Sleep(10);
                }
                Thread.Sleep(300);
                form.BeginInvoke(new Action(delegate () { Click(form, "buttonBreakCurrentAction_Click"); }));
            });
            breaker.Start();

            Click(form, "buttonLearnDevice_Click");
            Assert.False(Receiver.LearnMode);
            // The read after the break is not cut short: both stored remotes arrive.
            Click(form, "buttonReadDeviceStatus_Click");

            Assert.Equal(new uint[] { 11, 22 }, DeviceConfiguration.Instance.Users.Select(u => u.SerialNumber).ToArray());
        }

        [Fact]
        public void ReceivedBytesAreLoggedWhenAskedFor()
        {
            // Adds OutputReceivedBytes to the config.xml written by the base class.
            System.IO.File.WriteAllText("config.xml", System.IO.File.ReadAllText("config.xml")
                .Replace("</Config>", "<OutputReceivedBytes>true</OutputReceivedBytes></Config>"));
            MainForm form = StartProgram();

            Manager(form).GetFirmwareVersion();

            // The reply bytes appear in the log as decimal numbers separated by spaces.
            Assert.Contains("Received bytes: 192 192 9 ", Log(form));
        }

        [Fact]
        public void AnUnansweredCommandIsRetriedAndTheJobLogsItsFailure()
        {
            MainForm form = StartProgram();
            Receiver.Silent = true;
            AnswerEveryMessageBox(DialogResult.No);

            Click(form, "buttonReadDeviceStatus_Click");

            // Five tries of the same command reach the receiver before the job gives up. It then
            // logs that reading the memory status failed and enables the group box again.
            Assert.Equal(5, Count("silent: GetFirmwareVersion"));
            Assert.Contains(Resource("MessageGetMemoryStatusFailed"), Log(form));
            Assert.True(Get<GroupBox>(form, "deviceStatusGroupBox").Enabled);
        }

        [Fact]
        public void AReplyWithAWrongChecksumIsIgnoredAndTheRetrySucceeds()
        {
            MainForm form = StartProgram();
            // The first reply is corrupted and ignored, and the second try is answered, so the
            // receiver logs two GetFirmwareVersion commands.
            Receiver.CorruptNextReply = true;

            Assert.Equal(100, Manager(form).GetFirmwareVersion());
            Assert.Equal(2, Count("GetFirmwareVersion"));
        }
    }
}
