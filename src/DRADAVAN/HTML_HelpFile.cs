/*
 * Creates and opens an HTML help page. The constructor records the help file path and writes a
 * placeholder page if that file is missing, and Initialize currently does nothing. DisplayHelp
 * works out which browser executable to use from an argument or a config parameter. It then picks
 * either the base help file or a tag-specific variant, and launches the browser on a quoted file
 * URL. The method returns a numeric status code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;



namespace DRADAVAN
    {
    public class HTML_HelpFile
        {
        public const string      c_DefaultFilename                     = "Help.htm";
        /// <summary>
        /// Create places its body text between c_EmptyHead and c_EmptyTail, so together they form
        /// one complete HTML document.
        /// </summary>
        public const string      c_EmptyHead                           = "<html>\r\n<head>\r\n</head>\r\n<body>\r\n";
        public const string      c_EmptyTail                           = "</body>\r\n</html>";

        private const string     c_Browser_MSIE                        = "IExplore.exe";
        private const string     c_Browser_MozillaFireFox              = "firefox.exe";
        private const string     c_Browser_Safari                      = "safari";
        private const string     c_Browser_GoogleChrome                = "chrome";
        private const string     c_Browser_Default                     = "IExplore.exe";
        
        private string           m_HelpDirectory;
        private string           m_HelpFilename;

        public string            Browser
            {
            get
                {
                return m_Browser;
                }
            set
                {
                m_Browser = value;
                }
            }private string            m_Browser                            = "";
        /// <summary>
        /// Constructing the object can write to disk, because Create runs before Initialize.
        /// Path.GetDirectoryName returns an empty string for a bare name such as "Help.htm".
        /// </summary>
        public HTML_HelpFile(string theFilename)
            {
            m_HelpFilename = theFilename;
            m_HelpDirectory = Path.GetDirectoryName(m_HelpFilename);

            Create();
            Initialize();
            }
        /// <summary>
        /// The placeholder page lists the application config info and the current time. The
        /// File.Exists guard means an existing help file is never appended to or replaced, so
        /// calling Create again is harmless.
        /// </summary>
        public void Create()

            {
            string      aStr;

            //------------------------------------------------
            //This places the html headers and footers into the
            //resulting help message.
            //------------------------------------------------
            aStr = HTML_HelpFile.c_EmptyHead +
                    "DEFAULT HELP FILE" + "<br>\r\n" +
                    String.Format("Application={0}", APP.GetApplicationConfigInfo()) + "<br>\r\n" +
                    String.Format("Created={0}", DateTime.Now) + "<br>\r\n" +
                    HTML_HelpFile.c_EmptyTail;
            //-------------------------------------------------------------
            //The default help file is only written if it does not exist.
            //-------------------------------------------------------------
            if (!File.Exists(m_HelpFilename))
                {
                File.AppendAllText(m_HelpFilename, aStr);
                }

            return;
            } //end Create  
        private void Initialize()
            {
            return;
            }
        /// <summary>
        /// Empty strings mean "not supplied". The result is 0 if the chosen browser started, 1 if
        /// starting it threw and the default browser was used, and 2 if the resolved help file does
        /// not exist.
        /// </summary>
        public int DisplayHelp(string theBookmark = "", string theTag = "", string theBrowser = "")
            {
            int         aRetVal;
            string      aFile,
                        aStr,
                        aHelpFilename,
                        aBrowser;
            // The pattern can match anywhere in the name, ignoring case. A value like
            // "C:\Apps\Firefox.EXE" is used as is, while "chrome" goes through the switch below.
            string      aNonDirSearchPattern = @"\.exe";

            //----------------------------------
            //Sets the browser to be used
            //----------------------------------
            if (theBrowser.Length > 0)
                aBrowser = theBrowser;
            else
                aBrowser = Globals.ConfigFile.GetParameter("Options", "Browser", false);

            //----------------------
            //Check if an .exe is present.
            //----------------------
            if (Regex.IsMatch(aBrowser, aNonDirSearchPattern, RegexOptions.IgnoreCase))
                {
                //--------------------------
                //Leave aBrowser alone, it contains an .exe
                //--------------------------
                }
            else
                {
                //--------------------------
                //Validate users selection.
                //--------------------------
                aBrowser = aBrowser.ToUpper();
                // Names are compared after upper-casing, so "FireFox" maps to firefox.exe. Any
                // unrecognized name, including an empty config value, falls through to
                // c_Browser_Default.
                switch (aBrowser)
                    {
                    case "MSIE":
                        aBrowser = c_Browser_MSIE;
                        break;
                    case "FIREFOX":
                        aBrowser = c_Browser_MozillaFireFox;
                        break;
                    case "SAFARI":
                        aBrowser = c_Browser_Safari;
                        break;
                    case "CHROME":
                        aBrowser = c_Browser_GoogleChrome;
                        break;
                    default:
                        aBrowser = c_Browser_Default;
                        break;
                    }
                } //end else

            //----------------------------------
            //Set help filename, possibly to an alternate file
            //    if a Tag is provided.
            //----------------------------------
            if (theTag.Length > 0)
                {
                // The tag goes between the base name and the extension. For example,
                // "C:\Help\Help.htm" with tag "Setup" gives "C:\Help\Help_Setup.htm".
                aHelpFilename = Path.Combine(Path.GetDirectoryName(m_HelpFilename),
                        Path.GetFileNameWithoutExtension(m_HelpFilename) + "_" +
                        theTag + Path.GetExtension(m_HelpFilename));
                //--------------------------
                //Not there? Use the default.
                //--------------------------
                if (File.Exists(aHelpFilename) == false)
                    {
                    // The fallback keeps the tag and the extension but swaps the base name for the
                    // MasterHelpRoot value. For example, root "Main" gives
                    // "C:\Help\Main_Setup.htm". This name is not checked here; the File.Exists
                    // test below decides between launching and returning 2.
                    aStr = Globals.ConfigFile.GetParameter("Options", "MasterHelpRoot", true);
                    aHelpFilename = Path.Combine(Path.GetDirectoryName(m_HelpFilename),
                            aStr + "_" +
                            theTag + Path.GetExtension(m_HelpFilename));
                    }
                }
            else
                {
                aHelpFilename = m_HelpFilename;
                }


            if (File.Exists(aHelpFilename))
                {
                aFile = "file:///" + aHelpFilename;
                if (theBookmark.Length > 0)
                    aFile = aFile + "#" + theBookmark;
                //--------------------------
                //Put quotes around Url.
                //--------------------------
                aFile = "\"" + aFile + "\"";
                // If starting the chosen browser throws, the same URL is retried with the default
                // browser. An exception from that second start is not caught and reaches the
                // caller.
                try
                    {
                    System.Diagnostics.Process.Start(aBrowser, aFile);
                    aRetVal = 0;
                    }
                catch
                    {
                    //--------------------------
                    //Use default
                    //--------------------------
                    System.Diagnostics.Process.Start(c_Browser_Default, aFile);
                    aRetVal = 1;
                    }
                }
            else
                {
                // Nothing is launched when the help file is missing, including when the
                // MasterHelpRoot fallback name does not exist either.
                aRetVal = 2;
                }

            return aRetVal;
            }
        } //end HTML_Help
    } //end Namespace
