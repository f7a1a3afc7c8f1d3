/*
 * Holds the filter settings in its own controls and exposes them through IFilter, matching events
 * and remote users against them. Every control change goes to OnFilterChanged, which raises
 * FilterChanged unless Initialize is resetting the controls. Initialize raises it once at the end.
 * It reads relay names from DeviceConfiguration.Instance and event times from
 * DeviceEventLog.Instance.
 */
using System;
using System.Windows.Forms;
using RE434_Manager.Logic;
using RE434_Manager.Logic.Filter;

namespace RE434_Manager.UI.Filters
{
    /// <summary>
    /// The filter panel: outputs 1-4, a time range and a text, applied by MainForm to the remotes
    /// and the events while the filter is on. Every change raises FilterChanged.
    /// </summary>
    public class FilterUser : UserControl, IFilter
    {
        private CheckBox checkBoxActive;
        private CheckBox checkBoxOutput1;
        private CheckBox checkBoxOutput2;
        private CheckBox checkBoxOutput3;
        private CheckBox checkBoxOutput4;
        private Label labelStart;
        private DateTimePicker dateTimePickerStart;
        private Label labelEnd;
        private DateTimePicker dateTimePickerEnd;
        private Label labelText;
        private TextBox textBoxText;
        /// <summary>
        /// Set while Initialize writes the controls, so their change events do not raise
        /// FilterChanged once per control.
        /// </summary>
        private bool initializing;

        public event EventHandler FilterChanged;

        public FilterUser()
        {
            InitializeComponent();
        }

        public IFilter CurrentFilter
        {
            get { return this; }
        }

        /// <summary>
        /// Captions the outputs with the relay names and resets the filter: all outputs, from the
        /// oldest logged event (today when there is none) to the end of today, no text, off.
        /// </summary>
        public void Initialize()
        {
            initializing = true;
            RelayConfig config = DeviceConfiguration.Instance.RelayConfig;
            checkBoxOutput1.Text = config.GetRelayName(Relay.Relay1);
            checkBoxOutput2.Text = config.GetRelayName(Relay.Relay2);
            checkBoxOutput3.Text = config.GetRelayName(Relay.Relay3);
            checkBoxOutput4.Text = config.GetRelayName(Relay.Relay4);
            checkBoxOutput1.Checked = checkBoxOutput2.Checked = checkBoxOutput3.Checked = checkBoxOutput4.Checked = true;

            // Starting from today means that with no logged events, or only newer ones, the range
            // starts at today's midnight.
            DateTime start = DateTime.Today;
            foreach (RemoteDeviceEvent ev in DeviceEventLog.Instance.Events)
            {
                if (ev.EventTime < start)
                {
                    start = ev.EventTime;
                }
            }
            dateTimePickerStart.Value = start;
            // The end of today, 23:59:59, so events logged later today fall inside the range.
            dateTimePickerEnd.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
            textBoxText.Text = "";
            checkBoxActive.Checked = false;
            initializing = false;
            // Raised after initializing is cleared, so listeners refresh once for the whole reset.
            OnFilterChanged(this, EventArgs.Empty);
        }

        #region IFilter Members

        public bool Output1 { get { return checkBoxOutput1.Checked; } }
        public bool Output2 { get { return checkBoxOutput2.Checked; } }
        public bool Output3 { get { return checkBoxOutput3.Checked; } }
        public bool Output4 { get { return checkBoxOutput4.Checked; } }
        public DateTime Start { get { return dateTimePickerStart.Value; } }
        public DateTime End { get { return dateTimePickerEnd.Value; } }
        public bool IsActive { get { return checkBoxActive.Checked; } }

        string IFilter.Text
        {
            get { return textBoxText.Text; }
        }

        public bool MatchesFilter(RemoteDeviceEvent action)
        {
            if (!IsActive)
            {
                return true;
            }
            // Both time bounds are inclusive. The event must have started at least one checked
            // output and, when text is given, contain it in its user name.
            return action.EventTime >= Start && action.EventTime <= End
                && (action.StartedRelays & OutputMask) != 0
                && ContainsText(action.UserName);
        }

        public bool MatchesFilter(RemoteDeviceUser user)
        {
            if (!IsActive)
            {
                return true;
            }
            // RelayConf is read as four 4-bit groups, and OR-ing them marks each relay bit set in
            // any group. Example: 0x0120 gives 0x0120 | 0x0012 | 0x0001 | 0x0000 = 0x0133, which
            // masks to 0x3, so bits 0x1 and 0x2.
            int relayConf = user.RemoteDevice.RelayConf;
            int drivenRelays = (relayConf | relayConf >> 4 | relayConf >> 8 | relayConf >> 12) & 0x000F;
            return (drivenRelays & OutputMask) != 0
                && (ContainsText(user.Name) || ContainsText(user.Description));
        }

