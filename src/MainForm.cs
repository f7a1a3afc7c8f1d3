/*
 * Main window for managing a receiver's list of remotes, its relay outputs and its event log over
 * a serial port. On load it restores the DeviceConfiguration and DeviceEventLog singletons, or
 * creates empty ones, and binds them to the two grids. It then builds a CommandManager on
 * serialPort1 and subscribes to its progress, device-event and busy events, which hand work back
 * to the UI thread. Most device actions wrap a synchronous CommandManager call between
 * SetButtonsEnabled(false) and SetButtonsEnabled(true); that pair also sets actionActive, which
 * the event-retrieval timer checks before it starts. Loops over selected rows stop when
 * BreakCurrentOperation is set and clear it again. Three timers drive autosave, periodic event
 * retrieval and expiry checks, and a PIN hash check switches admin mode, which controls which
 * controls are visible.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using RE434_Manager.Logic;
using RE434_Manager.Logic.Clipboard;
using RE434_Manager.Logic.Security;
using RE434_Manager.Properties;
using RE434_Manager.UI;
using RE434_Manager.UI.Filters;
using RE434_Manager.UI.Reports;

#endregion

namespace RE434_Manager
{
    /// <summary>
    /// commandManager is only assigned in MainForm_Load, so every handler that calls it relies on
    /// Load having run first.
    /// </summary>
    public class MainForm : Form
    {
        #region Delegates

        /// <summary>
        /// Type of reportDelegate; it carries one log line to AppendToLog through BeginInvoke.
        /// </summary>
        public delegate void StringDelegate(string text);

        public delegate void VoidDelegate();

        #endregion

        #region Fields

        /// <summary>
        /// 20*60*1000 = 1,200,000 ms, or 20 minutes, is the wait before the next automatic
        /// retrieval after a successful RetrieveMissingEvents call.
        /// </summary>
        private static long EventRetrieveDelayOnSuccess = 20*60*1000;
        /// <summary>
        /// 5*60*1000 = 300,000 ms, or 5 minutes, is the shorter retry wait used after a failed
        /// retrieval.
        /// </summary>
        private static long EventRetrieveDelayOnFailure = 5*60*1000;
        /// <summary>
        /// Holds !enabled from the last SetButtonsEnabled call; retrieveEventsTimer_Tick skips
        /// retrieval while it is true, so a timer tick cannot start a transfer in the middle of a
        /// user action.
        /// </summary>
        private bool actionActive;
        /// <summary>
        /// Toggled only by buttonInputPin_Click and then applied through SetAdminMode.
        /// </summary>
        private bool adminModeOn;
        private CommandManager commandManager;
        private IContainer components = null;
        /// <summary>
        /// Tick-count deadline for automatic retrieval, set at construction to 20 minutes ahead. It
        /// is a long, so TickCount plus a delay can pass int.MaxValue; the int cast in
        /// RetrieveMissingEvents folds it back. Example: deadline 2,147,483,547 + 1,200,000 =
        /// 2,148,683,547; after wrap TickCount reads -2,146,283,749; the long difference is
        /// -4,294,967,296, which casts to int 0, so retrieval is due.
        /// </summary>
        private long nextEventRetrieval = Environment.TickCount + EventRetrieveDelayOnSuccess;
        /// <summary>
        /// Set to AppendToLog in the constructor and posted with BeginInvoke by
        /// commandManager_ProgressReportEvent.
        /// </summary>
        private StringDelegate reportDelegate;

        #endregion

        #region Constructor

        public MainForm()
        {
            // Creates every control, column and timer; the timers are enabled from here on,
            // although commandManager only exists once Load has run.
            InitializeComponent();

            // Turned off before any DataSource is set in Load, so the grids show only the designer
            // columns, each bound by its DataPropertyName.
            dataGridViewDevices.AutoGenerateColumns = false;
            dataGridViewEvents.AutoGenerateColumns = false;
            // The log delegate is prepared here, before Load subscribes to progress reports that
            // use it.
            reportDelegate = AppendToLog;

            // Unhandled exceptions thrown on the UI thread reach this handler, which writes only
            // their message to the log.
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        #endregion

        #region Private Members

        #region Event Handlers

        /// <summary>
        /// Adds a device event reported by commandManager to the shared event log on the UI thread,
        /// then plays the system Asterisk sound if Config.PlaySoundOnEvent is set.
        /// </summary>
        private void commandManager_DeviceEvent(RemoteDeviceEvent devEvent)
        {
            // Invoke waits until the UI thread has added the event; the Events list is bound to
            // dataGridViewEvents, so it is changed only on that thread, and the sound plays only
            // after the row exists.
            Invoke(new CommandManager.DeviceEventReceived(DeviceEventLog.Instance.AddEvent), devEvent);
            if (Config.Instance.PlaySoundOnEvent)
            {
                System.Media.SystemSounds.Asterisk.Play();
            }
        }

        /// <summary>
        /// BeginInvoke queues the line and returns at once, so the reporting code never waits for
        /// the UI thread to write the log.
        /// </summary>
        private void commandManager_ProgressReportEvent(string text)
        {
            BeginInvoke(reportDelegate, text);
        }

        #endregion

        #region Data initialization 

        /// <summary>
        /// Copies relay functions, names and double-click flags from DeviceConfiguration.Instance
        /// into the four relay controls. It is called after binding and after reading the device,
        /// because these controls are not data-bound.
        /// </summary>
        private void InitializeRelaysControls()
        {
            relayConfigControl1.RelayTime = DeviceConfiguration.Instance.RelayConfig.GetRelayFunction(Relay.Relay1);
            relayConfigControl2.RelayTime = DeviceConfiguration.Instance.RelayConfig.GetRelayFunction(Relay.Relay2);
            relayConfigControl3.RelayTime = DeviceConfiguration.Instance.RelayConfig.GetRelayFunction(Relay.Relay3);
            relayConfigControl4.RelayTime = DeviceConfiguration.Instance.RelayConfig.GetRelayFunction(Relay.Relay4);

            relayConfigControl1.DisplayName = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay1);
            relayConfigControl2.DisplayName = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay2);
            relayConfigControl3.DisplayName = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay3);
            relayConfigControl4.DisplayName = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay4);

            // A set bit in the low four bits of AdditionalDeviceConfig means double-click is off.
            // Example: 0x05 makes relays 1 and 3 false and relays 2 and 4 true.
            // relayConfigControl_ValueChanged writes the same encoding back.
            relayConfigControl1.DoubleClickActivation = (DeviceConfiguration.Instance.AdditionalDeviceConfig & 0x01) == 0;
            relayConfigControl2.DoubleClickActivation = (DeviceConfiguration.Instance.AdditionalDeviceConfig & 0x02) == 0;
            relayConfigControl3.DoubleClickActivation = (DeviceConfiguration.Instance.AdditionalDeviceConfig & 0x04) == 0;
            relayConfigControl4.DoubleClickActivation = (DeviceConfiguration.Instance.AdditionalDeviceConfig & 0x08) == 0;
        }

        #endregion

        #region Miscellaneous Functions

        /// <summary>
        /// Rebinds both grids, the relay controls, the heading and the filter to the current
        /// singletons; it must run again whenever DeviceConfiguration.Instance or
        /// DeviceEventLog.Instance is replaced.
        /// </summary>
        private void InitializeDeviceStatus()
        {
            dataGridViewDevices.DataSource = DeviceConfiguration.Instance.Users;
            dataGridViewEvents.DataSource = DeviceEventLog.Instance.Events;
            InitializeRelaysControls();

            textBoxHeading.Text = DeviceConfiguration.Instance.DeviceName;

            eventFilter1.Initialize();
        }

        /// <summary>
        /// Writes the in-memory configuration to a .dcf file the user picks; cancelling the dialog
        /// saves nothing and logs nothing.
        /// </summary>
        private void SaveDeviceConfiguration()
        {
            using(SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = System.Windows.Forms.Application.StartupPath;
                saveFileDialog.Filter = "Konfiguracja urządzenia|*.dcf";
                if(saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    DeviceConfiguration.Instance.Save(saveFileDialog.FileName);
                    AppendToLog(Resources.MessageDeviceListSaved);
                }
            }
        }

        /// <summary>
        /// Replaces the configuration with one read from a .dcf file. A null result from
        /// DeviceConfiguration.Load keeps the current configuration and only logs the failure.
        /// </summary>
        private void LoadDeviceConfiguration()
        {
            using(OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = System.Windows.Forms.Application.StartupPath;
                openFileDialog.Filter = "Konfiguracja urządzenia|*.dcf";
                if(openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    DeviceConfiguration result = DeviceConfiguration.Load(openFileDialog.FileName);
                    if(result != null)
                    {
                        // The singleton is swapped first and the controls are rebound next;
                        // without the rebind the grid would keep showing the previous Users list.
                        DeviceConfiguration.Instance = result;
                        InitializeDeviceStatus();
                        AppendToLog(Resources.MessageDeviceListLoaded);
                    }
                    else
                    {
                        AppendToLog(Resources.MessageDeviceListLoadFailed);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a line as the current DateTime.ToString() (culture dependent), a tab, the text
        /// and a newline, then scrolls to the end. It touches richTextBox1, so callers on other
        /// threads go through reportDelegate.
        /// </summary>
        private void AppendToLog(string text)
        {
            richTextBox1.AppendText(DateTime.Now.ToString() + "\t" + text);
            richTextBox1.AppendText(Environment.NewLine);
            richTextBox1.ScrollToCaret();
        }

        /// <summary>
        /// relays is a 4-bit relay mask taken from Config.RelayConfig by the virtual remote
        /// buttons; the controls are locked only for the duration of RunRelay.
        /// </summary>
        private void RunRelays(int relays)
        {
            SetButtonsEnabled(false);
            commandManager.RunRelay(relays);
            SetButtonsEnabled(true);
        }

        /// <summary>
        /// false means an action is running: the action group boxes are disabled and the break
        /// button is enabled. buttonBreakCurrentAction is in groupBoxInne, which is not disabled
        /// here, so it stays clickable.
        /// </summary>
        private void SetButtonsEnabled(bool enabled)
        {
            actionActive = !enabled;

            deviceStatusGroupBox.Enabled = enabled;
            groupBoxRelayConfig.Enabled = enabled;
            virtualRemoteGroupBox.Enabled = enabled;
            groupBoxRelayConfig.Enabled = enabled;

            buttonBreakCurrentAction.Enabled = !enabled;
        }

        /// <summary>
        /// Used by autosave, the save menu, a successful pairing and closing with autosave on. It
        /// calls CreateBackups before SaveDefault, then writes the event log to the full path of
        /// Config.DefaultEventLogPath.
        /// </summary>
        private void SaveCurrentDeviceConfiguration()
        {
            DeviceConfiguration.CreateBackups();
            DeviceConfiguration.SaveDefault();
            DeviceEventLog.Instance.Save(Common.GetFullPath(Config.Instance.DefaultEventLogPath));
        }

        /// <summary>
        /// Walks every row rather than SelectedRows, so the list follows grid order; it is empty
        /// when nothing is selected. Each read builds a new list, so callers may change Users while
        /// iterating it.
        /// </summary>
        private List<RemoteDeviceUser> SelectedUsers
        {
            get
            {
                List<RemoteDeviceUser> result = new List<RemoteDeviceUser>();

                foreach(DataGridViewRow row in dataGridViewDevices.Rows)
                {
                    if(row.Selected)
                    {
                        result.Add((RemoteDeviceUser) row.DataBoundItem);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Same scan for the event grid, giving selected events in row order.
        /// </summary>
        private List<RemoteDeviceEvent> SelectedEvents
        {
            get
            {
                List<RemoteDeviceEvent> result = new List<RemoteDeviceEvent>();

                foreach(DataGridViewRow row in dataGridViewEvents.Rows)
                {
                    if(row.Selected)
                    {
                        result.Add((RemoteDeviceEvent) row.DataBoundItem);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gives a user only for a single selected row; with zero or several rows selected it
        /// returns null.
        /// </summary>
        private RemoteDeviceUser SelectedUser
        {
            get
            {
                if(dataGridViewDevices.SelectedRows.Count == 1)
                {
                    return (RemoteDeviceUser) dataGridViewDevices.SelectedRows[0].DataBoundItem;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Index of the single selected device row, or -1 when zero or several rows are selected.
        /// </summary>
        private int SelectedRowIndex
        {
            get
            {
                if(dataGridViewDevices.SelectedRows.Count == 1)
                {
                    return dataGridViewDevices.SelectedRows[0].Index;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// On OK, copies the dialog values into Config.Instance, saves them and then reinitialises
        /// the COM port, which happens only after ComPort has been updated. Cancel changes nothing.
        /// </summary>
        private void OpenPreferencesForm()
        {
            PreferencesForm form = new PreferencesForm(Config.Instance);
            form.StartPosition = FormStartPosition.CenterParent;
            if(form.ShowDialog(this) == DialogResult.OK)
            {
                // With no port selected, the saved one stays.
                Config.Instance.ComPort = form.SelectedComPort ?? Config.Instance.ComPort;
                Config.Instance.OpenReportAfterPrint = form.OpenReportAfterSave;
                Config.Instance.PlaySoundOnEvent = form.PlaySoundOnEvent;
                Config.Instance.AutoSaveDeviceStatusOnExit = form.AutoSaveOnExit;
                Config.Save();

                commandManager.InitializeComPort();
            }
        }

        private void RetrieveMissingEvents(bool force)
        {
            // The retrieval timer does not fetch events until the next retrieval time is reached.
            // The event button passes force to fetch immediately.
            // The difference taken as an int stays right when TickCount wraps (about 24.9 days).
            if((int)(Environment.TickCount - nextEventRetrieval) >= 0 || force)
            {
                SetButtonsEnabled(false);
                // Reschedules according to the result. Example: a failure at TickCount 1,000,000
                // sets the deadline to 1,300,000, and the first 60-second timer tick at or after
                // that retries.
                if(commandManager.RetrieveMissingEvents())
                {
                    nextEventRetrieval = Environment.TickCount + EventRetrieveDelayOnSuccess;
                }
                else
                {
                    nextEventRetrieval = Environment.TickCount + EventRetrieveDelayOnFailure;
                }
                // The guard is needed because an empty log has no last row; selecting the last
                // cell scrolls the grid to the newest event.
                if(dataGridViewEvents.Rows.Count > 0)
                {
                    dataGridViewEvents.CurrentCell = dataGridViewEvents.Rows[dataGridViewEvents.Rows.Count - 1].Cells[0];
                }
                SetButtonsEnabled(true);
            }
        }

        #endregion

        #region Event Handlers

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Only the message is kept; the exception is not rethrown, so the application keeps
            // running.
            AppendToLog(e.Exception.Message);
        }

        /// <summary>
        /// Startup order: load or create the configuration and event log, bind the UI, start in
        /// non-admin mode with controls enabled, then set up the serial port and commandManager.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // LoadDefault returning null, for example when no default file can be read, leaves an
            // empty new DeviceConfiguration instead.
            DeviceConfiguration.Instance = DeviceConfiguration.LoadDefault();
            if(DeviceConfiguration.Instance == null)
            {
                DeviceConfiguration.Instance = new DeviceConfiguration();
            }
            // The event log path is passed as stored here, while SaveCurrentDeviceConfiguration
            // passes it through Common.GetFullPath.
            DeviceEventLog.Instance = DeviceEventLog.Load(Config.Instance.DefaultEventLogPath);
            if(DeviceEventLog.Instance == null)
            {
                DeviceEventLog.Instance = new DeviceEventLog();
            }

            // Binding needs both singletons set, so it follows the two loads.
            InitializeDeviceStatus();
            Cipher.Verify();
            // Non-admin mode hides the admin controls; SetButtonsEnabled(true) also clears
            // actionActive so the retrieval timer may run.
            SetAdminMode(false);
            SetButtonsEnabled(true);

            // Stops the runtime from running serialPort1's finalizer; the port is still disposed
            // through components in Dispose.
            GC.SuppressFinalize(serialPort1);
            // An empty or null configured port keeps the port name set in InitializeComponent.
            if(!string.IsNullOrEmpty(Config.Instance.ComPort))
            {
                serialPort1.PortName = Config.Instance.ComPort;
            }

            // The port name is final before SerialCommunication wraps the port; the handlers are
            // attached right after construction.
            commandManager = new CommandManager(new SerialCommunication(serialPort1));
            commandManager.ProgressReportEvent += commandManager_ProgressReportEvent;
            commandManager.DeviceEvent += commandManager_DeviceEvent;
            commandManager.BusyChanged += commandManager_BusyChanged;
        }

        /// <summary>
        /// Busy true disables the action controls and busy false enables them. Invoke runs
        /// SetButtonsEnabled on the UI thread and waits for it.
        /// </summary>
        private void commandManager_BusyChanged(bool value)
        {
            Invoke(new CommandManager.BoolDelegate(SetButtonsEnabled), !value);
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Sends the whole in-memory configuration to the device while the controls are locked.
        /// </summary>
        private void buttonSetAllDevices_Click(object sender, EventArgs e)
        {
            SetButtonsEnabled(false);
            commandManager.WritesDeviceStatus(DeviceConfiguration.Instance);
            SetButtonsEnabled(true);
        }

        private void saveDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveDeviceConfiguration();
        }

        private void loadDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadDeviceConfiguration();
        }

        private void removeSelectedDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveSelectedDevices(true);
        }

        /// <summary>
        /// Removes the selected remotes. With sendToDevice each one leaves the list only after the
        /// device confirms removal; without it, it leaves the local list only. A backup is written
        /// first.
        /// </summary>
        private void RemoveSelectedDevices(bool sendToDevice)
        {
            SetButtonsEnabled(false);
            SaveBeforeChanges();
            // List-change notifications are off during the loop so the grid does not rebuild after
            // each removal.
            DeviceConfiguration.Instance.Users.RaiseListChangedEvents = false;

            // SelectedUsers is read once into a new list, so removing users from Users inside the
            // loop does not disturb the iteration.
            foreach(RemoteDeviceUser user in SelectedUsers)
            {
                if (sendToDevice)
                {
                    if (commandManager.RemoveDevice(user.RemoteDevice))
                    {
                        AppendToLog(string.Format(Resources.MessageRemoteDeviceRemoved, user.RemoteDevice.SerialNumber));
                        DeviceConfiguration.Instance.RemoveRemote(user);
                    }
                    else
                    {
                        AppendToLog(string.Format(Resources.MessageRemoveRemoteDeviceFailed, user.RemoteDevice.SerialNumber));
                    }
                }
                else
                {
                    AppendToLog(string.Format(Resources.MessageRemoteDeviceRemovedFromList, user.RemoteDevice.SerialNumber));
                    DeviceConfiguration.Instance.RemoveRemote(user);
                }


                // Checked after each remote; the flag is cleared before leaving so the next
                // operation does not stop at once.
                if(commandManager.BreakCurrentOperation)
                {
                    commandManager.BreakCurrentOperation = false;
                    break;
                }
            }

            DeviceConfiguration.Instance.Users.RaiseListChangedEvents = true;
            // A single reset event makes the grid show all removals at once after notifications
            // are back on.
            DeviceConfiguration.Instance.Users.TriggerListResetEvent();
            SetButtonsEnabled(true);
        }

        /// <summary>
        /// Writes a configuration backup through DeviceConfiguration.SaveBeforeChanges and logs it;
        /// destructive actions call it before they change anything.
        /// </summary>
        private void SaveBeforeChanges()
        {
            DeviceConfiguration.SaveBeforeChanges();
            AppendToLog(Resources.ConfigurationBackupCreated);
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Actions that work on a selection are enabled with one or more rows selected;
            // set-as-master needs exactly one.
            removeSelectedDevicesMi.Enabled = dataGridViewDevices.SelectedRows.Count > 0;
            writeDevicesToolStripMenuItem.Enabled = dataGridViewDevices.SelectedRows.Count > 0;
            configureDeviceButtonsToolStripMenuItem.Enabled = dataGridViewDevices.SelectedRows.Count > 0;
            viewEventForDeviceToolStripMenuItem.Enabled = dataGridViewDevices.SelectedRows.Count > 0;

            setAsMasterMenuItem.Enabled = dataGridViewDevices.SelectedRows.Count == 1;
            // SelectedUser is null unless exactly one row is selected. The menu text switches to
            // "reset" when the selected remote's device index equals the master index.
            if (SelectedUser != null && SelectedUser.RemoteDevice.DeviceIndex == DeviceConfiguration.Instance.MasterDeviceIndex)
            {
                setAsMasterMenuItem.Text = Resources.ResetAsMaster;
            }
            else
            {
                setAsMasterMenuItem.Text = Resources.SetAsMasterText;
            }
        }

        /// <summary>
        /// Writes each selected remote to the device. Success clears Modified, which removes the
        /// light-blue highlight from dataGridViewDevices_CellFormatting; failures are logged and
        /// stay marked.
        /// </summary>
        private void writeDevicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetButtonsEnabled(false);
            foreach(RemoteDeviceUser user in SelectedUsers)
            {
                if(commandManager.WriteDevice(user.RemoteDevice))
                {
                    AppendToLog(string.Format(Resources.MessageRemoteDeviceSaved, user.SerialNumber));
                    user.Modified = false;
                }
                else
                {
                    AppendToLog(string.Format(Resources.MessageWritingRemoteDeviceFailed, user.SerialNumber));
                }

                // Stop point between remotes, with the flag cleared as in RemoveSelectedDevices.
                if(commandManager.BreakCurrentOperation)
                {
                    commandManager.BreakCurrentOperation = false;
                    break;
                }
            }
            SetButtonsEnabled(true);
        }

        /// <summary>
        /// Opens the relay dialog filled from the first selected user; the second argument is true
        /// only for a single selection. On OK with several users, only the relay config and expiry
        /// go to all of them; with one user the name, description and visible index are copied too.
        /// </summary>
        private void configureDeviceButtonsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<RemoteDeviceUser> users = SelectedUsers;
            if(users.Count > 0)
            {
                RemoteDeviceUser user = users[0];

                RemoteDeviceRelayConfig form =
                    new RemoteDeviceRelayConfig(user, users.Count == 1);
                form.StartPosition = FormStartPosition.CenterParent;
                if(form.ShowDialog() == DialogResult.OK)
                {
                    SaveBeforeChanges();
                    if(users.Count > 1)
                    {
                        foreach(RemoteDeviceUser userTmp in users)
                        {
                            // Modified is set only where the relay config really changes. Example:
                            // three users, two already holding the new value, leaves only one
                            // marked. Expiry is copied to every selected user.
                            if(userTmp.RemoteDevice.RelayConf != form.RelayConfig)
                            {
                                userTmp.RemoteDevice.RelayConf = form.RelayConfig;
                                userTmp.Modified = true;
                            }
                            userTmp.Expires = form.ExpiryActive;
                            userTmp.ExpiryDate = form.ExpiryDate;
                        }
                    }
                    else
                    {
                        if (user.RemoteDevice.RelayConf != form.RelayConfig)
                        {
                            user.Modified = true;
                            user.RemoteDevice.RelayConf = form.RelayConfig;

                        }
                        user.Name = form.User;
                        user.Description = form.Description;
                        user.Expires = form.ExpiryActive;
                        user.ExpiryDate = form.ExpiryDate;
                        user.VisibleIndex = form.VisibleIndex;
                    }
                }
            }
            // Repaints so the Modified highlights are drawn again; it also runs when the dialog is
            // cancelled.
            dataGridViewDevices.Invalidate();
        }

        private void buttonReadDeviceStatus_Click(object sender, EventArgs e)
        {
            SetButtonsEnabled(false);

            // Reads the device into DeviceConfiguration.Instance; the relay controls are then
            // reloaded because they are not bound to it.
            commandManager.ReadDeviceStatus(DeviceConfiguration.Instance);

            InitializeRelaysControls();
            SetButtonsEnabled(true);
        }

        private void viewEventForDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no selection nothing opens; otherwise the dialog lists the log entries for all
            // selected users.
            if(dataGridViewDevices.SelectedRows.Count > 0)
            {
                EventsForUserForm form =
                    new EventsForUserForm(
                        DeviceEventLog.Instance.GetEventsForUsers(SelectedUsers.ToArray()));
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Controls are locked while the confirmation is shown. The backup and the device erase
        /// happen only on Yes; the local list is not changed here.
        /// </summary>
        private void buttonErase_Click(object sender, EventArgs e)
        {
            SetButtonsEnabled(false);
            if(MessageBox.Show(this, Resources.ClearDevice, "Czysczenie listy pilotów", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                SaveBeforeChanges();
                commandManager.EraseMemory();
            }
            SetButtonsEnabled(true);
        }

        private void relayConfig_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Edits Config.RelayConfig, the mapping used by the four virtual remote buttons, in the
        /// same dialog with the expiry panel hidden; it is stored and saved only on OK.
        /// </summary>
        private void buttonRemoteSettings_Click(object sender, EventArgs e)
        {
            RemoteDeviceRelayConfig form = new RemoteDeviceRelayConfig(new RemoteDevice {RelayConf = Config.Instance.RelayConfig});
            form.ViewExpiryPanel = false;
            form.StartPosition = FormStartPosition.CenterParent;
            if(form.ShowDialog() == DialogResult.OK)
            {
                Config.Instance.RelayConfig = form.RelayConfig;
                Config.Save();
            }
        }

        private void preferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenPreferencesForm();
        }

        /// <summary>
        /// Row e.RowIndex is looked up in Users: the master remote is shown in bold and rows with
        /// unsaved changes get a light-blue background. The count check skips rows past the list,
        /// and the catch drops any exception so the cell keeps its default style.
        /// </summary>
        private void dataGridViewDevices_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if(DeviceConfiguration.Instance.Users.Count > e.RowIndex)
                {
                    RemoteDeviceUser user = DeviceConfiguration.Instance.Users[e.RowIndex];
                    if (user.RemoteDevice.DeviceIndex == DeviceConfiguration.Instance.MasterDeviceIndex)
                    {
                        e.CellStyle.Font = new Font(e.CellStyle.Font.FontFamily, e.CellStyle.Font.Size, FontStyle.Bold);
                    }

                    if(user.Modified)
                    {
                        e.CellStyle.BackColor = Color.LightBlue;
                    }
                }
            }
            catch
            {
            }
        }

        private void usersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UserReport report =
                new UserReport(SelectedUsers);

            report.StartPosition = FormStartPosition.CenterParent;
            report.ShowDialog(this);
        }

        /// <summary>
        /// RelayConfig packs four 4-bit relay masks, button 1 in bits 0-3. Example: 0x2481 gives
        /// 0x1 here.
        /// </summary>
        private void buttonRemote1_Click(object sender, EventArgs e)
        {
            int relays = Config.Instance.RelayConfig & 0x000F;
            RunRelays(relays);
        }

        private void buttonRemote2_Click(object sender, EventArgs e)
        {
            // >> binds tighter than &, so this is (RelayConfig >> 4) & 0xF; with 0x2481 button 2
            // gets 0x8.
            int relays = Config.Instance.RelayConfig >> 4 & 0x000F;
            RunRelays(relays);
        }

        private void buttonRemote3_Click(object sender, EventArgs e)
        {
            // Bits 8-11; with 0x2481 button 3 gets 0x4.
            int relays = Config.Instance.RelayConfig >> 8 & 0x000F;
            RunRelays(relays);
        }

        private void buttonRemote4_Click(object sender, EventArgs e)
        {
            // Bits 12-15; with 0x2481 button 4 gets 0x2.
            int relays = Config.Instance.RelayConfig >> 12 & 0x000F;
            RunRelays(relays);
        }

        /// <summary>
        /// Runs learning on the device, merges each remote it returns into the configuration and
        /// then renumbers.
        /// </summary>
        private void buttonLearnDevice_Click(object sender, EventArgs e)
        {
            SetButtonsEnabled(false);

            List<RemoteDevice> devices = commandManager.LearnDevices();
            foreach(RemoteDevice remoteDevice in devices)
            {
                DeviceConfiguration.Instance.AddWithMerge(remoteDevice);
            }

            // Numbers are assigned once, after all merges, so newly added remotes are included.
            DeviceConfiguration.Instance.Users.AssignAutomaticNumbers();

            SetButtonsEnabled(true);
        }

        /// <summary>
        /// Writes an edited relay name back to the configuration for the control that raised the
        /// event.
        /// </summary>
        private void relayConfigControl_RelayTextChanged(object sender, EventArgs e)
        {
            if(sender == relayConfigControl1)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayName(Relay.Relay1, relayConfigControl1.DisplayName);
            }
            if(sender == relayConfigControl2)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayName(Relay.Relay2, relayConfigControl2.DisplayName);
            }
            if(sender == relayConfigControl3)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayName(Relay.Relay3, relayConfigControl3.DisplayName);
            }
            if(sender == relayConfigControl4)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayName(Relay.Relay4, relayConfigControl4.DisplayName);
            }
        }

        /// <summary>
        /// Writes the relay function and the double-click bit for the control that raised the
        /// event. Double-click on clears the bit and off sets it. Example: 0x0F with control 2
        /// switched on gives 0x0F &amp; 0xFD = 0x0D.
        /// </summary>
        private void relayConfigControl_ValueChanged(object sender, EventArgs e)
        {
            if(sender == relayConfigControl1)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay1, relayConfigControl1.RelayTime);
                if(relayConfigControl1.DoubleClickActivation)
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig &= 0xFE;
                }
                else
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig |= 0x01;
                }
            }
            if(sender == relayConfigControl2)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay2, relayConfigControl2.RelayTime);
                if(relayConfigControl2.DoubleClickActivation)
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig &= 0xFD;
                }
                else
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig |= 0x02;
                }
            }
            if(sender == relayConfigControl3)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay3, relayConfigControl3.RelayTime);
                if(relayConfigControl3.DoubleClickActivation)
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig &= 0xFB;
                }
                else
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig |= 0x04;
                }
            }
            if(sender == relayConfigControl4)
            {
                DeviceConfiguration.Instance.RelayConfig.SetRelayFunction(Relay.Relay4, relayConfigControl4.RelayTime);
                if(relayConfigControl4.DoubleClickActivation)
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig &= 0xF7;
                }
                else
                {
                    DeviceConfiguration.Instance.AdditionalDeviceConfig |= 0x08;
                }
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any answer other than Yes cancels closing; on Yes the configuration and log are
            // saved only if AutoSaveDeviceStatusOnExit is set.
            if(MessageBox.Show(Resources.ExitDialog, "Zamknięcie aplikacji", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
            else
            {
                if(Config.Instance.AutoSaveDeviceStatusOnExit)
                {
                    SaveCurrentDeviceConfiguration();
                }
            }
        }

        /// <summary>
        /// Rows were just added, so the last row exists; moving the current cell there keeps the
        /// newest event in view.
        /// </summary>
        private void dataGridViewEvents_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            dataGridViewEvents.CurrentCell = dataGridViewEvents.Rows[dataGridViewEvents.Rows.Count - 1].Cells[0];
        }

        private void eventsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EventReport report =
                new EventReport(SelectedUsers, SelectedEvents);
            report.StartPosition = FormStartPosition.CenterParent;
            report.ShowDialog(this);
        }

        private void buttonClearEventList_Click(object sender, EventArgs e)
        {
            if(MessageBox.Show(Resources.MessageClearEventList, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DeviceEventLog.Instance.Clear();
            }
        }

        /// <summary>
        /// Prints a copy of the full Users list, not just the selection.
        /// </summary>
        private void konfiguracjaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReportWriter.PrintConfiguration(new List<RemoteDeviceUser>(DeviceConfiguration.Instance.Users), 15);
        }

        private void kanałyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RelayReport form = new RelayReport();
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog(this);
        }

        private void buttonEndLearnDevice_Click(object sender, EventArgs e)
        {
            commandManager.CancelLearnDevice();
        }

        private void saveCurrentConfigMenuItem_Click(object sender, EventArgs e)
        {
            SaveCurrentDeviceConfiguration();
        }

        /// <summary>
        /// Toggles the master: choosing the current master sets the index to
        /// CommandManager.ErrorIndex, otherwise the selected remote's index is used. The device is
        /// then given the new value and the grid repaints the bold row.
        /// </summary>
        private void setAsMasterMenuItem_Click(object sender, EventArgs e)
        {
            if(SelectedUser != null)
            {
                if (DeviceConfiguration.Instance.MasterDeviceIndex == SelectedUser.RemoteDevice.DeviceIndex)
                {
                    DeviceConfiguration.Instance.MasterDeviceIndex = CommandManager.ErrorIndex;
                }
                else
                {
                    DeviceConfiguration.Instance.MasterDeviceIndex = SelectedUser.RemoteDevice.DeviceIndex;
                }
                commandManager.SetMasterDeviceIndex(DeviceConfiguration.Instance.MasterDeviceIndex);
                dataGridViewDevices.Invalidate();
            }
        }

        private void copySelectedDevicesMenuItem_Click(object sender, EventArgs e)
        {
            // Puts the selected remotes on the clipboard as text made by ClipboardDataProvider.
            System.Windows.Forms.Clipboard.SetData(DataFormats.Text, ClipboardDataProvider.GetAsString(SelectedUsers));
        }

        /// <summary>
        /// The clipboard text is parsed into users; a null result, for example non-text content,
        /// adds nothing. Users matching an existing serial number replace only its remote device,
        /// name and description; all others are appended. Pasted users are not marked Modified.
        /// </summary>
        private void pasteSelectedDevicesMenuItem_Click(object sender, EventArgs e)
        {
            string data = System.Windows.Forms.Clipboard.GetData(DataFormats.Text) as string;

            List<RemoteDeviceUser> users = ClipboardDataProvider.GetFromString(data);
            if(users != null)
            {
                foreach(RemoteDeviceUser user in users)
                {
                    RemoteDeviceUser existingUser = DeviceConfiguration.Instance.FindUser(user.SerialNumber);
                    if(existingUser != null)
                    {
                        existingUser.RemoteDevice = user.RemoteDevice;
                        existingUser.Description = user.Description;
                        existingUser.Name = user.Name;
                    }
                    else
                    {
                        DeviceConfiguration.Instance.Users.Add(user);
                    }
                }
            }
        }

        private void eventFilter1_FilterChanged(object sender, EventArgs e)
        {
            // The same filter is applied to both the remote list and the event list so the two
            // grids stay consistent.
            DeviceConfiguration.Instance.Users.ApplyFilter(eventFilter1.CurrentFilter);
            DeviceEventLog.Instance.Events.ApplyFilter(eventFilter1.CurrentFilter);
        }

        /// <summary>
        /// Pairing creates a new cipher code first. Success saves everything, and failure restores
        /// the previous cipher code and transmission key.
        /// </summary>
        private void buttonPairDevices_Click(object sender, EventArgs e)
        {
            SetButtonsEnabled(false);
            // Clone keeps the backup keys as a separate array, so GenerateCipherCode cannot change
            // them.
            uint[] backupKeys = (uint[]) DeviceConfiguration.Instance.CipherCode.Clone();
            ushort backupTransmissionKey = DeviceConfiguration.Instance.TransmissionKey;
            DeviceConfiguration.Instance.GenerateCipherCode();
            if(commandManager.PairDevices())
            {
                SaveCurrentDeviceConfiguration();
            }
            else
            {
                DeviceConfiguration.Instance.CipherCode = backupKeys;
                DeviceConfiguration.Instance.TransmissionKey = backupTransmissionKey;
            }
            SetButtonsEnabled(true);
        }

        /// <summary>
        /// Shows or hides the admin-only controls. Outside admin mode only the read-status and
        /// get-events buttons stay visible in the device-status group, and only the view-events
        /// entry in the context menu.
        /// </summary>
        private void SetAdminMode(bool adminModeOn)
        {
            foreach(Control control in deviceStatusGroupBox.Controls)
            {
                control.Visible = adminModeOn;
            }
            // These two are shown again after the loop, so they stay visible in both modes.
            buttonGetMissingEvents.Visible = true;
            buttonReadDeviceStatus.Visible = true;

            groupBoxRelayConfig.Visible = adminModeOn;
            buttonEndLearnDevice.Visible = adminModeOn;
            buttonChangePIN.Visible = adminModeOn;

            loadDevicesToolStripMenuItem.Visible = adminModeOn;
            saveDevicesToolStripMenuItem.Visible = adminModeOn;
            saveCurrentConfigMenuItem.Visible = adminModeOn;
            buttonRemoteSettings.Visible = adminModeOn;
            preferencesToolStripMenuItem.Visible = adminModeOn;

            toolStripSeparator2.Visible = toolStripSeparator3.Visible = adminModeOn;

            foreach(ToolStripItem item in contextMenuStripDevices.Items)
            {
                item.Visible = adminModeOn;
            }
            viewEventForDeviceToolStripMenuItem.Visible = true;

            if(adminModeOn)
            {
                buttonChangeAdminMode.Text = Resources.TurnOffAdminMode;
            }
            else
            {
                buttonChangeAdminMode.Text = Resources.TurnOnAdminMode;
            }

            textBoxHeading.ReadOnly = !adminModeOn;

            // Lays the form out again so the docked group boxes close the gaps left by hidden
            // controls.
            PerformLayout();
        }

        /// <summary>
        /// Admin mode turns off without a PIN. Turning it on needs a PIN whose hash equals
        /// PasswordHash. The result is reapplied in every case, including a cancelled dialog.
        /// </summary>
        private void buttonInputPin_Click(object sender, EventArgs e)
        {
            if (adminModeOn)
            {
                adminModeOn = false;
            }
            else
            {
                PinCodeForm pinForm = new PinCodeForm();
                if (pinForm.ShowDialog() == DialogResult.OK)
                {
                    if (DeviceConfiguration.Instance.PasswordHash == Common.GetHash(pinForm.Password))
                    {
                        adminModeOn = true;
                    }
                    else
                    {
                        AppendToLog(Resources.AdminPasswordIncorrect);
                    }
                }
            }

            SetAdminMode(adminModeOn);
        }

        private void buttonChangePIN_Click(object sender, EventArgs e)
        {
            ChangePinCodeForm form = new ChangePinCodeForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Only the hash is stored, and the default configuration is saved at once so the
                // new PIN survives a restart.
                DeviceConfiguration.Instance.PasswordHash = Common.GetHash(form.NewPassword);
                DeviceConfiguration.SaveDefault();
                AppendToLog(Resources.PasswordChanged);
            }
        }

        private void buttonGetMissingEvents_Click(object sender, EventArgs e)
        {
            RetrieveMissingEvents(true);
        }

        private void autoSaveTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 600,000 ms, which is 10 minutes.
            SaveCurrentDeviceConfiguration();
        }

        private void buttonBreakCurrentAction_Click(object sender, EventArgs e)
        {
            // Only sets the flag; the selection loops check it between items and then clear it.
            commandManager.BreakCurrentOperation = true;
        }

        private void usuńPilotyTylkoZListyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveSelectedDevices(false);
        }

        private void dataGridViewDevices_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling the event and cancelling it keeps the grid from showing its default error
            // dialog for bad cell values.
            e.Cancel = true;
        }

        /// <summary>
        /// The selection ends up as exactly the modified remotes, since every bound row is set to
        /// its Modified value. The view then scrolls to the first of them.
        /// </summary>
        private void zaznaczZmodyfikowaneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataGridViewRow firstModifiedRow = null;
            foreach(DataGridViewRow dataGridViewRow in dataGridViewDevices.Rows)
            {
                RemoteDeviceUser user = dataGridViewRow.DataBoundItem as RemoteDeviceUser;
                if(user != null)
                {
                    dataGridViewRow.Selected = user.Modified;
                    if(dataGridViewRow.Selected && firstModifiedRow == null)
                    {
                        firstModifiedRow = dataGridViewRow;
                    }
                }
            }
            if(firstModifiedRow != null)
            {
                dataGridViewDevices.FirstDisplayedScrollingRowIndex = firstModifiedRow.Index;
            }
        }

        private void textBoxHeading_Validated(object sender, EventArgs e)
        {
            // The device name is stored once the heading text box has been validated, not on every
            // keystroke.
            DeviceConfiguration.Instance.DeviceName = textBoxHeading.Text;
        }

        /// <summary>
        /// Every 60,000 ms: while commandManager is busy, waits up to 100 × 100 ms, about 10
        /// seconds, pumping messages. It then retrieves if no user action is running.
        /// </summary>
        private void retrieveEventsTimer_Tick(object sender, EventArgs e)
        {
            int count = 100;
            while(commandManager.Busy && count-- > 0)
            {
                // DoEvents keeps the UI responsive, and a click handled here may start an action,
                // which the actionActive check below catches.
                Application.DoEvents();
                Thread.Sleep(100);
            }
            if(!actionActive)
            {
                RetrieveMissingEvents(false);
            }
        }

        /// <summary>
        /// Handler wired to buttonClearEventList. After confirmation it clears the shared log, and
        /// the bound grid shows the result.
        /// </summary>
        private void buttonClearEventList_Click_1(object sender, EventArgs e)
        {
            if(MessageBox.Show(Resources.MessageClearEventList, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DeviceEventLog.Instance.Clear();
            }
        }

        private void deviceExpiryTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 60,000 ms and hands the expiry check to UITasks with the shared
            // commandManager.
            UITasks.CheckDeviceExpiry(commandManager);
        }

        /// <summary>
        /// Registered events get a white background and unregistered ones light blue. Rows whose
        /// bound item is not a RemoteDeviceEvent keep their style, and exceptions are dropped.
        /// </summary>
        private void dataGridViewEvents_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                RemoteDeviceEvent devEvent = dataGridViewEvents.Rows[e.RowIndex].DataBoundItem as RemoteDeviceEvent;
                if(devEvent != null)
                {
                    if(devEvent.IsRegistered)
                    {
                        e.CellStyle.BackColor = Color.White;
                    }
                    else
                    {
                        e.CellStyle.BackColor = Color.LightBlue;
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// components holds serialPort1, the three timers and the context menu, so disposing it
        /// releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out all controls. It binds grid columns by DataPropertyName, wires each
        /// handler, and starts the timers: autosave every 600,000 ms, event retrieval and expiry
        /// each every 60,000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.devicesTabPage = new System.Windows.Forms.TabPage();
            this.dataGridViewDevices = new System.Windows.Forms.DataGridView();
            this.Nr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AdditionalInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Button1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Button2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Button3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Button4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripDevices = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configureDeviceButtonsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeSelectedDevicesMi = new System.Windows.Forms.ToolStripMenuItem();
            this.removeDevicesOnlyFromListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.setAsMasterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewEventForDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.copySelectedDevicesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteSelectedDevicesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.selectModifiedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eventsTabPage = new System.Windows.Forms.TabPage();
            this.dataGridViewEvents = new System.Windows.Forms.DataGridView();
            this.EventID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.User = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Event = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Serial = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NrPorzadkowy = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.loadDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveDevicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCurrentConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eventsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kanałyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.konfiguracjaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceStatusGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonClearEventList = new System.Windows.Forms.Button();
            this.buttonGetMissingEvents = new System.Windows.Forms.Button();
            this.buttonPairDevices = new System.Windows.Forms.Button();
            this.buttonLearnDevice = new System.Windows.Forms.Button();
            this.buttonErase = new System.Windows.Forms.Button();
            this.buttonReadDeviceStatus = new System.Windows.Forms.Button();
            this.buttonWriteDeviceStatus = new System.Windows.Forms.Button();
            this.virtualRemoteGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonRemoteSettings = new System.Windows.Forms.Button();
            this.buttonRemote4 = new System.Windows.Forms.Button();
            this.buttonRemote3 = new System.Windows.Forms.Button();
            this.buttonRemote2 = new System.Windows.Forms.Button();
            this.buttonRemote1 = new System.Windows.Forms.Button();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.groupBoxFilter = new System.Windows.Forms.GroupBox();
            this.eventFilter1 = new RE434_Manager.UI.Filters.FilterUser();
            this.groupBoxInne = new System.Windows.Forms.GroupBox();
            this.buttonBreakCurrentAction = new System.Windows.Forms.Button();
            this.buttonChangeAdminMode = new System.Windows.Forms.Button();
            this.buttonChangePIN = new System.Windows.Forms.Button();
            this.buttonEndLearnDevice = new System.Windows.Forms.Button();
            this.panelMid = new System.Windows.Forms.Panel();
            this.panelHeading = new System.Windows.Forms.Panel();
            this.textBoxHeading = new System.Windows.Forms.TextBox();
            this.labelHeading = new System.Windows.Forms.Label();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.groupBoxLog = new System.Windows.Forms.GroupBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.groupBoxRelayConfig = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.relayConfigControl1 = new RelayConfigControl();
            this.relayConfigControl2 = new RelayConfigControl();
            this.relayConfigControl3 = new RelayConfigControl();
            this.relayConfigControl4 = new RelayConfigControl();
            this.autoSaveTimer = new System.Windows.Forms.Timer(this.components);
            this.retrieveEventsTimer = new System.Windows.Forms.Timer(this.components);
            this.deviceExpiryTimer = new System.Windows.Forms.Timer(this.components);
            this.tabControl1.SuspendLayout();
            this.devicesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDevices)).BeginInit();
            this.contextMenuStripDevices.SuspendLayout();
            this.eventsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEvents)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.deviceStatusGroupBox.SuspendLayout();
            this.virtualRemoteGroupBox.SuspendLayout();
            this.panelLeft.SuspendLayout();
            this.groupBoxFilter.SuspendLayout();
            this.groupBoxInne.SuspendLayout();
            this.panelMid.SuspendLayout();
            this.panelHeading.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.groupBoxLog.SuspendLayout();
            this.groupBoxRelayConfig.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // serialPort1
            // 
            this.serialPort1.PortName = "COM2";
            this.serialPort1.StopBits = System.IO.Ports.StopBits.Two;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.devicesTabPage);
            this.tabControl1.Controls.Add(this.eventsTabPage);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 20);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(832, 429);
            this.tabControl1.TabIndex = 7;
            // 
            // devicesTabPage
            // 
            this.devicesTabPage.Controls.Add(this.dataGridViewDevices);
            this.devicesTabPage.Location = new System.Drawing.Point(4, 22);
            this.devicesTabPage.Name = "devicesTabPage";
            this.devicesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.devicesTabPage.Size = new System.Drawing.Size(824, 403);
            this.devicesTabPage.TabIndex = 0;
            this.devicesTabPage.Text = "Piloty";
            this.devicesTabPage.UseVisualStyleBackColor = true;
            // 
            // dataGridViewDevices
            // 
            this.dataGridViewDevices.AllowUserToAddRows = false;
            this.dataGridViewDevices.AllowUserToDeleteRows = false;
            this.dataGridViewDevices.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dataGridViewDevices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewDevices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Nr,
            this.UserName,
            this.AdditionalInfo,
            this.SerialNumber,
            this.Button1,
            this.Button2,
            this.Button3,
            this.Button4});
            this.dataGridViewDevices.ContextMenuStrip = this.contextMenuStripDevices;
            this.dataGridViewDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewDevices.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewDevices.Name = "dataGridViewDevices";
            this.dataGridViewDevices.ReadOnly = true;
            this.dataGridViewDevices.RowHeadersVisible = false;
            this.dataGridViewDevices.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewDevices.Size = new System.Drawing.Size(818, 397);
            this.dataGridViewDevices.TabIndex = 0;
            this.dataGridViewDevices.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewDevices_CellFormatting);
            this.dataGridViewDevices.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewDevices_DataError);
            // 
            // Nr
            // 
            this.Nr.DataPropertyName = "VisibleIndex";
            this.Nr.HeaderText = "Nr porządkowy";
            this.Nr.Name = "Nr";
            this.Nr.ReadOnly = true;
            // 
            // UserName
            // 
            this.UserName.DataPropertyName = "Name";
            this.UserName.HeaderText = "Użytkownik";
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            // 
            // AdditionalInfo
            // 
            this.AdditionalInfo.DataPropertyName = "Description";
            this.AdditionalInfo.HeaderText = "Opis";
            this.AdditionalInfo.Name = "AdditionalInfo";
            this.AdditionalInfo.ReadOnly = true;
            // 
            // SerialNumber
            // 
            this.SerialNumber.DataPropertyName = "SerialNumber";
            this.SerialNumber.HeaderText = "Nr pilota";
            this.SerialNumber.Name = "SerialNumber";
            this.SerialNumber.ReadOnly = true;
            // 
            // Button1
            // 
            this.Button1.DataPropertyName = "Button1Config";
            this.Button1.HeaderText = "Przycisk1";
            this.Button1.Name = "Button1";
            this.Button1.ReadOnly = true;
            // 
            // Button2
            // 
            this.Button2.DataPropertyName = "Button2Config";
            this.Button2.HeaderText = "Przycisk2";
            this.Button2.Name = "Button2";
            this.Button2.ReadOnly = true;
            // 
            // Button3
            // 
            this.Button3.DataPropertyName = "Button3Config";
            this.Button3.HeaderText = "Przycisk3";
            this.Button3.Name = "Button3";
            this.Button3.ReadOnly = true;
            // 
            // Button4
            // 
            this.Button4.DataPropertyName = "Button4Config";
            this.Button4.HeaderText = "Przycisk4";
            this.Button4.Name = "Button4";
            this.Button4.ReadOnly = true;
            // 
            // contextMenuStripDevices
            // 
            this.contextMenuStripDevices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configureDeviceButtonsToolStripMenuItem,
            this.removeSelectedDevicesMi,
            this.removeDevicesOnlyFromListToolStripMenuItem,
            this.writeDevicesToolStripMenuItem,
            this.toolStripSeparator4,
            this.setAsMasterMenuItem,
            this.viewEventForDeviceToolStripMenuItem,
            this.toolStripSeparator5,
            this.copySelectedDevicesMenuItem,
            this.pasteSelectedDevicesMenuItem,
            this.toolStripSeparator6,
            this.selectModifiedToolStripMenuItem});
            this.contextMenuStripDevices.Name = "contextMenuStrip1";
            this.contextMenuStripDevices.Size = new System.Drawing.Size(204, 220);
            this.contextMenuStripDevices.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // configureDeviceButtonsToolStripMenuItem
            // 
            this.configureDeviceButtonsToolStripMenuItem.Name = "configureDeviceButtonsToolStripMenuItem";
            this.configureDeviceButtonsToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.configureDeviceButtonsToolStripMenuItem.Text = "Konfiguracja pilotów";
            this.configureDeviceButtonsToolStripMenuItem.Click += new System.EventHandler(this.configureDeviceButtonsToolStripMenuItem_Click);
            // 
            // removeSelectedDevicesMi
            // 
            this.removeSelectedDevicesMi.Name = "removeSelectedDevicesMi";
            this.removeSelectedDevicesMi.Size = new System.Drawing.Size(203, 22);
            this.removeSelectedDevicesMi.Text = "Usuń piloty";
            this.removeSelectedDevicesMi.Click += new System.EventHandler(this.removeSelectedDeviceToolStripMenuItem_Click);
            // 
            // removeDevicesOnlyFromListToolStripMenuItem
            // 
            this.removeDevicesOnlyFromListToolStripMenuItem.Name = "removeDevicesOnlyFromListToolStripMenuItem";
            this.removeDevicesOnlyFromListToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.removeDevicesOnlyFromListToolStripMenuItem.Text = "Usuń piloty tylko z listy";
            this.removeDevicesOnlyFromListToolStripMenuItem.Click += new System.EventHandler(this.usuńPilotyTylkoZListyToolStripMenuItem_Click);
            // 
            // writeDevicesToolStripMenuItem
            // 
            this.writeDevicesToolStripMenuItem.Name = "writeDevicesToolStripMenuItem";
            this.writeDevicesToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.writeDevicesToolStripMenuItem.Text = "Zapisz piloty";
            this.writeDevicesToolStripMenuItem.Click += new System.EventHandler(this.writeDevicesToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(200, 6);
            // 
            // setAsMasterMenuItem
            // 
            this.setAsMasterMenuItem.Name = "setAsMasterMenuItem";
            this.setAsMasterMenuItem.Size = new System.Drawing.Size(203, 22);
            this.setAsMasterMenuItem.Text = "Ustaw jako master";
            this.setAsMasterMenuItem.Click += new System.EventHandler(this.setAsMasterMenuItem_Click);
            // 
            // viewEventForDeviceToolStripMenuItem
            // 
            this.viewEventForDeviceToolStripMenuItem.Name = "viewEventForDeviceToolStripMenuItem";
            this.viewEventForDeviceToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.viewEventForDeviceToolStripMenuItem.Text = "Zdarzenia dla pilotów";
            this.viewEventForDeviceToolStripMenuItem.Click += new System.EventHandler(this.viewEventForDeviceToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(200, 6);
            // 
            // copySelectedDevicesMenuItem
            // 
            this.copySelectedDevicesMenuItem.Name = "copySelectedDevicesMenuItem";
            this.copySelectedDevicesMenuItem.Size = new System.Drawing.Size(203, 22);
            this.copySelectedDevicesMenuItem.Text = "Kopiuj piloty";
            this.copySelectedDevicesMenuItem.Click += new System.EventHandler(this.copySelectedDevicesMenuItem_Click);
            // 
            // pasteSelectedDevicesMenuItem
            // 
            this.pasteSelectedDevicesMenuItem.Name = "pasteSelectedDevicesMenuItem";
            this.pasteSelectedDevicesMenuItem.Size = new System.Drawing.Size(203, 22);
            this.pasteSelectedDevicesMenuItem.Text = "Wklej piloty";
            this.pasteSelectedDevicesMenuItem.Click += new System.EventHandler(this.pasteSelectedDevicesMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(200, 6);
            // 
            // selectModifiedToolStripMenuItem
            // 
            this.selectModifiedToolStripMenuItem.Name = "selectModifiedToolStripMenuItem";
            this.selectModifiedToolStripMenuItem.Size = new System.Drawing.Size(203, 22);
            this.selectModifiedToolStripMenuItem.Text = "Zaznacz zmodyfikowane";
            this.selectModifiedToolStripMenuItem.Click += new System.EventHandler(this.zaznaczZmodyfikowaneToolStripMenuItem_Click);
            // 
            // eventsTabPage
            // 
            this.eventsTabPage.Controls.Add(this.dataGridViewEvents);
            this.eventsTabPage.Location = new System.Drawing.Point(4, 22);
            this.eventsTabPage.Name = "eventsTabPage";
            this.eventsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.eventsTabPage.Size = new System.Drawing.Size(824, 403);
            this.eventsTabPage.TabIndex = 1;
            this.eventsTabPage.Text = "Zdarzenia";
            this.eventsTabPage.UseVisualStyleBackColor = true;
            // 
            // dataGridViewEvents
            // 
            this.dataGridViewEvents.AllowUserToAddRows = false;
            this.dataGridViewEvents.AllowUserToDeleteRows = false;
            this.dataGridViewEvents.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewEvents.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewEvents.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EventID,
            this.Time,
            this.User,
            this.Event,
            this.Serial,
            this.NrPorzadkowy});
            this.dataGridViewEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewEvents.Location = new System.Drawing.Point(3, 3);
            this.dataGridViewEvents.Name = "dataGridViewEvents";
            this.dataGridViewEvents.ReadOnly = true;
            this.dataGridViewEvents.RowHeadersVisible = false;
            this.dataGridViewEvents.Size = new System.Drawing.Size(818, 397);
            this.dataGridViewEvents.TabIndex = 0;
            this.dataGridViewEvents.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewEvents_CellFormatting);
            this.dataGridViewEvents.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridViewEvents_RowsAdded);
            // 
            // EventID
            // 
            this.EventID.DataPropertyName = "EventNumber";
            this.EventID.HeaderText = "ID zdarzenia";
            this.EventID.Name = "EventID";
            this.EventID.ReadOnly = true;
            this.EventID.Width = 84;
            // 
            // Time
            // 
            this.Time.DataPropertyName = "EventTimeString";
            this.Time.HeaderText = "Data";
            this.Time.Name = "Time";
            this.Time.ReadOnly = true;
            this.Time.Width = 55;
            // 
            // User
            // 
            this.User.DataPropertyName = "UserName";
            this.User.HeaderText = "Użytkownik";
            this.User.Name = "User";
            this.User.ReadOnly = true;
            this.User.Width = 87;
            // 
            // Event
            // 
            this.Event.DataPropertyName = "StartedRelaysText";
            this.Event.HeaderText = "Typ zdarzenia";
            this.Event.Name = "Event";
            this.Event.ReadOnly = true;
            this.Event.Width = 90;
            // 
            // Serial
            // 
            this.Serial.DataPropertyName = "DeviceSerialNumber";
            this.Serial.HeaderText = "Nr pilota";
            this.Serial.Name = "Serial";
            this.Serial.ReadOnly = true;
            this.Serial.Width = 66;
            // 
            // NrPorzadkowy
            // 
            this.NrPorzadkowy.DataPropertyName = "DeviceIndex";
            this.NrPorzadkowy.HeaderText = "Nr porządkowy";
            this.NrPorzadkowy.Name = "NrPorzadkowy";
            this.NrPorzadkowy.ReadOnly = true;
            this.NrPorzadkowy.Width = 95;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1011, 24);
            this.menuStrip1.TabIndex = 8;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.preferencesToolStripMenuItem,
            this.toolStripSeparator2,
            this.loadDevicesToolStripMenuItem,
            this.saveDevicesToolStripMenuItem,
            this.saveCurrentConfigMenuItem,
            this.toolStripSeparator3,
            this.printToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(38, 20);
            this.fileToolStripMenuItem.Text = "Plik";
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            this.preferencesToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.preferencesToolStripMenuItem.Text = "Preferencje";
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferencesToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(240, 6);
            // 
            // loadDevicesToolStripMenuItem
            // 
            this.loadDevicesToolStripMenuItem.Name = "loadDevicesToolStripMenuItem";
            this.loadDevicesToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.loadDevicesToolStripMenuItem.Text = "Wczytaj konfigurację urządzenia";
            this.loadDevicesToolStripMenuItem.Click += new System.EventHandler(this.loadDevicesToolStripMenuItem_Click);
            // 
            // saveDevicesToolStripMenuItem
            // 
            this.saveDevicesToolStripMenuItem.Name = "saveDevicesToolStripMenuItem";
            this.saveDevicesToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.saveDevicesToolStripMenuItem.Text = "Zapisz konfigurację urządzenia";
            this.saveDevicesToolStripMenuItem.Click += new System.EventHandler(this.saveDevicesToolStripMenuItem_Click);
            // 
            // saveCurrentConfigMenuItem
            // 
            this.saveCurrentConfigMenuItem.Name = "saveCurrentConfigMenuItem";
            this.saveCurrentConfigMenuItem.Size = new System.Drawing.Size(243, 22);
            this.saveCurrentConfigMenuItem.Text = "Zapisz aktualną konfigurację";
            this.saveCurrentConfigMenuItem.Click += new System.EventHandler(this.saveCurrentConfigMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(240, 6);
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.usersToolStripMenuItem,
            this.eventsToolStripMenuItem,
            this.kanałyToolStripMenuItem,
            this.konfiguracjaToolStripMenuItem});
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.printToolStripMenuItem.Text = "Drukuj";
            // 
            // usersToolStripMenuItem
            // 
            this.usersToolStripMenuItem.Name = "usersToolStripMenuItem";
            this.usersToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.usersToolStripMenuItem.Text = "Piloty";
            this.usersToolStripMenuItem.Click += new System.EventHandler(this.usersToolStripMenuItem_Click);
            // 
            // eventsToolStripMenuItem
            // 
            this.eventsToolStripMenuItem.Name = "eventsToolStripMenuItem";
            this.eventsToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.eventsToolStripMenuItem.Text = "Zdarzenia";
            this.eventsToolStripMenuItem.Click += new System.EventHandler(this.eventsToolStripMenuItem_Click);
            // 
            // kanałyToolStripMenuItem
            // 
            this.kanałyToolStripMenuItem.Name = "kanałyToolStripMenuItem";
            this.kanałyToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.kanałyToolStripMenuItem.Text = "Kanały";
            this.kanałyToolStripMenuItem.Click += new System.EventHandler(this.kanałyToolStripMenuItem_Click);
            // 
            // konfiguracjaToolStripMenuItem
            // 
            this.konfiguracjaToolStripMenuItem.Name = "konfiguracjaToolStripMenuItem";
            this.konfiguracjaToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.konfiguracjaToolStripMenuItem.Text = "Konfiguracja";
            this.konfiguracjaToolStripMenuItem.Click += new System.EventHandler(this.konfiguracjaToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(240, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(243, 22);
            this.exitToolStripMenuItem.Text = "Wyjście";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.helpToolStripMenuItem.Text = "Pomoc";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.aboutToolStripMenuItem.Text = "O programie";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // deviceStatusGroupBox
            // 
            this.deviceStatusGroupBox.AutoSize = true;
            this.deviceStatusGroupBox.Controls.Add(this.buttonClearEventList);
            this.deviceStatusGroupBox.Controls.Add(this.buttonGetMissingEvents);
            this.deviceStatusGroupBox.Controls.Add(this.buttonPairDevices);
            this.deviceStatusGroupBox.Controls.Add(this.buttonLearnDevice);
            this.deviceStatusGroupBox.Controls.Add(this.buttonErase);
            this.deviceStatusGroupBox.Controls.Add(this.buttonReadDeviceStatus);
            this.deviceStatusGroupBox.Controls.Add(this.buttonWriteDeviceStatus);
            this.deviceStatusGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.deviceStatusGroupBox.Location = new System.Drawing.Point(0, 101);
            this.deviceStatusGroupBox.Name = "deviceStatusGroupBox";
            this.deviceStatusGroupBox.Size = new System.Drawing.Size(179, 166);
            this.deviceStatusGroupBox.TabIndex = 9;
            this.deviceStatusGroupBox.TabStop = false;
            this.deviceStatusGroupBox.Text = "Status urządzenia Norvex";
            // 
            // buttonClearEventList
            // 
            this.buttonClearEventList.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonClearEventList.Location = new System.Drawing.Point(3, 154);
            this.buttonClearEventList.Name = "buttonClearEventList";
            this.buttonClearEventList.Size = new System.Drawing.Size(173, 23);
            this.buttonClearEventList.TabIndex = 17;
            this.buttonClearEventList.Text = "Wyczyść listę zdarzeń";
            this.buttonClearEventList.UseVisualStyleBackColor = true;
            this.buttonClearEventList.Click += new System.EventHandler(this.buttonClearEventList_Click_1);
            // 
            // buttonGetMissingEvents
            // 
            this.buttonGetMissingEvents.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonGetMissingEvents.Location = new System.Drawing.Point(3, 131);
            this.buttonGetMissingEvents.Name = "buttonGetMissingEvents";
            this.buttonGetMissingEvents.Size = new System.Drawing.Size(173, 23);
            this.buttonGetMissingEvents.TabIndex = 16;
            this.buttonGetMissingEvents.Text = "Pobierz zapamiętane zdarzenia";
            this.buttonGetMissingEvents.UseVisualStyleBackColor = true;
            this.buttonGetMissingEvents.Click += new System.EventHandler(this.buttonGetMissingEvents_Click);
            // 
            // buttonPairDevices
            // 
            this.buttonPairDevices.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonPairDevices.Location = new System.Drawing.Point(3, 108);
            this.buttonPairDevices.Name = "buttonPairDevices";
            this.buttonPairDevices.Size = new System.Drawing.Size(173, 23);
            this.buttonPairDevices.TabIndex = 14;
            this.buttonPairDevices.Text = "Paruj urządzenia";
            this.buttonPairDevices.UseVisualStyleBackColor = true;
            this.buttonPairDevices.Click += new System.EventHandler(this.buttonPairDevices_Click);
            // 
            // buttonLearnDevice
            // 
            this.buttonLearnDevice.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonLearnDevice.Location = new System.Drawing.Point(3, 85);
            this.buttonLearnDevice.Name = "buttonLearnDevice";
            this.buttonLearnDevice.Size = new System.Drawing.Size(173, 23);
            this.buttonLearnDevice.TabIndex = 12;
            this.buttonLearnDevice.Text = "Nauka pilotów";
            this.buttonLearnDevice.UseVisualStyleBackColor = true;
            this.buttonLearnDevice.Click += new System.EventHandler(this.buttonLearnDevice_Click);
            // 
            // buttonErase
            // 
            this.buttonErase.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonErase.Location = new System.Drawing.Point(3, 62);
            this.buttonErase.Name = "buttonErase";
            this.buttonErase.Size = new System.Drawing.Size(173, 23);
            this.buttonErase.TabIndex = 11;
            this.buttonErase.Text = "Wyczyść urządzenie";
            this.buttonErase.UseVisualStyleBackColor = true;
            this.buttonErase.Click += new System.EventHandler(this.buttonErase_Click);
            // 
            // buttonReadDeviceStatus
            // 
            this.buttonReadDeviceStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonReadDeviceStatus.Location = new System.Drawing.Point(3, 39);
            this.buttonReadDeviceStatus.Name = "buttonReadDeviceStatus";
            this.buttonReadDeviceStatus.Size = new System.Drawing.Size(173, 23);
            this.buttonReadDeviceStatus.TabIndex = 10;
            this.buttonReadDeviceStatus.Text = "Czytaj z urządzenia";
            this.buttonReadDeviceStatus.UseVisualStyleBackColor = true;
            this.buttonReadDeviceStatus.Click += new System.EventHandler(this.buttonReadDeviceStatus_Click);
            // 
            // buttonWriteDeviceStatus
            // 
            this.buttonWriteDeviceStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonWriteDeviceStatus.Location = new System.Drawing.Point(3, 16);
            this.buttonWriteDeviceStatus.Name = "buttonWriteDeviceStatus";
            this.buttonWriteDeviceStatus.Size = new System.Drawing.Size(173, 23);
            this.buttonWriteDeviceStatus.TabIndex = 8;
            this.buttonWriteDeviceStatus.Text = "Zapisz do urządzenia";
            this.buttonWriteDeviceStatus.UseVisualStyleBackColor = true;
            this.buttonWriteDeviceStatus.Click += new System.EventHandler(this.buttonSetAllDevices_Click);
            // 
            // virtualRemoteGroupBox
            // 
            this.virtualRemoteGroupBox.AutoSize = true;
            this.virtualRemoteGroupBox.Controls.Add(this.buttonRemoteSettings);
            this.virtualRemoteGroupBox.Controls.Add(this.buttonRemote4);
            this.virtualRemoteGroupBox.Controls.Add(this.buttonRemote3);
            this.virtualRemoteGroupBox.Controls.Add(this.buttonRemote2);
            this.virtualRemoteGroupBox.Controls.Add(this.buttonRemote1);
            this.virtualRemoteGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.virtualRemoteGroupBox.Location = new System.Drawing.Point(0, 0);
            this.virtualRemoteGroupBox.Name = "virtualRemoteGroupBox";
            this.virtualRemoteGroupBox.Size = new System.Drawing.Size(179, 101);
            this.virtualRemoteGroupBox.TabIndex = 10;
            this.virtualRemoteGroupBox.TabStop = false;
            this.virtualRemoteGroupBox.Text = "Wirtualny pilot";
            // 
            // buttonRemoteSettings
            // 
            this.buttonRemoteSettings.Location = new System.Drawing.Point(40, 73);
            this.buttonRemoteSettings.Name = "buttonRemoteSettings";
            this.buttonRemoteSettings.Size = new System.Drawing.Size(98, 23);
            this.buttonRemoteSettings.TabIndex = 10;
            this.buttonRemoteSettings.Text = "Ustawienia";
            this.buttonRemoteSettings.UseVisualStyleBackColor = true;
            this.buttonRemoteSettings.Click += new System.EventHandler(this.buttonRemoteSettings_Click);
            // 
            // buttonRemote4
            // 
            this.buttonRemote4.Location = new System.Drawing.Point(108, 43);
            this.buttonRemote4.Name = "buttonRemote4";
            this.buttonRemote4.Size = new System.Drawing.Size(30, 23);
            this.buttonRemote4.TabIndex = 9;
            this.buttonRemote4.Text = "4";
            this.buttonRemote4.UseVisualStyleBackColor = true;
            this.buttonRemote4.Click += new System.EventHandler(this.buttonRemote4_Click);
            // 
            // buttonRemote3
            // 
            this.buttonRemote3.Location = new System.Drawing.Point(40, 43);
            this.buttonRemote3.Name = "buttonRemote3";
            this.buttonRemote3.Size = new System.Drawing.Size(30, 23);
            this.buttonRemote3.TabIndex = 8;
            this.buttonRemote3.Text = "3";
            this.buttonRemote3.UseVisualStyleBackColor = true;
            this.buttonRemote3.Click += new System.EventHandler(this.buttonRemote3_Click);
            // 
            // buttonRemote2
            // 
            this.buttonRemote2.Location = new System.Drawing.Point(74, 43);
            this.buttonRemote2.Name = "buttonRemote2";
            this.buttonRemote2.Size = new System.Drawing.Size(30, 23);
            this.buttonRemote2.TabIndex = 7;
            this.buttonRemote2.Text = "2";
            this.buttonRemote2.UseVisualStyleBackColor = true;
            this.buttonRemote2.Click += new System.EventHandler(this.buttonRemote2_Click);
            // 
            // buttonRemote1
            // 
            this.buttonRemote1.Location = new System.Drawing.Point(74, 17);
            this.buttonRemote1.Name = "buttonRemote1";
            this.buttonRemote1.Size = new System.Drawing.Size(30, 23);
            this.buttonRemote1.TabIndex = 6;
            this.buttonRemote1.Text = "1";
            this.buttonRemote1.UseVisualStyleBackColor = true;
            this.buttonRemote1.Click += new System.EventHandler(this.buttonRemote1_Click);
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.groupBoxFilter);
            this.panelLeft.Controls.Add(this.groupBoxInne);
            this.panelLeft.Controls.Add(this.deviceStatusGroupBox);
            this.panelLeft.Controls.Add(this.virtualRemoteGroupBox);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 24);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(179, 604);
            this.panelLeft.TabIndex = 13;
            // 
            // groupBoxFilter
            // 
            this.groupBoxFilter.Controls.Add(this.eventFilter1);
            this.groupBoxFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxFilter.Location = new System.Drawing.Point(0, 378);
            this.groupBoxFilter.Name = "groupBoxFilter";
            this.groupBoxFilter.Size = new System.Drawing.Size(179, 231);
            this.groupBoxFilter.TabIndex = 12;
            this.groupBoxFilter.TabStop = false;
            this.groupBoxFilter.Text = "Filtr";
            // 
            // eventFilter1
            // 
            this.eventFilter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventFilter1.Location = new System.Drawing.Point(3, 16);
            this.eventFilter1.Name = "eventFilter1";
            this.eventFilter1.Size = new System.Drawing.Size(173, 212);
            this.eventFilter1.TabIndex = 13;
            this.eventFilter1.FilterChanged += new System.EventHandler(this.eventFilter1_FilterChanged);
            // 
            // groupBoxInne
            // 
            this.groupBoxInne.AutoSize = true;
            this.groupBoxInne.Controls.Add(this.buttonBreakCurrentAction);
            this.groupBoxInne.Controls.Add(this.buttonChangeAdminMode);
            this.groupBoxInne.Controls.Add(this.buttonChangePIN);
            this.groupBoxInne.Controls.Add(this.buttonEndLearnDevice);
            this.groupBoxInne.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxInne.Location = new System.Drawing.Point(0, 267);
            this.groupBoxInne.Name = "groupBoxInne";
            this.groupBoxInne.Size = new System.Drawing.Size(179, 111);
            this.groupBoxInne.TabIndex = 11;
            this.groupBoxInne.TabStop = false;
            this.groupBoxInne.Text = "Inne";
            // 
            // buttonBreakCurrentAction
            // 
            this.buttonBreakCurrentAction.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonBreakCurrentAction.Location = new System.Drawing.Point(3, 85);
            this.buttonBreakCurrentAction.Name = "buttonBreakCurrentAction";
            this.buttonBreakCurrentAction.Size = new System.Drawing.Size(173, 23);
            this.buttonBreakCurrentAction.TabIndex = 16;
            this.buttonBreakCurrentAction.Text = "Przerwij obecną komendę";
            this.buttonBreakCurrentAction.UseVisualStyleBackColor = true;
            this.buttonBreakCurrentAction.Click += new System.EventHandler(this.buttonBreakCurrentAction_Click);
            // 
            // buttonChangeAdminMode
            // 
            this.buttonChangeAdminMode.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonChangeAdminMode.Location = new System.Drawing.Point(3, 62);
            this.buttonChangeAdminMode.Name = "buttonChangeAdminMode";
            this.buttonChangeAdminMode.Size = new System.Drawing.Size(173, 23);
            this.buttonChangeAdminMode.TabIndex = 15;
            this.buttonChangeAdminMode.Text = "Włącz tryb administratora";
            this.buttonChangeAdminMode.UseVisualStyleBackColor = true;
            this.buttonChangeAdminMode.Click += new System.EventHandler(this.buttonInputPin_Click);
            // 
            // buttonChangePIN
            // 
            this.buttonChangePIN.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonChangePIN.Location = new System.Drawing.Point(3, 39);
            this.buttonChangePIN.Name = "buttonChangePIN";
            this.buttonChangePIN.Size = new System.Drawing.Size(173, 23);
            this.buttonChangePIN.TabIndex = 14;
            this.buttonChangePIN.Text = "Zmien hasło administratora";
            this.buttonChangePIN.UseVisualStyleBackColor = true;
            this.buttonChangePIN.Click += new System.EventHandler(this.buttonChangePIN_Click);
            // 
            // buttonEndLearnDevice
            // 
            this.buttonEndLearnDevice.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonEndLearnDevice.Location = new System.Drawing.Point(3, 16);
            this.buttonEndLearnDevice.Name = "buttonEndLearnDevice";
            this.buttonEndLearnDevice.Size = new System.Drawing.Size(173, 23);
            this.buttonEndLearnDevice.TabIndex = 13;
            this.buttonEndLearnDevice.Text = "Koniec nauki pilotów";
            this.buttonEndLearnDevice.UseVisualStyleBackColor = true;
            this.buttonEndLearnDevice.Click += new System.EventHandler(this.buttonEndLearnDevice_Click);
            // 
            // panelMid
            // 
            this.panelMid.Controls.Add(this.tabControl1);
            this.panelMid.Controls.Add(this.panelHeading);
            this.panelMid.Controls.Add(this.panelBottom);
            this.panelMid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMid.Location = new System.Drawing.Point(179, 24);
            this.panelMid.Name = "panelMid";
            this.panelMid.Size = new System.Drawing.Size(832, 604);
            this.panelMid.TabIndex = 1;
            // 
            // panelHeading
            // 
            this.panelHeading.Controls.Add(this.textBoxHeading);
            this.panelHeading.Controls.Add(this.labelHeading);
            this.panelHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeading.Location = new System.Drawing.Point(0, 0);
            this.panelHeading.Name = "panelHeading";
            this.panelHeading.Size = new System.Drawing.Size(832, 20);
            this.panelHeading.TabIndex = 1;
            // 
            // textBoxHeading
            // 
            this.textBoxHeading.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxHeading.Location = new System.Drawing.Point(97, 0);
            this.textBoxHeading.Name = "textBoxHeading";
            this.textBoxHeading.Size = new System.Drawing.Size(735, 20);
            this.textBoxHeading.TabIndex = 1;
            this.textBoxHeading.Validated += new System.EventHandler(this.textBoxHeading_Validated);
            // 
            // labelHeading
            // 
            this.labelHeading.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelHeading.Location = new System.Drawing.Point(0, 0);
            this.labelHeading.Name = "labelHeading";
            this.labelHeading.Size = new System.Drawing.Size(97, 20);
            this.labelHeading.TabIndex = 0;
            this.labelHeading.Text = "Nazwa urządzenia:";
            this.labelHeading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.groupBoxLog);
            this.panelBottom.Controls.Add(this.groupBoxRelayConfig);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 449);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(832, 155);
            this.panelBottom.TabIndex = 1;
            // 
            // groupBoxLog
            // 
            this.groupBoxLog.Controls.Add(this.richTextBox1);
            this.groupBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxLog.Location = new System.Drawing.Point(325, 0);
            this.groupBoxLog.Name = "groupBoxLog";
            this.groupBoxLog.Size = new System.Drawing.Size(507, 155);
            this.groupBoxLog.TabIndex = 14;
            this.groupBoxLog.TabStop = false;
            this.groupBoxLog.Text = "Log";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.richTextBox1.Location = new System.Drawing.Point(3, 16);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(501, 136);
            this.richTextBox1.TabIndex = 7;
            this.richTextBox1.Text = "";
            // 
            // groupBoxRelayConfig
            // 
            this.groupBoxRelayConfig.Controls.Add(this.tableLayoutPanel1);
            this.groupBoxRelayConfig.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBoxRelayConfig.Location = new System.Drawing.Point(0, 0);
            this.groupBoxRelayConfig.Name = "groupBoxRelayConfig";
            this.groupBoxRelayConfig.Size = new System.Drawing.Size(325, 155);
            this.groupBoxRelayConfig.TabIndex = 13;
            this.groupBoxRelayConfig.TabStop = false;
            this.groupBoxRelayConfig.Text = "Konfiguracja wyjść";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.relayConfigControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.relayConfigControl2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.relayConfigControl3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.relayConfigControl4, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(319, 136);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // relayConfigControl1
            // 
            this.relayConfigControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.relayConfigControl1.DisplayName = "Wyjście 1";
            this.relayConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relayConfigControl1.DoubleClickActivation = false;
            this.relayConfigControl1.Label = "Wyjście 1";
            this.relayConfigControl1.Location = new System.Drawing.Point(3, 3);
            this.relayConfigControl1.Name = "relayConfigControl1";
            this.relayConfigControl1.RelayTime = 6;
            this.relayConfigControl1.Size = new System.Drawing.Size(153, 62);
            this.relayConfigControl1.TabIndex = 1;
            this.relayConfigControl1.ValueChanged += new System.EventHandler(this.relayConfigControl_ValueChanged);
            this.relayConfigControl1.RelayTextChanged += new System.EventHandler(this.relayConfigControl_RelayTextChanged);
            // 
            // relayConfigControl2
            // 
            this.relayConfigControl2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.relayConfigControl2.DisplayName = "Wyjście 2";
            this.relayConfigControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relayConfigControl2.DoubleClickActivation = false;
            this.relayConfigControl2.Label = "Wyjście 2";
            this.relayConfigControl2.Location = new System.Drawing.Point(162, 3);
            this.relayConfigControl2.Name = "relayConfigControl2";
            this.relayConfigControl2.RelayTime = 6;
            this.relayConfigControl2.Size = new System.Drawing.Size(154, 62);
            this.relayConfigControl2.TabIndex = 2;
            this.relayConfigControl2.ValueChanged += new System.EventHandler(this.relayConfigControl_ValueChanged);
            this.relayConfigControl2.RelayTextChanged += new System.EventHandler(this.relayConfigControl_RelayTextChanged);
            // 
            // relayConfigControl3
            // 
            this.relayConfigControl3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.relayConfigControl3.DisplayName = "Wyjście 3";
            this.relayConfigControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relayConfigControl3.DoubleClickActivation = false;
            this.relayConfigControl3.Label = "Wyjście 3";
            this.relayConfigControl3.Location = new System.Drawing.Point(3, 71);
            this.relayConfigControl3.Name = "relayConfigControl3";
            this.relayConfigControl3.RelayTime = 6;
            this.relayConfigControl3.Size = new System.Drawing.Size(153, 62);
            this.relayConfigControl3.TabIndex = 3;
            this.relayConfigControl3.ValueChanged += new System.EventHandler(this.relayConfigControl_ValueChanged);
            this.relayConfigControl3.RelayTextChanged += new System.EventHandler(this.relayConfigControl_RelayTextChanged);
            // 
            // relayConfigControl4
            // 
            this.relayConfigControl4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.relayConfigControl4.DisplayName = "Wyjście 4";
            this.relayConfigControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relayConfigControl4.DoubleClickActivation = false;
            this.relayConfigControl4.Label = "Wyjście 4";
            this.relayConfigControl4.Location = new System.Drawing.Point(162, 71);
            this.relayConfigControl4.Name = "relayConfigControl4";
            this.relayConfigControl4.RelayTime = 6;
            this.relayConfigControl4.Size = new System.Drawing.Size(154, 62);
            this.relayConfigControl4.TabIndex = 4;
            this.relayConfigControl4.ValueChanged += new System.EventHandler(this.relayConfigControl_ValueChanged);
            this.relayConfigControl4.RelayTextChanged += new System.EventHandler(this.relayConfigControl_RelayTextChanged);
            // 
            // autoSaveTimer
            // 
            this.autoSaveTimer.Enabled = true;
            this.autoSaveTimer.Interval = 600000;
            this.autoSaveTimer.Tick += new System.EventHandler(this.autoSaveTimer_Tick);
            // 
            // retrieveEventsTimer
            // 
            this.retrieveEventsTimer.Enabled = true;
            this.retrieveEventsTimer.Interval = 60000;
            this.retrieveEventsTimer.Tick += new System.EventHandler(this.retrieveEventsTimer_Tick);
            // 
            // deviceExpiryTimer
            // 
            this.deviceExpiryTimer.Enabled = true;
            this.deviceExpiryTimer.Interval = 60000;
            this.deviceExpiryTimer.Tick += new System.EventHandler(this.deviceExpiryTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1011, 628);
            this.Controls.Add(this.panelMid);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RE434 Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.devicesTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDevices)).EndInit();
            this.contextMenuStripDevices.ResumeLayout(false);
            this.eventsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEvents)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.deviceStatusGroupBox.ResumeLayout(false);
            this.virtualRemoteGroupBox.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            this.groupBoxFilter.ResumeLayout(false);
            this.groupBoxInne.ResumeLayout(false);
            this.panelMid.ResumeLayout(false);
            this.panelHeading.ResumeLayout(false);
            this.panelHeading.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.groupBoxLog.ResumeLayout(false);
            this.groupBoxRelayConfig.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Created in InitializeComponent with two stop bits; its port name is replaced in Load
        /// when Config.ComPort is set, before SerialCommunication wraps it.
        /// </summary>
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage devicesTabPage;
        private System.Windows.Forms.TabPage eventsTabPage;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.GroupBox deviceStatusGroupBox;
        private System.Windows.Forms.Button buttonWriteDeviceStatus;
        private System.Windows.Forms.GroupBox virtualRemoteGroupBox;
        private System.Windows.Forms.Button buttonRemote4;
        private System.Windows.Forms.Button buttonRemote3;
        private System.Windows.Forms.Button buttonRemote2;
        private System.Windows.Forms.Button buttonRemote1;
        private System.Windows.Forms.DataGridView dataGridViewDevices;
        private System.Windows.Forms.ToolStripMenuItem saveDevicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadDevicesToolStripMenuItem;
        private System.Windows.Forms.DataGridView dataGridViewEvents;
        private System.Windows.Forms.ToolStripMenuItem preferencesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.Button buttonRemoteSettings;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDevices;
        private System.Windows.Forms.ToolStripMenuItem removeSelectedDevicesMi;
        private System.Windows.Forms.ToolStripMenuItem writeDevicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureDeviceButtonsToolStripMenuItem;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Button buttonReadDeviceStatus;
        private System.Windows.Forms.Panel panelMid;
        private System.Windows.Forms.ToolStripMenuItem viewEventForDeviceToolStripMenuItem;
        private System.Windows.Forms.Button buttonErase;
        private System.Windows.Forms.Button buttonLearnDevice;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem usersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem eventsToolStripMenuItem;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private RelayConfigControl relayConfigControl2;
        private RelayConfigControl relayConfigControl1;
        private RelayConfigControl relayConfigControl3;
        private RelayConfigControl relayConfigControl4;
        private System.Windows.Forms.GroupBox groupBoxRelayConfig;
        private System.Windows.Forms.GroupBox groupBoxLog;
        private System.Windows.Forms.ToolStripMenuItem kanałyToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBoxInne;
        private System.Windows.Forms.ToolStripMenuItem konfiguracjaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setAsMasterMenuItem;
        private System.Windows.Forms.Button buttonEndLearnDevice;
        private System.Windows.Forms.ToolStripMenuItem saveCurrentConfigMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem copySelectedDevicesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteSelectedDevicesMenuItem;
        private System.Windows.Forms.GroupBox groupBoxFilter;
        /// <summary>
        /// Its FilterChanged event applies CurrentFilter to both Users and Events.
        /// </summary>
        private RE434_Manager.UI.Filters.FilterUser eventFilter1;
        private System.Windows.Forms.Button buttonPairDevices;
        private System.Windows.Forms.Button buttonChangeAdminMode;
        private System.Windows.Forms.Button buttonChangePIN;
        private System.Windows.Forms.Button buttonGetMissingEvents;
        private System.Windows.Forms.Timer autoSaveTimer;
        /// <summary>
        /// Enabled only while SetButtonsEnabled(false) is in effect, and placed outside the group
        /// boxes that get disabled.
        /// </summary>
        private System.Windows.Forms.Button buttonBreakCurrentAction;
        private System.Windows.Forms.ToolStripMenuItem removeDevicesOnlyFromListToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem selectModifiedToolStripMenuItem;
        private System.Windows.Forms.Panel panelHeading;
        private System.Windows.Forms.TextBox textBoxHeading;
        private System.Windows.Forms.Label labelHeading;
        private System.Windows.Forms.DataGridViewTextBoxColumn EventID;
        private System.Windows.Forms.DataGridViewTextBoxColumn Time;
        private System.Windows.Forms.DataGridViewTextBoxColumn User;
        private System.Windows.Forms.DataGridViewTextBoxColumn Event;
        private System.Windows.Forms.DataGridViewTextBoxColumn Serial;
        private System.Windows.Forms.DataGridViewTextBoxColumn NrPorzadkowy;
        /// <summary>
        /// Checks every minute; the actual retrieval is limited by nextEventRetrieval unless the
        /// button forces it.
        /// </summary>
        private System.Windows.Forms.Timer retrieveEventsTimer;
        private System.Windows.Forms.Button buttonClearEventList;
        private System.Windows.Forms.Timer deviceExpiryTimer;
        private System.Windows.Forms.DataGridViewTextBoxColumn Nr;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn AdditionalInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn SerialNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn Button1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Button2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Button3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Button4;

        #endregion
    }
}
