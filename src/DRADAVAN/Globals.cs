using System;
using System.Windows.Forms;
using System.IO;

namespace DRADAVAN
{
    public class Globals
    {
        static public int m_ParentDirectoryLevel = 0;
        public const string c_HRD5_QSO_TABLE = "TABLE_HRD_CONTACTS_V01";
        static public DateTime m_StartTime;
        static public DateTime m_StopTime;
        static private string m_WorkingDirectory;

        // ******** Utility Config File ********
        static private IniConfigFile m_ConfigFile;
        static private HTML_HelpFile m_HelpFile;
        /// <summary>
        /// Only Journal gets a value at load time; ConfigFile, HelpFile and the working directory
        /// stay null until a Globals instance is built.
        /// </summary>
        static private Journal m_Journal = new Journal();

        // ***********************************
        // Constructor
        // ***********************************
        public Globals(int theParentDirectoryLevel = -1)
        {
            // set the working directory from the current directory, moving up the specified number of parent levels.
            SetWorkingDirectoryLevel(theParentDirectoryLevel);
            // The working directory ends with a backslash so file names can be appended to it
            // directly.
            m_WorkingDirectory = GetParentDirectory(Directory.GetCurrentDirectory(), m_ParentDirectoryLevel) + "\\";

            string aConfig_Filepath = m_WorkingDirectory + Application.ProductName + ".ini";
            m_ConfigFile = new IniConfigFile(aConfig_Filepath);

            string aHelp_FilenameMHT;			// filename for help file in MHTML
            string aHelp_FilenameHTML;		// filename for help file in HTML
            aHelp_FilenameMHT = m_WorkingDirectory + Application.ProductName + ".mht";			// filename for help file in MHTML
            aHelp_FilenameHTML = m_WorkingDirectory + Application.ProductName + ".htm";
            // assume we can find the help file if it has the known name
            string aHelpFile;

            // The MHTML help file is preferred; the HTML name is used whether it exists or not.
            if (File.Exists(aHelp_FilenameMHT))
                aHelpFile = aHelp_FilenameMHT;
            else
                aHelpFile = aHelp_FilenameHTML;

            // assume we CAN find it; if not...we'll know soon enough! 8*)
            m_HelpFile = new HTML_HelpFile(aHelpFile);

        }

        // ***********************************
        // Accessors
        // ***********************************
        static public int ParentDirectoryLevel
        {
            set { m_ParentDirectoryLevel = value; }
            get { return m_ParentDirectoryLevel; }
        }
        static public IniConfigFile ConfigFile
        {
            set { m_ConfigFile = value; }
            get { return m_ConfigFile; }
        }
        static public HTML_HelpFile HelpFile
        {
            set { m_HelpFile = value; }
            get { return m_HelpFile; }
        }
        static public Journal Journal
        {
            set { m_Journal = value; }
            get { return m_Journal; }
        }
        static public string ConfigFileDirectory
        {
            set { m_WorkingDirectory = value; }
            get { return m_WorkingDirectory; }
        }

        static public void SetWorkingDirectoryLevel(int theParentDirectoryLevel = -1)
        {
            // Any negative level, including the default -1, is stored as 0, meaning the current
            // directory itself.
            if (theParentDirectoryLevel >= 0) m_ParentDirectoryLevel = theParentDirectoryLevel;
            else m_ParentDirectoryLevel = 0;
        }

        static public string GetParentDirectory(string theStartingDirectory, int theLevel = 1)
        // this function takes an existing directory and traces up to the x parent directories.
        {
            // A negative level returns the start unchanged, and a level of 0 skips the loop with
            // the same result.
            if (theLevel < 0) return theStartingDirectory;

            int aLast;
            string aWorkingDirectory = theStartingDirectory;

            for (int i = 0; i < theLevel; i++)
            {
                // Each step removes the last backslash and everything after it; e.g. "C:\a\b" at
                // level 2 gives "C:".
                aLast = aWorkingDirectory.LastIndexOf("\\");
                // Running past the root yields an empty string, and later levels stay empty.
                if (aLast < 0)
                    aWorkingDirectory = "";
                else
                    aWorkingDirectory = aWorkingDirectory.Substring(0, aLast);
            }
            return aWorkingDirectory;
        }

        static public void CreateHelpFile()
        {
            string aFilepath;

            string aTextString = HTML_HelpFile.c_EmptyHead + "DEFAULT HELP FILE<br>\r\n" + HTML_HelpFile.c_EmptyTail;

            string aWorkingDirectory = GetParentDirectory(Directory.GetCurrentDirectory(), m_ParentDirectoryLevel) + @"\";
            aFilepath = aWorkingDirectory + "Help.htm";

            // An existing file is left as it is; only a missing one gets the default page.
            if (!File.Exists(aFilepath))
            {
                File.AppendAllText(aFilepath, aTextString);
            }

            // Both Create methods repoint ConfigFileDirectory, so whichever runs last sets it.
            ConfigFileDirectory = aWorkingDirectory;
        }

