using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRADAVAN;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObneVia.Tests
{
    /// <summary>
    /// A fresh working folder for one test, made current, with the program's Globals (settings
    /// and help file) in it and the stand-in programs of stubs/bin first on PATH.
    /// </summary>
    public class WorkingFolder : IDisposable
    {
        public static readonly string c_RepositoryFolder = FindRepositoryFolder();
        public readonly string m_Folder;
        private readonly string m_PreviousFolder;

        static WorkingFolder()
        {
            string aStubs = Path.Combine(c_RepositoryFolder, "stubs", "bin");
            Environment.SetEnvironmentVariable("PATH", aStubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            // Mono's file dialogs start on the desktop and refuse a file name while it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        public WorkingFolder(bool theMakeGlobals = true)
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "ObneVia.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            m_PreviousFolder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(m_Folder);
            if (theMakeGlobals) new Globals();
        }

        /// <summary>
        /// A loopback port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var aListener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            aListener.Start();
            int aPort = ((System.Net.IPEndPoint)aListener.LocalEndpoint).Port;
            aListener.Stop();
            return aPort;
        }

        /// <summary>
        /// The text of a label in the main window's status area.
        /// </summary>
        public static string Status(Form theForm, string theLabel = "SL_Status")
        {
            return theForm.Controls.OfType<StatusStrip>().Single().Items[theLabel].Text;
        }

        public string PathOf(string theName)
        {
            return Path.Combine(m_Folder, theName);
        }

        /// <summary>
        /// Waits for the stand-in programs' log to hold the given number of lines and returns it.
        /// </summary>
        public string StubLog(int theLines = 1)
        {
            string aLog = PathOf("stubs.log");
            for (int i = 0; i < 200; i++)
            {
                if (File.Exists(aLog) && File.ReadAllLines(aLog).Length >= theLines) return File.ReadAllText(aLog);
                Thread.Sleep(50);
            }
            return File.Exists(aLog) ? File.ReadAllText(aLog) : "";
        }

        /// <summary>
        /// Runs theAction on the dialog of type T (that theWhich accepts) once it is shown, from
        /// the message loop of the modal dialogs.
        /// </summary>
        public static void OnDialog<T>(Action<T> theAction, Func<T, bool> theWhich = null) where T : Form
        {
            var aTimer = new System.Windows.Forms.Timer { Interval = 100 };
            aTimer.Tick += (theSender, theArgs) =>
            {
                T aDialog = Application.OpenForms.OfType<T>().FirstOrDefault(theForm => theForm.Visible && (theWhich == null || theWhich(theForm)));
                if (aDialog == null) return;
                aTimer.Dispose();
                theAction(aDialog);
            };
            aTimer.Start();
        }

        /// <summary>
        /// Answers the next file dialog with theFilename, or cancels it when that is null.
        /// </summary>
        public static void ChooseFile(string theFilename)
        {
            OnDialog<Form>(theDialog =>
            {
                Func<Control, IEnumerable<Control>> aAll = null;
                aAll = theControl => theControl.Controls.Cast<Control>().SelectMany(theChild => new[] { theChild }.Concat(aAll(theChild)));
                if (theFilename != null)
                {
                    aAll(theDialog).OfType<ComboBox>().First(theBox => theBox.DropDownStyle == ComboBoxStyle.DropDown).Text = theFilename;
                }
                string[] aButtons = theFilename == null ? new[] { "Cancel" } : new[] { "Open", "Save" };
                Button aButton = aAll(theDialog).OfType<Button>().First(theChoice => aButtons.Contains(theChoice.Text));
                if (aButton.Text == "Save" && File.Exists(theFilename))
                {
                    // Saving over a file asks first.
                    OnDialog<Form>(theBox => theBox.Controls.OfType<Button>().First(theChoice => theChoice.Text == "OK").PerformClick(),
                                   theForm => theForm.GetType().Name == "MessageBoxForm");
                }
                aButton.PerformClick();
            }, theForm => theForm.GetType().Name == "DialogForm");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(m_PreviousFolder);
            try { Directory.Delete(m_Folder, true); } catch (IOException) { }
        }

        private static string FindRepositoryFolder()
        {
            string aFolder = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(aFolder, "stubs"))) aFolder = Path.GetDirectoryName(aFolder.TrimEnd('/'));
            return aFolder;
        }
    }
}
