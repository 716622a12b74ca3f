/*
 * Drives the radio setup dialog opened from Tools > Options, and the serial port dialog it opens
 * from its port buttons. Each test seeds Globals.ConfigFile first, then checks what the dialogs
 * show and what is saved on OK or Cancel. Dialogs are handled by actions registered with
 * WorkingFolder.OnDialog before the click that opens them. A last test checks FIFO_StringBuffer,
 * including one writer thread and one reader working at once.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using DRADAVAN;
using Xunit;

namespace ObneVia.Tests
{
    public class RadioSetupTests : IDisposable
    {
        private readonly WorkingFolder m_Folder = new WorkingFolder();
        private readonly MainForm m_Form = new MainForm();
        private readonly IniConfigFile m_Settings = Globals.ConfigFile;
        /// <summary>
        /// Port names come from the machine running the test, so the expected lists match whatever
        /// ports exist there, possibly none.
        /// </summary>
        private readonly string[] m_Ports = SerialPort.GetPortNames();

        public void Dispose()
        {
            m_Form.Dispose();
            m_Folder.Dispose();
        }

        private static ComboBox Combo(Form theDialog, string theName)
        {
            return (ComboBox)theDialog.Controls[theName];
        }

        private static void Click(Form theDialog, string theButton)
        {
            ((Button)theDialog.Controls[theButton]).PerformClick();
        }

        /// <summary>
        /// Registers theAction for the next RadioSetupDialog, then opens it by clicking Options in
        /// the Tools menu.
        /// </summary>
        private void OpenOptions(Action<RadioSetupDialog> theAction)
        {
            WorkingFolder.OnDialog(theAction);
            m_Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(theItem => theItem.Name == "MI_MainMenu_Tools")
                  .DropDownItems["MI_MainMenu_Tools_Options"].PerformClick();
        }

        [Fact]
        public void OptionsShowsTheSavedRigAndKeepsTheChoicesOnOK()
        {
            // With no serial ports on the machine, the CAT port is set and expected as an empty
            // string.
            string aPort = m_Ports.FirstOrDefault() ?? "";
            m_Settings.SetParameter("RadioTypes", "IC-7300", "1");
            m_Settings.SetParameter("RadioTypes", "FT-991", "2");
            m_Settings.SetParameter("RIG_Main", "RadioType", "FT-991");
            m_Settings.SetParameter("RIG_Main", "CAT_Port", aPort);
            m_Settings.SetParameter("RIG_Main", "PTT_Signal", "DTR");
            // The second rig section is spelled rig_Second, yet the dialog lists it as Second next
            // to Main, after a leading empty entry.
            m_Settings.SetParameter("rig_Second", "RadioType", "IC-7300");
            m_Settings.SetParameter("Options", "Rig", "Main");

            OpenOptions(theDialog =>
            {
                Assert.Equal(new[] { "", "Main", "Second" }, Combo(theDialog, "CB_RigName").Items.Cast<string>());
                Assert.Equal("Main", Combo(theDialog, "CB_RigName").Text);
                Assert.Equal(new[] { "IC-7300", "FT-991" }, Combo(theDialog, "CB_RadioType").Items.Cast<string>());
                Assert.Equal("FT-991", Combo(theDialog, "CB_RadioType").Text);
                foreach (string aRole in new[] { "CAT", "PTT", "KEY", "FSK" })
                {
                    Assert.Equal(m_Ports, Combo(theDialog, "CB_PORT_" + aRole).Items.Cast<string>());
                }
                Assert.Equal(aPort, Combo(theDialog, "CB_PORT_CAT").Text);
                Assert.Equal("DTR", Combo(theDialog, "CB_SIG_PTT").Text);

                // A new name typed into the rig box is saved on OK as its own RIG_Shack section
                // and becomes the current rig, while RIG_Main keeps FT-991.
                Combo(theDialog, "CB_RigName").Text = "Shack";
                Combo(theDialog, "CB_RadioType").SelectedItem = "IC-7300";
                Combo(theDialog, "CB_SIG_PTT").SelectedItem = "RTS";
                Click(theDialog, "B_OK");
            });

            Assert.Equal("Rig Shack Saved", WorkingFolder.Status(m_Form));
            Assert.Equal("Shack", m_Settings.GetParameter("Options", "Rig"));
            Assert.Equal("IC-7300", m_Settings.GetParameter("RIG_Shack", "RadioType"));
            // Fields not touched in the dialog, such as the CAT port, are copied into the new
            // section.
            Assert.Equal(aPort, m_Settings.GetParameter("RIG_Shack", "CAT_Port"));
            Assert.Equal("RTS", m_Settings.GetParameter("RIG_Shack", "PTT_Signal"));
            Assert.Equal("FT-991", m_Settings.GetParameter("RIG_Main", "RadioType"));

            OpenOptions(theDialog =>
            {
                Assert.Equal("Shack", Combo(theDialog, "CB_RigName").Text);
                Combo(theDialog, "CB_RadioType").SelectedItem = "FT-991";
                Click(theDialog, "B_Cancel");
            });

            // Cancel reports that nothing changed and leaves the saved radio type as it was.
            Assert.Equal("Radio Setup Not Changed", WorkingFolder.Status(m_Form));
            Assert.Equal("IC-7300", m_Settings.GetParameter("RIG_Shack", "RadioType"));
        }

        [Fact]
        public void PortButtonsOpenTheSerialSetupPresetFromThePortSectionAndSaveIt()
        {
            m_Settings.SetParameter("RIG_Main", "CAT_Port", "COM7");
            m_Settings.SetParameter("RIG_Main", "KEY_Port", "COM9");
            m_Settings.SetParameter("Options", "Rig", "Main");
            // Serial settings are kept in a section named after the port, so COM7 presets the
            // dialog opened by the CAT button.
            m_Settings.SetParameter("COM7", "BaudRate", "9600");
            m_Settings.SetParameter("COM7", "DataBits", "7");
            m_Settings.SetParameter("COM7", "StopBits", "Two");
            m_Settings.SetParameter("COM7", "Parity", "Even");
            m_Settings.SetParameter("COM7", "Handshake", "XOnXOff");
            string[] aFields = { "CB_PortName", "CB_BaudRate", "CB_DataBits", "CB_StopBits", "CB_Parity", "CB_Handshake" };

            OpenOptions(theDialog =>
            {
                WorkingFolder.OnDialog<SerialPortSetupDialog>(theSerial =>
                {
                    Assert.Equal(new[] { "COM7", "9600", "7", "Two", "Even", "XOnXOff" }, aFields.Select(theField => Combo(theSerial, theField).Text));
                    Assert.Equal(m_Ports, Combo(theSerial, "CB_PortName").Items.Cast<string>());
                    // Renaming the port to COM8 before OK saves all the dialog's values under
                    // COM8, unchanged ones included, and leaves COM7 as it was.
                    Combo(theSerial, "CB_PortName").Text = "COM8";
                    Combo(theSerial, "CB_BaudRate").SelectedItem = "19200";
                    Combo(theSerial, "CB_Parity").SelectedItem = "Odd";
                    Click(theSerial, "B_OK");
                });
                Click(theDialog, "B_CAT");

                WorkingFolder.OnDialog<SerialPortSetupDialog>(theSerial =>
                {
                    // COM9 has no section, so the dialog shows 1200 baud, 8 data bits, one stop
                    // bit, no parity and no handshake.
                    Assert.Equal(new[] { "COM9", "1200", "8", "One", "None", "None" }, aFields.Select(theField => Combo(theSerial, theField).Text));
                    Combo(theSerial, "CB_BaudRate").SelectedItem = "4800";
                    Click(theSerial, "B_Cancel");
                });
                Click(theDialog, "B_KEY");
                // After Cancel the key port name is still COM9, and, as checked at the end, no
                // COM9 section is written.
                Assert.Equal("COM9", theDialog.m_KEY_PortName);
                Click(theDialog, "B_Cancel");
            });

            Assert.Equal(new[] { "19200", "7", "Two", "Odd", "XOnXOff" },
                         new[] { "BaudRate", "DataBits", "StopBits", "Parity", "Handshake" }.Select(theKey => m_Settings.GetParameter("COM8", theKey)));
            Assert.Equal("9600", m_Settings.GetParameter("COM7", "BaudRate"));
            Assert.DoesNotContain("COM9", m_Settings.GetSections());
        }

        [Fact]
        public void FifoStringBufferTakesFromTheFrontAndTheBack()
        {
            var aBuffer = new FIFO_StringBuffer();
            Assert.True(aBuffer.Empty);
            aBuffer.AppendString("AB");
            // A null append adds nothing.
            aBuffer.AppendString(null);
            aBuffer.AppendString("CD");
            Assert.Equal("ABCD", aBuffer.Buffer);
            Assert.Equal("A", aBuffer.RemoveFirstChar());
            Assert.Equal("D", aBuffer.RemoveLastChar());
            Assert.Equal("BC", aBuffer.Buffer);
            Assert.False(aBuffer.Empty);

            aBuffer.Clear();
            Assert.True(aBuffer.Empty);
            // Removing from an empty buffer returns an empty string instead of throwing.
            Assert.Equal("", aBuffer.RemoveFirstChar());
            Assert.Equal("", aBuffer.RemoveLastChar());

            // One thread appends while another takes: no character is lost or doubled.
            var aTaken = new System.Text.StringBuilder();
            var aWriter = new System.Threading.Thread(() => { for (int i = 0; i < 100000; i++) aBuffer.AppendString("x"); });
            aWriter.Start();
            while (aWriter.IsAlive || !aBuffer.Empty) aTaken.Append(aBuffer.RemoveFirstChar());
            Assert.Equal(100000, aTaken.Length);
        }
    }
}