        static public void CreateConfigFile()
        {
            string aFilepath;

            string aTextString = "[Config]\r\n";

            string aWorkingDirectory = GetParentDirectory(Directory.GetCurrentDirectory(), m_ParentDirectoryLevel) + @"\";
            aFilepath = aWorkingDirectory + "Config.ini";

            if (!File.Exists(aFilepath))
            {
                File.AppendAllText(aFilepath, aTextString);
            }
            ConfigFileDirectory = aWorkingDirectory;

        }

        // ***********************************************************************************
        // This function will parent directories of the working directory and find the global
        // configuration file. All configuration settings will be shared if the file is found.
        // The parent directory from which the search is run is NOT searched again, in subsequent 
        // recursive calls. This prevents a call between a down or up directory from returning
        // to the directory from which it was called and triggering another endless recursive call.
        //
        // theStopLimit prevents a run-away call and defaults to 11:
        //
        // For example: Reverse tracing from C:\(DIR)\subA will return the first Config.ini file
        // encountered among the following (in the sequence listed):
        // 
        //         At the first recursive instance:
        //
        // stays at current directory level:
        //             C:\
        //
        // down subdirectories of current:
        //             C:\(DIR)
        //             C:\(DIR)\subA
        //             C:\(DIR)\subB
        //
        // up to parent directories from current:
        //             C:\(DIR)
        //
        //         At the next recursive instance:
        //
        // stays at current directory level:
        //             C:\(DIR)
        //
        // down subdirectories of current:
        //             C:\(DIR)\subA
        //             C:\(DIR)\subA\subAB
        //             C:\(DIR)\subA\subAB\subABC
        //
        // up to parent directories from current:
        //             C:\(DIR)\subA
        //
        //         At the next recursive instance:
        //
        // stays at current directory level:
        //             C:\(DIR)\subA
        //
        // down subdirectories of current:
        //             -
        //
        // up to parent directories from current:
        //             -
        //
        //         At the first recursive instance again:
        //
        // down subdirectories of current:
        //             C:\(DIR)\subB
        //             C:\(DIR)\subB\subAB
        //             C:\(DIR)\subB\subAB\subABC
        // ***********************************************************************************

        static public string FindFile(string theFilename, string theDirectory = "", string theDownDirectoryLimit = "", string theUpDirectoryLimit = "", int theStopLimit = 11)
        {
            string aConfigFilename = "";
            string aWorkingDirectory = "";


            // Each recursive call lowers the limit by one, which caps the total search depth
            // across both down and up moves.
            if (theStopLimit <= 0)
                return "";

            // An empty directory starts at the current directory, which is used as both the down
            // and up limit.
            if (theDirectory.Length <= 0)
            {
                aWorkingDirectory = Directory.GetCurrentDirectory();
                aConfigFilename = FindFile(theFilename, aWorkingDirectory, aWorkingDirectory, aWorkingDirectory, (theStopLimit - 1));
                return aConfigFilename;
            }

            // create the complete filename; if it can be found, its a match and we return it;
            // otherwise, start the search!
            aConfigFilename = theDirectory + @"\" + theFilename;
            // Any match in the directory itself ends the search before subdirectories are walked.
            if (!File.Exists(aConfigFilename)) aConfigFilename = "";

            // testing down subtree

            if (aConfigFilename.Length <= 0)
            {
                string[] aSubordinate_DirList;
                try
                {
                    aSubordinate_DirList = Directory.GetDirectories(theDirectory);
                }
                catch
                {
                    // A directory that cannot be listed is treated as having no subdirectories, so
                    // the search carries on upward.
                    aSubordinate_DirList = new string[0];
                }

                // if subdirectories exist, search them

                foreach (string aDirectory in aSubordinate_DirList)
                {
                    // The subdirectory the search just came up from is skipped, so it is not
                    // searched a second time.
                    if (aDirectory != theDownDirectoryLimit) aConfigFilename = FindFile(theFilename, aDirectory, theDownDirectoryLimit, theDirectory, (theStopLimit - 1));
                    if (aConfigFilename.Length > 0) break;
                }
            }

            // testing up tree - parent dir
            // if the dir has no parent, the call to GetParent fails; the try/catch handles it

            if (aConfigFilename.Length <= 0)
            {
                try
                {
                    // At a root, GetParent returns null and FullName throws; the catch turns that
                    // into no result.
                    string aUp_Directory = Directory.GetParent(theDirectory).FullName;
                    // Going up, the current directory is passed as the down limit, so the parent's
                    // subdirectory scan skips it.
                    if (aUp_Directory != theUpDirectoryLimit) aConfigFilename = FindFile(theFilename, aUp_Directory, theDirectory, theUpDirectoryLimit, theStopLimit - 1);
                    else aConfigFilename = "";
                }
                catch
                {
                    aConfigFilename = "";
                }
            }

            return aConfigFilename;
        }
    }
}
