/*
 * Collects the administrator PIN in a masked box. Both buttons close the dialog through their
 * DialogResult, and Password returns the typed text without any check.
 */
using System;
using System.Windows.Forms;

namespace RE434_Manager
{
    /// <summary>
    /// Asks for the administrator PIN; MainForm compares its hash with the stored one.
    /// </summary>
    public class PinCodeForm : Form
    {
        private Label labelPin;
        private TextBox textBoxPin;
        private Button buttonOK;
        private Button buttonCancel;

        public PinCodeForm()
        {
            InitializeComponent();
        }

        public string Password
        {
            get { return textBoxPin.Text; }
        }

        private void InitializeComponent()
        {
            this.labelPin = new System.Windows.Forms.Label();
            this.textBoxPin = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPin
            // 
            this.labelPin.AutoSize = true;
            this.labelPin.Location = new System.Drawing.Point(9, 15);
            this.labelPin.Name = "labelPin";
            this.labelPin.Text = "Hasło administratora:";
            // 
            // textBoxPin
            // 
            this.textBoxPin.Location = new System.Drawing.Point(12, 33);
            this.textBoxPin.Name = "textBoxPin";
            this.textBoxPin.PasswordChar = '*';
            this.textBoxPin.Size = new System.Drawing.Size(200, 20);
            this.textBoxPin.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(12, 62);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(137, 62);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Anuluj";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // PinCodeForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(224, 97);
            this.Controls.Add(this.labelPin);
            this.Controls.Add(this.textBoxPin);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PinCodeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tryb administratora";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
