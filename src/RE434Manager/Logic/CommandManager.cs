/*
 * Drives a remote receiver over a serial link. Each public request builds a command payload and
 * passes it through a retry loop. That loop puts an advancing transmission key in front of the
 * payload, sends it, and polls until a matching reply lands in the shared receivedTransmission
 * slot. The request then reads its result from that reply. Replies, learnt remotes and raw bytes
 * arrive through handlers attached to the SerialCommunication events in the constructor; device
 * events are raised through DeviceEvent and taken out of the slot so they cannot answer a wait.
 * Because every request overwrites the same slot, a caller must read the reply before sending the
 * next command, and long jobs such as ReadDeviceStatus, WritesDeviceStatus and GetAllDevices chain
 * many requests and compare checksums to sync only what differs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using RE434Manager.Logic.Communication;
using RE434Manager.Properties;
using RE434Manager.Logic.AccessControl;
using System.Diagnostics;
using RE434Manager.Logic.ProjectManagement;

namespace RE434Manager.Logic
{
    ///<summary>
    /// This class simplifies sending commands to the device on the application protocol level.
    ///</summary>
    public class CommandManager
    {
        public delegate void DeviceEventDelegate(RemoteDeviceEvent devEvent);
        /// <summary>
        /// Carries a device event together with the lowest and highest stored event ids that
        /// CheckTransmission reads from the event transmission.
        /// </summary>
        public delegate void DeviceEventReceivedDelegate(RemoteDeviceEvent devEvent,
                                                        uint lowestStoredEventId,
                                                        uint highestStoredEventId);
        public delegate void BoolDelegate(bool value);
        public delegate void VoidDelegate();

        /// <summary>
        /// Error index for the master device
        /// </summary>
        public static ushort ErrorIndex = 0xFFFF;
        public static ushort EventCacheSize = 0x100;

        /// <summary>
        /// Default number of sends per attempt. Each retry moves the transmission key further, so
        /// one failed five-try attempt moves it by 1 + 4 × 10 = 41.
        /// </summary>
        const int allowedTries = 5;


        /// <summary>
        /// Milliseconds WaitTimeout polls for a reply. receiveTimeoutChecksum is added on top only
        /// for GetDevicesChecksum, giving 2700 ms there.
        /// </summary>
        readonly int receiveTimeout = 700;
        readonly int receiveTimeoutChecksum = 2000;

        /// <summary>
        /// Learning ends after this many milliseconds without a newly learnt remote, and each
        /// learnt remote restarts the window.
        /// </summary>
        readonly int learnDevicesTimeout = 60000;
        /// <summary>
        /// Longest gap, in the same tick units, allowed between the two receptions that confirm one
        /// remote during learning. It is static and public, so it applies to every instance.
        /// </summary>
        public static uint LearnDeviceTimeout = 5000;

        /// <summary>
        /// When above zero, LearnDevices adds this many copies with shifted serial numbers instead
        /// of the confirmed remote itself.
        /// </summary>
        int learnRandomRemoteCount = 0;

        /// <summary>
        /// Backing field for Busy. Set it through the property so that BusyChanged fires.
        /// </summary>
        bool busy;

        /// <summary>
        /// Keeps the LearnDevices loop running. CancelLearnDevice clears it so learning ends at the
        /// next poll.
        /// </summary>
        bool LearnDeviceMode;

        /// <summary>
        /// Checked between steps by GetAllDevices, WritesDeviceStatus and RetrieveMissingEvents.
        /// Each of them resets it to false when it stops on it, so the next job does not stop at
        /// once.
        /// </summary>
        bool breakCurrentOperation;
        /// <summary>
        /// Determines if the current lenghty operation should be aborted
        /// </summary>
        public bool BreakCurrentOperation
        {
            get { return breakCurrentOperation; }
            set { breakCurrentOperation = value; }
        }

        public bool Busy
        {
            get { return busy; }
            // Raises BusyChanged on every assignment, even when the value does not change, so
            // listeners can receive the same value twice in a row.
            private set
            {
                busy = value;
                if (BusyChanged != null) { BusyChanged(busy); }
            }
        }

        /// <summary>
        /// Null when no port is available. Most public methods then return their failure value
        /// without sending anything.
        /// </summary>
        SerialCommunication comm = null;
        /// <summary>
        /// Single reply slot shared by every command. The receive handler overwrites it, the send
        /// loop nulls it before each send, and the command methods read their results from it
        /// afterwards.
        /// </summary>
        Transmission receivedTransmission;
        /// <summary>
        /// Grows with every received transmission. Only its last entry is read, to skip an
        /// immediate repeat of the same transmission.
        /// </summary>
        List<Transmission> previousTransmissions = null;
        /// <summary>
        /// Set by the Keeloq receive handler, then read and nulled by the LearnDevices loop.
        /// </summary>
        RemoteDevice receivedRemoteDevice = null;

        /// <summary>
        /// Device event event
        /// </summary>
        public event DeviceEventReceivedDelegate DeviceEvent;

        public event BoolDelegate BusyChanged;

        /// <summary>
        /// Progress report event (status for the user)
        /// </summary>
        public event MainForm.StringDelegate ProgressReportEvent;

        void OnProgressReport(string text)
        {
            if (ProgressReportEvent != null) { ProgressReportEvent(text); }
        }

        /// <summary>
        /// With a null comm nothing is attached and SwitchMode returns false, so the instance sends
        /// nothing. Otherwise the receiver is put into Daimonion mode, the same mode LearnDevices
        /// restores when it finishes.
        /// </summary>
        public CommandManager(SerialCommunication comm)
        {
            this.comm = comm;
            previousTransmissions = new List<Transmission>();
            //Attach to handle transmission receive
            if (comm != null)
            {
                // KeeloqReceived feeds learning, TransmissionReceived feeds command replies and
                // device events, and DataReceived only produces progress text.
                comm.TransmissionReceived += new TransmissionEvent(comm_TransmissionReceived);
                comm.KeeloqReceived += new KeeloqEvent(comm_KeeloqReceived);
                comm.DataReceived += new DataReceivedEvent(comm_DataReceived);
            }
            SwitchMode(ReceiverMode.Daimonion);
        }

        /// <summary>
        /// Reports raw incoming bytes as decimal numbers followed by spaces. For example, bytes 1
        /// and 255 give "Received bytes: 1 255 " with a trailing space.
        /// </summary>
        void comm_DataReceived(List<byte> bytes)
        {
            var sb = new StringBuilder("Received bytes: ");
            foreach (var t in bytes)
            {
                sb.Append(t.ToString() + " ");
            }
            if(ProgressReportEvent != null)
            {
                ProgressReportEvent(sb.ToString());
            }
        }

        /// <summary>
        /// Only stores the remote. LearnDevices polls this field.
        /// </summary>
        void comm_KeeloqReceived(RemoteDevice device)
        {
            receivedRemoteDevice = device;
        }

        /// <summary>
        /// Stores every reply in the shared slot first, so a waiting command can see it. If the
        /// reply is not an Equals repeat of the last recorded transmission and CheckTransmission
        /// handles it as a device event, the slot is cleared again so the event cannot be taken for
        /// a command reply. A repeated event is not raised again, but it stays in the slot until
        /// the next reply or send overwrites it.
        /// </summary>
        void comm_TransmissionReceived(Transmission transmission)
        {
            receivedTransmission = transmission;
            //Typically transmission is sent two times, we don't want to get informed twice about the same transmission
            if (previousTransmissions.Count == 0 || !receivedTransmission.Equals(previousTransmissions[previousTransmissions.Count - 1]))
            {
                if (CheckTransmission(transmission))
                {
                    previousTransmissions.Add(receivedTransmission);
                    receivedTransmission = null;
                }
            }
            // Appended whether or not it was an event, so the next repeat check compares against
            // this transmission.
            previousTransmissions.Add(transmission);
        }

        /// <summary>
        /// Only Event transmissions are handled here. Bytes 4-7 and 8-11 of the received frame are
        /// read as the lowest and highest stored event ids. Any other command returns false and
        /// stays in the reply slot.
        /// </summary>
        bool CheckTransmission(Transmission t)
        {
            if (t.Command == CommandType.Event)
            {
                OnDeviceEvent(t.DeviceEvent, Common.ToUInt32(t.ReceivedBytes, 4), Common.ToUInt32(t.ReceivedBytes, 8));
                return true;
            }
            return false;
        }

        void OnDeviceEvent(RemoteDeviceEvent deviceEvent, uint lowestStoredEventId, uint highestStoredEventId)
        {
            if (DeviceEvent != null) { DeviceEvent(deviceEvent, lowestStoredEventId, highestStoredEventId); }
        }

        /// <summary>
        /// Returns false without a port instead of throwing.
        /// </summary>
        bool SwitchMode(ReceiverMode mode)
        {
            return comm == null ? false : comm.SwitchMode(mode);
        }

        /// <summary>
        /// Spins until the slot holds a reply whose Command matches or the deadline passes. It does
        /// not report a timeout, so callers must inspect receivedTransmission themselves. DoEvents
        /// keeps the window responsive and lets UI handlers, such as a cancel request, run during
        /// the wait.
        /// </summary>
        void WaitTimeout(CommandType expectedCommand)
        {
            //Wait for transmission
            var endTime = Common.TickCount + receiveTimeout;
            // Checksum replies get the extra receiveTimeoutChecksum, for example 700 + 2000 = 2700
            // ms.
            if (expectedCommand == CommandType.GetDevicesChecksum)
            {
                endTime += receiveTimeoutChecksum;
            }
            while ((Common.TickCount < endTime) &&
                (receivedTransmission == null || receivedTransmission.Command != expectedCommand))
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
        }

        void TimeoutException()
        {
            throw new Exception(Resources.MessageDeviceNotResponding);
        }

        //First parameter is command type
        //Rest are command parameters
        bool SendCommandWithRetriesNoDialog(CommandType command, params byte[] bytes)
        {
            // Passes allowedTries explicitly so that a caller's byte array is always taken as the
            // payload.
            return this.SendCommandWithRetriesNoDialog(command, allowedTries, bytes);
        }

        /// <summary>
        /// Each try moves the project's TransmissionKey forward, by 1 on the first try and by 10 on
        /// each later one. It then puts the key bytes in front of the payload, clears the reply
        /// slot, sends and waits. Example with tries = 3 and key 100: the sends carry keys 101, 111
        /// and 121. The new key stays in the project even when the command fails. A port that
        /// cannot be initialised fails at once, before the key is touched. Needs a non-null comm,
        /// which the public callers check first.
        /// </summary>
        bool SendCommandWithRetriesNoDialog(CommandType command, int tries = allowedTries, params byte[] bytes)
        {
            OnProgressReport(Resources.MessageSendingCommand + " " + CommandNames.GetCommandName(command));
            if (!comm.InitializePort())
            {
                OnProgressReport(Resources.MessageCannotInitializePort);
                return false;
            }
            for (var ii = 0; ii < tries; ii++)
            {
                //Increment transmission count (modify encryption)
                if (ii > 0)
                { ProjectManager.CurrentProject.DeviceConfiguration.TransmissionKey += 10; }
                else
                { ProjectManager.CurrentProject.DeviceConfiguration.TransmissionKey++; }

                //Send command with serial number at the begginging
                var bytesToSend = new List<byte>(bytes);
                // Key bytes go first, ahead of the command parameters. For example, an index
                // request becomes the key bytes, then the high byte, then the low byte.
                bytesToSend.InsertRange(0, Common.GetBytes(ProjectManager.CurrentProject.DeviceConfiguration.TransmissionKey));
                // Cleared so that a reply left from an earlier command cannot count as this one's
                // answer.
                this.receivedTransmission = null;
                comm.SendCommand(command, bytesToSend.ToArray());
                this.WaitTimeout(command);
                //Check response
                if (command == CommandType.GetDevice || command == CommandType.Get2Devices)
                {
                    // Device reads succeed on a parsed RemoteDevice alone. An empty slot, or a
                    // reply without a device, leads to the next try.
                    if (this.receivedTransmission?.RemoteDevice != null)
                    {
                        OnProgressReport(String.Format(Resources.MessageCommandSuccesfull, CommandNames.GetCommandName(command)));
                        return true;
                    }
                }
                else if (command == CommandType.GetEventById)
                {
                    // For event reads any reply ends the retries. It succeeds only if it carries a
                    // DeviceEvent; a reply without one returns false at once, with no failure
                    // report.
                    if (this.receivedTransmission != null)
                    {
                        return this.receivedTransmission.DeviceEvent != null;
                    }
                }
                else
                {
                    // All other commands need a reply whose Command equals the one sent.
                    if (this.receivedTransmission != null && this.receivedTransmission.Command == command)
                    {
                        OnProgressReport(String.Format(Resources.MessageCommandSuccesfull, CommandNames.GetCommandName(command)));
                        return true;
                    }
                }
            }
            // Reached only after every try failed, and the message includes the number of tries.
            OnProgressReport(String.Format(Resources.MessageCommandFailedWithRetries, CommandNames.GetCommandName(command), tries));
            return false;
        }

        /// <summary>
        /// Same payload binding as the no-dialog overload, with allowedTries sends per attempt.
        /// </summary>
        bool SendCommandWithRetries(CommandType command, params byte[] bytes)
        {
            return this.SendCommandWithRetries(command, allowedTries, bytes);
        }
        /// <summary>
        /// Sets Busy for the whole exchange, including the time a retry dialog is open. A Yes
        /// answer repeats the full retry sequence again, advancing the key again. Busy then goes
        /// back to what it was, so a job that set it stays busy.
        /// </summary>
        bool SendCommandWithRetries(CommandType command, int retries = allowedTries, params byte[] bytes)
        {
            bool wasBusy = this.Busy;
            this.Busy = true;
            bool retry = false;
            bool result = false;
            do
            {
                result = SendCommandWithRetriesNoDialog(command, retries, bytes);
                if (!result)
                {
                    // Asked only after a failed attempt. Answering No leaves retry false, which
                    // ends the loop with result false.
                    retry = System.Windows.Forms.MessageBox.Show(String.Format("Komenda {0} nie udana. Czy sprobować ponownie?",
                                    CommandNames.GetCommandName(command)), "Wysyłanie komendy nie udane", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes;
                }
            } while (!result & retry);
            this.Busy = wasBusy;
            return result;
        }
        /// <summary>
        /// With enableDialog false, a failure returns null without asking the user. The send result
        /// is ignored and the reply slot decides: only a GetMemoryStatus reply yields a status, so
        /// a stale or cleared slot gives null.
        /// </summary>
        public MemoryStatus GetMemoryStatus(bool enableDialog = true)
        {
            if (comm == null) return null;
            if (enableDialog)
            {
                this.SendCommandWithRetries(CommandType.GetMemoryStatus);
            }
            else
            {
                this.SendCommandWithRetriesNoDialog(CommandType.GetMemoryStatus);
            }

            if (receivedTransmission != null)
            {
                return receivedTransmission.Command == CommandType.GetMemoryStatus ? receivedTransmission.MemoryStatus : null;
            }
            return null;
        }

        /// <summary>
        /// Sends the index as two bytes, high byte first, so 300 goes out as 0x01, 0x2C. The list
        /// holds at most one device, and it is empty when the reply is missing, belongs to another
        /// command or has no device.
        /// </summary>
        public List<RemoteDevice> GetDeviceByIndex(int deviceIndex)
        {
            var result = new List<RemoteDevice>();
            if (comm == null) return result;
            this.SendCommandWithRetries(CommandType.GetDevice, (byte)(deviceIndex >> 8), (byte)deviceIndex);

            if (receivedTransmission != null && receivedTransmission.Command == CommandType.GetDevice && receivedTransmission.RemoteDevice != null) { result.Add(receivedTransmission.RemoteDevice); }
            // Cleared so that the next index cannot reuse this reply.
            receivedTransmission = null;

            return result;
        }

        /// <summary>
        /// Reads the device count from the memory status, then fetches indexes 0 to count - 1 one
        /// at a time. It stops early, keeping what it already has, on BreakCurrentOperation or on
        /// the first index that returns no device. A device already in the list by Contains is
        /// counted in doublettes instead of being added. Elapsed ticks are divided by 1000 for the
        /// report, the same units the timeouts use.
        /// </summary>
        public List<RemoteDevice> GetAllDevices()
        {
            var start = Common.TickCount;
            var doublettes = 0;
            var allDevices = new List<RemoteDevice>();
            if (comm != null)
            {
                // Uses the dialog variant, so a failed status read may ask the user before the
                // method gives up with an empty list.
                MemoryStatus status = this.GetMemoryStatus();
                if (status != null)
                {
                    for (var ii = 0; ii < status.DeviceCount; ii++)
                    {
                        if (breakCurrentOperation)
                        {
                            breakCurrentOperation = false;
                            return allDevices;
                        }
                        List<RemoteDevice> devices = this.GetDeviceByIndex(ii);
                        if (devices.Count == 1)
                        {
                            if (!allDevices.Contains(devices[0]))
                            {
                                allDevices.Add(devices[0]);
                                OnProgressReport(string.Format(Resources.MessageReceiveDeviceProgress, ii, status.DeviceCount));
                            }
                            else { doublettes++; }
                        }
                        else
                        {
                            OnProgressReport(String.Format(Resources.MessageGetDeviceFailed, ii));
                            break;
                        }
                    }
                }

                // Breaks into an attached debugger only when the number of distinct devices read
                // differs from the reported count. Without a debugger nothing happens.
                if (status != null && status.DeviceCount != allDevices.Count && Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }

            var elapsed = Common.TickCount - start;
            if (ProgressReportEvent != null) { ProgressReportEvent(string.Format(Resources.MessageGotDevices, allDevices.Count, elapsed/1000)); }
            return allDevices;
        }

        /// <summary>
        /// Erases the memory.
        /// </summary>
        /// <returns></returns>
        public bool EraseMemory()
        {
            if (comm == null) return false;
            return this.SendCommandWithRetries(CommandType.ClearMemory);
        }

        /// <summary>
        /// Sends the serial number as four bytes, most significant first, so 0x12345678 goes out as
        /// 0x12, 0x34, 0x56, 0x78. The answer comes from DeviceRemoved of whatever reply is in the
        /// slot, not from the send result.
        /// </summary>
        public bool RemoveDevice(RemoteDevice device)
        {
            if (comm == null) return false;
            this.SendCommandWithRetries(CommandType.RemoveDevice,
                (byte)(device.SerialNumber >> 24),
                (byte)(device.SerialNumber >> 16),
                (byte)(device.SerialNumber >> 8),
                (byte)(device.SerialNumber));
            return this.receivedTransmission != null ? this.receivedTransmission.DeviceRemoved : false;
        }

        /// <summary>
        /// Runs the relay. If the array is empty the command is not sent.
        /// </summary>
        /// <param name="relays">The relays.</param>
        public void RunRelay(params Relay[] relays)
        {
            if (comm != null)
            {
                // Relay values are ORed into one mask byte, so listing a relay twice leaves the
                // mask unchanged.
                byte mask = 0;
                foreach (var k in relays)
                {
                    mask |= (byte)k;
                }
                SendCommandWithRetries(CommandType.RunRelay, mask);
            }
        }

        /// <summary>
        /// Maps bits 0x01, 0x02, 0x04 and 0x08 to Relay1 through Relay4 and ignores higher bits.
        /// For example, 0x15 selects only Relay1 and Relay3.
        /// </summary>
        public void RunRelay(int relayMask)
        {
            var relays = new List<Relay>();
            if ((relayMask & 0x01) != 0) { relays.Add(Relay.Relay1); }
            if ((relayMask & 0x02) != 0) { relays.Add(Relay.Relay2); }
            if ((relayMask & 0x04) != 0) { relays.Add(Relay.Relay3); }
            if ((relayMask & 0x08) != 0) { relays.Add(Relay.Relay4); }
            RunRelay(relays.ToArray());
        }

        /// <summary>
        /// Returns RelayConfig from whatever reply is in the slot, without checking its Command.
        /// </summary>
        public RelayConfig GetRelayConfig()
        {
            if (comm == null) return null;
            this.SendCommandWithRetries(CommandType.GetRelayConfig);

            if (receivedTransmission != null)
            {
                return receivedTransmission.RelayConfig;
            }
            return null;
        }

        public bool SetRelayConfig(RelayConfig config)
        {
            if (comm == null) return false;
            // The ConfigBytes go out as the payload after the transmission key.
            return this.SendCommandWithRetries(CommandType.StoreRelayConfig, config.ConfigBytes);
        }

        /// <summary>
        /// Adds the device to the memory. No memory verification
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public bool AddDevice(RemoteDevice device)
        {
            if (comm == null) return false;
            return this.SendCommandWithRetries(CommandType.StoreDevice, device.ToByteArray());
        }

        /// <summary>
        /// Gets the longer checksum wait. On success, bytes 4-5 of the reply hold the checksum,
        /// read with Common.ToUInt16. Null means no port, no answer or a declined retry.
        /// </summary>
        public UInt16? GetDevicesChecksum()
        {
            if (comm == null) return null;
            if (this.SendCommandWithRetries(CommandType.GetDevicesChecksum))
            {
                return Common.ToUInt16(receivedTransmission.ReceivedBytes, 4);
            }
            return null;
        }

        /// <summary>
        /// On success, returns the 16 bytes after the 4-byte header as an array. ReadDeviceStatus
        /// and WritesDeviceStatus pass them to GetDifferentAccessGrous to choose which groups to
        /// sync.
        /// </summary>
        public IEnumerable<byte> GetAccessDataChecksum()
        {
            if (comm == null) return null;
            if (this.SendCommandWithRetries(CommandType.GetAccessDataChecksum))
            {
                return receivedTransmission.ReceivedBytes.Skip(4).Take(16).ToArray();
            }
            return null;
        }

        /// <summary>
        /// Read device status from the device.
        /// 
        /// </summary>
        public bool ReadDeviceStatus(DeviceConfiguration deviceStatus)
        {
            //First get firmware version. before communicating with new firmware
            //other settings might be offset, thus might overwrite someone else's
            //device configuration
            int firmwareVersion = this.GetFirmwareVersion();
            // -1 from GetFirmwareVersion means no port or no reply, and it skips every other read.
            if (firmwareVersion != -1)
            {
                OnProgressReport(Resources.MessageReadingDeviceSettings);

                //Gets memory status and relay configuration
                var memoryStatus = this.GetMemoryStatus();
                var relayConfig = this.GetRelayConfig();
                // Stored as soon as it is read, even if the later steps fail.
                byte? additionalConfig = GetAdditionalConfigByte();
                if (additionalConfig != null)
                {
                    deviceStatus.AdditionalDeviceConfig = additionalConfig.Value;
                }
                
                //If successful
                if (memoryStatus != null && relayConfig != null)
                {
                    //Get master index; a failed read keeps the stored one
                    var masterIndex = this.GetMasterDeviceIndex();
                    // Success is judged from the reply left in the slot, not from the returned
                    // value.
                    if (receivedTransmission != null && receivedTransmission.Command == CommandType.GetMasterIndex)
                    {
                        deviceStatus.MasterDeviceIndex = masterIndex;
                    }

                    //Get relay config
                    deviceStatus.RelayConfig.ConfigBytes = relayConfig.ConfigBytes;

                    //Check checksum of the access control
                    //Get different access checksums
                    var sums = this.GetAccessDataChecksum();
                    // Only groups whose checksums differ are fetched; a null checksum list is
                    // passed on unchanged. A group that fails to read keeps its stored data.
                    var AccessGroupsToSync = deviceStatus.GetDifferentAccessGrous(sums);
                    foreach (var j in AccessGroupsToSync)
                    {
                        deviceStatus.AccessGroups[j] = this.GetAccessGroupData(j) ?? deviceStatus.AccessGroups[j];
                    }

                    //Check checksum of the devices
                    var checksum = this.GetDevicesChecksum();
                    if (checksum != null)
                    {
                        // Re-reads the device list when either the checksum or the device count
                        // differs from the stored values. For example, equal checksums with 10
                        // stored against 11 reported still re-reads.
                        if (deviceStatus.DevicesChecksum != checksum.Value ||
                            deviceStatus.MemoryStatus.DeviceCount != memoryStatus.DeviceCount)
                        {
                            OnProgressReport(Resources.MessageDeviceListChanged);
                            //Get device list
                            var devices = this.GetAllDevices();
                            int countBefore = devices.Count;
                            int noOfDevices = memoryStatus.DeviceCount;
                            deviceStatus.SubstituteUserList(devices);
                            OnProgressReport(Resources.MessageDeviceListChangedSuccess);

                            // Memory status and firmware version are stored only on the two
                            // success paths.
                            deviceStatus.MemoryStatus = memoryStatus;
                            deviceStatus.FirmwareVersion = firmwareVersion;
                            return true;
                        }
                        OnProgressReport(Resources.MessageDeviceListUpToDate);

                        //Memory status is up to date
                        deviceStatus.MemoryStatus = memoryStatus;
                        deviceStatus.FirmwareVersion = firmwareVersion;
                        return true;
                    }
                    // A checksum read failure falls through to the failure report.
                }

            }
            OnProgressReport(Resources.MessageGetMemoryStatusFailed);
            return false;
        }

        /// <summary>
        /// Writes the configuration back in this order: relay config and the additional byte, then
        /// only the access groups whose checksums differ, then the whole device list if the device
        /// checksum or count differs. The relay config is sent both before and after the memory
        /// status read. Those results are ignored, as are the results of the access group writes
        /// and of the final master index write. Returns false on a failed status or checksum read,
        /// a failed erase or add, or cancellation.
        /// </summary>
        public bool WritesDeviceStatus(DeviceConfiguration deviceStatus)
        {
            this.SetRelayConfig(deviceStatus.RelayConfig);

            OnProgressReport( Resources.MessageWritingToDevice);

            var memoryStatus = this.GetMemoryStatus();
            this.SetRelayConfig(deviceStatus.RelayConfig);
            this.SetAdditionalConfigByte(deviceStatus.AdditionalDeviceConfig);

            if (memoryStatus != null)
            {
                var sums = this.GetAccessDataChecksum();
                var AccessGroupsToSync = deviceStatus.GetDifferentAccessGrous(sums);
                foreach (var group in AccessGroupsToSync)
                {
                    this.SetAccessGroupData(group, deviceStatus.AccessGroups[group] );
                }
                var checksum = this.GetDevicesChecksum();
                if (checksum != null)
                {
                    if (deviceStatus.DevicesChecksum != checksum.Value ||
                        deviceStatus.MemoryStatus.DeviceCount != memoryStatus.DeviceCount)
                    {
                        OnProgressReport(Resources.MessageDeviceListChanged);

                        // Memory is erased before any device is added. A failure or cancellation
                        // after this point leaves the device holding only the users stored so far.
                        if (!this.EraseMemory()) { return false; }
                        var remainingUsers = deviceStatus.Users.Count;
                        ushort deviceIndex = 0;
                        foreach (var user in deviceStatus.Users)
                        {
                            if (this.breakCurrentOperation)
                            {
                                this.breakCurrentOperation = false;
                                return false;
                            }

                            // Users are stored in list order, so DeviceIndex follows that order:
                            // the first stored user gets 0, the next 1, and so on.
                            if (!this.AddDevice(user.RemoteDevice))
                            {
                                return false;
                            }
                            else
                            {
                                user.RemoteDevice.Modified = false;
                                user.RemoteDevice.DeviceIndex = deviceIndex;
                                deviceIndex++;
                                remainingUsers--;
                                OnProgressReport(string.Format("Pozostało {0} pilotów", remainingUsers));
                            }
                        }
                        // Written after the whole list is stored. Its result does not change the
                        // return value.
                        this.SetMasterDeviceIndex(deviceStatus.MasterDeviceIndex);

                        OnProgressReport(Resources.MessageWritingToDeviceFinished);
                        return true;
                    }

                    OnProgressReport(Resources.MessageDeviceListUpToDate);
                    return true;
                }
            }
            OnProgressReport( Resources.MessageGetMemoryStatusFailed);

            return false;
        }

        public bool SetMasterDeviceIndex(ushort index)
        {
            if (comm == null) return false;

            // Index sent high byte first, as in GetDeviceByIndex.
            return this.SendCommandWithRetries(CommandType.SetMasterIndex, (byte)(index >> 8), (byte)(index));
        }

        public ushort GetMasterDeviceIndex()
        {
            // Returns ErrorIndex (0xFFFF) without a port or when the read fails.
            if (comm == null) return CommandManager.ErrorIndex;

            if (this.SendCommandWithRetries(CommandType.GetMasterIndex, new byte[] { }))
            {
                return receivedTransmission.MasterDeviceIndex;
            }
            return CommandManager.ErrorIndex;
        }

        /// <summary>
        /// Bytes 4-7 of the reply are read as an unsigned 32-bit number and cast to int. -1 means
        /// no port or no GetFirmwareVersion reply in the slot.
        /// </summary>
        public int GetFirmwareVersion()
        {
            if (comm == null) return -1;
            this.SendCommandWithRetries(CommandType.GetFirmwareVersion);

            if (receivedTransmission != null && receivedTransmission.Command == CommandType.GetFirmwareVersion)
            {
                OnProgressReport(String.Format(Resources.MessageFirmwareVersion, Common.ToUInt32(this.receivedTransmission.ReceivedBytes, 4)));
                return (int)Common.ToUInt32(this.receivedTransmission.ReceivedBytes, 4);
            }
            return -1;
        }

        /// <summary>
        /// Learns remote devices until timeout, cancellation or the given count is reached.
        /// </summary>
        /// <param name="maxDeviceCount"></param>
        /// <returns></returns>
        public List<RemoteDevice> LearnDevices(int maxDeviceCount = int.MaxValue)
        {
            // Puts the receiver in Keeloq mode, polls receivedRemoteDevice every 5 ms, and
            // restores Daimonion mode before returning. A remote is accepted only after two
            // receptions with the same serial number and different encrypted parts, no more than
            // LearnDeviceTimeout apart; a lone reception just becomes the candidate. Learning ends
            // on timeout, on CancelLearnDevice, or once maxDeviceCount remotes are held.
            var retList = new List<RemoteDevice>();

            RemoteDevice lastDevice = null;
            long lastDeviceTime = 0;

            //Communication is not set yet
            if (comm == null)
            {
                this.LearnDeviceMode = false;
                return retList;
            }

            var endTime = Common.TickCount + learnDevicesTimeout;
            // Drops any remote received before learning started.
            receivedRemoteDevice = null;

            //Change receiver mode
            int sanityCounter = 15;
            // Up to 15 switch attempts. If Keeloq mode is still not reached, the learn loop is
            // skipped and an empty list is returned after switching back.
            while (sanityCounter-- > 0 && comm.CurrentReceiverMode != ReceiverMode.Keeloq)
            {
                comm.SwitchMode(ReceiverMode.Keeloq);
            }
            this.LearnDeviceMode = true;
            if (comm.CurrentReceiverMode == ReceiverMode.Keeloq)
            {
                while (Common.TickCount < endTime && LearnDeviceMode && retList.Count < maxDeviceCount)
                {
                    if(receivedRemoteDevice != null)
                    {
                        // Example: serial S with encrypted part E1 at tick 10000, then S with E2
                        // at tick 13000. 13000 - 5000 = 8000 <= 10000 holds, so S is learnt. The
                        // same second press at tick 17000 gives 12000 <= 10000, which is false, so
                        // it becomes the new candidate instead.
                        if (lastDevice != null && lastDevice.SerialNumber == receivedRemoteDevice.SerialNumber &&
                            lastDevice.EncryptedPart != receivedRemoteDevice.EncryptedPart &&
                            (Common.TickCount - LearnDeviceTimeout) <= lastDeviceTime)
                        {
                            // Contains relies on RemoteDevice equality. A remote already learnt is
                            // reported, not added again, and it stays the candidate.
                            if (!retList.Contains(receivedRemoteDevice))
                            {
                                //randomize serial number
                                if (learnRandomRemoteCount > 0)
                                {
                                    // Adds learnRandomRemoteCount copies whose serial is the
                                    // received one plus a value from 0 to 99 999, each sharing its
                                    // encrypted part and relay configuration. This branch does not
                                    // extend endTime.
                                    var rand = new Random();
                                    for (int ii = 0; ii < learnRandomRemoteCount; ii++)
                                    {
                                        var newRemote = new RemoteDevice();
                                        newRemote.SerialNumber = (uint)(receivedRemoteDevice.SerialNumber + rand.Next(100000));
                                        newRemote.EncryptedPart = receivedRemoteDevice.EncryptedPart;
                                        newRemote.RelayConf = receivedRemoteDevice.RelayConf;
                                        retList.Add(newRemote);
                                        OnProgressReport(String.Format(Resources.MessageLearntRemote, newRemote.SerialNumber));
                                    }
                                    lastDevice = null;
                                }
                                else
                                {
                                    OnProgressReport(String.Format(Resources.MessageLearntRemote, receivedRemoteDevice.SerialNumber));
                                    retList.Add(receivedRemoteDevice);
                                    //Increment timeout
                                    endTime = Common.TickCount + learnDevicesTimeout;
                                    // Clearing the candidate means the next reception starts a new
                                    // pair.
                                    lastDevice = null;
                                }
                            }
                            else
                            {
                                OnProgressReport(String.Format( Resources.MessageLearntRemotePresent, receivedRemoteDevice.SerialNumber));
                            }
                        }
                        else
                        {
                            lastDevice = receivedRemoteDevice;
                            lastDeviceTime = Common.TickCount;
                            OnProgressReport(String.Format(Resources.MessageLearnDeviceFirstTransmission, receivedRemoteDevice.SerialNumber));
                        }
                        // Consumed whichever branch ran, so each reception is handled once.
                        receivedRemoteDevice = null;
                    }

                    //Without this GUI won't repaint
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(5);
                }
            }

            // Switches back to Daimonion mode with the same 15-attempt limit, whatever ended
            // learning.
            sanityCounter = 15;
            while (sanityCounter-- > 0 && comm.CurrentReceiverMode != ReceiverMode.Daimonion)
            {
                comm.SwitchMode(ReceiverMode.Daimonion);
            }

            this.LearnDeviceMode = false;

            return retList;
        }

        public void CancelLearnDevice()
        {
            // Only clears the flag. The learn loop sees it on its next pass, and it can be set
            // from a UI handler running inside that loop's DoEvents call.
            this.LearnDeviceMode = false;
        }

        public void InitializeComPort()
        {
            // Reopens the port on the configured COM port name with 5000 ms read and write
            // timeouts. Unlike the other methods, it does not check comm for null.
            comm.SerialPort.Close();
            comm.SerialPort.PortName = ApplicationConfig.Instance.ComPort;
            comm.SerialPort.WriteTimeout = 5000;
            comm.SerialPort.ReadTimeout = 5000;
            comm.InitializePort();
        }

        #region Additional config byte set/get
        byte? GetAdditionalConfigByte()
        {
            // Returns AdditionalConfigByte from the reply, or null without a port or on failure.
            if (comm == null) return null;
            if (this.SendCommandWithRetries(CommandType.GetAdditionalConfig))
            {
                return this.receivedTransmission.AdditionalConfigByte;
            }
            return null;
        }

        public bool SetAdditionalConfigByte(byte data)
        {
            if (comm == null) return false;

            return this.SendCommandWithRetries(CommandType.SetAdditionalConfig, data);
        }
        #endregion

        /// <summary>
        /// Sets the device time to current system time
        /// </summary>
        public bool SetTime()
        {
            // Seven bytes: second, minute, hour, day of week (Sunday = 0), day, month and
            // two-digit year, e.g. 2024 is sent as 24, all from one reading of the clock.
            var now = DateTime.Now;
            var bytes = new byte[7];
            bytes[0] = (byte)now.Second;
            bytes[1] = (byte)now.Minute;
            bytes[2] = (byte)now.Hour;
            bytes[3] = (byte)now.DayOfWeek;
            bytes[4] = (byte)now.Day;
            bytes[5] = (byte)now.Month;
            bytes[6] = (byte)(now.Year % 100);
            // The port check comes after the bytes are built, so without a port nothing is sent
            // and false is returned.
            if (comm == null) return false;
            return this.SendCommandWithRetries(CommandType.SetTime, bytes);
        }

        public DateTime? GetTime()
        {
            if (comm == null) return null;
            // DeviceTime comes already parsed from the reply; null on failure.
            if (this.SendCommandWithRetries(CommandType.GetTime))
            {
                return receivedTransmission.DeviceTime;
            }
            return null;
        }

        /// <summary>
        /// Gets device calibration
        /// </summary>
        public int GetCalibration()
        {
            // A reply byte of 32 or more is positive, so 0x25 gives 5. Below 32 it is negative, so
            // 7 gives -7. 0 is also returned without a port or on failure, so it cannot be told
            // apart from a true zero calibration.
            if (comm == null) return 0;
            if (this.SendCommandWithRetries(CommandType.GetCalibration))
            {
                if (receivedTransmission.ReceivedBytes[4] >= 32)
                {
                    return receivedTransmission.ReceivedBytes[4] - 0x20;
                }
                else { return -receivedTransmission.ReceivedBytes[4]; }
            }
            return 0;
        }

        /// <summary>
        /// Sets the device receiver calibration
        /// </summary>
        /// <param name="calibration">Value from -31 to 31</param>
        /// <returns></returns>
        public bool SetCalibration(int calibration)
        {
            if (comm == null) return false;
            // Encoded as GetCalibration reads it back: 0x20 + n for +n and n alone for -n.
            return this.SendCommandWithRetries(CommandType.SetCalibration, (byte)(calibration >= 0 ? 0x20 + calibration : -calibration));
        }

        /// <summary>
        /// Pairs devices together with 4 keeloq codes
        /// </summary>
        /// <param name="pinCode">one byte</param>
        /// <param name="cipherCode">4 bytes array</param>
        /// <returns></returns>
        public bool PairDevices(byte[] pinCode, uint[] cipherCode)
        {
            if (comm == null) return false;
            // Both sends use one try and no dialog. The unlock result is not checked, so the
            // outcome rests on the encryption code send alone.
            SendCommandWithRetriesNoDialog(CommandType.UnlockPairDevices, 1, pinCode);
            var bytes = new List<byte>();
            // Each cipher code is turned into bytes by Common.GetBytes, and the results are joined
            // in array order.
            foreach(var code in cipherCode)
            {
                bytes.AddRange(Common.GetBytes(code));
            }
            return this.SendCommandWithRetriesNoDialog(CommandType.SetEncryptionCode, 1, bytes.ToArray());
        }

        RemoteDeviceEvent GetEvent(uint eventMemorySlot, bool enableDialog = true)
        {
            // Requests one event memory slot, whose number is converted with Common.GetBytes.
            // Success in the send loop already means a DeviceEvent was present.
            bool success = false;
            if (enableDialog)
            { success = this.SendCommandWithRetries(CommandType.GetEventById, Common.GetBytes(eventMemorySlot)); }
            else { success = this.SendCommandWithRetriesNoDialog(CommandType.GetEventById, Common.GetBytes(eventMemorySlot)); }
            if (success)
            {
                return this.receivedTransmission.DeviceEvent;
            }
            return null;
        }

        public List<RemoteDeviceEvent> RetrieveMissingEvents(bool enableDialog = true)
        {
            // Fetches each slot in the project's MissingEvents list and skips slots that return no
            // event. Busy is forced true for the run and set to false at the end, not restored.
            // Cancellation through BreakCurrentOperation discards everything fetched and returns
            // null, as a missing port does.
            if (comm == null) return null;
            this.Busy = true;
            List<RemoteDeviceEvent> devEvents = new List<RemoteDeviceEvent>();
            foreach(var missingEvent in ProjectManager.CurrentProject.MissingEvents)
            {
                if (this.breakCurrentOperation)
                {
                    this.breakCurrentOperation = false;
                    this.Busy = false;
                    return null;
                }
                var devEvent = this.GetEvent(missingEvent, enableDialog);
                if (devEvent != null)
                { 
                    devEvents.Add(devEvent); 
                }
            }
            this.Busy = false;
            return devEvents;
        }

        /// <summary>
        /// Gets total number of groups.
        /// </summary>
        internal int? GetGroupCount()
        {
            if (comm == null) return null;
            if (this.SendCommandWithRetries(CommandType.GetAccessGroupAndRangeCount))
            {
                // AccessGroupCount is parsed from the group-and-range count reply.
                return this.receivedTransmission.AccessGroupCount;
            }
            return null;
        }

        public AccessGroup GetAccessGroupData(int groupIndex)
        {
            // First asks for the group and range counts and takes the range count from byte 5; if
            // that fails, the count stays 0 and only the group record is read. The group record is
            // built from reply bytes 4 through 18 and named from groupIndex + 1, so group 0 shows
            // as number 1. Any failed range request discards the whole group and returns null.
            if (comm == null) return null;
            int accessRangeCount = 0;
            List<byte> groupData = new List<byte>();
            if (this.SendCommandWithRetries(CommandType.GetAccessGroupAndRangeCount))
            {
                var numberOfGroups = this.receivedTransmission.ReceivedBytes[4];
                accessRangeCount = this.receivedTransmission.ReceivedBytes[5];
            }

            if (this.SendCommandWithRetries(CommandType.GetAccessGroupData, (byte)groupIndex))
            {
                var accessGroup = new AccessGroup(Common.GetRange(this.receivedTransmission.ReceivedBytes, 4, 18));
                accessGroup.Name = "Grupa " + (1 + groupIndex).ToString();
                // Each request returns four 5-byte ranges at offsets 4, 9, 14 and 19; a count of 6
                // means requests for index 0 and 4, keeping 6 of the 8 ranges read.
                for (var ii = 0; ii < accessRangeCount; ii += 4)
                {
                    if (this.SendCommandWithRetries(CommandType.GetAccessRange, (byte)(groupIndex), (byte)(ii)))
                    {
                        accessGroup.AddAccessRange(Common.GetRange(this.receivedTransmission.ReceivedBytes, 4, 8));
                        if (ii + 1 < accessRangeCount) { accessGroup.AddAccessRange(Common.GetRange(this.receivedTransmission.ReceivedBytes, 9, 13)); }
                        if (ii + 2 < accessRangeCount) { accessGroup.AddAccessRange(Common.GetRange(this.receivedTransmission.ReceivedBytes, 14, 18)); }
                        if (ii + 3 < accessRangeCount) { accessGroup.AddAccessRange(Common.GetRange(this.receivedTransmission.ReceivedBytes, 19, 23)); }
                    }
                    else { return null; }
                }
                return accessGroup;
            }
            return null;

        }

        public bool SetAccessGroupData(int groupIndex, AccessGroup group)
        {
            // Sends the group record with the group index put first, and sends the ranges only if
            // that succeeds. A group with no ranges sends just the record and returns true. Any
            // failed send returns false at once, after any earlier batches were already stored.
            if (comm == null) return false;
            var groupData = group.ToBytes();
            groupData.Insert(0, (byte)groupIndex);
            if (this.SendCommandWithRetries(CommandType.SetAccessGroupData,
                                                    groupData.ToArray()))
            {
                var rangeCount = 0;
                groupData.Clear();
                foreach (var range in group.AccessRanges)
                {
                    groupData.AddRange(range.ToBytes());
                    rangeCount++;
                    var last = rangeCount == group.AccessRanges.Count;
                    // A batch goes out at every third range or at the last one, so 7 ranges are
                    // sent as batches of 3, 3 and 1.
                    if (rangeCount % 3 == 0 || last)
                    {
                        // Ranges are sent three at a time, prefixed with the group index and the
                        // index of the batch's first range, e.g. 5 ranges sends 0 then 3.
                        groupData.Insert(0, (byte)((rangeCount - 1) / 3 * 3));
                        groupData.Insert(0, (byte)groupIndex);
                        if (!this.SendCommandWithRetries(CommandType.SetAccessRange,
                                                                        groupData.ToArray())) { return false; }
                        groupData.Clear();
                    }
                }
            }
            else { return false; }
            return true;
        }

        public UInt16? devicesChekcsume { get; set; }

        public UInt16? devicesChekcsum { get; set; }

        public bool ClearEventMemory()
        {
            if (comm == null) return false;
            return this.SendCommandWithRetries(CommandType.ClearEventLog);
        }

        public bool SetPinCode(byte[] oldPincode, byte[] newPinCode)
        {
            // Sends the old pin bytes followed by the new ones, with up to allowedTries sends and
            // no dialog. Besides a matching reply, byte 4 of the reply must be non-zero for
            // success.
            if (comm == null) return false;
            List<byte> bytes = new List<byte>();
            bytes.AddRange(oldPincode);
            bytes.AddRange(newPinCode);
            return this.SendCommandWithRetriesNoDialog(CommandType.SetPinCode, bytes.ToArray()) &&
                this.receivedTransmission.ReceivedBytes[4] != 0x00;
        }
    }
}
