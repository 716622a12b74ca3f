/*
 * Provides a base form with a File, Edit, Tools and Help main menu in which each click handler
 * forwards to a public virtual method, so derived forms change behaviour by overriding those
 * methods instead of rewiring events. Most defaults only report that the function is not
 * implemented. Exit ends the application, the Tools entries edit or restore the configuration file
 * through Globals.ConfigFile, and the Help entries pass a topic to Globals.HelpFile.
 * InitializeComponent builds and wires the menu, ResetControls tears it down before rebuilding it,
 * and Initialize adds text to the title after the base setup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DRADAVAN
{
    public class BasicApp : BasicForm
    {
        private ToolStripSeparator toolStripSeparator;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolTip toolTipBasicApp1;
        private ToolTip toolTipBasicApp2;
        private ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// Menu items are protected so derived forms can reach them directly.
        /// </summary>
        protected ToolStripMenuItem MI_MainMenu_File;
        protected ToolStripMenuItem MI_MainMenu_Edit;
        protected ToolStripMenuItem MI_MainMenu_Help;
        protected ToolStripMenuItem MI_MainMenu_Tools;
        protected ToolStripMenuItem MI_MainMenu_Tools_ResetConfigFile;
        protected ToolStripMenuItem MI_MainMenu_File_New;
        protected ToolStripMenuItem MI_MainMenu_File_Open;
        protected ToolStripMenuItem MI_MainMenu_File_Save;
        protected ToolStripMenuItem MI_MainMenu_File_SaveAs;
        protected ToolStripMenuItem MI_MainMenu_File_Print;
        protected ToolStripMenuItem MI_MainMenu_File_PrintPreview;
        protected ToolStripMenuItem MI_MainMenu_File_Exit;
        protected ToolStripMenuItem MI_MainMenu_Edit_Undo;
        protected ToolStripMenuItem MI_MainMenu_Edit_Redo;
        protected ToolStripMenuItem MI_MainMenu_Edit_Cut;
        protected ToolStripMenuItem MI_MainMenu_Edit_Copy;
        protected ToolStripMenuItem MI_MainMenu_Edit_Paste;
        protected ToolStripMenuItem MI_MainMenu_Edit_SelectAll;
        protected ToolStripMenuItem MI_MainMenu_Tools_Customize;
        protected ToolStripMenuItem MI_MainMenu_Tools_Options;
        protected ToolStripMenuItem MI_MainMenu_Help_Contents;
        protected ToolStripMenuItem MI_MainMenu_Help_Index;
        protected ToolStripMenuItem MI_MainMenu_Help_Search;
        protected ToolStripMenuItem MI_MainMenu_Help_About;
        protected ToolStripMenuItem MI_MainMenu_Tools_EditConfigFile;
        protected ToolStripMenuItem MI_MainMenu_Help_HelpFile;
        protected MenuStrip MS_MainMenu;
        /// <summary>
        /// Owns the two ToolTips created in InitializeComponent; it is disposed in Dispose and in
        /// ResetControls, and replaced each time InitializeComponent runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only builds the controls; Initialize, which adds the configuration info to the title, is
        /// not called here.
        /// </summary>
        public BasicApp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared with new rather than override, so a call made through a BasicForm reference
        /// runs only the base version, not this one.
        /// </summary>
        protected new void Initialize()
        {
            base.Initialize();
            // Each call appends again, so calling it twice repeats the suffix; only
            // InitializeComponent resets Text to "Basic App Form".
            this.Text = this.Text + " - " + APP.GetApplicationConfigInfo();

            // A nonzero ParentDirectoryLevel adds a marker, so the title ends up as "Basic App
            // Form - ", then the config info, then " =DEBUG=".
            if(Globals.ParentDirectoryLevel != 0)
            {
                this.Text += " =DEBUG=";
            }
        }

        protected new void ResetControls()
        {
            // Must stay ahead of InitializeComponent; otherwise the old MS_MainMenu would remain
            // in Controls next to the new one. The old controls, components and form handlers go
            // with them.
            for (int aControl = this.Controls.Count - 1; aControl >= 0; aControl--)
                this.Controls[aControl].Dispose();
            // Disposing a control removes it from this collection, which is why the loop above
            // runs from the last index down; Clear then drops anything still left.
            this.Controls.Clear();
            if (this.components != null)
                this.components.Dispose();
            // InitializeComponent subscribes these two handlers again, so they are removed first;
            // otherwise Load and HelpRequested would each run their handler twice after a reset.
            this.Load -= new System.EventHandler(this.BasicApp_Load);
            this.HelpRequested -= new System.Windows.Forms.HelpEventHandler(this.ControlHelpRequested);
            // The base reset runs before the rebuild; afterwards Text is back to its designer
            // value, so the title suffix returns only if Initialize runs again.
            base.ResetControls();
            InitializeComponent();
        }

        /// <summary>
        /// Context help starts off at load even though InitializeComponent sets HelpButton to true,
        /// with maximize and minimize enabled and the Help menu unchecked.
        /// </summary>
        private void BasicApp_Load(object sender, EventArgs e)
        {
            HelpButton      = false;
            MaximizeBox     = true;
            MinimizeBox     = true;
            MI_MainMenu_Help.Checked = false;
        }

        /// <summary>
        /// Wired to the HelpRequested events of both the form and the main menu strip; it only
        /// forwards to the base handler, so derived classes can override it.
        /// </summary>
        public override void ControlHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            base.ControlHelpRequested(sender, hlpevent);
        }

        /// <summary>
        /// Shared default body for the unimplemented menu methods: the method name goes to
        /// DisplayFunction and the fixed text "NOT Implemented" to DisplayStatusError.
        /// </summary>
        private void NotImplemented(string theFunction)
        {
            DisplayFunction(theFunction, null);
            DisplayStatusError("NOT Implemented", null);
        }

        /// <summary>
        /// Windows shows the title-bar help button only when both the maximize and minimize boxes
        /// are off, so those two are always set opposite to HelpButton; Checked and a red ForeColor
        /// on the Help menu mark help mode as on.
        /// </summary>
        private void helpToolStripMenuItem_DoubleClick(object sender, EventArgs e)
        {
            if(HelpButton)
            {
                HelpButton = false;
                MaximizeBox = true;
                MinimizeBox = true;
                MI_MainMenu_Help.Checked = false;
                MI_MainMenu_Help.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                HelpButton = true;
                MaximizeBox = false;
                MinimizeBox = false;
                MI_MainMenu_Help.Checked = true;
                MI_MainMenu_Help.ForeColor = System.Drawing.Color.Red;
            }
        }

    #region Main Menu File
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_New();
        }

        /// <summary>
        /// The private click handler above always calls this virtual method, so an override
        /// replaces the default without any event rewiring.
        /// </summary>
        public virtual void MainMenu_File_New()
        {
            NotImplemented("MainMenu_File_New()");
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_Open();
        }

        public virtual void MainMenu_File_Open()
        {
            NotImplemented("MainMenu_File_Open()");
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_Save();
        }

        public virtual void MainMenu_File_Save()
        {
            NotImplemented("MainMenu_File_Save()");
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_SaveAs();
        }

        public virtual void MainMenu_File_SaveAs()
        {
            NotImplemented("MainMenu_File_SaveAs()");
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_Print();
        }

        public virtual void MainMenu_File_Print()
        {
            NotImplemented("MainMenu_File_Print()");
        }

        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_PrintPreview();
        }

        public virtual void MainMenu_File_PrintPreview()
        {
            NotImplemented("MainMenu_File_PrintPreview()");
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_File_Exit();
        }

        /// <summary>
        /// Unlike the other File defaults, this one acts: Application.Exit closes all of the
        /// application's open forms.
        /// </summary>
        public virtual void MainMenu_File_Exit()
        {
            Application.Exit();
        }
    #endregion

    #region Main Menu Edit
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Undo();
        }

        public virtual void MainMenu_Edit_Undo()
        {
            NotImplemented("MainMenu_Edit_Undo()");
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Redo();
        }

        public virtual void MainMenu_Edit_Redo()
        {
            NotImplemented("MainMenu_Edit_Redo()");
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Cut();
        }

        public virtual void MainMenu_Edit_Cut()
        {
            NotImplemented("MainMenu_Edit_Cut()");
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Copy(sender, e);
        }

        /// <summary>
        /// Copy, Paste and SelectAll receive the click's sender and event args, unlike the other
        /// menu methods, so an override can see which item raised the call.
        /// </summary>
        public virtual void MainMenu_Edit_Copy(object sender, EventArgs e)
        {
            NotImplemented("MainMenu_Edit_Copy()");
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Paste(sender, e);
        }

        public virtual void MainMenu_Edit_Paste(object sender, EventArgs e)
        {
            NotImplemented("MainMenu_Edit_Paste()");
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_SelectAll(sender, e);
        }

        public virtual void MainMenu_Edit_SelectAll(object sender, EventArgs e)
        {
            NotImplemented("MainMenu_Edit_SelectAll()");
        }

        private void customizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Customize();
        }

        /// <summary>
        /// Both this and MainMenu_Edit_Options are reached from the Tools menu items Customize and
        /// Options despite their Edit names; derived forms must override these names to change
        /// those entries.
        /// </summary>
        public virtual void MainMenu_Edit_Customize()
        {
            NotImplemented("MainMenu_Edit_Customize()");
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Edit_Options();
        }

        public virtual void MainMenu_Edit_Options()
        {
            NotImplemented("MainMenu_Edit_Options()");
        }

    #endregion
    #region Main Menu Tools
        private void editConfigFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Tools_EditConfigFile();
        }

        /// <summary>
        /// Globals.ConfigFile.Edit returns a status; 0 clears the error, and any other value yields
        /// the editor message. DisplayStr is never set here, so only ErrStr reaches the status
        /// display.
        /// </summary>
        public virtual void MainMenu_Tools_EditConfigFile()
        {
            int status;
            string ErrStr = null;
            string DisplayStr = null;

            DisplayFunction("Edit Configuration File", null);

            status = Globals.ConfigFile.Edit("");

            if(status == 0)
            {
                ErrStr = null;
            }
            else
            {
                ErrStr = "Specified Editor Not Available,Using Default";
            }

            DisplayStatusError(ErrStr, DisplayStr);
        }

        private void resetConfigFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Tools_ResetConfigFile();
        }
        public virtual void MainMenu_Tools_ResetConfigFile()
        {
            // Overwrite Configuration INI File with backup file
            string ErrStr = null;
            string DisplayStr = null;

            DisplayFunction("Reset Configuration File", null);

            string Filename = Globals.ConfigFile.ConfigFilename;
            // The backup name is the config path with ".ini" appended, so a ConfigFilename of
            // "App.ini" is restored from "App.ini.ini" in the same folder.
            string backFile = Filename + ".ini";

            if(System.IO.File.Exists(backFile))
            {
                // Overwrite is true, so an existing config file is replaced; any exception from
                // the copy is not caught here and reaches the caller.
                System.IO.File.Copy(backFile, Filename, true);
                DisplayStr = null;
            }
            else
            {
                // Only the file name, not the full path, goes into the message; ErrStr stays null
                // on this path, so the missing backup is reported through DisplayStr.
                DisplayStr = string.Format("{0} Does Not Exist", System.IO.Path.GetFileName(backFile));
            }

            DisplayStatusError(ErrStr, DisplayStr);
        }
    #endregion

    #region Main Menu Help
        private void topOfHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Help_TopOfHelp();
        }

        /// <summary>
        /// The Help File item is wired here. Each Help method follows the same pattern: the first
        /// DisplayHelp argument picks the topic (empty for the top of help, otherwise "Contents",
        /// "Index", "Search" or "About"), and the returned status goes straight to
        /// DisplayHelpError.
        /// </summary>
        public virtual void MainMenu_Help_TopOfHelp()
        {
            int status;

            DisplayFunction("Show Help: Top of Help", null);

            status = Globals.HelpFile.DisplayHelp("", "", "");

            DisplayHelpError(status);
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Help_Contents();
        }

        public virtual void MainMenu_Help_Contents()
        {
            int status;

            DisplayFunction("Show Help: Contents", null);

            status = Globals.HelpFile.DisplayHelp("Contents", "", "");

            DisplayHelpError(status);
        }

        private void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Help_Index();
        }

        public virtual void MainMenu_Help_Index()
        {
            int status = 0;

            DisplayFunction("Show Help: Index", null);

            status = Globals.HelpFile.DisplayHelp("Index", "", "");

            DisplayHelpError(status);
        }

        private void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Help_Search();
        }

        public virtual void MainMenu_Help_Search()
        {
            int status;
            DisplayFunction("Show Help: Search", null);

            status = Globals.HelpFile.DisplayHelp("Search", "", "");

            DisplayHelpError(status);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainMenu_Help_About();
        }

        public virtual void MainMenu_Help_About()
        {
            int status = 0;

            DisplayFunction("Show Help: About", null);

            status = Globals.HelpFile.DisplayHelp("About", "", "");

            DisplayHelpError(status);
        }
    #endregion

        /// <summary>
        /// components holds the ToolTips, so disposing it releases them before the base form
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Public and called from both the constructor and ResetControls; running it again without
        /// ResetControls first would add a second menu strip and subscribe every handler twice. It
        /// builds the four drop-down menus and links each item's Click to its private handler. It
        /// tags every item except the separators and Reset Config File with "STD". It also attaches
        /// two tooltips to the menu strip: a plain one and a balloon with a 2000 ms delay
        /// describing the double-click toggle.
        /// </summary>
        public void InitializeComponent()
        {
            this.components                     = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager Resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicApp));
            this.MS_MainMenu                    = new System.Windows.Forms.MenuStrip();
            this.MI_MainMenu_File               = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_File_New           = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_File_Open          = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator             = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_File_Save          = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_File_SaveAs        = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1            = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_File_Print         = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_File_PrintPreview  = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2            = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_File_Exit          = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Edit               = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Edit_Undo          = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Edit_Redo          = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3            = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_Edit_Cut           = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Edit_Copy          = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Edit_Paste         = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4            = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_Edit_SelectAll     = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Tools              = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Tools_Customize    = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Tools_Options      = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Tools_EditConfigFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Tools_ResetConfigFile = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Help               = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Help_HelpFile      = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6            = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_Help_Contents      = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Help_Index         = new System.Windows.Forms.ToolStripMenuItem();
            this.MI_MainMenu_Help_Search        = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5            = new System.Windows.Forms.ToolStripSeparator();
            this.MI_MainMenu_Help_About         = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipBasicApp1               = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipBasicApp2               = new System.Windows.Forms.ToolTip(this.components);
            this.MS_MainMenu.SuspendLayout();
            this.SuspendLayout();
            this.MS_MainMenu.Dock                           = System.Windows.Forms.DockStyle.None;
            this.MS_MainMenu.GripStyle                      = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.MS_MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.MI_MainMenu_File,
            this.MI_MainMenu_Edit,
            this.MI_MainMenu_Tools,
            this.MI_MainMenu_Help});
            this.MS_MainMenu.Location                       = new System.Drawing.Point(0, 0);
            this.MS_MainMenu.Name                           = "MS_MainMenu";
            this.MS_MainMenu.Size                           = new System.Drawing.Size(180, 24);
            this.MS_MainMenu.TabIndex                       = 1;
            this.MS_MainMenu.Text                           = "Main Menu";
            this.toolTipBasicApp2.SetToolTip(this.MS_MainMenu, "Double Click on Help to Toggle Context Sensitive Help ON/OFF\r\n");
            this.toolTipBasicApp1.SetToolTip(this.MS_MainMenu, "Main Menu");
            this.MS_MainMenu.HelpRequested                  += new System.Windows.Forms.HelpEventHandler(this.ControlHelpRequested);
            this.MI_MainMenu_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.MI_MainMenu_File_New,
            this.MI_MainMenu_File_Open,
            this.toolStripSeparator,
            this.MI_MainMenu_File_Save,
            this.MI_MainMenu_File_SaveAs,
            this.toolStripSeparator1,
            this.MI_MainMenu_File_Print,
            this.MI_MainMenu_File_PrintPreview,
            this.toolStripSeparator2,
            this.MI_MainMenu_File_Exit});
            this.MI_MainMenu_File.Name                      = "MI_MainMenu_File";
            this.MI_MainMenu_File.Size                      = new System.Drawing.Size(37, 20);
            this.MI_MainMenu_File.Tag                       = "STD";
            this.MI_MainMenu_File.Text                      = "&File";
            this.MI_MainMenu_File.ToolTipText               = "File: New, Open, Save, Save As, Print, Print Preview, Exit";
            this.MI_MainMenu_File_New.Image                 = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_File_New.Image")));
            this.MI_MainMenu_File_New.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_File_New.Name                  = "MI_MainMenu_File_New";
            this.MI_MainMenu_File_New.ShortcutKeys          = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.MI_MainMenu_File_New.ShowShortcutKeys      = false;
            this.MI_MainMenu_File_New.Size                  = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_New.Tag                   = "STD";
            this.MI_MainMenu_File_New.Text                  = "&New";
            this.MI_MainMenu_File_New.Click                 += new System.EventHandler(this.newToolStripMenuItem_Click);
            this.MI_MainMenu_File_Open.Image                = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_File_Open.Image")));
            this.MI_MainMenu_File_Open.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_File_Open.Name                 = "MI_MainMenu_File_Open";
            this.MI_MainMenu_File_Open.ShortcutKeys         = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.MI_MainMenu_File_Open.Size                 = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_Open.Tag                  = "STD";
            this.MI_MainMenu_File_Open.Text                 = "&Open";
            this.MI_MainMenu_File_Open.Click                += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.toolStripSeparator.Name                    = "toolStripSeparator";
            this.toolStripSeparator.Size                    = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_File_Save.Image                = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_File_Save.Image")));
            this.MI_MainMenu_File_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_File_Save.Name                 = "MI_MainMenu_File_Save";
            this.MI_MainMenu_File_Save.ShortcutKeys         = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.MI_MainMenu_File_Save.Size                 = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_Save.Tag                  = "STD";
            this.MI_MainMenu_File_Save.Text                 = "&Save";
            this.MI_MainMenu_File_Save.Click                += new System.EventHandler(this.saveToolStripMenuItem_Click);
            this.MI_MainMenu_File_SaveAs.Name               = "MI_MainMenu_File_SaveAs";
            this.MI_MainMenu_File_SaveAs.Size               = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_SaveAs.Tag                = "STD";
            this.MI_MainMenu_File_SaveAs.Text               = "Save &As";
            this.MI_MainMenu_File_SaveAs.Click              += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            this.toolStripSeparator1.Name                   = "toolStripSeparator1";
            this.toolStripSeparator1.Size                   = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_File_Print.Image               = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_File_Print.Image")));
            this.MI_MainMenu_File_Print.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_File_Print.Name                = "MI_MainMenu_File_Print";
            this.MI_MainMenu_File_Print.ShortcutKeys        = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.MI_MainMenu_File_Print.Size                = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_Print.Tag                 = "STD";
            this.MI_MainMenu_File_Print.Text                = "&Print";
            this.MI_MainMenu_File_Print.Click               += new System.EventHandler(this.printToolStripMenuItem_Click);
            this.MI_MainMenu_File_PrintPreview.Image        = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_File_PrintPreview.Image")));
            this.MI_MainMenu_File_PrintPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_File_PrintPreview.Name         = "MI_MainMenu_File_PrintPreview";
            this.MI_MainMenu_File_PrintPreview.Size         = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_PrintPreview.Tag          = "STD";
            this.MI_MainMenu_File_PrintPreview.Text         = "Print Pre&view";
            this.MI_MainMenu_File_PrintPreview.Click        += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            this.toolStripSeparator2.Name                   = "toolStripSeparator2";
            this.toolStripSeparator2.Size                   = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_File_Exit.Name                 = "MI_MainMenu_File_Exit";
            this.MI_MainMenu_File_Exit.Size                 = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_File_Exit.Tag                  = "STD";
            this.MI_MainMenu_File_Exit.Text                 = "E&xit";
            this.MI_MainMenu_File_Exit.Click                += new System.EventHandler(this.exitToolStripMenuItem_Click);
            this.MI_MainMenu_Edit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.MI_MainMenu_Edit_Undo,
            this.MI_MainMenu_Edit_Redo,
            this.toolStripSeparator3,
            this.MI_MainMenu_Edit_Cut,
            this.MI_MainMenu_Edit_Copy,
            this.MI_MainMenu_Edit_Paste,
            this.toolStripSeparator4,
            this.MI_MainMenu_Edit_SelectAll});
            this.MI_MainMenu_Edit.Name                      = "MI_MainMenu_Edit";
            this.MI_MainMenu_Edit.Size                      = new System.Drawing.Size(39, 20);
            this.MI_MainMenu_Edit.Tag                       = "STD";
            this.MI_MainMenu_Edit.Text                      = "&Edit";
            this.MI_MainMenu_Edit.ToolTipText               = "Edit: Undo, Redo, Cut, Copy, Paste, Select All";
            this.MI_MainMenu_Edit_Undo.Name                 = "MI_MainMenu_Edit_Undo";
            this.MI_MainMenu_Edit_Undo.ShortcutKeys         = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.MI_MainMenu_Edit_Undo.Size                 = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Edit_Undo.Tag                  = "STD";
            this.MI_MainMenu_Edit_Undo.Text                 = "&Undo";
            this.MI_MainMenu_Edit_Undo.Click                += new System.EventHandler(this.undoToolStripMenuItem_Click);
            this.MI_MainMenu_Edit_Redo.Name                 = "MI_MainMenu_Edit_Redo";
            this.MI_MainMenu_Edit_Redo.ShortcutKeys         = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
            this.MI_MainMenu_Edit_Redo.Size                 = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Edit_Redo.Tag                  = "STD";
            this.MI_MainMenu_Edit_Redo.Text                 = "&Redo";
            this.MI_MainMenu_Edit_Redo.Click                += new System.EventHandler(this.redoToolStripMenuItem_Click);
            this.toolStripSeparator3.Name                   = "toolStripSeparator3";
            this.toolStripSeparator3.Size                   = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_Edit_Cut.Image                 = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_Edit_Cut.Image")));
            this.MI_MainMenu_Edit_Cut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_Edit_Cut.Name                  = "MI_MainMenu_Edit_Cut";
            this.MI_MainMenu_Edit_Cut.ShortcutKeys          = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.MI_MainMenu_Edit_Cut.ShowShortcutKeys      = false;
            this.MI_MainMenu_Edit_Cut.Size                  = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Edit_Cut.Tag                   = "STD";
            this.MI_MainMenu_Edit_Cut.Text                  = "Cut";
            this.MI_MainMenu_Edit_Cut.Click                 += new System.EventHandler(this.cutToolStripMenuItem_Click);
            this.MI_MainMenu_Edit_Copy.Image                = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_Edit_Copy.Image")));
            this.MI_MainMenu_Edit_Copy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_Edit_Copy.Name                 = "MI_MainMenu_Edit_Copy";
            this.MI_MainMenu_Edit_Copy.ShortcutKeys         = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.MI_MainMenu_Edit_Copy.ShowShortcutKeys     = false;
            this.MI_MainMenu_Edit_Copy.Size                 = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Edit_Copy.Tag                  = "STD";
            this.MI_MainMenu_Edit_Copy.Text                 = "Copy";
            this.MI_MainMenu_Edit_Copy.Click                += new System.EventHandler(this.copyToolStripMenuItem_Click);
            this.MI_MainMenu_Edit_Paste.Image               = ((System.Drawing.Image)(Resources.GetObject("MI_MainMenu_Edit_Paste.Image")));
            this.MI_MainMenu_Edit_Paste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MI_MainMenu_Edit_Paste.Name                = "MI_MainMenu_Edit_Paste";
            this.MI_MainMenu_Edit_Paste.ShortcutKeys        = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.MI_MainMenu_Edit_Paste.ShowShortcutKeys    = false;
            this.MI_MainMenu_Edit_Paste.Size                = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Edit_Paste.Tag                 = "STD";
            this.MI_MainMenu_Edit_Paste.Text                = "Paste";
            this.MI_MainMenu_Edit_Paste.Click               += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            this.toolStripSeparator4.Name                   = "toolStripSeparator4";
            this.toolStripSeparator4.Size                   = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_Edit_SelectAll.Name            = "MI_MainMenu_Edit_SelectAll";
            this.MI_MainMenu_Edit_SelectAll.Size            = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Edit_SelectAll.Tag             = "STD";
            this.MI_MainMenu_Edit_SelectAll.Text            = "Select &All";
            this.MI_MainMenu_Edit_SelectAll.Click           += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            this.MI_MainMenu_Tools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.MI_MainMenu_Tools_Customize,
            this.MI_MainMenu_Tools_Options,
            this.MI_MainMenu_Tools_EditConfigFile,
            this.MI_MainMenu_Tools_ResetConfigFile});
            this.MI_MainMenu_Tools.Name                     = "MI_MainMenu_Tools";
            this.MI_MainMenu_Tools.Size                     = new System.Drawing.Size(48, 20);
            this.MI_MainMenu_Tools.Tag                      = "STD";
            this.MI_MainMenu_Tools.Text                     = "&Tools";
            this.MI_MainMenu_Tools.ToolTipText              = "Tools: Customize, Options, Edit Config File";
            this.MI_MainMenu_Tools_Customize.Name           = "MI_MainMenu_Tools_Customize";
            this.MI_MainMenu_Tools_Customize.Size           = new System.Drawing.Size(162, 22);
            this.MI_MainMenu_Tools_Customize.Tag            = "STD";
            this.MI_MainMenu_Tools_Customize.Text           = "&Customize";
            this.MI_MainMenu_Tools_Customize.Click          += new System.EventHandler(this.customizeToolStripMenuItem_Click);
            this.MI_MainMenu_Tools_Options.Name             = "MI_MainMenu_Tools_Options";
            this.MI_MainMenu_Tools_Options.Size             = new System.Drawing.Size(162, 22);
            this.MI_MainMenu_Tools_Options.Tag              = "STD";
            this.MI_MainMenu_Tools_Options.Text             = "&Options";
            this.MI_MainMenu_Tools_Options.Click            += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            this.MI_MainMenu_Tools_EditConfigFile.Name      = "MI_MainMenu_Tools_EditConfigFile";
            this.MI_MainMenu_Tools_EditConfigFile.Size      = new System.Drawing.Size(162, 22);
            this.MI_MainMenu_Tools_EditConfigFile.Tag       = "STD";
            this.MI_MainMenu_Tools_EditConfigFile.Text      = "Edit Config File";
            this.MI_MainMenu_Tools_EditConfigFile.Click     += new System.EventHandler(this.editConfigFileToolStripMenuItem_Click);
            this.MI_MainMenu_Tools_ResetConfigFile.Name     = "MI_MainMenu_Tools_ResetConfigFile";
            this.MI_MainMenu_Tools_ResetConfigFile.Size     = new System.Drawing.Size(162, 22);
            this.MI_MainMenu_Tools_ResetConfigFile.Text     = "Reset Config File";
            this.MI_MainMenu_Tools_ResetConfigFile.Click    += new System.EventHandler(this.resetConfigFileToolStripMenuItem_Click);
            this.MI_MainMenu_Help.DoubleClickEnabled        = true;
            this.MI_MainMenu_Help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { 
            this.MI_MainMenu_Help_HelpFile,
            this.toolStripSeparator6,
            this.MI_MainMenu_Help_Contents,
            this.MI_MainMenu_Help_Index,
            this.MI_MainMenu_Help_Search,
            this.toolStripSeparator5,
            this.MI_MainMenu_Help_About});
            this.MI_MainMenu_Help.Name                      = "MI_MainMenu_Help";
            this.MI_MainMenu_Help.Size                      = new System.Drawing.Size(44, 20);
            this.MI_MainMenu_Help.Tag                       = "STD";
            this.MI_MainMenu_Help.Text                      = "&Help";
            this.MI_MainMenu_Help.ToolTipText               = "Help: Contents, Index, Search, About";
            this.MI_MainMenu_Help.DoubleClick               += new System.EventHandler(this.helpToolStripMenuItem_DoubleClick);
            this.MI_MainMenu_Help_HelpFile.Name             = "MI_MainMenu_Help_HelpFile";
            this.MI_MainMenu_Help_HelpFile.Size             = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Help_HelpFile.Tag              = "STD";
            this.MI_MainMenu_Help_HelpFile.Text             = "Help File";
            this.MI_MainMenu_Help_HelpFile.Click            += new System.EventHandler(this.topOfHelpToolStripMenuItem_Click);
            this.toolStripSeparator6.Name                   = "toolStripSeparator6";
            this.toolStripSeparator6.Size                   = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_Help_Contents.Name             = "MI_MainMenu_Help_Contents";
            this.MI_MainMenu_Help_Contents.Size             = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Help_Contents.Tag              = "STD";
            this.MI_MainMenu_Help_Contents.Text             = "&Contents";
            this.MI_MainMenu_Help_Contents.ToolTipText      = "Help Contents";
            this.MI_MainMenu_Help_Contents.Click            += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            this.MI_MainMenu_Help_Index.Name                = "MI_MainMenu_Help_Index";
            this.MI_MainMenu_Help_Index.Size                = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Help_Index.Tag                 = "STD";
            this.MI_MainMenu_Help_Index.Text                = "&Index";
            this.MI_MainMenu_Help_Index.ToolTipText         = "Help Index";
            this.MI_MainMenu_Help_Index.Click               += new System.EventHandler(this.indexToolStripMenuItem_Click);
            this.MI_MainMenu_Help_Search.Name               = "MI_MainMenu_Help_Search";
            this.MI_MainMenu_Help_Search.Size               = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Help_Search.Tag                = "STD";
            this.MI_MainMenu_Help_Search.Text               = "&Search";
            this.MI_MainMenu_Help_Search.ToolTipText        = "Help Search";
            this.MI_MainMenu_Help_Search.Click              += new System.EventHandler(this.searchToolStripMenuItem_Click);
            this.toolStripSeparator5.Name                   = "toolStripSeparator5";
            this.toolStripSeparator5.Size                   = new System.Drawing.Size(149, 6);
            this.MI_MainMenu_Help_About.Name                = "MI_MainMenu_Help_About";
            this.MI_MainMenu_Help_About.Size                = new System.Drawing.Size(152, 22);
            this.MI_MainMenu_Help_About.Tag                 = "STD";
            this.MI_MainMenu_Help_About.Text                = "&About...";
            this.MI_MainMenu_Help_About.ToolTipText         = "About Application";
            this.MI_MainMenu_Help_About.Click               += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            this.toolTipBasicApp2.AutomaticDelay            = 2000;
            this.toolTipBasicApp2.IsBalloon                 = true;
            this.AutoScaleDimensions                        = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode                              = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize                                 = new System.Drawing.Size(382, 171);
            this.Controls.Add(this.MS_MainMenu);
            this.HelpButton                                 = true;
            this.MainMenuStrip                              = this.MS_MainMenu;
            this.Name                                       = "BasicApp";
            this.Text                                       = "Basic App Form";
            this.Load                                       += new System.EventHandler(this.BasicApp_Load);
            this.HelpRequested                              += new System.Windows.Forms.HelpEventHandler(this.ControlHelpRequested);
            this.Controls.SetChildIndex(this.MS_MainMenu, 0);
            this.MS_MainMenu.ResumeLayout(false);
            this.MS_MainMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
