namespace ObneVia
{
    partial class RadioSetupDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.B_OK = new System.Windows.Forms.Button();
            this.B_Cancel = new System.Windows.Forms.Button();
            this.CB_RigName = new System.Windows.Forms.ComboBox();
            this.L_RigName = new System.Windows.Forms.Label();
            this.CB_RadioType = new System.Windows.Forms.ComboBox();
            this.L_RadioType = new System.Windows.Forms.Label();
            this.CB_PORT_CAT = new System.Windows.Forms.ComboBox();
            this.L_Port = new System.Windows.Forms.Label();
            this.L_Signal = new System.Windows.Forms.Label();
            this.CB_PORT_PTT = new System.Windows.Forms.ComboBox();
            this.CB_PORT_KEY = new System.Windows.Forms.ComboBox();
            this.CB_PORT_FSK = new System.Windows.Forms.ComboBox();
            this.CB_SIG_PTT = new System.Windows.Forms.ComboBox();
            this.CB_SIG_KEY = new System.Windows.Forms.ComboBox();
            this.T_DebugDisplay = new System.Windows.Forms.TextBox();
            this.B_CAT = new System.Windows.Forms.Button();
            this.B_PTT = new System.Windows.Forms.Button();
            this.B_KEY = new System.Windows.Forms.Button();
            this.B_FSK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.CB_SIG_CAT = new System.Windows.Forms.ComboBox();
            this.CB_SIG_FSK = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.B_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.B_OK.Location = new System.Drawing.Point(15, 213);
            this.B_OK.Name = "B_OK";
            this.B_OK.Size = new System.Drawing.Size(87, 23);
            this.B_OK.TabIndex = 0;
            this.B_OK.Text = "OK";
            this.B_OK.UseVisualStyleBackColor = true;
            // 
            // B_Cancel
            // 
            this.B_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.B_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.B_Cancel.Location = new System.Drawing.Point(109, 213);
            this.B_Cancel.Name = "B_Cancel";
            this.B_Cancel.Size = new System.Drawing.Size(87, 23);
            this.B_Cancel.TabIndex = 1;
            this.B_Cancel.Text = "Cancel";
            this.B_Cancel.UseVisualStyleBackColor = true;
            // 
            // CB_RigName
            // 
            this.CB_RigName.FormattingEnabled = true;
            this.CB_RigName.Location = new System.Drawing.Point(15, 31);
            this.CB_RigName.Name = "CB_RigName";
            this.CB_RigName.Size = new System.Drawing.Size(171, 21);
            this.CB_RigName.TabIndex = 2;
            this.toolTip1.SetToolTip(this.CB_RigName, "Select RIG Name");
            this.CB_RigName.TextChanged += new System.EventHandler(this.CB_RigName_TextChanged);
            // 
            // L_RigName
            // 
            this.L_RigName.AutoSize = true;
            this.L_RigName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_RigName.Location = new System.Drawing.Point(14, 15);
            this.L_RigName.Name = "L_RigName";
            this.L_RigName.Size = new System.Drawing.Size(62, 13);
            this.L_RigName.TabIndex = 3;
            this.L_RigName.Text = "Rig Name";
            // 
            // CB_RadioType
            // 
            this.CB_RadioType.FormattingEnabled = true;
            this.CB_RadioType.Location = new System.Drawing.Point(194, 31);
            this.CB_RadioType.Name = "CB_RadioType";
            this.CB_RadioType.Size = new System.Drawing.Size(120, 21);
            this.CB_RadioType.TabIndex = 5;
            this.toolTip1.SetToolTip(this.CB_RadioType, "Select Radio Type / Model");
            // 
            // L_RadioType
            // 
            this.L_RadioType.AutoSize = true;
            this.L_RadioType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_RadioType.Location = new System.Drawing.Point(190, 15);
            this.L_RadioType.Name = "L_RadioType";
            this.L_RadioType.Size = new System.Drawing.Size(72, 13);
            this.L_RadioType.TabIndex = 6;
            this.L_RadioType.Text = "Radio Type";
            // 
            // CB_PORT_CAT
            // 
            this.CB_PORT_CAT.FormattingEnabled = true;
            this.CB_PORT_CAT.Location = new System.Drawing.Point(89, 72);
            this.CB_PORT_CAT.Name = "CB_PORT_CAT";
            this.CB_PORT_CAT.Size = new System.Drawing.Size(95, 21);
            this.CB_PORT_CAT.TabIndex = 10;
            this.toolTip1.SetToolTip(this.CB_PORT_CAT, "Select CAT Port");
            // 
            // L_Port
            // 
            this.L_Port.AutoSize = true;
            this.L_Port.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Port.Location = new System.Drawing.Point(85, 56);
            this.L_Port.Name = "L_Port";
            this.L_Port.Size = new System.Drawing.Size(30, 13);
            this.L_Port.TabIndex = 11;
            this.L_Port.Text = "Port";
            // 
            // L_Signal
            // 
            this.L_Signal.AutoSize = true;
            this.L_Signal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Signal.Location = new System.Drawing.Point(190, 56);
            this.L_Signal.Name = "L_Signal";
            this.L_Signal.Size = new System.Drawing.Size(42, 13);
            this.L_Signal.TabIndex = 12;
            this.L_Signal.Text = "Signal";
            // 
            // CB_PORT_PTT
            // 
            this.CB_PORT_PTT.FormattingEnabled = true;
            this.CB_PORT_PTT.Location = new System.Drawing.Point(89, 99);
            this.CB_PORT_PTT.Name = "CB_PORT_PTT";
            this.CB_PORT_PTT.Size = new System.Drawing.Size(95, 21);
            this.CB_PORT_PTT.TabIndex = 13;
            this.toolTip1.SetToolTip(this.CB_PORT_PTT, "Select PTT Port");
            // 
            // CB_PORT_KEY
            // 
            this.CB_PORT_KEY.FormattingEnabled = true;
            this.CB_PORT_KEY.Location = new System.Drawing.Point(89, 126);
            this.CB_PORT_KEY.Name = "CB_PORT_KEY";
            this.CB_PORT_KEY.Size = new System.Drawing.Size(95, 21);
            this.CB_PORT_KEY.TabIndex = 14;
            this.toolTip1.SetToolTip(this.CB_PORT_KEY, "Select CW KEY Port");
            // 
            // CB_PORT_FSK
            // 
            this.CB_PORT_FSK.FormattingEnabled = true;
            this.CB_PORT_FSK.Location = new System.Drawing.Point(89, 153);
            this.CB_PORT_FSK.Name = "CB_PORT_FSK";
            this.CB_PORT_FSK.Size = new System.Drawing.Size(95, 21);
            this.CB_PORT_FSK.TabIndex = 15;
            this.toolTip1.SetToolTip(this.CB_PORT_FSK, "Select FSK Port");
            // 
            // CB_SIG_PTT
            // 
            this.CB_SIG_PTT.FormattingEnabled = true;
            this.CB_SIG_PTT.Items.AddRange(new object[] {
            "RTS",
            "DTR"});
            this.CB_SIG_PTT.Location = new System.Drawing.Point(194, 99);
            this.CB_SIG_PTT.Name = "CB_SIG_PTT";
            this.CB_SIG_PTT.Size = new System.Drawing.Size(95, 21);
            this.CB_SIG_PTT.TabIndex = 16;
            // 
            // CB_SIG_KEY
            // 
            this.CB_SIG_KEY.FormattingEnabled = true;
            this.CB_SIG_KEY.Items.AddRange(new object[] {
            "DTR",
            "RTS"});
            this.CB_SIG_KEY.Location = new System.Drawing.Point(194, 126);
            this.CB_SIG_KEY.Name = "CB_SIG_KEY";
            this.CB_SIG_KEY.Size = new System.Drawing.Size(95, 21);
            this.CB_SIG_KEY.TabIndex = 17;
            // 
            // T_DebugDisplay
            // 
            this.T_DebugDisplay.Location = new System.Drawing.Point(13, 181);
            this.T_DebugDisplay.Name = "T_DebugDisplay";
            this.T_DebugDisplay.Size = new System.Drawing.Size(276, 20);
            this.T_DebugDisplay.TabIndex = 18;
            // 
            // B_CAT
            // 
            this.B_CAT.Location = new System.Drawing.Point(15, 72);
            this.B_CAT.Name = "B_CAT";
            this.B_CAT.Size = new System.Drawing.Size(66, 23);
            this.B_CAT.TabIndex = 19;
            this.B_CAT.Text = "CAT";
            this.B_CAT.UseVisualStyleBackColor = true;
            this.B_CAT.Click += new System.EventHandler(this.B_CAT_Click);
            // 
            // B_PTT
            // 
            this.B_PTT.Location = new System.Drawing.Point(15, 99);
            this.B_PTT.Name = "B_PTT";
            this.B_PTT.Size = new System.Drawing.Size(66, 23);
            this.B_PTT.TabIndex = 20;
            this.B_PTT.Text = "PTT";
            this.B_PTT.UseVisualStyleBackColor = true;
            this.B_PTT.Click += new System.EventHandler(this.B_PTT_Click);
            // 
            // B_KEY
            // 
            this.B_KEY.Location = new System.Drawing.Point(15, 126);
            this.B_KEY.Name = "B_KEY";
            this.B_KEY.Size = new System.Drawing.Size(66, 23);
            this.B_KEY.TabIndex = 21;
            this.B_KEY.Text = "KEY";
            this.B_KEY.UseVisualStyleBackColor = true;
            this.B_KEY.Click += new System.EventHandler(this.B_KEY_Click);
            // 
            // B_FSK
            // 
            this.B_FSK.Location = new System.Drawing.Point(15, 153);
            this.B_FSK.Name = "B_FSK";
            this.B_FSK.Size = new System.Drawing.Size(66, 23);
            this.B_FSK.TabIndex = 22;
            this.B_FSK.Text = "FSK";
            this.B_FSK.UseVisualStyleBackColor = true;
            this.B_FSK.Click += new System.EventHandler(this.B_FSK_Click);
            // 
            // toolTip2
            // 
            this.toolTip2.AutoPopDelay = 5000;
            this.toolTip2.InitialDelay = 2000;
            this.toolTip2.IsBalloon = true;
            this.toolTip2.ReshowDelay = 100;
            // 
            // CB_SIG_CAT
            // 
            this.CB_SIG_CAT.FormattingEnabled = true;
            this.CB_SIG_CAT.Items.AddRange(new object[] {
            "TxD_RxD"});
            this.CB_SIG_CAT.Location = new System.Drawing.Point(194, 72);
            this.CB_SIG_CAT.Name = "CB_SIG_CAT";
            this.CB_SIG_CAT.Size = new System.Drawing.Size(95, 21);
            this.CB_SIG_CAT.TabIndex = 23;
            // 
            // CB_SIG_FSK
            // 
            this.CB_SIG_FSK.FormattingEnabled = true;
            this.CB_SIG_FSK.Items.AddRange(new object[] {
            "TxD"});
            this.CB_SIG_FSK.Location = new System.Drawing.Point(194, 153);
            this.CB_SIG_FSK.Name = "CB_SIG_FSK";
            this.CB_SIG_FSK.Size = new System.Drawing.Size(95, 21);
            this.CB_SIG_FSK.TabIndex = 24;
            // 
            // RadioSetupDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.B_Cancel;
            this.ClientSize = new System.Drawing.Size(330, 248);
            this.Controls.Add(this.CB_SIG_FSK);
            this.Controls.Add(this.CB_SIG_CAT);
            this.Controls.Add(this.B_FSK);
            this.Controls.Add(this.B_KEY);
            this.Controls.Add(this.B_PTT);
            this.Controls.Add(this.B_CAT);
            this.Controls.Add(this.T_DebugDisplay);
            this.Controls.Add(this.CB_SIG_KEY);
            this.Controls.Add(this.CB_SIG_PTT);
            this.Controls.Add(this.CB_PORT_FSK);
            this.Controls.Add(this.CB_PORT_KEY);
            this.Controls.Add(this.CB_PORT_PTT);
            this.Controls.Add(this.L_Signal);
            this.Controls.Add(this.L_Port);
            this.Controls.Add(this.CB_PORT_CAT);
            this.Controls.Add(this.L_RadioType);
            this.Controls.Add(this.CB_RadioType);
            this.Controls.Add(this.L_RigName);
            this.Controls.Add(this.CB_RigName);
            this.Controls.Add(this.B_Cancel);
            this.Controls.Add(this.B_OK);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "RadioSetupDialog";
            this.Text = "Radio Setup Dialog";
            this.Load += new System.EventHandler(this.RadioSetupDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button B_OK;
        private System.Windows.Forms.Button B_Cancel;
        private System.Windows.Forms.ComboBox CB_RigName;
        private System.Windows.Forms.Label L_RigName;
        private System.Windows.Forms.ComboBox CB_RadioType;
        private System.Windows.Forms.Label L_RadioType;
        private System.Windows.Forms.ComboBox CB_PORT_CAT;
        private System.Windows.Forms.Label L_Port;
        private System.Windows.Forms.Label L_Signal;
        private System.Windows.Forms.ComboBox CB_PORT_PTT;
        private System.Windows.Forms.ComboBox CB_PORT_KEY;
        private System.Windows.Forms.ComboBox CB_PORT_FSK;
        private System.Windows.Forms.ComboBox CB_SIG_PTT;
        private System.Windows.Forms.ComboBox CB_SIG_KEY;
        private System.Windows.Forms.TextBox T_DebugDisplay;
        private System.Windows.Forms.Button B_CAT;
        private System.Windows.Forms.Button B_PTT;
        private System.Windows.Forms.Button B_KEY;
        private System.Windows.Forms.Button B_FSK;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ComboBox CB_SIG_CAT;
        private System.Windows.Forms.ComboBox CB_SIG_FSK;
    }
}
