using System;
using System.ComponentModel;
using System.Windows.Forms;
using RE434_Manager.Logic;

namespace RE434_Manager
{
    /// <summary>
    /// Dialog konfiguracji przycisków oraz danych użytkownika
    /// </summary>
    public partial class RemoteDeviceRelayConfig : Form
    {
        /// <summary>
        /// Użytkownik edytowany w oknie, może być nullem
        /// </summary>
        private RemoteDeviceUser user;

        #region Konstruktor i inicjacja

        /// <summary>
        /// Utworzenie dialogu dla użytkownika
        /// </summary>
        /// <param name="user">Użytkownik, którego dane i konfiguracja przycisków będą elementami dialogu</param>
        /// <param name="enableTextBoxes">czy wyświetlać pola edycyjne danych użytkownika</param>
        public RemoteDeviceRelayConfig(RemoteDeviceUser user, bool enableTextBoxes)
        {
            // Must be set before Initialize. Setting the index text raises TextChanged, and
            // ValidateData reads this field.
            this.user = user;
            InitializeComponent();
            Initialize(user, enableTextBoxes);
        }

        /// <summary>
        /// Utworzenie dialogu dla urządzenia zdalnego
        /// </summary>
        /// <param name="device"></param>
        public RemoteDeviceRelayConfig(RemoteDevice device)
        {
            // The user field stays null here, so the edited index has no owner to match against.
            InitializeComponent();
            RemoteDeviceUser remoteDeviceUser = new RemoteDeviceUser();
            remoteDeviceUser.RemoteDevice = device;
            textBoxVisibleIndex.Visible = false;
            labelVisibleIndex.Visible = false;
            textBoxUser.Visible = textBoxDescription.Visible = labelUser.Visible = labelDescription.Visible = false;
            // Has to come before Initialize, so that the ValidateData run triggered by the index
            // text change leaves OK enabled.
            textBoxVisibleIndex.CausesValidation = false; // wyłączenie walidacji danych
            Initialize(remoteDeviceUser, false);
        }

        /// <summary>
        /// Ustawienie początkowych wartości parametrów dialogu
        /// </summary>
        /// <param name="user">Użytkownik urządzenia, której parametry mają być wyświetlone</param>
        /// <param name="enableTextBoxes">czy wyświetlać pola edycyjne danych użytkownika</param>
        private void Initialize(RemoteDeviceUser user, bool enableTextBoxes)
        {
            RemoteDevice device = user.RemoteDevice;
            // RelayConf holds four 4-bit settings, with button 1 in the lowest nibble. For
            // example, 0x4321 gives buttons 1 to 4 the values 1, 2, 3 and 4.
            buttonRelayConfig1.ButtonConfigByte = (byte)(device.RelayConf & 0x000f);
            buttonRelayConfig2.ButtonConfigByte = (byte)((device.RelayConf >> 4) & 0x000f);
            buttonRelayConfig3.ButtonConfigByte = (byte)((device.RelayConf >> 8) & 0x000f);
            buttonRelayConfig4.ButtonConfigByte = (byte)((device.RelayConf >> 12) & 0x000f);

            buttonRelayConfig1.LoadRelaysNames();
            buttonRelayConfig2.LoadRelaysNames();
            buttonRelayConfig3.LoadRelaysNames();
            buttonRelayConfig4.LoadRelaysNames();

            if (enableTextBoxes)
            {
                textBoxUser.Text = user.Name;
                textBoxDescription.Text = user.Description;
            }
            else
            {
                textBoxDescription.Enabled = false;
                textBoxUser.Enabled = false;
            }

            // The checkbox is set before the date because its CheckedChanged handler resets the
            // date to now. The loaded date then overwrites that reset.
            checkBoxExpiryActive.Checked = user.Expires;
            // DateTimePicker rejects a Value below MinDate, so older dates are clamped to it.
            if (user.ExpiryDate < dateTimePickerExpiryDate.MinDate)
            {
                dateTimePickerExpiryDate.Value = dateTimePickerExpiryDate.MinDate;
            }
            else
            {
                dateTimePickerExpiryDate.Value = user.ExpiryDate;
            }
            dateTimePickerExpiryDate.Enabled = checkBoxExpiryActive.Checked;

            textBoxVisibleIndex.Text = user.VisibleIndex.ToString();
        }

