using System;
using System.Windows.Forms;
using DRADAVAN;

namespace ObneVia
{
    static class Program
    {
        /// <summary>
        /// The settings file ObneVia.ini and the help file ObneVia.htm are made in the working
        /// folder, then the main window runs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new Globals();
            Application.Run(new MainForm());
        }
    }
}
