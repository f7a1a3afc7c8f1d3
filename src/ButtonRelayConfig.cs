/*
 * A user control that shows four relay check boxes inside a titled group, so one button's relay
 * set can be edited as a single byte. Callers set the title through ButtonGroupName, call
 * LoadRelaysNames to label the boxes from the shared device configuration, and read or write
 * ButtonConfigByte.
 */
using System.Windows.Forms;
using RE434_Manager.Logic;

namespace RE434_Manager
{
    public partial class ButtonRelayConfig : UserControl
    {
        public ButtonRelayConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer's placeholder labels; call it again if relay names change, since
        /// nothing here refreshes them.
        /// </summary>
        public void LoadRelaysNames()
        {
            checkBoxRelay1.Text = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay1);
            checkBoxRelay2.Text = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay2);
            checkBoxRelay3.Text = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay3);
            checkBoxRelay4.Text = DeviceConfiguration.Instance.RelayConfig.GetRelayName(Relay.Relay4);
        }

        public string ButtonGroupName
        {
            get { return this.groupBox1.Text; }
            set { this.groupBox1.Text = value; }
        }

        public byte ButtonConfigByte
        {
            get 
            {
                // ORs the Relay value of each checked box into one byte; with no box checked the
                // result is 0.
                byte b = 0;
                if (checkBoxRelay1.Checked)
                    b |= (byte)Relay.Relay1;
                if (checkBoxRelay2.Checked)
                    b |= (byte)Relay.Relay2;
                if (checkBoxRelay3.Checked)
                    b |= (byte)Relay.Relay3;
                if (checkBoxRelay4.Checked)
                    b |= (byte)Relay.Relay4;
                return b;
            }
            set 
            {
                // A box is checked only if its Relay bit is set in value; other bits are dropped,
                // because the getter rebuilds the byte from the boxes alone.
                checkBoxRelay1.Checked = (value & (byte)Relay.Relay1) != 0;
                checkBoxRelay2.Checked = (value & (byte)Relay.Relay2) != 0;
                checkBoxRelay3.Checked = (value & (byte)Relay.Relay3) != 0;
                checkBoxRelay4.Checked = (value & (byte)Relay.Relay4) != 0;
            }
        }
    }
}
