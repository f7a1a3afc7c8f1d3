/*
 * Drives a serially connected receiver through request and reply commands and passes on the events
 * it reports. SerialCommunication handlers put the latest Transmission into shared fields. Each
 * command clears receivedTransmission, sends through comm, then polls in WaitTimeout while pumping
 * the UI loop until the matching reply arrives or time runs out. It retries silently, then asks
 * the user through a dialog. Higher-level operations such as reading or writing device status,
 * listing remotes, learning remotes and fetching missing events chain these single commands and
 * read each result from receivedTransmission right after the call, so they must run one at a time
 * on the same thread. Progress text and Busy changes go out through events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RE434_Manager.Logic.Communication;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;

namespace RE434_Manager.Logic
{
    public class CommandManager
    {
        /// <summary>
        /// Milliseconds WaitTimeout waits for a reply on each send attempt.
        /// </summary>
        private readonly int receiveTimeout = 500;
        /// <summary>
        /// Attempts per round in SendCommandWithRetriesNoDialog; at 500 ms each, a silent round
        /// lasts up to about 2.5 s before the retry dialog appears.
        /// </summary>
        private readonly int allowedRetries = 5;
        /// <summary>
        /// Milliseconds LearnDevices keeps listening without learning a new remote before it gives
        /// up; the window restarts after each remote learnt.
        /// </summary>
        private readonly int learnDevicesTimeout = 60000;
        /// <summary>
        /// Returned by GetMasterDeviceIndex when no index could be read.
        /// </summary>
        public static ushort ErrorIndex = 65535;
        public static ushort EventCacheSize = 256;
        /// <summary>
        /// How many milliseconds from first remote received until learnt
        /// </summary>
        public static uint LearnDeviceTimeout = 5000;
        /// <summary>
        /// Set from outside to cancel GetAllDevices, WritesDeviceStatus, LearnDevices or
        /// RetrieveMissingEvents; each resets it to false when it stops, so the next operation
        /// starts uncancelled.
        /// </summary>
        public bool BreakCurrentOperation { get; set; }
        private bool learn100Remotes;
        /// <summary>
        /// Keeps the LearnDevices loop running; CancelLearnDevice clears it, which can happen from
        /// a UI handler dispatched by that loop's Application.DoEvents call.
        /// </summary>
        private bool LearnDeviceMode;
        private bool busy;

        /// <summary>
        /// The setter raises BusyChanged on every assignment, even when the value does not change.
        /// </summary>
        public bool Busy
        {
            get { return busy; }
            private set
            {
                busy = value;
                if (BusyChanged != null)
                {
                    BusyChanged(busy);
                }
            }
        }

        public delegate void DeviceEventReceived(RemoteDeviceEvent devEvent);
        /// <summary>
        /// Raised for each event transmission received and for the relay event returned by a
        /// successful RunRelay.
        /// </summary>
        public event DeviceEventReceived DeviceEvent;

        public delegate void BoolDelegate(bool value);
        public event BoolDelegate BusyChanged;

        public event MainForm.StringDelegate ProgressReportEvent;

        private void OnProgressReport(string text)
        {
            if (ProgressReportEvent != null)
            {
                ProgressReportEvent(text);
            }
        }

        /// <summary>
        /// Null when there is no port; most commands check this and return their failure value
        /// without sending anything.
        /// </summary>
        private SerialCommunication comm;
        /// <summary>
        /// Latest reply, written by the TransmissionReceived handler and read by the command
        /// methods right after each send; cleared before every send attempt so a stale reply cannot
        /// end the wait.
        /// </summary>
        private Transmission receivedTransmission;
        /// <summary>
        /// Every transmission seen; only its last entry is compared, so that a repeated event is
        /// not raised twice.
        /// </summary>
        private List<Transmission> previousTransmissions;
        /// <summary>
        /// Last remote reported by KeeloqReceived; LearnDevices consumes it and sets it back to
        /// null.
        /// </summary>
        private RemoteDevice receivedRemoteDevice;


        /// <summary>
        /// Without a port no handlers are attached, and the switch to Daimonion mode returns false
        /// without effect.
        /// </summary>
        public CommandManager(SerialCommunication comm)
        {
            this.comm = comm;
            previousTransmissions = new List<Transmission>();

            if (comm != null)
            {
                comm.TransmissionReceived += new TransmissionEvent(comm_TransmissionReceived);
                comm.KeeloqReceived += new KeeloqEvent(comm_KeeloqReceived);
                comm.DataReceived += new DataReceivedEvent(comm_DataReceived);
            }
            SwitchMode(ReceiverMode.Daimonion);
        }

        /// <summary>
        /// Logs the bytes as decimal values; for example, bytes 1 and 255 give "Received bytes: 1
        /// 255 " with a trailing space.
        /// </summary>
        void comm_DataReceived(List<byte> bytes)
        {
            StringBuilder builder = new StringBuilder("Received bytes: ");
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString() + " ");
            }
            OnProgressReport(builder.ToString());
        }

        void comm_KeeloqReceived(RemoteDevice device)
        {
            receivedRemoteDevice = device;
        }

        /// <summary>
        /// A transmission that differs from the last one is checked at once. If it is an event, it
        /// is raised through DeviceEvent and receivedTransmission is cleared so that a waiting
        /// command does not take it for its reply. Any other reply stays in receivedTransmission
        /// for WaitTimeout. A transmission equal to the last one by Transmission.Equals is not
        /// raised again.
        /// </summary>
        void comm_TransmissionReceived(Transmission transmission)
        {
            receivedTransmission = transmission;

            // last memorized transmission differs from the current one - processes it now (means they arrived too fast)
            if ((previousTransmissions.Count == 0) || (!receivedTransmission.Equals(previousTransmissions[previousTransmissions.Count - 1])))
            {
                if (CheckTransmission(transmission))
                {
                    previousTransmissions.Add(receivedTransmission);
                    receivedTransmission = null;
                }
            }

            previousTransmissions.Add(transmission);

        }

        /// <summary>
        /// True only for Event transmissions, which are forwarded to DeviceEvent; replies to
        /// commands return false.
        /// </summary>
        private bool CheckTransmission(Transmission t)
        {
            if (t.Command == CommandType.Event)
            {
                OnDeviceEvent(t.DeviceEvent);
                return true;
            }
            return false;
        }


        #region Command execution
        private void OnDeviceEvent(RemoteDeviceEvent deviceEvent)
        {
            if (DeviceEvent != null)
            {
                DeviceEvent(deviceEvent);
            }
        }

        /// <summary>
        /// Returns false without a port; otherwise returns whatever comm.SwitchMode reports.
        /// </summary>
        private bool SwitchMode(ReceiverMode mode)
        {
            if (comm != null)
            {
                return comm.SwitchMode(mode);
            }
            return false;
        }

        /// <summary>
        /// Returns when a reply with the expected command is held or after receiveTimeout ms,
        /// whichever comes first. It reports neither outcome, so callers check receivedTransmission
        /// again. A reply with another command does not end the wait.
        /// </summary>
        private void WaitTimeout(CommandType expectedCommand)
        {
            // TickCount wraps after about 24.8 days; the difference taken as an int stays right
            // across the wrap.
            long timeout = Environment.TickCount + receiveTimeout;

            while (((int)(Environment.TickCount - timeout) < 0) &&
                   ((receivedTransmission == null) || (receivedTransmission.Command != expectedCommand)))
            {
                // Pumps the UI message queue so the window stays responsive while this thread
                // waits; the 1 ms sleep keeps the poll from spinning.
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }

        private void TimeoutException()
        {
            throw new Exception(Properties.Resources.MessageDeviceNotResponding);
        }

        /// <summary>
        /// Makes one round of up to allowedRetries sends of command, with the transmission key
        /// placed before bytes. Requires comm to be non-null, and returns false at once if the port
        /// cannot be opened.
        /// </summary>
        private bool SendCommandWithRetriesNoDialog(CommandType command, params byte[] bytes)
        {
            OnProgressReport(Properties.Resources.MessageSendingCommand + " " + CommandNames.GetCommandName(command));
            int lastRetry = 0;

            if (!comm.InitializePort())
            {
                OnProgressReport(Properties.Resources.MessageCannotInitializePort);
                return false;
            }

            for (int i = 0; i < allowedRetries; i++)
            {
                // The key grows by 1 for the first attempt and by 10 for each retry; for example,
                // starting from 100 the five attempts use 101, 111, 121, 131 and 141.
                if (i > 0)
                {
                    DeviceConfiguration.Instance.TransmissionKey += 10;
                }
                else
                {
                    DeviceConfiguration.Instance.TransmissionKey += 1;
                }
                List<byte> transmissionBytes = new List<byte>(bytes);
                // The key bytes from Common.GetBytes go before the payload, so the receiver sees
                // the key first.
                transmissionBytes.InsertRange(0, Common.GetBytes(DeviceConfiguration.Instance.TransmissionKey));

                receivedTransmission = null;

                comm.SendCommand(command, transmissionBytes.ToArray());

                WaitTimeout(command);
                // Device reads succeed on any reply that carries a RemoteDevice, whatever its
                // command.
                if ((command == CommandType.GetDevice) ||
                    (command == CommandType.Get2Devices))
                {
                    if ((receivedTransmission != null) && (receivedTransmission.RemoteDevice != null))
                    {
                        OnProgressReport(string.Format(Properties.Resources.MessageCommandSuccesfull, CommandNames.GetCommandName(command)));
                        return true;
                    }
                }
                else if (command == CommandType.GetEventById)
                {
                    // An event read ends the round on the first reply of any kind. It returns true
                    // if the reply carries a DeviceEvent and false otherwise, with no further
                    // attempts and no failure report.
                    if (receivedTransmission != null)
                    {
                        return receivedTransmission.DeviceEvent != null;
                    }
                }
                else if ((receivedTransmission != null) && (receivedTransmission.Command == command))
                {
                    OnProgressReport(string.Format(Properties.Resources.MessageCommandSuccesfull, CommandNames.GetCommandName(command)));
                    return true;
                }
                // After a full failed round this holds the zero-based index of the final attempt,
                // which is 4 with five attempts.
                lastRetry = i;
            }
            OnProgressReport(string.Format(Properties.Resources.MessageCommandFailedWithRetries, CommandNames.GetCommandName(command), lastRetry));
            return false;
        }

        /// <summary>
        /// Wraps the silent retry loop with a Yes/No dialog after each failed round, and keeps Busy
        /// true until the user gives up or the command succeeds; then Busy goes back to what it
        /// was, so a job that set it stays busy.
        /// </summary>
        private bool SendCommandWithRetries(CommandType command, params byte[] bytes)
        {
            bool wasBusy = Busy;
            Busy = true;

            bool result = false;
            bool tryAgain = false;
            do
            {
                result = SendCommandWithRetriesNoDialog(command, bytes);
                if (!result)
                {
                    // Shown only after a whole silent round has failed; choosing No ends the loop
                    // with false.
                    tryAgain = MessageBox.Show(string.Format("Komenda {0} nie udana. Czy sprobować ponownie?", CommandNames.GetCommandName(command))
                                                             , "Wysyłanie komendy nie udane"
                                                             , MessageBoxButtons.YesNo) == DialogResult.Yes;
                }
            } while (!result && (tryAgain != false));

            Busy = wasBusy;

            return result;
        }

        /// <summary>
        /// Returns null without a port, and also unless the reply held after the exchange is a
        /// GetMemoryStatus reply.
        /// </summary>
        public MemoryStatus GetMemoryStatus()
        {
            if (comm == null)
            {
                return null;
            }
            SendCommandWithRetries(CommandType.GetMemoryStatus);

            if (receivedTransmission != null)
            {
                if (receivedTransmission.Command == CommandType.GetMemoryStatus)
                {
                    return receivedTransmission.MemoryStatus;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns a list holding zero or one device.
        /// </summary>
        public List<RemoteDevice> GetDeviceByIndex(int deviceIndex)
        {
            List<RemoteDevice> devices = new List<RemoteDevice>();
            if (comm == null)
            {
                return devices;
            }
            // The index is sent big-endian in two bytes, so 300 becomes 0x01, 0x2C; only its low
            // 16 bits are sent.
            SendCommandWithRetries(CommandType.GetDevice, (byte)(deviceIndex >> 8), (byte)deviceIndex);

            if ((receivedTransmission != null)
                 && (receivedTransmission.Command == CommandType.GetDevice)
                 && (receivedTransmission.RemoteDevice != null)
               )
            {
                devices.Add(receivedTransmission.RemoteDevice);
            }
            // Cleared so that a later caller cannot read this device again from the shared field.
            receivedTransmission = null;
            return devices;
        }

        /// <summary>
        /// Reads remotes by index from 0 to DeviceCount - 1 and stops at the first index that
        /// yields nothing. It skips any device already in the list, as judged by Contains. Without
        /// a port or a memory status it returns an empty list.
        /// </summary>
        public List<RemoteDevice> GetAllDevices()
        {
            long startTicks = Environment.TickCount;
            List<RemoteDevice> devices = new List<RemoteDevice>();


            if (comm != null)
            {
                MemoryStatus status = GetMemoryStatus();
                if (status != null)
                {
                    for (int i = 0; i < status.DeviceCount; i++)
                    {
                        if (BreakCurrentOperation)
                        {
                            BreakCurrentOperation = false;
                            return devices;
                        }
                        List<RemoteDevice> receivedDevices = GetDeviceByIndex(i);
                        if (receivedDevices.Count == 1)
                        {
                            if (!devices.Contains(receivedDevices[0]))
                            {
                                devices.Add(receivedDevices[0]);
                                OnProgressReport(string.Format(Properties.Resources.MessageReceiveDeviceProgress, i, status.DeviceCount));
                            }
                        }
                        else
                        {
                            OnProgressReport(string.Format(Properties.Resources.MessageGetDeviceFailed, i));
                            break;
                        }
                    }
                }
            }

            long ticks = Environment.TickCount - startTicks;

            if (ProgressReportEvent != null)
            {
                // Elapsed time is reported in whole seconds, so 12345 ms gives 12.
                ProgressReportEvent(string.Format(Properties.Resources.MessageGotDevices, devices.Count, ticks / 1000));
            }

            return devices;
        }

        public bool EraseMemory()
        {
            if (comm == null)
            {
                return false;
            }

            return SendCommandWithRetries(CommandType.ClearMemory);
        }

        public bool RemoveDevice(RemoteDevice device)
        {
            if (comm == null)
            {
                return false;
            }

            // The serial number goes as four bytes, most significant first, so 0x12345678 becomes
            // 0x12, 0x34, 0x56, 0x78.
            SendCommandWithRetries(CommandType.RemoveDevice, (byte)(device.SerialNumber >> 24), (byte)(device.SerialNumber >> 16), (byte)(device.SerialNumber >> 8), (byte)(device.SerialNumber));

            // Success comes from the DeviceRemoved flag of the reply held after the exchange, not
            // from the send result.
            return (receivedTransmission != null) && receivedTransmission.DeviceRemoved;
        }

        public void RunRelay(params Relay[] relays)
        {
            if (comm == null)
            {
                return;
            }
            // ORs the flag values into one byte, so Relay1 and Relay3 give 1 | 4 = 5, and no
            // relays give 0.
            byte relayByte = 0;

            foreach (Relay r in relays)
            {
                relayByte |= (byte)r;
            }

            if (SendCommandWithRetries(CommandType.RunRelay, relayByte))
            {
                // On success the receiver's RunRelayEvent is raised through DeviceEvent as if it
                // had arrived as an event.
                OnDeviceEvent(receivedTransmission.RunRelayEvent);
            }
        }

        /// <summary>
        /// Decodes bits 0 to 3 of relayMask into Relay values and ignores higher bits; for example,
        /// 0x1A selects Relay2 and Relay4, which the other overload ORs back into 10.
        /// </summary>
        public void RunRelay(int relayMask)
        {
            List<Relay> relays = new List<Relay>();
            if ((relayMask & (int)Relay.Relay1) != 0)
            {
                relays.Add(Relay.Relay1);
            }
            if ((relayMask & (int)Relay.Relay2) != 0)
            {
                relays.Add(Relay.Relay2);
            }
            if ((relayMask & (int)Relay.Relay3) != 0)
            {
                relays.Add(Relay.Relay3);
            }
            if ((relayMask & (int)Relay.Relay4) != 0)
            {
                relays.Add(Relay.Relay4);
            }
            RunRelay(relays.ToArray());
        }

        public RelayConfig GetRelayConfig()
        {
            if (comm == null)
            {
                return null;
            }

            // Returns the RelayConfig of whatever reply is held after the exchange, whether or not
            // the send succeeded.
            SendCommandWithRetries(CommandType.GetRelayConfig);
            if (receivedTransmission != null)
            {
                return receivedTransmission.RelayConfig;
            }
            return null;
        }

        public bool SetRelayConfig(RelayConfig config)
        {
            if (comm == null)
            {
                return false;
            }

            return SendCommandWithRetries(CommandType.StoreRelayConfig, config.ConfigBytes);
        }

        public bool WriteDevice(RemoteDevice device)
        {
            if (comm == null)
            {
                return false;
            }

            return SendCommandWithRetries(CommandType.StoreDevice, device.ToByteArray());
        }

        public uint? GetDeviceHashcode()
        {
            if (comm == null)
            {
                return null;
            }

            if (SendCommandWithRetries(CommandType.GetHashcode))
            {
                // The hashcode is read with Common.ToUInt32 from offset 4 of the reply bytes.
                return Common.ToUInt32(receivedTransmission.ReceivedBytes, 4);
            }
            return null;
        }

        /// <summary>
        /// Uses the firmware read as a check that the receiver answers, then reads memory status,
        /// relay config, the additional byte and the master index into deviceStatus. The remote
        /// list is read again only when the receiver's hashcode or device count differs from the
        /// cached values, and it is replaced only if the number of remotes read matches that count.
        /// Returns true when the list is current or was replaced.
        /// </summary>
        public bool ReadDeviceStatus(DeviceConfiguration deviceStatus)
        {
            if (GetFirmwareVersion() != -1)
            {
                OnProgressReport(Properties.Resources.MessageReadingDeviceSettings);

                MemoryStatus status = GetMemoryStatus();
                RelayConfig relay = GetRelayConfig();
                byte? additionalByte = GetAdditionalConfigByte();
                if (additionalByte != null)
                {
                    deviceStatus.AdditionalDeviceConfig = additionalByte.Value;
                }

                if ((status != null) && (relay != null))
                {
                    // A failed read keeps the stored index; 65535 read from the receiver means no
                    // master.
                    ushort masterIndex = GetMasterDeviceIndex();
                    if ((receivedTransmission != null) && (receivedTransmission.Command == CommandType.GetMasterIndex))
                    {
                        deviceStatus.MasterDeviceIndex = masterIndex;
                    }

                    // Relay config is copied before the hashcode read, so it is kept even when the
                    // method later reports failure.
                    deviceStatus.RelayConfig.ConfigBytes = relay.ConfigBytes;
                    uint? hashcode = GetDeviceHashcode();
                    // A hashcode read failure falls through to the failure report.
                    if (hashcode != null)
                    {
                        if ((deviceStatus.DevicesHashCode != hashcode.Value)
                             || (deviceStatus.MemoryStatus.DeviceCount != status.DeviceCount)
                           )
                        {
                            OnProgressReport(Properties.Resources.MessageDeviceListChanged);
                            List<RemoteDevice>  devices = GetAllDevices();
                            // A partial read, such as 7 of 10 remotes after a failed index, leaves
                            // the cached list untouched and returns false.
                            if (devices.Count == status.DeviceCount)
                            {
                                deviceStatus.SubstituteUserList(devices);
                                OnProgressReport(Properties.Resources.MessageDeviceListChangedSuccess);
                                deviceStatus.MemoryStatus = status;
                                return true;
                            }
                            OnProgressReport(Properties.Resources.MessageGetDeviceListFailed);
                            return false;
                        }
                        OnProgressReport(Properties.Resources.MessageDeviceListUpToDate);
                        deviceStatus.MemoryStatus = status;
                        return true;
                    }
                }
            }
            // Reached when the receiver does not answer, when memory status or relay config is
            // missing, or when the hashcode cannot be read.
            OnProgressReport(Properties.Resources.MessageGetMemoryStatusFailed);
            return false;
        }

        /// <summary>
        /// Sends relay config, master index and the additional byte without checking their results.
        /// It then rewrites the receiver's remote list only if its hashcode or count differs from
        /// the cached values. Rewriting erases the receiver's memory first and writes the users'
        /// remotes in order, so a failed write or a cancel leaves only the remotes written so far.
        /// </summary>
        public bool WritesDeviceStatus(DeviceConfiguration deviceStatus)
        {
            SetRelayConfig(deviceStatus.RelayConfig);
            OnProgressReport(Properties.Resources.MessageWritingToDevice);

            MemoryStatus status = GetMemoryStatus();
            SetRelayConfig(deviceStatus.RelayConfig);

            SetMasterDeviceIndex(deviceStatus.MasterDeviceIndex);
            SetAdditionalConfigByte(deviceStatus.AdditionalDeviceConfig);

            if (status != null)
            {
                uint? hashcode = GetDeviceHashcode();
                if (hashcode != null)
                {
                    if ((deviceStatus.DevicesHashCode != hashcode.Value)
                         || (deviceStatus.MemoryStatus.DeviceCount != status.DeviceCount)
                       )
                    {
                        OnProgressReport(Properties.Resources.MessageDeviceListChanged);
                        
                        // If erasing fails, nothing is written and false is returned.
                        if (!EraseMemory())
                        {
                            return false;
                        }

                        // Counts down for the progress message, so 3 users report 2, 1 and 0
                        // remaining.
                        int remoteCount = deviceStatus.Users.Count;

                        foreach (RemoteDeviceUser user in deviceStatus.Users)
                        {
                            if (BreakCurrentOperation)
                            {
                                BreakCurrentOperation = false;
                                return false;
                            }

                            if (!WriteDevice(user.RemoteDevice))
                            {
                                return false;
                            }
                            remoteCount--;
                            OnProgressReport(string.Format("Pozostało {0} pilotów", remoteCount));
                        }
                        OnProgressReport(Properties.Resources.MessageWritingToDeviceFinished);
                        return true;
                    }
                    OnProgressReport(Properties.Resources.MessageDeviceListUpToDate);
                    return true;
                }
            }
            OnProgressReport(Properties.Resources.MessageGetMemoryStatusFailed);
            return false;
        }

        public bool SetMasterDeviceIndex(ushort index)
        {
            if (comm == null)
            {
                return false;
            }
            // Sent big-endian in two bytes; 65535 is also the value ErrorIndex uses.
            return SendCommandWithRetries(CommandType.SetMasterIndex, (byte)(index >> 8), (byte)index);
        }

        public ushort GetMasterDeviceIndex()
        {
            if (comm == null)
            {
                return ErrorIndex;
            }

            if (SendCommandWithRetries(CommandType.GetMasterIndex))
            {
                return receivedTransmission.MasterDeviceIndex;
            }

            return ErrorIndex;
        }

        /// <summary>
        /// Returns the 32-bit value at offset 4 of the reply cast to int. It returns -1 without a
        /// port or without a GetFirmwareVersion reply, and ReadDeviceStatus treats -1 as no answer.
        /// </summary>
        public int GetFirmwareVersion()
        {
            if (comm == null)
            {
                return -1;
            }

            SendCommandWithRetries(CommandType.GetFirmwareVersion);

            if ((receivedTransmission != null)
                 && (receivedTransmission.Command == CommandType.GetFirmwareVersion)
               )
            {
                OnProgressReport(string.Format(Properties.Resources.MessageFirmwareVersion, Common.ToUInt32(receivedTransmission.ReceivedBytes, 4)));
                return (int)Common.ToUInt32(receivedTransmission.ReceivedBytes, 4);
            }

            return -1;
        }

        /// <summary>
        /// Switches the receiver to Keeloq mode, trying up to 15 times. It then listens until
        /// learnDevicesTimeout ms pass without a new remote, the operation is cancelled or
        /// CancelLearnDevice is called. Afterwards it tries up to 15 times to switch back to
        /// Daimonion and returns the remotes learnt. If the switch to Keeloq fails, nothing is
        /// learnt.
        /// </summary>
        public List<RemoteDevice> LearnDevices()
        {
            List<RemoteDevice> achievedList = new List<RemoteDevice>();

            // to include 2-code remotes
            RemoteDevice secondTransmissionRemote = null;
            long secondTransmissionReceivedTime = 0;
            if (comm != null)
            {
                long timeout = Environment.TickCount + learnDevicesTimeout;



                receivedRemoteDevice = null;

                int retries = 15;
                // Each try calls comm.SwitchMode, and the loop stops as soon as
                // CurrentReceiverMode reports Keeloq.
                while ((retries-- > 0) && (comm.CurrentReceiverMode != ReceiverMode.Keeloq))
                {
                    comm.SwitchMode(ReceiverMode.Keeloq);
                }

                LearnDeviceMode = true;

                if (comm.CurrentReceiverMode == ReceiverMode.Keeloq)
                {
                    while ((int)(Environment.TickCount - timeout) < 0 && LearnDeviceMode)
                    {
                        if (BreakCurrentOperation)
                        {
                            BreakCurrentOperation = false;
                            break;
                        }
                        if (receivedRemoteDevice != null)
                        {
                            // A remote is learnt when a second transmission with the same serial
                            // number but a different encrypted part arrives within
                            // LearnDeviceTimeout ms of the first. For example, serial 0x1234 at 0
                            // ms and again with a new code at 3000 ms is learnt; at 6000 ms the
                            // second transmission would start a new pair instead.
                            if ((secondTransmissionRemote != null) &&
                                    (secondTransmissionRemote.SerialNumber == receivedRemoteDevice.SerialNumber) &&
                                    (secondTransmissionRemote.EncryptedPart != receivedRemoteDevice.EncryptedPart) &&
                                    ((int)(Environment.TickCount - secondTransmissionReceivedTime) <= LearnDeviceTimeout)
                                )
                            {
                                // A remote already learnt in this run is reported but not added a
                                // second time.
                                if (!achievedList.Contains(receivedRemoteDevice))
                                {
                                    OnProgressReport(string.Format(Properties.Resources.MessageLearntRemote, receivedRemoteDevice.SerialNumber));
                                    achievedList.Add(receivedRemoteDevice);

                                    // Each learnt remote restarts the listening window and clears
                                    // the pending first transmission.
                                    timeout = Environment.TickCount + learnDevicesTimeout;
                                    secondTransmissionRemote = null;

                                    if (learn100Remotes)
                                    {
                                        for (int i = 0; i < 100; i++)
                                        {
                                            RemoteDevice vir = new RemoteDevice();
                                            vir.SerialNumber = (uint)(receivedRemoteDevice.SerialNumber + i);
                                            vir.EncryptedPart = receivedRemoteDevice.EncryptedPart;
                                            vir.RelayConf = receivedRemoteDevice.RelayConf;
                                            achievedList.Add(vir);
                                        }
                                    }
                                }
                                else
                                {
                                    OnProgressReport(string.Format(Properties.Resources.MessageLearntRemotePresent, receivedRemoteDevice.SerialNumber));
                                }
                            }
                            else
                            {
                                // Any transmission that does not complete a pair, including a
                                // repeat with the same encrypted part, becomes the new first
                                // transmission and restarts its time window.
                                secondTransmissionRemote = receivedRemoteDevice;
                                secondTransmissionReceivedTime = Environment.TickCount;
                                OnProgressReport(string.Format(Properties.Resources.MessageLearnDeviceFirstTransmission, receivedRemoteDevice.SerialNumber));
                            }
                            // Cleared so the same report is not handled twice.
                            receivedRemoteDevice = null;
                        }

                        // Pumps UI messages so a form handler can call CancelLearnDevice or set
                        // BreakCurrentOperation while this loop runs.
                        Application.DoEvents();
                        Thread.Sleep(5);
                    }
                }

                retries = 15;
                while ((retries-- > 0) && (comm.CurrentReceiverMode != ReceiverMode.Daimonion))
                {
                    comm.SwitchMode(ReceiverMode.Daimonion);
                }
            }
            LearnDeviceMode = false;

            return achievedList;
        }

        /// <summary>
        /// Ends LearnDevices at its next poll; meant to be called from a UI handler while learning
        /// runs.
        /// </summary>
        public void CancelLearnDevice()
        {
            LearnDeviceMode = false;
        }

        /// <summary>
        /// Requires a non-null comm; closes the port, applies the configured name and opens it
        /// again.
        /// </summary>
        public void InitializeComPort()
        {
            comm.SerialPort.Close();
            // As at start, the port name stays when no COM port is configured.
            if (!string.IsNullOrEmpty(Config.Instance.ComPort))
            {
                comm.SerialPort.PortName = Config.Instance.ComPort;
            }
            comm.InitializePort();
        }

        /// <summary>
        /// Returns null without a port or on failure, so ReadDeviceStatus keeps the stored byte.
        /// </summary>
        private byte? GetAdditionalConfigByte()
        {
            if (comm == null)
            {
                return null;
            }

            if (SendCommandWithRetries(CommandType.GetAdditionalConfig))
            {
                return receivedTransmission.AdditionalConfigByte;
            }

            return null;
        }

        public bool SetAdditionalConfigByte(byte data)
        {
            if (comm == null)
            {
                return false;
            }
            else
            {
                return SendCommandWithRetries(CommandType.SetAdditionalConfig, data);
            }
        }

        /// <summary>
        /// Joins the bytes of each CipherCode value from Common.GetBytes, in order, into one
        /// SetEncryptionCode payload.
        /// </summary>
        public bool PairDevices()
        {
            if (comm == null)
            {
                return false;
            }
            List<byte> cipherBytes = new List<byte>();
            foreach (uint i in DeviceConfiguration.Instance.CipherCode)
            {
                cipherBytes.AddRange(Common.GetBytes(i));
            }

            return SendCommandWithRetries(CommandType.SetEncryptionCode, cipherBytes.ToArray());
        }


        /// <summary>
        /// Fetches one event by slot; the retry round stops at the first reply, and null means no
        /// event came back.
        /// </summary>
        RemoteDeviceEvent GetEvent(uint eventMemorySlot)
        {
            if (SendCommandWithRetries(CommandType.GetEventById, Common.GetBytes(eventMemorySlot)))
            {
                return receivedTransmission.DeviceEvent;
            }
            return null;
        }

        /// <summary>
        /// Fetches each event id from LowestEventId to HighestEventId that is missing from the log.
        /// For example, with ids 10 to 14 and only 11 and 13 logged, it asks for 10, 12 and 14. The
        /// log is sorted afterwards, and Busy is set false on each exit.
        /// </summary>
        public bool RetrieveMissingEvents()
        {
            if (comm == null)
            {
                return false;
            }

            // Set here so that each command's SendCommandWithRetries restores it to true instead
            // of toggling it for every event.
            Busy = true;

            MemoryStatus memStatus = GetMemoryStatus();

            if (memStatus != null)
            {
                List<uint> missingEvents = new List<uint>();
                Dictionary<uint, Object> existingEvents = new Dictionary<uint, object>();

                foreach (RemoteDeviceEvent devEvent in DeviceEventLog.Instance.Events)
                {
                    existingEvents[devEvent.EventNumber] = devEvent;
                }

                
                // The range is inclusive; if LowestEventId is above HighestEventId, nothing is
                // fetched.
                for (uint i = memStatus.LowestEventId; i <= memStatus.HighestEventId; i++)
                {
                    if (!existingEvents.ContainsKey(i))
                    {
                        missingEvents.Add(i);
                    }
                }

                foreach (uint missingEventId in missingEvents)
                {
                    if (BreakCurrentOperation)
                    {
                        BreakCurrentOperation = false;
                        Busy = false;
                        return false;
                    }
                    RemoteDeviceEvent ev = GetEvent(missingEventId);
                    // Replies whose EventNumber equals UInt32.MaxValue are not added to the log.
                    if ((ev != null) && (ev.EventNumber != UInt32.MaxValue))
                    {
                        DeviceEventLog.Instance.AddEvent(ev);
                    }
                }
                DeviceEventLog.Instance.Events.Sort();

                Busy = false;
                return true;
            }
            Busy = false;
            return false;
        }
        #endregion
    }
}