        #endregion

        #region Obsługa zdarzeń

        /// <summary>
        /// Obsługa zdarzenia przycisku OK (zapisz)
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the dialog when it is shown modally.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Obsługa zdarzenia przycisku anuluj
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Właściwości

        /// <summary>
        /// Ustawienia przycisków
        /// </summary>
        public ushort RelayConfig
        {
            get
            {
                // Reverse of the unpacking in Initialize. Each button value is expected to fit in
                // 4 bits.
                return (ushort)(buttonRelayConfig1.ButtonConfigByte + (buttonRelayConfig2.ButtonConfigByte << 4)
                    + (buttonRelayConfig3.ButtonConfigByte << 8) + (buttonRelayConfig4.ButtonConfigByte << 12));
            }
        }

        /// <summary>
        /// Użytkownik, którego zgłasza okno
        /// </summary>
        public string User
        {
            get { return textBoxUser.Text; }
        }

        /// <summary>
        /// Opis urządzenia zdalnego
        /// </summary>
        public string Description
        {
            get { return textBoxDescription.Text; }
        }

        #endregion

        #region Obsługa klawiatury

        /// <summary>
        /// Wywołanie przycisku OK po naciśnięciu przycisku Enter
        /// </summary>
        private void RemoteDeviceRelayConfig_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter confirms only while OK is enabled, so an index rejected by ValidateData cannot
            // be confirmed from the keyboard either.
            if (e.KeyChar == '\r' && buttonOK.Enabled)
            {
                buttonOK_Click(sender, EventArgs.Empty);
            }
        }
        #endregion

        /// <summary>
        /// Czy ta sekcja ma być widoczna
        /// </summary>
        public bool ViewExpiryPanel
        {
            get
            {
                return panelExpiry.Visible;
            }
            set
            {
                panelExpiry.Visible = value;
            }
        }

        public bool ExpiryActive
        {
            get
            {
                return checkBoxExpiryActive.Checked;
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                return dateTimePickerExpiryDate.Value;
            }
        }

        public ushort VisibleIndex
        {
            get
            {
                // Text that does not parse as 0-65535 yields 0, the value
                // UserList.AssignAutomaticNumbers treats as unnumbered.
                try
                {
                    return ushort.Parse(textBoxVisibleIndex.Text);
                }
                catch
                {
                    return 0;
                }
            }
        }

        private void checkBoxExpiryActive_CheckedChanged(object sender, EventArgs e)
        {
            this.dateTimePickerExpiryDate.Enabled = checkBoxExpiryActive.Checked;
            // Turning expiry on starts the date from the current moment.
            if (this.checkBoxExpiryActive.Checked)
            {
                dateTimePickerExpiryDate.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Sprawdza poprawność wartości pól.
        /// Koloruje na czerwono pole z błędną wartością.
        /// Blokuje przycisk zatwierdzenia dialogu jeżeli pole dało błędne wyniki.
        /// </summary>
        private void ValidateData()
        {
            bool ok = true;
            try
            {
                // Empty, non-numeric or out-of-range text throws and counts as invalid. A number
                // is accepted if no user holds it or if it is the edited user's own current index.
                ushort val = ushort.Parse(textBoxVisibleIndex.Text);
                // indeks nieużywany
                ok = DeviceConfiguration.Instance.Users.IsFreeNumber(val) ||
                // indeks używany, ale to poprzedni używany przez aktualnie edytowanego usera
                (user != null && val == user.VisibleIndex);
            }
            catch
            {
                ok = false;
            }

            // Validation is switched off in the device-only dialog, where the index field is
            // hidden.
            if (!this.textBoxVisibleIndex.CausesValidation)
            {
                ok = true;
            }

            this.buttonOK.Enabled = ok;
            // An empty message clears the error mark.
            this.errorProvider1.SetError(this.textBoxVisibleIndex, ok ? "" : RE434_Manager.Properties.Resources.VisibleIndexInUse);
        }

        private void textBoxVisibleIndex_TextChanged(object sender, EventArgs e)
        {
            ValidateData();
        }
    }
}
