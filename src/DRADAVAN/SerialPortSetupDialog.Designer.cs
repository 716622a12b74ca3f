namespace DRADAVAN
{
    partial class SerialPortSetupDialog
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
            this.B_OK = new System.Windows.Forms.Button();
            this.B_Cancel = new System.Windows.Forms.Button();
            this.CB_PortName = new System.Windows.Forms.ComboBox();
            this.L_PortName = new System.Windows.Forms.Label();
            this.CB_BaudRate = new System.Windows.Forms.ComboBox();
            this.L_BaudRate = new System.Windows.Forms.Label();
            this.CB_DataBits = new System.Windows.Forms.ComboBox();
            this.L_DataBits = new System.Windows.Forms.Label();
            this.CB_StopBits = new System.Windows.Forms.ComboBox();
            this.L_StopBits = new System.Windows.Forms.Label();
            this.CB_Parity = new System.Windows.Forms.ComboBox();
            this.L_Parity = new System.Windows.Forms.Label();
            this.CB_Handshake = new System.Windows.Forms.ComboBox();
            this.L_Handshake = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // B_OK
            // 
            this.B_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.B_OK.Location = new System.Drawing.Point(15, 165);
            this.B_OK.Name = "B_OK";
            this.B_OK.Size = new System.Drawing.Size(87, 23);
            this.B_OK.TabIndex = 0;
            this.B_OK.Text = "OK";
            this.B_OK.UseVisualStyleBackColor = true;
            this.B_OK.Click += new System.EventHandler(this.B_OK_Click);
            // 
            // B_Cancel
            // 
            this.B_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.B_Cancel.Location = new System.Drawing.Point(109, 165);
            this.B_Cancel.Name = "B_Cancel";
            this.B_Cancel.Size = new System.Drawing.Size(87, 23);
            this.B_Cancel.TabIndex = 1;
            this.B_Cancel.Text = "Cancel";
            this.B_Cancel.UseVisualStyleBackColor = true;
            // 
            // L_PortName
            // 
            this.L_PortName.AutoSize = true;
            this.L_PortName.Location = new System.Drawing.Point(12, 18);
            this.L_PortName.Name = "L_PortName";
            this.L_PortName.Size = new System.Drawing.Size(70, 13);
            this.L_PortName.TabIndex = 3;
            this.L_PortName.Text = "Port";
            // 
            // CB_PortName
            // 
            this.CB_PortName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.CB_PortName.FormattingEnabled = true;
            this.CB_PortName.Location = new System.Drawing.Point(95, 15);
            this.CB_PortName.Name = "CB_PortName";
            this.CB_PortName.Size = new System.Drawing.Size(150, 21);
            this.CB_PortName.TabIndex = 2;
            // 
            // L_BaudRate
            // 
            this.L_BaudRate.AutoSize = true;
            this.L_BaudRate.Location = new System.Drawing.Point(12, 42);
            this.L_BaudRate.Name = "L_BaudRate";
            this.L_BaudRate.Size = new System.Drawing.Size(70, 13);
            this.L_BaudRate.TabIndex = 5;
            this.L_BaudRate.Text = "Baud Rate";
            // 
            // CB_BaudRate
            // 
            this.CB_BaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_BaudRate.FormattingEnabled = true;
            this.CB_BaudRate.Items.AddRange(new object[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.CB_BaudRate.Location = new System.Drawing.Point(95, 39);
            this.CB_BaudRate.Name = "CB_BaudRate";
            this.CB_BaudRate.Size = new System.Drawing.Size(150, 21);
            this.CB_BaudRate.TabIndex = 4;
            // 
            // L_DataBits
            // 
            this.L_DataBits.AutoSize = true;
            this.L_DataBits.Location = new System.Drawing.Point(12, 66);
            this.L_DataBits.Name = "L_DataBits";
            this.L_DataBits.Size = new System.Drawing.Size(70, 13);
            this.L_DataBits.TabIndex = 7;
            this.L_DataBits.Text = "Data Bits";
            // 
            // CB_DataBits
            // 
            this.CB_DataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_DataBits.FormattingEnabled = true;
            this.CB_DataBits.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.CB_DataBits.Location = new System.Drawing.Point(95, 63);
            this.CB_DataBits.Name = "CB_DataBits";
            this.CB_DataBits.Size = new System.Drawing.Size(150, 21);
            this.CB_DataBits.TabIndex = 6;
            // 
            // L_StopBits
            // 
            this.L_StopBits.AutoSize = true;
            this.L_StopBits.Location = new System.Drawing.Point(12, 90);
            this.L_StopBits.Name = "L_StopBits";
            this.L_StopBits.Size = new System.Drawing.Size(70, 13);
            this.L_StopBits.TabIndex = 9;
            this.L_StopBits.Text = "Stop Bits";
            // 
            // CB_StopBits
            // 
            this.CB_StopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_StopBits.FormattingEnabled = true;
            this.CB_StopBits.Items.AddRange(new object[] {
            "One",
            "OnePointFive",
            "Two"});
            this.CB_StopBits.Location = new System.Drawing.Point(95, 87);
            this.CB_StopBits.Name = "CB_StopBits";
            this.CB_StopBits.Size = new System.Drawing.Size(150, 21);
            this.CB_StopBits.TabIndex = 8;
            // 
            // L_Parity
            // 
            this.L_Parity.AutoSize = true;
            this.L_Parity.Location = new System.Drawing.Point(12, 114);
            this.L_Parity.Name = "L_Parity";
            this.L_Parity.Size = new System.Drawing.Size(70, 13);
            this.L_Parity.TabIndex = 11;
            this.L_Parity.Text = "Parity";
            // 
            // CB_Parity
            // 
            this.CB_Parity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Parity.FormattingEnabled = true;
            this.CB_Parity.Items.AddRange(new object[] {
            "None",
            "Odd",
            "Even",
            "Mark",
            "Space"});
            this.CB_Parity.Location = new System.Drawing.Point(95, 111);
            this.CB_Parity.Name = "CB_Parity";
            this.CB_Parity.Size = new System.Drawing.Size(150, 21);
            this.CB_Parity.TabIndex = 10;
            // 
            // L_Handshake
            // 
            this.L_Handshake.AutoSize = true;
            this.L_Handshake.Location = new System.Drawing.Point(12, 138);
            this.L_Handshake.Name = "L_Handshake";
            this.L_Handshake.Size = new System.Drawing.Size(70, 13);
            this.L_Handshake.TabIndex = 13;
            this.L_Handshake.Text = "Handshake";
            // 
            // CB_Handshake
            // 
            this.CB_Handshake.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Handshake.FormattingEnabled = true;
            this.CB_Handshake.Items.AddRange(new object[] {
            "None",
            "XOnXOff",
            "RequestToSend",
            "RequestToSendXOnXOff"});
            this.CB_Handshake.Location = new System.Drawing.Point(95, 135);
            this.CB_Handshake.Name = "CB_Handshake";
            this.CB_Handshake.Size = new System.Drawing.Size(150, 21);
            this.CB_Handshake.TabIndex = 12;
            // 
            // SerialPortSetupDialog
            // 
            this.AcceptButton = this.B_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.B_Cancel;
            this.ClientSize = new System.Drawing.Size(260, 200);
            this.Controls.Add(this.CB_PortName);
            this.Controls.Add(this.L_PortName);
            this.Controls.Add(this.CB_BaudRate);
            this.Controls.Add(this.L_BaudRate);
            this.Controls.Add(this.CB_DataBits);
            this.Controls.Add(this.L_DataBits);
            this.Controls.Add(this.CB_StopBits);
            this.Controls.Add(this.L_StopBits);
            this.Controls.Add(this.CB_Parity);
            this.Controls.Add(this.L_Parity);
            this.Controls.Add(this.CB_Handshake);
            this.Controls.Add(this.L_Handshake);
            this.Controls.Add(this.B_Cancel);
            this.Controls.Add(this.B_OK);
            this.Name = "SerialPortSetupDialog";
            this.Text = "Serial Port Setup";
            this.Load += new System.EventHandler(this.SerialPortSetupDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button B_OK;
        private System.Windows.Forms.Button B_Cancel;
        private System.Windows.Forms.ComboBox CB_PortName;
        private System.Windows.Forms.Label L_PortName;
        private System.Windows.Forms.ComboBox CB_BaudRate;
        private System.Windows.Forms.Label L_BaudRate;
        private System.Windows.Forms.ComboBox CB_DataBits;
        private System.Windows.Forms.Label L_DataBits;
        private System.Windows.Forms.ComboBox CB_StopBits;
        private System.Windows.Forms.Label L_StopBits;
        private System.Windows.Forms.ComboBox CB_Parity;
        private System.Windows.Forms.Label L_Parity;
        private System.Windows.Forms.ComboBox CB_Handshake;
        private System.Windows.Forms.Label L_Handshake;
    }
}
