/*
 * Exercises the main window through its menu. Each test gets a fresh WorkingFolder and MainForm,
 * clicks menu items found by name, and checks the status-bar labels, the values in
 * Globals.ConfigFile and the launch lines read back through the folder's StubLog. One test also
 * starts the built program under mono in that folder and checks the settings and help files it
 * writes. Protected event methods are reached by reflection, so context help can be toggled
 * without real mouse input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRADAVAN;
using Xunit;

namespace ObneVia.Tests
{
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test has its own folder and form,
        /// and Dispose releases the form before the folder.
        /// </summary>
        private readonly WorkingFolder m_Folder = new WorkingFolder();
        private readonly MainForm m_Form = new MainForm();

        public void Dispose()
        {
            m_Form.Dispose();
            m_Folder.Dispose();
        }

        /// <summary>
        /// Searches the whole menu tree by name. The loop rereads aItems.Count on each pass, so
        /// drop-down children appended during the walk are visited too, and their own children are
        /// added in turn. Single throws, failing the test, when no item or more than one item has
        /// the name.
        /// </summary>
        private ToolStripItem Item(string theName)
        {
            var aItems = m_Form.MainMenuStrip.Items.Cast<ToolStripItem>().ToList();
            for (int i = 0; i < aItems.Count; i++)
            {
                if (aItems[i] is ToolStripMenuItem) aItems.AddRange(((ToolStripMenuItem)aItems[i]).DropDownItems.Cast<ToolStripItem>());
            }
            return aItems.Single(theItem => theItem.Name == theName);
        }

        /// <summary>
        /// SL_Status carries the result message, while SL_Function names the handler or action that
        /// ran, as the later checks show.
        /// </summary>
        private string Status(string theLabel = "SL_Status")
        {
            return WorkingFolder.Status(m_Form, theLabel);
        }

        private static void Raise(object theTarget, Type theType, string theMethod, EventArgs theArgs)
        {
            // Calls a non-public instance method such as OnDoubleClick on theTarget, looks it up
            // on theType and passes theArgs as its only argument. A wrong name makes GetMethod
            // return null, and Invoke then throws.
            theType.GetMethod(theMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(theTarget, new object[] { theArgs });
        }

        [Fact]
        public void StartOpensWindowAndMakesSettingsAndHelpFiles()
        {
            string aProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObneVia.exe");
            var aStart = new ProcessStartInfo("mono", "\"" + aProgram + "\"") { UseShellExecute = false, WorkingDirectory = m_Folder.m_Folder };
            aStart.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process aProcess = Process.Start(aStart))
            {
                string aIni = m_Folder.PathOf("ObneVia.ini"), aHelp = m_Folder.PathOf("ObneVia.htm");
                // Polls every 50 ms, at most 400 times (about 20 s), until both files exist. It
                // then waits one more second, so the check below shows the window stayed up rather
                // than the process exiting after writing them.
                for (int i = 0; i < 400 && !(File.Exists(aHelp) && File.Exists(aIni)); i++) Thread.Sleep(50);
                Thread.Sleep(1000);
                bool aRunning = !aProcess.HasExited;
                if (aRunning) aProcess.Kill();

                Assert.True(aRunning);
                string aSettings = File.ReadAllText(aIni);
                Assert.Contains("[ConfigControl]", aSettings);
                Assert.Contains("Application=ObneVia 1.0.0", aSettings);
                Assert.Contains("Created=", aSettings);
                Assert.Contains("DEFAULT HELP FILE", File.ReadAllText(aHelp));
            }

            Assert.EndsWith(" - " + APP.GetApplicationConfigInfo(), m_Form.Text);
            m_Form.Show();
            // Only items with Main placement are compared, so items in the overflow are left out.
            // The four top menus must appear in this order.
            Assert.Equal(new[] { "&File", "&Edit", "&Tools", "&Help" }, m_Form.MainMenuStrip.Items.Cast<ToolStripItem>()
                         .Where(theItem => theItem.Placement == ToolStripItemPlacement.Main).Select(theItem => theItem.Text));
            Assert.Single(m_Form.Controls.OfType<StatusStrip>());
        }

        [Fact]
        public void UnimplementedActionsSaySoInTheStatusArea()
        {
            string[] aActions = { "File_New", "Tools_Customize" };
            foreach (string aAction in aActions)
            {
                Item("MI_MainMenu_" + aAction).PerformClick();
                Assert.Equal("NOT Implemented", Status());
                // The expected function label swaps Tools_ for Edit_. So Tools_Customize expects
                // MainMenu_Edit_Customize(), while File_New expects MainMenu_File_New().
                Assert.Equal("MainMenu_" + aAction.Replace("Tools_", "Edit_") + "()", Status("SL_Function"));
            }
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            bool aTimedOut = false;
            var aTimer = new System.Windows.Forms.Timer { Interval = 15000 };
            aTimer.Tick += (theSender, theArgs) => { aTimedOut = true; m_Form.Close(); };
            // Exit is clicked once the form is shown and the message loop is running. If Exit
            // closes the form, Application.Run returns before the 15 s timer ticks. Otherwise the
            // tick closes the form and sets aTimedOut, so the test fails instead of hanging.
            m_Form.Shown += (theSender, theArgs) => { aTimer.Start(); Item("MI_MainMenu_File_Exit").PerformClick(); };
            Application.Run(m_Form);
            aTimer.Dispose();
            Assert.False(aTimedOut);
        }

        [Fact]
        public void EditConfigFileOpensTheEditorOrFallsBackToTheDefault()
        {
            Globals.ConfigFile.SetParameter("Options", "Editor", "notepad");
            Item("MI_MainMenu_Tools_EditConfigFile").PerformClick();
            Assert.Equal("OK", Status());
            // Each launch is logged as the executable name, a space, the settings file path and a
            // newline.
            Assert.Equal("notepad.exe " + Globals.ConfigFile.ConfigFilename + "\n", m_Folder.StubLog());

            Globals.ConfigFile.SetParameter("Options", "Editor", "NoSuchEditor.exe");
            Item("MI_MainMenu_Tools_EditConfigFile").PerformClick();
            Assert.Equal("Specified Editor Not Available,Using Default", Status());
            // With an unknown editor, the last logged line must name Notepad.exe with a capital N.
            // EndsWith keeps the earlier launch out of the comparison.
            Assert.EndsWith("Notepad.exe " + Globals.ConfigFile.ConfigFilename + "\n", m_Folder.StubLog(2));
        }

        [Fact]
        public void ResetConfigFileRestoresTheBackup()
        {
            string aSettings = Globals.ConfigFile.ConfigFilename;
            Item("MI_MainMenu_Tools_ResetConfigFile").PerformClick();
            // Reset looks for the settings path with a further .ini appended, and while that file
            // is missing the status names it.
            Assert.Equal(Path.GetFileName(aSettings) + ".ini Does Not Exist", Status());

            File.WriteAllText(aSettings + ".ini", "[Options]\r\nEditor=wordpad\r\n");
            Item("MI_MainMenu_Tools_ResetConfigFile").PerformClick();
            Assert.Equal("OK", Status());
            Assert.Equal("wordpad", Globals.ConfigFile.GetParameter("Options", "Editor", false));
        }

        [Fact]
        public void HelpItemsOpenTheHelpFileAtTheirBookmark()
        {
            string aHelp = "file:///" + Path.ChangeExtension(Globals.ConfigFile.ConfigFilename, ".htm");
            string[] aItems = { "HelpFile", "About" };
            foreach (string aItem in aItems) Item("MI_MainMenu_Help_" + aItem).PerformClick();
            Assert.Equal("OK", Status());
            Assert.Equal("Show Help: About", Status("SL_Function"));
            // Each log line has its launcher prefix cut off, and the lines are sorted so the
            // comparison does not depend on log order. This leaves the plain help URL and the one
            // with the #About bookmark.
            Assert.Equal(new[] { aHelp, aHelp + "#About" },
                         m_Folder.StubLog(2).Split('\n').Where(theLine => theLine.Length > 0).Select(theLine => theLine.Substring("IExplore.exe ".Length)).OrderBy(theLine => theLine));

            Globals.ConfigFile.SetParameter("Options", "Browser", "NoSuchBrowser.exe");
            Item("MI_MainMenu_Help_Contents").PerformClick();
            Assert.Equal("Browser Not Available, Using Default", Status());

            // Reads the private m_HelpFilename field of Globals.HelpFile by reflection and deletes
            // that file, so the next Contents click must report it missing.
            File.Delete(Globals.HelpFile.GetType().GetField("m_HelpFilename", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Globals.HelpFile).ToString());
            Item("MI_MainMenu_Help_Contents").PerformClick();
            Assert.Equal("Help File Not Found", Status());

            // A help file named without its folder finds its tagged page beside it.
            File.WriteAllText(m_Folder.PathOf("Help_Radio.htm"), "radio");
            Assert.Equal(0, new HTML_HelpFile(HTML_HelpFile.c_DefaultFilename).DisplayHelp("", "Radio", "MSIE"));
        }

        [Fact]
        public void DoubleClickOnHelpTogglesContextHelpAndControlHelpOpensItsBookmark()
        {
            ToolStripMenuItem aHelp = (ToolStripMenuItem)Item("MI_MainMenu_Help");
            m_Form.Show();
            Raise(aHelp, typeof(ToolStripItem), "OnDoubleClick", EventArgs.Empty);
            // Double-clicking the Help menu turns context help on: the item is checked and turns
            // red, the help button is set, and the maximize and minimize boxes are hidden. Windows
            // Forms only shows a help button while both boxes are off.
            Assert.Equal(new[] { true, true, false, false }, new[] { aHelp.Checked, m_Form.HelpButton, m_Form.MaximizeBox, m_Form.MinimizeBox });
            Assert.Equal(System.Drawing.Color.Red, aHelp.ForeColor);

            var aArgs = new HelpEventArgs(new System.Drawing.Point(1, 1));
            // A help request on the menu strip is marked handled and opens the help file with the
            // control's name as the bookmark, #MS_MainMenu.
            Raise(m_Form.MainMenuStrip, typeof(Control), "OnHelpRequested", aArgs);
            Assert.True(aArgs.Handled);
            Assert.EndsWith(".htm#MS_MainMenu\n", m_Folder.StubLog());

            Raise(aHelp, typeof(ToolStripItem), "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { false, false, true, true }, new[] { aHelp.Checked, m_Form.HelpButton, m_Form.MaximizeBox, m_Form.MinimizeBox });
            Assert.Equal(System.Drawing.Color.Black, aHelp.ForeColor);
        }
    }
}
