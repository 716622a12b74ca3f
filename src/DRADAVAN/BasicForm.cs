using System;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Base window of the application: a status area at the bottom showing the current action and
    /// its result, and context help that opens the help file at the asking control's bookmark.
    /// </summary>
    public partial class BasicForm : Form
    {
        public BasicForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Base setup: clears the status area.
        /// </summary>
        protected void Initialize()
        {
            SL_Function.Text = "";
            SL_Status.Text = "";
        }

        /// <summary>
        /// Rebuilds the base's own controls after a derived window cleared all controls.
        /// </summary>
        protected void ResetControls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the help file at the bookmark named after the control that asked for help.
        /// </summary>
        public virtual void ControlHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            string aBookmark = (sender is Control) ? ((Control)sender).Name : "";

            DisplayFunction("Show Help: " + aBookmark, null);
            DisplayHelpError(Globals.HelpFile.DisplayHelp(aBookmark, "", ""));
            hlpevent.Handled = true;
        }

        //==========================================================
        // Status Area
        //==========================================================
        public void DisplayFunction(string theFunction, string theDetail)
        {
            SL_Function.Text = String.IsNullOrEmpty(theDetail) ? theFunction : theFunction + ": " + theDetail;
        }

        /// <summary>
        /// Shows the error when there is one, else the status text, else OK.
        /// </summary>
        public void DisplayStatusError(string theError, string theStatus)
        {
            if (!String.IsNullOrEmpty(theError)) SL_Status.Text = theError;
            else if (!String.IsNullOrEmpty(theStatus)) SL_Status.Text = theStatus;
            else SL_Status.Text = "OK";
        }

        /// <summary>
        /// Reports the result of HTML_HelpFile.DisplayHelp: 0 OK, 1 default browser used, 2 no
        /// help file.
        /// </summary>
        public void DisplayHelpError(int theStatus)
        {
            string aError;

            switch (theStatus)
            {
                case 0: aError = null; break;
                case 1: aError = "Browser Not Available, Using Default"; break;
                default: aError = "Help File Not Found"; break;
            }
            DisplayStatusError(aError, null);
        }
    }
}
