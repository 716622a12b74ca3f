//*******************************************************************************

using System;
using System.IO.Ports;
using System.Windows.Forms;

//*******************************************************************************

namespace DRADAVAN
{
    public partial class SerialPortSetupDialog : Form
    {
        /// <summary>
        /// The caller sets these before showing the dialog. Load uses them to preselect the
        /// matching items; OK stores the choices back into them.
        /// </summary>
        public string m_PortName;
        /// <summary>
        /// The rate is preselected by its decimal text, so a rate that is not in the list (say
        /// 14400) leaves the list unselected, and OK then keeps 14400 unchanged.
        /// </summary>
        public int m_BaudRate;
        public int m_DataBits;
        /// <summary>
        /// Handshake, parity and stop bits are matched by their enum names, e.g. Parity.Even is
        /// "Even"; the designer lists use exactly these names.
        /// </summary>
        public Handshake m_Handshake;
        public Parity m_Parity;
        public StopBits m_StopBits;

        public SerialPortSetupDialog()
        {
            InitializeComponent();
        }

        //======================================================
        // General Setting
        //======================================================
        private void SerialPortSetupDialog_Load(object sender, EventArgs e)
        {
            CB_PortName.Items.Clear();
            // Clearing first makes the list hold only the names from this call, i.e. the ports
            // present when the dialog loads.
            CB_PortName.Items.AddRange(SerialPort.GetPortNames());
            GUI.SelectComboBoxItem(ref CB_PortName, m_PortName);
            // A port that is not attached now is kept as typed text.
            if (CB_PortName.SelectedIndex < 0) CB_PortName.Text = m_PortName;

            // An integer that matches no item leaves the list unselected, so B_OK_Click will not
            // overwrite the preset.
            GUI.SelectComboBoxItem(ref CB_BaudRate, m_BaudRate.ToString());
            GUI.SelectComboBoxItem(ref CB_DataBits, m_DataBits.ToString());
            GUI.SelectComboBoxItem(ref CB_StopBits, SIO.StopBits_Decode(m_StopBits));
            GUI.SelectComboBoxItem(ref CB_Parity, SIO.Parity_Decode(m_Parity));
            GUI.SelectComboBoxItem(ref CB_Handshake, SIO.Handshake_Decode(m_Handshake));
        }

        //======================================================
        private void B_OK_Click(object sender, EventArgs e)
        {
            // A list without a selection keeps the preset value.
            m_PortName = CB_PortName.Text;
            // The baud rate and data bits lists are drop-down lists, so a selected item's text is
            // always one of their decimal strings, e.g. "9600" converts to 9600.
            if (CB_BaudRate.SelectedIndex >= 0) m_BaudRate = Convert.ToInt32(CB_BaudRate.Text);
            if (CB_DataBits.SelectedIndex >= 0) m_DataBits = Convert.ToInt32(CB_DataBits.Text);
            // SIO throws on unknown text, but a selected item here is always an exact enum name,
            // so the parse succeeds.
            if (CB_StopBits.SelectedIndex >= 0) m_StopBits = SIO.StopBits_Encode(CB_StopBits.Text);
            if (CB_Parity.SelectedIndex >= 0) m_Parity = SIO.Parity_Encode(CB_Parity.Text);
            if (CB_Handshake.SelectedIndex >= 0) m_Handshake = SIO.Handshake_Encode(CB_Handshake.Text);
        }

        //=========================================
        // Read Access Properties
        //=========================================
        public string PortName
        {
            // Cancel does not run B_OK_Click, so after a cancelled dialog these properties still
            // return the values the caller set.
            get { return m_PortName; }
        }

        public int BaudRate
        {
            get { return m_BaudRate; }
        }

        public int DataBits
        {
            get { return m_DataBits; }
        }

        public StopBits StopBits
        {
            get { return m_StopBits; }
        }

        public Parity Parity
        {
            get { return m_Parity; }
        }

        public Handshake Handshake
        {
            get { return m_Handshake; }
        }
    }
}
