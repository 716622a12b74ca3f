//*******************************************************************************

using System;
using System.IO.Ports;
using System.Windows.Forms;
using DRADAVAN;

//*******************************************************************************

namespace ObneVia
{
    public partial class RadioSetupDialog : Form
    {
        /// <summary>
        /// Set by the caller before the dialog is shown, because the Load handler reads m_RigName,
        /// m_RadioType and the port and signal name fields to choose the starting items in each
        /// combo box.
        /// </summary>
        public string m_RigName;
        public string m_RadioType;
        public string m_CAT_PortName;
        public string m_PTT_PortName;
        public string m_KEY_PortName;
        public string m_FSK_PortName;
        /// <summary>
        /// Signal names are copied from the signal combo boxes only when the matching CAT, PTT, KEY
        /// or FSK button is clicked, whatever the serial dialog returns.
        /// </summary>
        public string m_CAT_SignalName;
        public string m_PTT_SignalName;
        public string m_KEY_SignalName;
        public string m_FSK_SignalName;
        /// <summary>
        /// Scratch group that PerformSerialPortSetupDialog fills as strings when its dialog returns
        /// OK; the button handlers then copy it into one role's group below.
        /// </summary>
        public string m_PortName;
        public string m_Parity;
        public string m_DataBits;
        public string m_BaudRate;
        public string m_StopBits;
        public string m_Handshake;
        /// <summary>
        /// Per-role serial settings, written only by the button handlers after a confirmed serial
        /// setup; until then they keep whatever the caller assigned.
        /// </summary>
        public string m_CAT_Parity;
        public string m_CAT_DataBits;
        public string m_CAT_BaudRate;
        public string m_CAT_StopBits;
        public string m_CAT_Handshake;
        public string m_PTT_Parity;
        public string m_PTT_DataBits;
        public string m_PTT_BaudRate;
        public string m_PTT_StopBits;
        public string m_PTT_Handshake;
        public string m_KEY_Parity;
        public string m_KEY_DataBits;
        public string m_KEY_BaudRate;
        public string m_KEY_StopBits;
        public string m_KEY_Handshake;
        public string m_FSK_Parity;
        public string m_FSK_DataBits;
        public string m_FSK_BaudRate;
        public string m_FSK_StopBits;
        public string m_FSK_Handshake;

        /// <summary>
        /// The public fields can be assigned after construction, since nothing reads them until the
        /// Load event fires.
        /// </summary>
        public RadioSetupDialog()
        {
            InitializeComponent();
        }

        //======================================================
        // General Setting     
        //======================================================
        private void RadioSetupDialog_Load(object sender, EventArgs e)
        {

            LoadRigNames(); // The Transceiver Name
            LoadRadioTypes(); // Station "RadioTypes" list (Section)
            LoadPortNames(); // All Computer Com Ports

        }
        //======================================================
        private void LoadRigNames()
        {
            // Sections - > Rigs List:
            //
            string[] aSections = Globals.ConfigFile.GetSections();

            // Clearing first keeps a repeated load from adding duplicates, and the empty first
            // entry lets the rig name be left blank.
            CB_RigName.Items.Clear();

            // Add an Initial EMPTY Item
            CB_RigName.Items.Add("");
            
            foreach (string aSection in aSections)
            {
                // The scan stops at the first null entry, so no section after it is offered.
                if (aSection == null) break;

                // Prefix match ignores case under the current culture, so a section "rig_Main" is
                // listed as "Main" after the four prefix characters are cut off.
                if (aSection.StartsWith("RIG_", StringComparison.CurrentCultureIgnoreCase))
                    CB_RigName.Items.Add(aSection.Substring("RIG_".Length));
            }

            // Runs only after the list is filled, with the name the caller stored in m_RigName.
            GUI.SelectComboBoxItem(ref CB_RigName, m_RigName);
        }
        //======================================================
        private void LoadRadioTypes()
        {
            CB_RadioType.Items.Clear();

            // Walks every parameter of every section through the config file's current-position
            // calls; only keys of the section named exactly "RadioTypes" (case-sensitive) become
            // items, and their values are not used. If there is no first parameter, the list stays
            // empty.
            if (Globals.ConfigFile.GetFirstParameter())
            {
                bool aMore;
                do
                {
                    string aSection = Globals.ConfigFile.GetCurrentSection();

                    if (aSection == "RadioTypes")
                    {
                        string aRadioType = Globals.ConfigFile.GetCurrentKey();

                        CB_RadioType.Items.Add(aRadioType);
                    }

                    aMore = Globals.ConfigFile.GetNextParameter();

                } while (aMore);
            }

            GUI.SelectComboBoxItem(ref CB_RadioType, m_RadioType);
        }
        //======================================================
        private void LoadPortNames()
        {
            // The same machine port list feeds all four role combo boxes, so one port can be
            // chosen for more than one role.
            string[] aPortNames = SerialPort.GetPortNames();
            CB_PORT_CAT.Items.Clear();
            CB_PORT_KEY.Items.Clear();
            CB_PORT_FSK.Items.Clear();
            CB_PORT_PTT.Items.Clear();

            foreach (string aPortName in aPortNames)
            {
                CB_PORT_CAT.Items.Add(aPortName);
                CB_PORT_KEY.Items.Add(aPortName);
                CB_PORT_FSK.Items.Add(aPortName);
                CB_PORT_PTT.Items.Add(aPortName);
            }

            // Set Ports
            GUI.SelectComboBoxItem(ref CB_PORT_CAT, m_CAT_PortName);
            GUI.SelectComboBoxItem(ref CB_PORT_PTT, m_PTT_PortName);
            GUI.SelectComboBoxItem(ref CB_PORT_KEY, m_KEY_PortName);
            GUI.SelectComboBoxItem(ref CB_PORT_FSK, m_FSK_PortName);
            
            // Set Signals:
            GUI.SelectComboBoxItem(ref CB_SIG_CAT, m_CAT_SignalName);
            // The signal combo boxes are not cleared here; their fixed items come from
            // InitializeComponent.
            GUI.SelectComboBoxItem(ref CB_SIG_PTT, m_PTT_SignalName);
            GUI.SelectComboBoxItem(ref CB_SIG_KEY, m_KEY_SignalName);
            GUI.SelectComboBoxItem(ref CB_SIG_FSK, m_FSK_SignalName);
        }

