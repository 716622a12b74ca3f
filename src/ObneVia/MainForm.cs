using System.Windows.Forms;
using DRADAVAN;

namespace ObneVia
{
    /// <summary>
    /// The station's main window: the basic application menu and status area, and the radio
    /// setup under Tools > Options.
    /// </summary>
    public class MainForm : BasicApp
    {
        public MainForm()
        {
            Initialize();
            // Mono's fonts are wider than the designer's, so the menu strip is docked to keep Help
            // in view.
            MS_MainMenu.Dock = DockStyle.Top;
        }

        /// <summary>
        /// Shows the Radio Setup preset with the rig last saved ([Options] Rig, section RIG_rig)
        /// and saves the choices on OK.
        /// </summary>
        public override void MainMenu_Edit_Options()
        {
            IniConfigFile aSettings = Globals.ConfigFile;
            RadioSetupDialog aDialog = new RadioSetupDialog();

            DisplayFunction("Radio Setup", null);

            aDialog.m_RigName = aSettings.GetParameter("Options", "Rig");
            string aSection = "RIG_" + aDialog.m_RigName;
            aDialog.m_RadioType = aSettings.GetParameter(aSection, "RadioType");
            aDialog.m_CAT_PortName = aSettings.GetParameter(aSection, "CAT_Port");
            aDialog.m_CAT_SignalName = aSettings.GetParameter(aSection, "CAT_Signal");
            aDialog.m_PTT_PortName = aSettings.GetParameter(aSection, "PTT_Port");
            aDialog.m_PTT_SignalName = aSettings.GetParameter(aSection, "PTT_Signal");
            aDialog.m_KEY_PortName = aSettings.GetParameter(aSection, "KEY_Port");
            aDialog.m_KEY_SignalName = aSettings.GetParameter(aSection, "KEY_Signal");
            aDialog.m_FSK_PortName = aSettings.GetParameter(aSection, "FSK_Port");
            aDialog.m_FSK_SignalName = aSettings.GetParameter(aSection, "FSK_Signal");

            if (aDialog.ShowDialog() != DialogResult.OK || aDialog.RigName.Length <= 0)
            {
                DisplayStatusError(null, "Radio Setup Not Changed");
                return;
            }

            aSection = "RIG_" + aDialog.RigName;
            aSettings.SetParameter(aSection, "RadioType", aDialog.RadioType);
            aSettings.SetParameter(aSection, "CAT_Port", aDialog.CAT_Port);
            aSettings.SetParameter(aSection, "CAT_Signal", aDialog.CAT_Port_Signal);
            aSettings.SetParameter(aSection, "PTT_Port", aDialog.PTT_Port);
            aSettings.SetParameter(aSection, "PTT_Signal", aDialog.PTT_Port_Signal);
            aSettings.SetParameter(aSection, "KEY_Port", aDialog.KEY_Port);
            aSettings.SetParameter(aSection, "KEY_Signal", aDialog.KEY_Port_Signal);
            aSettings.SetParameter(aSection, "FSK_Port", aDialog.FSK_Port);
            aSettings.SetParameter(aSection, "FSK_Signal", aDialog.FSK_Port_Signal);
            aSettings.SetParameter("Options", "Rig", aDialog.RigName);

            DisplayStatusError(null, "Rig " + aDialog.RigName + " Saved");
        }
    }
}
