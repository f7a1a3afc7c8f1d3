/*
 * Edits one relay's name, on-time and double-click flag. Properties set from code go through
 * SetFromCode, which raises settingValues around the assignment so the controls' change handlers
 * stay silent. The user's own edits raise RelayTextChanged or ValueChanged.
 */
using System;
using System.Windows.Forms;

namespace RE434_Manager.UI
{
    /// <summary>
    /// One relay of the "Konfiguracja wyjść" panel: its name, its on-time in tenths of a second
    /// (0 is bistable) and whether it needs a double click. RelayTextChanged and ValueChanged are
    /// raised for the user's edits only, not when the properties are set from code.
    /// </summary>
    public class RelayConfigControl : UserControl
    {
        private Label labelCaption;
        private TextBox textBoxName;
        private NumericUpDown numericUpDownTime;
        private CheckBox checkBoxDoubleClick;
        private bool settingValues;

        public event EventHandler RelayTextChanged;
        public event EventHandler ValueChanged;

        public RelayConfigControl()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return labelCaption.Text; }
            set { labelCaption.Text = value; }
        }

        public string DisplayName
        {
            get { return textBoxName.Text; }
            set { SetFromCode(delegate { textBoxName.Text = value; }); }
        }

        public ushort RelayTime
        {
            // The up-down range is 0 to ushort.MaxValue, so the cast cannot overflow.
            get { return (ushort)numericUpDownTime.Value; }
            set { SetFromCode(delegate { numericUpDownTime.Value = value; }); }
        }

        public bool DoubleClickActivation
        {
            get { return checkBoxDoubleClick.Checked; }
            set { SetFromCode(delegate { checkBoxDoubleClick.Checked = value; }); }
        }

        private void SetFromCode(MethodInvoker set)
        {
            // The controls raise their change events synchronously inside set(), so the handlers
            // see the flag still set.
            settingValues = true;
            set();
            settingValues = false;
        }

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            if (!settingValues && RelayTextChanged != null)
            {
                RelayTextChanged(this, e);
            }
        }

        /// <summary>
        /// Shared by the time box and the checkbox, so a ValueChanged listener cannot tell which
        /// changed and has to read both properties.
        /// </summary>
        private void value_Changed(object sender, EventArgs e)
        {
            if (!settingValues && ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.labelCaption = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.numericUpDownTime = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDoubleClick = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTime)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.AutoSize = true;
            this.labelCaption.Location = new System.Drawing.Point(3, 2);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Text = "Wyjście";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxName.Location = new System.Drawing.Point(3, 17);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(145, 20);
            this.textBoxName.TabIndex = 0;
            this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
            // 
            // numericUpDownTime
            // 
            this.numericUpDownTime.Location = new System.Drawing.Point(3, 39);
            this.numericUpDownTime.Maximum = ushort.MaxValue;
            this.numericUpDownTime.Name = "numericUpDownTime";
            this.numericUpDownTime.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownTime.TabIndex = 1;
            this.numericUpDownTime.ValueChanged += new System.EventHandler(this.value_Changed);
            // 
            // checkBoxDoubleClick
            // 
            this.checkBoxDoubleClick.AutoSize = true;
            this.checkBoxDoubleClick.Location = new System.Drawing.Point(68, 40);
            this.checkBoxDoubleClick.Name = "checkBoxDoubleClick";
            this.checkBoxDoubleClick.TabIndex = 2;
            this.checkBoxDoubleClick.Text = "Dwuklik";
            this.checkBoxDoubleClick.UseVisualStyleBackColor = true;
            this.checkBoxDoubleClick.CheckedChanged += new System.EventHandler(this.value_Changed);
            // 
            // RelayConfigControl
            // 
            this.Controls.Add(this.labelCaption);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.numericUpDownTime);
            this.Controls.Add(this.checkBoxDoubleClick);
            this.Name = "RelayConfigControl";
            this.Size = new System.Drawing.Size(153, 62);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
