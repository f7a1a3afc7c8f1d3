/*
 * Offers four printed reports through ReportWriter.PrintEvents: events or users, taken either from
 * the lists the caller passes in (selected) or from the shared DeviceEventLog.Instance and
 * DeviceConfiguration.Instance (visible). The constructor appends each list's count to its button
 * label once. The click handlers for the shared lists read them again, so a label may lag behind
 * later changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RE434_Manager.Logic;

namespace RE434_Manager.UI.Reports
{
    public class EventReport : Form
    {
        private IContainer components;

        #region UI Controls

        private GroupBox groupBoxZdarzenia;
        private GroupBox groupBoxUzytkownicy;
        private Button buttonVisibleEvents;
        private Button buttonVisibleUsers;
        private Button buttonSelectedUsers;
        private Button buttonExit;
        private Button buttonSelectedEvents;
        #endregion

        /// <summary>
        /// Kept by reference from the constructor, not copied. Both must be non-null, since their
        /// Count is read at construction.
        /// </summary>
        private List<RemoteDeviceUser> selectedUsers;
        private List<RemoteDeviceEvent> selectedEvents;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBoxZdarzenia = new System.Windows.Forms.GroupBox();
            this.buttonSelectedEvents = new System.Windows.Forms.Button();
            this.buttonVisibleEvents = new System.Windows.Forms.Button();
            this.groupBoxUzytkownicy = new System.Windows.Forms.GroupBox();
            this.buttonVisibleUsers = new System.Windows.Forms.Button();
            this.buttonSelectedUsers = new System.Windows.Forms.Button();
            this.buttonExit = new System.Windows.Forms.Button();
            this.groupBoxZdarzenia.SuspendLayout();
            this.groupBoxUzytkownicy.SuspendLayout();
            this.SuspendLayout();

            this.groupBoxZdarzenia.Controls.Add(this.buttonSelectedEvents);
            this.groupBoxZdarzenia.Controls.Add(this.buttonVisibleEvents);
            this.groupBoxZdarzenia.Location = new System.Drawing.Point(12, 12);
            this.groupBoxZdarzenia.Name = "groupBoxZdarzenia";
            this.groupBoxZdarzenia.Size = new System.Drawing.Size(197, 85);
            this.groupBoxZdarzenia.TabIndex = 0;
            this.groupBoxZdarzenia.TabStop = false;
            this.groupBoxZdarzenia.Text = "Raport dla zdażeń";
            // 
            // buttonSelectedEvents
            // 
            this.buttonSelectedEvents.Location = new System.Drawing.Point(6, 19);
            this.buttonSelectedEvents.Name = "buttonSelectedEvents";
            this.buttonSelectedEvents.Size = new System.Drawing.Size(184, 23);
            this.buttonSelectedEvents.TabIndex = 5;
            this.buttonSelectedEvents.Text = "Lista zaznaczonych";
            this.buttonSelectedEvents.UseVisualStyleBackColor = true;
            this.buttonSelectedEvents.Click += new System.EventHandler(this.buttonSelectedEvents_Click);
            // 
            // buttonVisibleEvents
            // 
            this.buttonVisibleEvents.Location = new System.Drawing.Point(6, 48);
            this.buttonVisibleEvents.Name = "buttonVisibleEvents";
            this.buttonVisibleEvents.Size = new System.Drawing.Size(184, 23);
            this.buttonVisibleEvents.TabIndex = 4;
            this.buttonVisibleEvents.Text = "Lista widocznych";
            this.buttonVisibleEvents.UseVisualStyleBackColor = true;
            this.buttonVisibleEvents.Click += new System.EventHandler(this.buttonVisibleEvents_Click);
            // 
            // groupBoxUzytkownicy
            // 
            this.groupBoxUzytkownicy.Controls.Add(this.buttonVisibleUsers);
            this.groupBoxUzytkownicy.Controls.Add(this.buttonSelectedUsers);
            this.groupBoxUzytkownicy.Location = new System.Drawing.Point(215, 12);
            this.groupBoxUzytkownicy.Name = "groupBoxUzytkownicy";
            this.groupBoxUzytkownicy.Size = new System.Drawing.Size(197, 85);
            this.groupBoxUzytkownicy.TabIndex = 1;
            this.groupBoxUzytkownicy.TabStop = false;
            this.groupBoxUzytkownicy.Text = "Raport dla użytkowników";
            // 
            // buttonVisibleUsers
            // 
            this.buttonVisibleUsers.Location = new System.Drawing.Point(9, 48);
            this.buttonVisibleUsers.Name = "buttonVisibleUsers";
            this.buttonVisibleUsers.Size = new System.Drawing.Size(182, 23);
            this.buttonVisibleUsers.TabIndex = 5;
            this.buttonVisibleUsers.Text = "Lista widocznych";
            this.buttonVisibleUsers.UseVisualStyleBackColor = true;
            this.buttonVisibleUsers.Click += new System.EventHandler(this.buttonVisibleUsers_Click);
            // 
            // buttonSelectedUsers
            // 
            this.buttonSelectedUsers.Location = new System.Drawing.Point(9, 19);
            this.buttonSelectedUsers.Name = "buttonSelectedUsers";
            this.buttonSelectedUsers.Size = new System.Drawing.Size(182, 23);
            this.buttonSelectedUsers.TabIndex = 4;
            this.buttonSelectedUsers.Text = "Lista zaznaczonych";
            this.buttonSelectedUsers.UseVisualStyleBackColor = true;
            this.buttonSelectedUsers.Click += new System.EventHandler(this.buttonSelectedUsers_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonExit.DialogResult = DialogResult.Cancel;
            this.buttonExit.Location = new System.Drawing.Point(335, 103);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(75, 23);
            this.buttonExit.TabIndex = 3;
            this.buttonExit.Text = "Zamknij";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // EventReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonExit;
            this.ClientSize = new System.Drawing.Size(416, 138);
            this.Controls.Add(this.groupBoxUzytkownicy);
            this.Controls.Add(this.groupBoxZdarzenia);
            this.Controls.Add(this.buttonExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "EventReport";
            this.Text = "Raport zdarzeń";
            this.groupBoxZdarzenia.ResumeLayout(false);
            this.groupBoxUzytkownicy.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public EventReport(List<RemoteDeviceUser> users, List<RemoteDeviceEvent> events)
        {
            InitializeComponent();

            selectedUsers = users;
            selectedEvents = events;

            // Appended after InitializeComponent sets the base text, so three events give "Lista
            // zaznaczonych [3]".
            buttonSelectedEvents.Text += String.Format(" [{0}]", selectedEvents.Count);
            buttonVisibleEvents.Text += 
                String.Format(" [{0}]", DeviceEventLog.Instance.Events.Count);

            buttonSelectedUsers.Text += String.Format(" [{0}]", selectedUsers.Count);
            buttonVisibleUsers.Text += 
                String.Format(" [{0}]", DeviceConfiguration.Instance.Users.Count);
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {
            // buttonExit is also the form's CancelButton, so Esc closes the form the same way.
            Close();
        }

        #region raports

        private void buttonSelectedUsers_Click(object sender, EventArgs e)
        {
            ReportWriter.PrintEvents(selectedUsers);
        }


        private void buttonVisibleUsers_Click(object sender, EventArgs e)
        {
            ReportWriter.PrintEvents(
                new List<RemoteDeviceUser>(DeviceConfiguration.Instance.Users));
        }

        private void buttonSelectedEvents_Click(object sender, EventArgs e)
        {
            ReportWriter.PrintEvents(selectedEvents);
        }

        private void buttonVisibleEvents_Click(object sender, EventArgs e)
        {
            ReportWriter.PrintEvents(
                DeviceEventLog.Instance.Events);
        }
        #endregion
    }
}
