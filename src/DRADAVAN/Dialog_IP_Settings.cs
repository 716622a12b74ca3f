/*
 * A WinForms dialog for choosing an IP address and port, by typing, picking from the two combo box
 * lists, or pressing a preset button. Each preset button only writes text into the combo boxes;
 * setting that text raises their TextChanged handlers, which store the values in m_IP_Address and
 * m_IP_Port, echo them in the labels and update the status line. OK and Cancel only set
 * DialogResult, so the caller checks that result and then reads IP_Address and IP_Port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;

namespace DRADAVAN
{
    public class Dialog_IP_Settings : Form
    {

        /// <summary>
        /// Port the N1MM button writes into the port box.
        /// </summary>
        public const int c_N1MMPort = 12060;
        public const int c_DefaultPort = 8000;
        public const int c_ListenPort = 10;

        public Dialog_IP_Settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends the caption to the title, so a caption of "2" gives "IP Settings Port=2".
        /// </summary>
        public Dialog_IP_Settings(string theCaption)
        {
            InitializeComponent();
            this.Text += string.Format(" Port={0}", theCaption);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CB_IP_Address = new System.Windows.Forms.ComboBox();
            this.L_IP_Address = new System.Windows.Forms.Label();
            this.L_Status = new System.Windows.Forms.Label();
            this.B_OK = new System.Windows.Forms.Button();
            this.B_Cancel = new System.Windows.Forms.Button();
            this.L_IP_Port = new System.Windows.Forms.Label();
            this.CB_IP_Port = new System.Windows.Forms.ComboBox();
            this.B_N1MM = new System.Windows.Forms.Button();
            this.B_ANY = new System.Windows.Forms.Button();
            this.B_ALL = new System.Windows.Forms.Button();
            this.B_LOCAL = new System.Windows.Forms.Button();
            this.B_BCST = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CB_IP_Address
            // 
            this.CB_IP_Address.FormattingEnabled = true;
            this.CB_IP_Address.Items.AddRange(new object[] {
            "",
            "0.0.0.0",
            "127.0.0.1",
            "255.255.255.255",
            "192.168.9.255"});
            this.CB_IP_Address.Location = new System.Drawing.Point(16, 29);
            this.CB_IP_Address.Name = "CB_IP_Address";
            this.CB_IP_Address.Size = new System.Drawing.Size(184, 21);
            this.CB_IP_Address.TabIndex = 0;
            this.CB_IP_Address.TextChanged += new System.EventHandler(this.CB_IP_Address_TextChanged);
            // 
            // L_IP_Address
            // 
            this.L_IP_Address.AutoSize = true;
            this.L_IP_Address.Location = new System.Drawing.Point(13, 13);
            this.L_IP_Address.Name = "L_IP_Address";
            this.L_IP_Address.Size = new System.Drawing.Size(64, 13);
            this.L_IP_Address.TabIndex = 2;
            this.L_IP_Address.Text = "IP Address=";
            // 
            // L_Status
            // 
            this.L_Status.AutoSize = true;
            this.L_Status.Location = new System.Drawing.Point(13, 120);
            this.L_Status.Name = "L_Status";
            this.L_Status.Size = new System.Drawing.Size(43, 13);
            this.L_Status.TabIndex = 4;
            this.L_Status.Text = "Status=";
            // 
            // B_OK
            // 
            this.B_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.B_OK.Location = new System.Drawing.Point(12, 145);
            this.B_OK.Name = "B_OK";
            this.B_OK.Size = new System.Drawing.Size(75, 23);
            this.B_OK.TabIndex = 5;
            this.B_OK.Text = "OK";
            this.B_OK.UseVisualStyleBackColor = true;
            // 
            // B_Cancel
            // 
            this.B_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.B_Cancel.Location = new System.Drawing.Point(93, 145);
            this.B_Cancel.Name = "B_Cancel";
            this.B_Cancel.Size = new System.Drawing.Size(75, 23);
            this.B_Cancel.TabIndex = 6;
            this.B_Cancel.Text = "Cancel";
            this.B_Cancel.UseVisualStyleBackColor = true;
            // 
            // L_IP_Port
            // 
            this.L_IP_Port.AutoSize = true;
            this.L_IP_Port.Location = new System.Drawing.Point(13, 62);
            this.L_IP_Port.Name = "L_IP_Port";
            this.L_IP_Port.Size = new System.Drawing.Size(45, 13);
            this.L_IP_Port.TabIndex = 8;
            this.L_IP_Port.Text = "IP Port=";
            // 
            // CB_IP_Port
            // 
            this.CB_IP_Port.FormattingEnabled = true;
            this.CB_IP_Port.Items.AddRange(new object[] {
            "",
            "10",
            "1000",
            "1001",
            "8000",
            "8001",
            "7362",
            "12060"});
            this.CB_IP_Port.Location = new System.Drawing.Point(12, 78);
            this.CB_IP_Port.Name = "CB_IP_Port";
            this.CB_IP_Port.Size = new System.Drawing.Size(106, 21);
            this.CB_IP_Port.TabIndex = 7;
            this.CB_IP_Port.TextChanged += new System.EventHandler(this.CB_IP_Port_TextChanged);
            // 
            // B_N1MM
            // 
            this.B_N1MM.Location = new System.Drawing.Point(125, 78);
            this.B_N1MM.Name = "B_N1MM";
            this.B_N1MM.Size = new System.Drawing.Size(75, 23);
            this.B_N1MM.TabIndex = 10;
            this.B_N1MM.Text = "N1MM";
            this.B_N1MM.UseVisualStyleBackColor = true;
            this.B_N1MM.Click += new System.EventHandler(this.B_N1MM_Click);
            // 
            // B_ANY
            // 
            this.B_ANY.Location = new System.Drawing.Point(240, 27);
            this.B_ANY.Name = "B_ANY";
            this.B_ANY.Size = new System.Drawing.Size(75, 23);
            this.B_ANY.TabIndex = 11;
            this.B_ANY.Text = "ANY";
            this.B_ANY.UseVisualStyleBackColor = true;
            this.B_ANY.Click += new System.EventHandler(this.B_ANY_Click);
            // 
            // B_ALL
            // 
            this.B_ALL.Location = new System.Drawing.Point(240, 51);
            this.B_ALL.Name = "B_ALL";
            this.B_ALL.Size = new System.Drawing.Size(75, 23);
            this.B_ALL.TabIndex = 12;
            this.B_ALL.Text = "ALL";
            this.B_ALL.UseVisualStyleBackColor = true;
            this.B_ALL.Click += new System.EventHandler(this.B_ALL_Click);
            // 
            // B_LOCAL
            // 
            this.B_LOCAL.Location = new System.Drawing.Point(240, 100);
            this.B_LOCAL.Name = "B_LOCAL";
            this.B_LOCAL.Size = new System.Drawing.Size(75, 23);
            this.B_LOCAL.TabIndex = 13;
            this.B_LOCAL.Text = "LOCAL";
            this.B_LOCAL.UseVisualStyleBackColor = true;
            this.B_LOCAL.Click += new System.EventHandler(this.B_LOCAL_Click);
            // 
            // B_BCST
            // 
            this.B_BCST.Location = new System.Drawing.Point(240, 76);
            this.B_BCST.Name = "B_BCST";
            this.B_BCST.Size = new System.Drawing.Size(75, 23);
            this.B_BCST.TabIndex = 14;
            this.B_BCST.Text = "BCST";
            this.B_BCST.UseVisualStyleBackColor = true;
            this.B_BCST.Click += new System.EventHandler(this.B_BCST_Click);
            // 
            // Dialog_IP_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 180);
            this.Controls.Add(this.B_BCST);
            this.Controls.Add(this.B_LOCAL);
            this.Controls.Add(this.B_ALL);
            this.Controls.Add(this.B_ANY);
            this.Controls.Add(this.B_N1MM);
            this.Controls.Add(this.L_IP_Port);
            this.Controls.Add(this.CB_IP_Port);
            this.Controls.Add(this.B_Cancel);
            this.Controls.Add(this.B_OK);
            this.Controls.Add(this.L_Status);
            this.Controls.Add(this.L_IP_Address);
            this.Controls.Add(this.CB_IP_Address);
            this.Name = "Dialog_IP_Settings";
            this.Text = "IP Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox CB_IP_Address;
        private System.Windows.Forms.Label L_IP_Address;
        private System.Windows.Forms.Label L_Status;
        private System.Windows.Forms.Button B_Cancel;
        private System.Windows.Forms.Label L_IP_Port;
        private System.Windows.Forms.ComboBox CB_IP_Port;
        private System.Windows.Forms.Button B_N1MM;
        private System.Windows.Forms.Button B_ANY;
        private System.Windows.Forms.Button B_ALL;
        private System.Windows.Forms.Button B_LOCAL;
        private System.Windows.Forms.Button B_BCST;
        internal System.Windows.Forms.Button B_OK;

        private string m_IP_Address;
        /// <summary>
        /// Stays 0 until the port text first parses, and keeps its last good value after a failed
        /// parse.
        /// </summary>
        private int m_IP_Port;

        /// <summary>
        /// Null until the address box text first changes, then holds whatever text it has.
        /// </summary>
        public string IP_Address
        {
            get { return m_IP_Address; }
        }
        public int IP_Port
        {
            get { return m_IP_Port; }
        }

        private void CB_IP_Address_TextChanged(object sender, EventArgs e)
        {
            L_IP_Address.Text = string.Format("IP Address={0}", CB_IP_Address.Text);
            try
            {
                // The text is stored as typed, without any parsing as an address.
                m_IP_Address = CB_IP_Address.Text;
                L_Status.Text = "Status=OK";
            }
            catch (Exception ex)
            {
                L_Status.Text = string.Format("Status=Error: IP Address={0}, {1}" + ex.Message, m_IP_Address);
            }

        }

        private void CB_IP_Port_TextChanged(object sender, EventArgs e)
        {
            L_IP_Port.Text = string.Format("IP Port={0}", CB_IP_Port.Text);
            try
            {
                // Convert.ToInt32 throws on non-numeric or out-of-range text, which leaves
                // m_IP_Port unchanged; any int is accepted here, e.g. "70000" gives 70000.
                m_IP_Port = Convert.ToInt32(CB_IP_Port.Text);
                L_Status.Text = "Status=OK";
            }
            catch (Exception ex)
            {
                L_Status.Text = string.Format("Status=Error: IP Address={0}, {1}", CB_IP_Port.Text, ex.Message);
            }

        }

        private void B_N1MM_Click(object sender, EventArgs e)
        {
            // Setting Text fires the TextChanged handlers, which update the stored fields and
            // labels, so the buttons need no other code.
            CB_IP_Address.Text = IPAddress.Any.ToString();
            CB_IP_Port.Text = string.Format("{0}", c_N1MMPort);
        }

        private void B_ANY_Click(object sender, EventArgs e)
        {
            CB_IP_Address.Text = IPAddress.Any.ToString();
            CB_IP_Port.Text = string.Format("{0}",c_DefaultPort);
        }

        private void B_ALL_Click(object sender, EventArgs e)
        {
            CB_IP_Address.Text = IPAddress.Broadcast.ToString();
            CB_IP_Port.Text = string.Format("{0}", c_DefaultPort);
        }

        private void B_LOCAL_Click(object sender, EventArgs e)
        {
            CB_IP_Address.Text = IPAddress.Loopback.ToString();
            CB_IP_Port.Text = string.Format("{0}", c_DefaultPort);
        }

        private void B_BCST_Click(object sender, EventArgs e)
        {
            // Takes the broadcast address of the primary IPv4 address from the TCPIP helpers,
            // using the default port.
            IPAddress ipa = TCPIP.GetPrimaryIPv4_IP_Address();
            IPAddress broad = TCPIP.GetIPv4_BroadcastAddress(ipa);
            CB_IP_Address.Text =  broad.ToString();
            CB_IP_Port.Text = string.Format("{0}", c_DefaultPort);
        }




    }
}
