/*
 * Shows a small fixed-size dialog that prints the user configuration report through ReportWriter,
 * either for the user list given to the constructor or for every user in
 * DeviceConfiguration.Instance.Users. Each button caption gets the size of its list appended, and
 * the Exit button, set as CancelButton, closes the dialog with Cancel, also on Escape.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RE434_Manager.Logic;

namespace RE434_Manager.UI.Reports
{
    public class UserReport : Form
    {
        #region UI Controls
        private GroupBox groupBoxUzytkownicy;
        private Button buttonSelectedUsers;
        private Button buttonVisibleUsers;
        private Button buttonExit;
        #endregion

        private List<RemoteDeviceUser> selectedUsers;

        private void InitializeComponent()
        {
            this.groupBoxUzytkownicy = new System.Windows.Forms.GroupBox();
            this.buttonSelectedUsers = new System.Windows.Forms.Button();
            this.buttonVisibleUsers = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.groupBoxUzytkownicy.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxUzytkownicy
            // 
            this.groupBoxUzytkownicy.Controls.Add(this.buttonSelectedUsers);
            this.groupBoxUzytkownicy.Controls.Add(this.buttonVisibleUsers);
            this.groupBoxUzytkownicy.Location = new System.Drawing.Point(12, 12);
            this.groupBoxUzytkownicy.Name = "groupBoxUzytkownicy";
            this.groupBoxUzytkownicy.Size = new System.Drawing.Size(197, 85);
            this.groupBoxUzytkownicy.TabIndex = 0;
            this.groupBoxUzytkownicy.TabStop = false;
            this.groupBoxUzytkownicy.Text = "Raport dla pilotów";
            // 
            // buttonSelectedUsers
            // 
            this.buttonSelectedUsers.Location = new System.Drawing.Point(6, 19);
            this.buttonSelectedUsers.Name = "buttonSelectedUsers";
            this.buttonSelectedUsers.Size = new System.Drawing.Size(184, 23);
            this.buttonSelectedUsers.TabIndex = 1;
            this.buttonSelectedUsers.Text = "Lista zaznaczonych";
            this.buttonSelectedUsers.UseVisualStyleBackColor = true;
            this.buttonSelectedUsers.Click += new System.EventHandler(this.buttonSelectedUsers_Click);
            // 
            // buttonVisibleUsers
            // 
            this.buttonVisibleUsers.Location = new System.Drawing.Point(6, 48);
            this.buttonVisibleUsers.Name = "buttonVisibleUsers";
            this.buttonVisibleUsers.Size = new System.Drawing.Size(184, 23);
            this.buttonVisibleUsers.TabIndex = 2;
            this.buttonVisibleUsers.Text = "Lista widocznych";
            this.buttonVisibleUsers.UseVisualStyleBackColor = true;
            this.buttonVisibleUsers.Click += new System.EventHandler(this.buttonVisibleUsers_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.DialogResult = DialogResult.Cancel;
            this.buttonExit.Location = new System.Drawing.Point(134, 103);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(75, 23);
            this.buttonExit.TabIndex = 3;
            this.buttonExit.Text = "Zamknij";
            this.buttonExit.UseVisualStyleBackColor = true;
            // 
            // UserReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonExit;
            this.ClientSize = new System.Drawing.Size(221, 138);
            this.Controls.Add(this.groupBoxUzytkownicy);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "UserReport";
            this.Text = "Raport pilotów";
            this.groupBoxUzytkownicy.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public UserReport(List<RemoteDeviceUser> users)
        {
            InitializeComponent();

            selectedUsers = users;

            // A null list throws here, so callers must pass at least an empty list.
            buttonSelectedUsers.Text += String.Format(" [{0}]", selectedUsers.Count);
            // This count is read once, at construction, so it can drift from what a later click
            // prints.
            buttonVisibleUsers.Text +=
                String.Format(" [{0}]", DeviceConfiguration.Instance.Users.Count);
        }

        #region raports

        private void buttonSelectedUsers_Click(object sender, EventArgs e)
        {
            // The caller's own list is passed, so changes the caller made after construction are
            // included.
            ReportWriter.PrintUserConfiguration(selectedUsers);
        }

        private void buttonVisibleUsers_Click(object sender, EventArgs e)
        {
            // A new list is built from the users at click time.
            ReportWriter.PrintUserConfiguration(
                new List<RemoteDeviceUser>(DeviceConfiguration.Instance.Users));
        }
        #endregion
    }
}