        //=========================================
        // Read Access Properties
        //=========================================

        public string RigName
        {
            // Each read-access property returns the combo box's current Text, so typed text counts
            // as well as list items, and it is independent of the m_ fields written by the button
            // handlers.
            get { return CB_RigName.Text; }
        }
        public string RadioType
        {
            get { return CB_RadioType.Text; }
        }

        public string CAT_Port
        {
            get { return CB_PORT_CAT.Text; }
        }

        public string CAT_Port_Signal 
        {
            get { return CB_SIG_CAT.Text; }
        }
        
        public string PTT_Port
        {
            get { return CB_PORT_PTT.Text; }
        }

        public string PTT_Port_Signal
        {
            get { return CB_SIG_PTT.Text; }
        }

        public string KEY_Port 
        {
            get { return CB_PORT_KEY.Text; }
        }

        public string KEY_Port_Signal
        {
            get { return CB_SIG_KEY.Text; }
        }

        public string FSK_Port
        {
            get { return CB_PORT_FSK.Text; }
        }

        public string FSK_Port_Signal
        {
            get { return CB_SIG_FSK.Text; }
        }

        //=========================================
        private void CB_RigName_TextChanged(object sender, EventArgs e)
        {
            // Mirrors every change of the rig name text, typed or selected, into the debug text
            // box.
            T_DebugDisplay.Text = CB_RigName.Text;
        }
        //=========================================
        // Setup a Serial Port
        //=========================================

        // CAT
        private void B_CAT_Click(object sender, EventArgs e)
        {
            // PerformSerialPortSetupDialog writes the shared m_PortName group of fields only when
            // the serial dialog returns OK, so the copies below must come after it, and only then.
            bool aChanged = PerformSerialPortSetupDialog(m_CAT_PortName);

            // Signal Name
            m_CAT_SignalName = CB_SIG_CAT.Text;

            // A cancelled serial setup leaves the role's port and settings as they were.
            if (!aChanged)
                return;

            // Update..
            m_CAT_PortName = m_PortName;
            m_CAT_BaudRate = m_BaudRate;
            m_CAT_DataBits = m_DataBits;
            m_CAT_StopBits = m_StopBits;
            m_CAT_Parity = m_Parity;
            m_CAT_Handshake = m_Handshake;
        }

        // PTT
        private void B_PTT_Click(object sender, EventArgs e)
        {
            // As with CAT, the signal name is stored before the result is checked, so it is kept
            // even when the serial setup is cancelled.
            bool aChanged = PerformSerialPortSetupDialog(m_PTT_PortName);

            // Signal Name
            m_PTT_SignalName = CB_SIG_PTT.Text;

            // A cancelled serial setup leaves the role's port and settings as they were.
            if (!aChanged)
                return;

            // Update..
            m_PTT_PortName = m_PortName;
            m_PTT_BaudRate = m_BaudRate;
            m_PTT_DataBits = m_DataBits;
            m_PTT_StopBits = m_StopBits;
            m_PTT_Parity = m_Parity;
            m_PTT_Handshake = m_Handshake;
        }
        //=========================================
        // CW KEY
        private void B_KEY_Click(object sender, EventArgs e)
        {

            // Same sequence as CAT and PTT, for the KEY role and its own field group.
            bool aChanged = PerformSerialPortSetupDialog(m_KEY_PortName);

            // Signal Name
            m_KEY_SignalName = CB_SIG_KEY.Text;

            // A cancelled serial setup leaves the role's port and settings as they were.
            if (!aChanged)
                return;

            // Update..
            m_KEY_PortName = m_PortName;
            m_KEY_BaudRate = m_BaudRate;
            m_KEY_DataBits = m_DataBits;
            m_KEY_StopBits = m_StopBits;
            m_KEY_Parity = m_Parity;
            m_KEY_Handshake = m_Handshake;
        }

