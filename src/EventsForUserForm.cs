/*
 * Shows, in a read-only grid, the remote device events handed to the constructor. Each of the five
 * columns pulls one property of RemoteDeviceEvent by name through DataPropertyName, so those
 * strings must match the property names.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using RE434_Manager;
using RE434_Manager.Logic;

namespace RE434_Manager
{
	public class EventsForUserForm : Form
	{
        private IContainer components;

        #region UI Controls
        private DataGridView dataGridViewEvents;
        private DataGridViewTextBoxColumn EventID;
        private DataGridViewTextBoxColumn Time;
        private DataGridViewTextBoxColumn User;
        private DataGridViewTextBoxColumn Event;
        private DataGridViewTextBoxColumn Serial;
        #endregion

        public EventsForUserForm(IEnumerable<RemoteDeviceEvent> events)
		{
			InitializeComponent();

			// Without this the grid would add a column for every public property next to the
			// designer's five.
			dataGridViewEvents.AutoGenerateColumns = false;

			dataGridViewEvents.DataSource = new List<RemoteDeviceEvent>(events);
			Text = Properties.Resources.EventsForRemoteDevices;
		}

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
            this.dataGridViewEvents = new System.Windows.Forms.DataGridView();
            this.EventID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.User = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Event = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Serial = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEvents)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewEvents
            // 
            this.dataGridViewEvents.AllowUserToAddRows = false;
            this.dataGridViewEvents.AllowUserToDeleteRows = false;
            this.dataGridViewEvents.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewEvents.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.EventID,
            this.Time,
            this.User,
            this.Event,
            this.Serial});
            this.dataGridViewEvents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewEvents.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewEvents.Name = "dataGridViewEvents";
            this.dataGridViewEvents.ReadOnly = true;
            this.dataGridViewEvents.RowHeadersVisible = false;
            this.dataGridViewEvents.Size = new System.Drawing.Size(510, 367);
            this.dataGridViewEvents.TabIndex = 1;
            // 
            // EventID
            // 
            this.EventID.DataPropertyName = "EventNumber";
            this.EventID.HeaderText = "ID zdarzenia";
            this.EventID.Name = "EventID";
            this.EventID.ReadOnly = true;
            // 
            // Time
            // 
            this.Time.DataPropertyName = "EventTimeString";
            this.Time.HeaderText = "Data";
            this.Time.Name = "Time";
            this.Time.ReadOnly = true;
            // 
            // User
            // 
            this.User.DataPropertyName = "UserName";
            this.User.HeaderText = "Użytkownik";
            this.User.Name = "User";
            this.User.ReadOnly = true;
            // 
            // Event
            // 
            this.Event.DataPropertyName = "StartedRelaysText";
            this.Event.HeaderText = "Typ zdarzenia";
            this.Event.Name = "Event";
            this.Event.ReadOnly = true;
            // 
            // Serial
            // 
            this.Serial.DataPropertyName = "DeviceSerialNumber";
            this.Serial.HeaderText = "Nr pilota";
            this.Serial.Name = "Serial";
            this.Serial.ReadOnly = true;
            // 
            // EventsForUserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(510, 367);
            this.Controls.Add(this.dataGridViewEvents);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "EventsForUserForm";
            this.ShowInTaskbar = false;
            this.Text = "EventsForUserForm";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEvents)).EndInit();
            this.ResumeLayout(false);

        }
	}
}
