namespace RE434_Manager
{
    partial class RemoteDeviceRelayConfig
    {
        private System.ComponentModel.IContainer components = null;
        private ButtonRelayConfig buttonRelayConfig1;
        private System.Windows.Forms.Panel panelMid;
        private ButtonRelayConfig buttonRelayConfig4;
        private ButtonRelayConfig buttonRelayConfig3;
        private ButtonRelayConfig buttonRelayConfig2;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel pannelTop;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.Panel panelExpiry;
        private System.Windows.Forms.DateTimePicker dateTimePickerExpiryDate;
        private System.Windows.Forms.CheckBox checkBoxExpiryActive;
        private System.Windows.Forms.Panel panelIndex;
        private System.Windows.Forms.TextBox textBoxVisibleIndex;
        private System.Windows.Forms.Label labelVisibleIndex;
        private System.Windows.Forms.ErrorProvider errorProvider1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelMid = new System.Windows.Forms.Panel();
            this.buttonRelayConfig4 = new ButtonRelayConfig();
            this.buttonRelayConfig3 = new ButtonRelayConfig();
            this.buttonRelayConfig2 = new ButtonRelayConfig();
            this.buttonRelayConfig1 = new ButtonRelayConfig();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.pannelTop = new System.Windows.Forms.Panel();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelUser = new System.Windows.Forms.Label();
            this.panelExpiry = new System.Windows.Forms.Panel();
            this.dateTimePickerExpiryDate = new System.Windows.Forms.DateTimePicker();
            this.checkBoxExpiryActive = new System.Windows.Forms.CheckBox();
            this.panelIndex = new System.Windows.Forms.Panel();
            this.textBoxVisibleIndex = new System.Windows.Forms.TextBox();
            this.labelVisibleIndex = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.panelMid.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.pannelTop.SuspendLayout();
            this.panelExpiry.SuspendLayout();
            this.panelIndex.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMid
            // 
            this.panelMid.Controls.Add(this.buttonRelayConfig4);
            this.panelMid.Controls.Add(this.buttonRelayConfig3);
            this.panelMid.Controls.Add(this.buttonRelayConfig2);
            this.panelMid.Controls.Add(this.buttonRelayConfig1);
            this.panelMid.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMid.Location = new System.Drawing.Point(0, 113);
            this.panelMid.Name = "panelMid";
            this.panelMid.Size = new System.Drawing.Size(348, 89);
            this.panelMid.TabIndex = 1;
            // 
            // buttonRelayConfig4
            // 
            this.buttonRelayConfig4.ButtonConfigByte = ((byte)(0));
            this.buttonRelayConfig4.ButtonGroupName = "Przycisk 4";
            this.buttonRelayConfig4.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonRelayConfig4.Location = new System.Drawing.Point(261, 0);
            this.buttonRelayConfig4.Name = "buttonRelayConfig4";
            this.buttonRelayConfig4.Size = new System.Drawing.Size(87, 89);
            this.buttonRelayConfig4.TabIndex = 3;
            // 
            // buttonRelayConfig3
            // 
            this.buttonRelayConfig3.ButtonConfigByte = ((byte)(0));
            this.buttonRelayConfig3.ButtonGroupName = "Przycisk 3";
            this.buttonRelayConfig3.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonRelayConfig3.Location = new System.Drawing.Point(174, 0);
            this.buttonRelayConfig3.Name = "buttonRelayConfig3";
            this.buttonRelayConfig3.Size = new System.Drawing.Size(87, 89);
            this.buttonRelayConfig3.TabIndex = 2;
            // 
            // buttonRelayConfig2
            // 
            this.buttonRelayConfig2.ButtonConfigByte = ((byte)(0));
            this.buttonRelayConfig2.ButtonGroupName = "Przycisk 2";
            this.buttonRelayConfig2.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonRelayConfig2.Location = new System.Drawing.Point(87, 0);
            this.buttonRelayConfig2.Name = "buttonRelayConfig2";
            this.buttonRelayConfig2.Size = new System.Drawing.Size(87, 89);
            this.buttonRelayConfig2.TabIndex = 1;
            // 
            // buttonRelayConfig1
            // 
            this.buttonRelayConfig1.ButtonConfigByte = ((byte)(0));
            this.buttonRelayConfig1.ButtonGroupName = "Przycisk 1";
            this.buttonRelayConfig1.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonRelayConfig1.Location = new System.Drawing.Point(0, 0);
            this.buttonRelayConfig1.Name = "buttonRelayConfig1";
            this.buttonRelayConfig1.Size = new System.Drawing.Size(87, 89);
            this.buttonRelayConfig1.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonOK.Location = new System.Drawing.Point(3, 6);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "Zapisz";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(270, 6);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Anuluj";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBottom.Location = new System.Drawing.Point(0, 202);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(348, 32);
            this.panelBottom.TabIndex = 4;
            // 
            // pannelTop
            // 
            this.pannelTop.Controls.Add(this.textBoxDescription);
            this.pannelTop.Controls.Add(this.textBoxUser);
            this.pannelTop.Controls.Add(this.labelDescription);
            this.pannelTop.Controls.Add(this.labelUser);
            this.pannelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pannelTop.Location = new System.Drawing.Point(0, 0);
            this.pannelTop.Name = "pannelTop";
            this.pannelTop.Size = new System.Drawing.Size(348, 58);
            this.pannelTop.TabIndex = 4;
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDescription.Location = new System.Drawing.Point(74, 29);
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(271, 20);
            this.textBoxDescription.TabIndex = 3;
            // 
            // textBoxUser
            // 
            this.textBoxUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUser.Location = new System.Drawing.Point(74, 3);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(271, 20);
            this.textBoxUser.TabIndex = 2;
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(3, 33);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(31, 13);
            this.labelDescription.TabIndex = 1;
            this.labelDescription.Text = "Opis:";
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(3, 6);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new System.Drawing.Size(65, 13);
            this.labelUser.TabIndex = 0;
            this.labelUser.Text = "Użytkownik:";
            // 
            // panelExpiry
            // 
            this.panelExpiry.Controls.Add(this.dateTimePickerExpiryDate);
            this.panelExpiry.Controls.Add(this.checkBoxExpiryActive);
            this.panelExpiry.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelExpiry.Location = new System.Drawing.Point(0, 88);
            this.panelExpiry.Name = "panelExpiry";
            this.panelExpiry.Size = new System.Drawing.Size(348, 25);
            this.panelExpiry.TabIndex = 4;
            // 
            // dateTimePickerExpiryDate
            // 
            this.dateTimePickerExpiryDate.Location = new System.Drawing.Point(108, 1);
            this.dateTimePickerExpiryDate.Name = "dateTimePickerExpiryDate";
            this.dateTimePickerExpiryDate.Size = new System.Drawing.Size(200, 20);
            this.dateTimePickerExpiryDate.TabIndex = 1;
            // 
            // checkBoxExpiryActive
            // 
            this.checkBoxExpiryActive.AutoSize = true;
            this.checkBoxExpiryActive.Location = new System.Drawing.Point(4, 4);
            this.checkBoxExpiryActive.Name = "checkBoxExpiryActive";
            this.checkBoxExpiryActive.Size = new System.Drawing.Size(108, 17);
            this.checkBoxExpiryActive.TabIndex = 0;
            this.checkBoxExpiryActive.Text = "Termin ważności:";
            this.checkBoxExpiryActive.UseVisualStyleBackColor = true;
            this.checkBoxExpiryActive.CheckedChanged += new System.EventHandler(this.checkBoxExpiryActive_CheckedChanged);
            // 
            // panelIndex
            // 
            this.panelIndex.Controls.Add(this.textBoxVisibleIndex);
            this.panelIndex.Controls.Add(this.labelVisibleIndex);
            this.panelIndex.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelIndex.Location = new System.Drawing.Point(0, 58);
            this.panelIndex.Name = "panelIndex";
            this.panelIndex.Size = new System.Drawing.Size(348, 30);
            this.panelIndex.TabIndex = 2;
            // 
            // textBoxVisibleIndex
            // 
            this.errorProvider1.SetError(this.textBoxVisibleIndex, "Podany nr porządkowy jest niepoprawny");
            this.textBoxVisibleIndex.Location = new System.Drawing.Point(87, 4);
            this.textBoxVisibleIndex.Name = "textBoxVisibleIndex";
            this.textBoxVisibleIndex.Size = new System.Drawing.Size(221, 20);
            this.textBoxVisibleIndex.TabIndex = 2;
            this.textBoxVisibleIndex.TextChanged += new System.EventHandler(this.textBoxVisibleIndex_TextChanged);
            // 
            // labelVisibleIndex
            // 
            this.labelVisibleIndex.AutoSize = true;
            this.labelVisibleIndex.Location = new System.Drawing.Point(3, 7);
            this.labelVisibleIndex.Name = "labelVisibleIndex";
            this.labelVisibleIndex.Size = new System.Drawing.Size(78, 13);
            this.labelVisibleIndex.TabIndex = 1;
            this.labelVisibleIndex.Text = "Nr porządkowy";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // RemoteDeviceRelayConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(348, 237);
            this.ControlBox = false;
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelMid);
            this.Controls.Add(this.panelExpiry);
            this.Controls.Add(this.panelIndex);
            this.Controls.Add(this.pannelTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(354, 145);
            this.Name = "RemoteDeviceRelayConfig";
            this.ShowInTaskbar = false;
            this.Text = "Konfiguracja przycisków";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RemoteDeviceRelayConfig_KeyPress);
            this.panelMid.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.pannelTop.ResumeLayout(false);
            this.pannelTop.PerformLayout();
            this.panelExpiry.ResumeLayout(false);
            this.panelExpiry.PerformLayout();
            this.panelIndex.ResumeLayout(false);
            this.panelIndex.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