        // FSK
        private void B_FSK_Click(object sender, EventArgs e)
        {
            // Same sequence again for the FSK role; the four handlers differ only in which field
            // group they read and write.
            bool aChanged = PerformSerialPortSetupDialog(m_FSK_PortName);

            // Signal Name
            m_FSK_SignalName = CB_SIG_FSK.Text;

            // A cancelled serial setup leaves the role's port and settings as they were.
            if (!aChanged)
                return;

            // Update..
            m_FSK_PortName = m_PortName;
            m_FSK_BaudRate = m_BaudRate;
            m_FSK_DataBits = m_DataBits;
            m_FSK_StopBits = m_StopBits;
            m_FSK_Parity = m_Parity;
            m_FSK_Handshake = m_Handshake;
        }

        /// <summary>
        /// thePortName is both the serial dialog's starting port and the config section the
        /// starting settings are read from. Each setting is read on its own and falls back to its
        /// default when the read or conversion throws, so one bad value does not reset the others.
        /// </summary>
        private bool PerformSerialPortSetupDialog(string thePortName )
        {
            // Stays false for Cancel or any result other than OK, which tells the caller to leave
            // its role fields alone.
            bool aChanged = false;
            SerialPortSetupDialog D_SERIAL = new SerialPortSetupDialog();
            // Setup the dialog
            D_SERIAL.m_PortName = thePortName;

            // Baud
            try
            {
                // A stored "9600" gives 9600, while "fast" makes Convert.ToInt32 throw and leaves
                // 1200; a null string does not throw but converts to 0.
                D_SERIAL.m_BaudRate =
                    Convert.ToInt32(Globals.ConfigFile.GetParameter(D_SERIAL.m_PortName, "BaudRate", true));
            }
            catch
            {
                D_SERIAL.m_BaudRate = 1200;
            }

            // Dbits
            try
            {
                D_SERIAL.m_DataBits =
                    Convert.ToInt32(Globals.ConfigFile.GetParameter(D_SERIAL.m_PortName, "DataBits", true));
            }
            catch
            {
                D_SERIAL.m_DataBits = 8;
            }

            // Handshake
            try
            {
                // Any exception from the read or from SIO.Handshake_Encode leaves Handshake.None;
                // parity and stop bits follow the same pattern below.
                D_SERIAL.m_Handshake =
                    SIO.Handshake_Encode(Globals.ConfigFile.GetParameter(D_SERIAL.m_PortName, "Handshake", true));
            }
            catch
            {
                D_SERIAL.m_Handshake = Handshake.None;
            }

            // Parity
            try
            {
                D_SERIAL.m_Parity =
                    SIO.Parity_Encode(Globals.ConfigFile.GetParameter(D_SERIAL.m_PortName, "Parity", true));
            }
            catch
            {
                D_SERIAL.m_Parity = Parity.None;
            }

            // StopBits
            try
            {
                D_SERIAL.m_StopBits =
                    SIO.StopBits_Encode(Globals.ConfigFile.GetParameter(D_SERIAL.m_PortName, "StopBits", true));
            }
            catch
            {
                D_SERIAL.m_StopBits = StopBits.One;
            }

            // Call Dialog

            if (D_SERIAL.ShowDialog() == DialogResult.OK)
            {
                // Get Port Infos
                m_PortName = D_SERIAL.PortName;
                // The dialog's typed values are turned back into strings, using the SIO decode
                // calls that pair with the encode calls used when reading.
                m_BaudRate = D_SERIAL.BaudRate.ToString();
                m_DataBits = D_SERIAL.DataBits.ToString();
                m_StopBits = SIO.StopBits_Decode(D_SERIAL.StopBits);
                m_Parity = SIO.Parity_Decode(D_SERIAL.Parity);
                m_Handshake = SIO.Handshake_Decode(D_SERIAL.Handshake);

                // Update the Config File
                Globals.ConfigFile.SetParameter(m_PortName, "BaudRate", m_BaudRate, true);
                // Like the BaudRate write above, these go under the section of the port chosen in
                // the dialog, which can differ from thePortName; the next setup of that port
                // starts from them.
                Globals.ConfigFile.SetParameter(m_PortName, "DataBits", m_DataBits, true);
                Globals.ConfigFile.SetParameter(m_PortName, "StopBits", m_StopBits, true);
                Globals.ConfigFile.SetParameter(m_PortName, "Parity", m_Parity, true);
                Globals.ConfigFile.SetParameter(m_PortName, "Handshake", m_Handshake, true);
                aChanged = true;
            }
            // Disposed on both OK and Cancel, after the needed values have been copied out of the
            // dialog.
            D_SERIAL.Dispose();
            return aChanged;
        }
    }
}
