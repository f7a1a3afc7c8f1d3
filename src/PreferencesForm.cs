/*
 * Modal dialog that shows the serial port and three switches taken from a Config and hands the
 * user's choices back through read-only properties. It never writes to Config itself. The caller
 * reads those properties after ShowDialog returns OK.
 */
#region Using directives
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;

using RE434_Manager.Logic;
#endregion
 
namespace RE434_Manager
{
	/// <summary>
	/// Dialog for editing the application preferences.
	/// </summary>
	public class PreferencesForm : Form
	{
		System.ComponentModel.IContainer components;
		GroupBox groupBoxComPort;
		ComboBox comboBoxComPort;
		Button buttonCancel;
		Button buttonSave;
		CheckBox OpenReportAfterSaveCheckBox;
		CheckBox autoSaveOnExitCheckBox;
        private CheckBox playSoundOnEventCheckbox;

		public PreferencesForm(Config config)
		{
			InitializeComponent();
			// Lists only the ports present at this moment. If the saved port is absent, setting
			// SelectedItem leaves nothing selected and SelectedComPort returns null.
			comboBoxComPort.Items.AddRange(SerialPort.GetPortNames());
			comboBoxComPort.SelectedItem = config.ComPort;
			OpenReportAfterSaveCheckBox.Checked = config.OpenReportAfterPrint;
			autoSaveOnExitCheckBox.Checked = config.AutoSaveDeviceStatusOnExit;
			playSoundOnEventCheckbox.Checked = config.PlaySoundOnEvent;
		}
		
		void buttonCancel_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form and tells the caller whether to read the
			// values.
			DialogResult = DialogResult.Cancel;
		}
		
		void buttonSave_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}
		
		/// <summary>
		/// Null when no port is selected.
		/// </summary>
		public string SelectedComPort {
			get { return comboBoxComPort.SelectedItem as string; }
		}
		
		public bool OpenReportAfterSave {
			get { return OpenReportAfterSaveCheckBox.Checked; }
		}

		public bool AutoSaveOnExit {
			get { return autoSaveOnExitCheckBox.Checked; }
		}

        public bool PlaySoundOnEvent
        {
            get { return playSoundOnEventCheckbox.Checked; }
		}
		
		/// <summary>
		/// Disposes the designer's component container along with the form when disposing
		/// explicitly.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		void InitializeComponent()
		{
			this.groupBoxComPort = new System.Windows.Forms.GroupBox();
			this.comboBoxComPort = new System.Windows.Forms.ComboBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.OpenReportAfterSaveCheckBox = new System.Windows.Forms.CheckBox();
			this.autoSaveOnExitCheckBox = new System.Windows.Forms.CheckBox();
			this.playSoundOnEventCheckbox = new System.Windows.Forms.CheckBox();
			this.groupBoxComPort.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxComPort
			// 
			this.groupBoxComPort.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
									| System.Windows.Forms.AnchorStyles.Left))));
			this.groupBoxComPort.Controls.Add(this.comboBoxComPort);
			this.groupBoxComPort.Location = new System.Drawing.Point(3, 3);
			this.groupBoxComPort.Name = "groupBoxComPort";
			this.groupBoxComPort.Size = new System.Drawing.Size(169, 100);
			this.groupBoxComPort.TabIndex = 0;
			this.groupBoxComPort.TabStop = false;
			this.groupBoxComPort.Text = "Ustawienia portu szeregowego";
			// 
			// comboBoxComPort
			// 
			this.comboBoxComPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxComPort.FormattingEnabled = true;
			this.comboBoxComPort.Location = new System.Drawing.Point(7, 20);
			this.comboBoxComPort.Name = "comboBoxComPort";
			this.comboBoxComPort.Size = new System.Drawing.Size(156, 21);
			this.comboBoxComPort.TabIndex = 0;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(298, 80);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Anuluj";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSave.Location = new System.Drawing.Point(217, 80);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 2;
			this.buttonSave.Text = "Zapisz";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// OpenReportAfterSaveCheckBox
			// 
			this.OpenReportAfterSaveCheckBox.AutoSize = true;
			this.OpenReportAfterSaveCheckBox.Location = new System.Drawing.Point(180, 13);
			this.OpenReportAfterSaveCheckBox.Name = "OpenReportAfterSaveCheckBox";
			this.OpenReportAfterSaveCheckBox.Size = new System.Drawing.Size(140, 17);
			this.OpenReportAfterSaveCheckBox.TabIndex = 3;
			this.OpenReportAfterSaveCheckBox.Text = "Otwórz utworzony raport";
			this.OpenReportAfterSaveCheckBox.UseVisualStyleBackColor = true;
			// 
			// autoSaveOnExitCheckBox
			// 
			this.autoSaveOnExitCheckBox.AutoSize = true;
			this.autoSaveOnExitCheckBox.Location = new System.Drawing.Point(180, 36);
			this.autoSaveOnExitCheckBox.Name = "autoSaveOnExitCheckBox";
			this.autoSaveOnExitCheckBox.Size = new System.Drawing.Size(195, 17);
			this.autoSaveOnExitCheckBox.TabIndex = 4;
			this.autoSaveOnExitCheckBox.Text = "Zapisz stan aplikacji przed wyjściem";
			this.autoSaveOnExitCheckBox.UseVisualStyleBackColor = true;
			// 
			// playSoundOnEventCheckbox
			// 
			this.playSoundOnEventCheckbox.AutoSize = true;
			this.playSoundOnEventCheckbox.Location = new System.Drawing.Point(180, 59);
			this.playSoundOnEventCheckbox.Name = "playSoundOnEventCheckbox";
			this.playSoundOnEventCheckbox.Size = new System.Drawing.Size(184, 17);
			this.playSoundOnEventCheckbox.TabIndex = 5;
			this.playSoundOnEventCheckbox.Text = "Powiadom dzwiękiem o zdarzeniu";
			this.playSoundOnEventCheckbox.UseVisualStyleBackColor = true;
			// 
			// PreferencesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(375, 107);
			this.Controls.Add(this.playSoundOnEventCheckbox);
			this.Controls.Add(this.autoSaveOnExitCheckBox);
			this.Controls.Add(this.OpenReportAfterSaveCheckBox);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxComPort);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "PreferencesForm";
			this.ShowInTaskbar = false;
			this.Text = "Preferences";
			this.groupBoxComPort.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