        #endregion

        /// <summary>
        /// A bit mask of the checked outputs built from the Relay values. With no output checked it
        /// is 0, so nothing matches while the filter is active.
        /// </summary>
        private int OutputMask
        {
            get
            {
                return (Output1 ? (int)Relay.Relay1 : 0) | (Output2 ? (int)Relay.Relay2 : 0)
                    | (Output3 ? (int)Relay.Relay3 : 0) | (Output4 ? (int)Relay.Relay4 : 0);
            }
        }

        /// <summary>
        /// Empty filter text matches any value, including null. Otherwise it is a case-insensitive
        /// substring search in the current culture, and a null value fails.
        /// </summary>
        private bool ContainsText(string value)
        {
            return textBoxText.Text.Length == 0
                || (value != null && value.IndexOf(textBoxText.Text, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (!initializing && FilterChanged != null)
            {
                FilterChanged(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.checkBoxOutput1 = new System.Windows.Forms.CheckBox();
            this.checkBoxOutput2 = new System.Windows.Forms.CheckBox();
            this.checkBoxOutput3 = new System.Windows.Forms.CheckBox();
            this.checkBoxOutput4 = new System.Windows.Forms.CheckBox();
            this.labelStart = new System.Windows.Forms.Label();
            this.dateTimePickerStart = new System.Windows.Forms.DateTimePicker();
            this.labelEnd = new System.Windows.Forms.Label();
            this.dateTimePickerEnd = new System.Windows.Forms.DateTimePicker();
            this.labelText = new System.Windows.Forms.Label();
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(3, 3);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.TabIndex = 0;
            this.checkBoxActive.Text = "Włącz filtr";
            this.checkBoxActive.CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // checkBoxOutput1..4
            // 
            CheckBox[] outputs = { this.checkBoxOutput1, this.checkBoxOutput2, this.checkBoxOutput3, this.checkBoxOutput4 };
            for (int i = 0; i < outputs.Length; i++)
            {
                outputs[i].Location = new System.Drawing.Point(3 + (i % 2) * 85, 26 + (i / 2) * 22);
                outputs[i].Name = "checkBoxOutput" + (i + 1);
                outputs[i].Size = new System.Drawing.Size(83, 20);
                outputs[i].TabIndex = i + 1;
                outputs[i].Text = "Wyjście " + (i + 1);
                outputs[i].CheckedChanged += new System.EventHandler(this.OnFilterChanged);
            }
            // 
            // labelStart
            // 
            this.labelStart.AutoSize = true;
            this.labelStart.Location = new System.Drawing.Point(3, 76);
            this.labelStart.Name = "labelStart";
            this.labelStart.Text = "Od:";
            // 
            // dateTimePickerStart
            // 
            this.dateTimePickerStart.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dateTimePickerStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerStart.Location = new System.Drawing.Point(40, 72);
            this.dateTimePickerStart.Name = "dateTimePickerStart";
            this.dateTimePickerStart.Size = new System.Drawing.Size(128, 20);
            this.dateTimePickerStart.TabIndex = 5;
            this.dateTimePickerStart.ValueChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // labelEnd
            // 
            this.labelEnd.AutoSize = true;
            this.labelEnd.Location = new System.Drawing.Point(3, 102);
            this.labelEnd.Name = "labelEnd";
            this.labelEnd.Text = "Do:";
            // 
            // dateTimePickerEnd
            // 
            this.dateTimePickerEnd.CustomFormat = "yyyy-MM-dd HH:mm";
            this.dateTimePickerEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePickerEnd.Location = new System.Drawing.Point(40, 98);
            this.dateTimePickerEnd.Name = "dateTimePickerEnd";
            this.dateTimePickerEnd.Size = new System.Drawing.Size(128, 20);
            this.dateTimePickerEnd.TabIndex = 6;
            this.dateTimePickerEnd.ValueChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(3, 128);
            this.labelText.Name = "labelText";
            this.labelText.Text = "Tekst:";
            // 
            // textBoxText
            // 
            this.textBoxText.Location = new System.Drawing.Point(40, 124);
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.Size = new System.Drawing.Size(128, 20);
            this.textBoxText.TabIndex = 7;
            this.textBoxText.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // FilterUser
            // 
            this.Controls.Add(this.checkBoxActive);
            this.Controls.AddRange(outputs);
            this.Controls.Add(this.labelStart);
            this.Controls.Add(this.dateTimePickerStart);
            this.Controls.Add(this.labelEnd);
            this.Controls.Add(this.dateTimePickerEnd);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.textBoxText);
            this.Name = "FilterUser";
            this.Size = new System.Drawing.Size(173, 212);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
