/*
 * Lets the user tick relays, then prints their configuration through ReportWriter.PrintRelayConfig
 * with a bit mask of the ticked relays.
 */
using System;
using System.Windows.Forms;
using RE434_Manager.Logic;

namespace RE434_Manager.UI.Reports
{
    public class RelayReport : Form
    {
        #region UI Controls
        private GroupBox groupBoxKanaly;
        private CheckBox[] checkBoxRelays;
        private Button buttonPrint;
        private Button buttonExit;
        #endregion

        /// <summary>
        /// Builds one checkbox per entry of RelayConfig.Relays, all checked and captioned with the
        /// current relay names, so the same index selects both the checkbox and its relay.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxKanaly = new System.Windows.Forms.GroupBox();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.groupBoxKanaly.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxRelays
            // 
            this.checkBoxRelays = new CheckBox[RelayConfig.Relays.Length];
            for (int i = 0; i < RelayConfig.Relays.Length; i++)
            {
                this.checkBoxRelays[i] = new System.Windows.Forms.CheckBox();
                this.checkBoxRelays[i].Checked = true;
                this.checkBoxRelays[i].Location = new System.Drawing.Point(9, 19 + i * 23);
                this.checkBoxRelays[i].Name = "checkBoxRelay" + (i + 1);
                this.checkBoxRelays[i].Size = new System.Drawing.Size(180, 20);
                this.checkBoxRelays[i].TabIndex = i;
                this.checkBoxRelays[i].Text = DeviceConfiguration.Instance.RelayConfig.GetRelayName(RelayConfig.Relays[i]);
                this.groupBoxKanaly.Controls.Add(this.checkBoxRelays[i]);
            }
            // 
            // groupBoxKanaly
            // 
            this.groupBoxKanaly.Location = new System.Drawing.Point(12, 12);
            this.groupBoxKanaly.Name = "groupBoxKanaly";
            this.groupBoxKanaly.Size = new System.Drawing.Size(197, 115);
            this.groupBoxKanaly.TabIndex = 0;
            this.groupBoxKanaly.TabStop = false;
            this.groupBoxKanaly.Text = "Kanały";
            // 
            // buttonPrint
            // 
            this.buttonPrint.Location = new System.Drawing.Point(12, 133);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(75, 23);
            this.buttonPrint.TabIndex = 1;
            this.buttonPrint.Text = "Drukuj";
            this.buttonPrint.UseVisualStyleBackColor = true;
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.DialogResult = DialogResult.Cancel;
            this.buttonExit.Location = new System.Drawing.Point(134, 133);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(75, 23);
            this.buttonExit.TabIndex = 2;
            this.buttonExit.Text = "Zamknij";
            this.buttonExit.UseVisualStyleBackColor = true;
            // 
            // RelayReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonExit;
            this.ClientSize = new System.Drawing.Size(221, 168);
            this.Controls.Add(this.groupBoxKanaly);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "RelayReport";
            this.Text = "Raport kanałów";
            this.groupBoxKanaly.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public RelayReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the checked relays get a row in the report.
        /// </summary>
        private void buttonPrint_Click(object sender, EventArgs e)
        {
            // Example: ticking relays 1 and 3 ORs their two Relay values together, and an empty
            // selection passes 0.
            int mask = 0;
            for (int i = 0; i < RelayConfig.Relays.Length; i++)
            {
                if (checkBoxRelays[i].Checked)
                {
                    mask |= (int)RelayConfig.Relays[i];
                }
            }
            ReportWriter.PrintRelayConfig(mask);
        }
    }
}
