/*
 * Collects a new administrator PIN in two masked boxes and checks them in the OK handler.
 * NewPassword returns the first box's raw text.
 */
using System;
using System.Windows.Forms;

namespace RE434_Manager
{
    /// <summary>
    /// Asks for the new administrator PIN twice; OK closes the dialog only when both entries are
    /// equal and not empty.
    /// </summary>
    public class ChangePinCodeForm : Form
    {
        private Label labelNew;
        private TextBox textBoxNew;
        private Label labelRepeat;
        private TextBox textBoxRepeat;
        private Label labelError;
        private Button buttonOK;
        private Button buttonCancel;

        public ChangePinCodeForm()
        {
            InitializeComponent();
        }

        public string NewPassword
        {
            get { return textBoxNew.Text; }
        }

        /// <summary>
        /// OK has no DialogResult of its own, so the dialog stays open while an error is shown;
        /// setting DialogResult on success is what closes it.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Emptiness is checked first, so two empty boxes report the empty-PIN message rather
            // than counting as equal.
            if (textBoxNew.Text.Length == 0)
            {
                labelError.Text = "Hasło nie może być puste.";
            }
            else if (textBoxNew.Text != textBoxRepeat.Text)
            {
                labelError.Text = "Podane hasła różnią się.";
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this.labelNew = new System.Windows.Forms.Label();
            this.textBoxNew = new System.Windows.Forms.TextBox();
            this.labelRepeat = new System.Windows.Forms.Label();
            this.textBoxRepeat = new System.Windows.Forms.TextBox();
            this.labelError = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelNew
            // 
            this.labelNew.AutoSize = true;
            this.labelNew.Location = new System.Drawing.Point(9, 9);
            this.labelNew.Name = "labelNew";
            this.labelNew.Text = "Nowe hasło:";
            // 
            // textBoxNew
            // 
            this.textBoxNew.Location = new System.Drawing.Point(12, 25);
            this.textBoxNew.Name = "textBoxNew";
            this.textBoxNew.PasswordChar = '*';
            this.textBoxNew.Size = new System.Drawing.Size(200, 20);
            this.textBoxNew.TabIndex = 0;
            // 
            // labelRepeat
            // 
            this.labelRepeat.AutoSize = true;
            this.labelRepeat.Location = new System.Drawing.Point(9, 51);
            this.labelRepeat.Name = "labelRepeat";
            this.labelRepeat.Text = "Powtórz hasło:";
            // 
            // textBoxRepeat
            // 
            this.textBoxRepeat.Location = new System.Drawing.Point(12, 67);
            this.textBoxRepeat.Name = "textBoxRepeat";
            this.textBoxRepeat.PasswordChar = '*';
            this.textBoxRepeat.Size = new System.Drawing.Size(200, 20);
            this.textBoxRepeat.TabIndex = 1;
            // 
            // labelError
            // 
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(9, 92);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(203, 15);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(12, 112);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(137, 112);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Anuluj";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // ChangePinCodeForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(224, 147);
            this.Controls.Add(this.labelNew);
            this.Controls.Add(this.textBoxNew);
            this.Controls.Add(this.labelRepeat);
            this.Controls.Add(this.textBoxRepeat);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ChangePinCodeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Zmiana hasła administratora";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
