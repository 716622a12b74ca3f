/*
 * Reads and writes an INI file through the kernel32 profile functions, and keeps stamps in a
 * ConfigControl section: Updated on writes, Accessed on reads, and Application on both. The
 * constructor resolves the path, creates the file with those stamps if it is missing, and then
 * resets the walk cursor. GetSections and GetKeys turn the API's zero-separated byte buffers into
 * fixed-size arrays whose unused slots stay null. GetParameter and the walk methods build on those
 * arrays. A walk starts with GetFirstParameter, advances with GetNextParameter, and the GetCurrent
 * methods read at the cursor these two share.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace DRADAVAN
{
    public class IniConfigFile
    {
        public const string c_DefaultFilename = "Config.ini";

        public const string c_DefaultEditor = "Notepad.exe";

        /// <summary>
        /// Lists end at their first null slot, so a list can hold fewer entries than this before it
        /// has no null end.
        /// </summary>
        private const int c_ArraySize = 1000;

        private const string c_Editor_Notepad = "notepad.exe";
        private const string c_Editor_Wordpad = "wordpad.exe";
        private const string c_Editor_Default = "notepad.exe";

        /// <summary>
        /// Full path of the file and its directory; the directory is null when the given name is
        /// null or empty.
        /// </summary>
        private String m_ConfigDirectory;
        private String m_ConfigFilename;

        /// <summary>
        /// Walk cursor shared by the First, Next and GetCurrent methods: the section list with its
        /// index, and the current section's key list with its index.
        /// </summary>
        private string[] m_SectionList;
        private Int32 iSection;

        private string[] m_KeyList;
        private Int32 iKey;

        /// <summary>
        /// A null value deletes the key and a null key deletes the whole section, and SetParameter
        /// relies on both.
        /// </summary>
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(String theSection, String theKey, String theValue, String theConfigFilename);

        /// <summary>
        /// Copies the value, or the default when the key is absent, truncated so it fits the buffer
        /// together with its terminating zero.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(String theSection, String theKey, String theDefaultValue, StringBuilder theValue, int theValueSize, String theConfigFilename);

        /// <summary>
        /// Both section functions fill the buffer with zero-terminated strings followed by one
        /// extra zero, and GetSections and GetKeys split on those zeros.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileSectionNames(byte[] theValue, int theValueSize, String theConfigFilename);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileSection(String theSection, byte[] theValue, int theValueSize, String theConfigFilename);


        public String ConfigDirectory { get { return m_ConfigDirectory; } set { m_ConfigDirectory = value; } }
        public string ConfigFilename { get { return m_ConfigFilename; } set { m_ConfigFilename = value; } }


        public IniConfigFile(String theFilename)
        {

            m_ConfigFilename = theFilename;
            // A bare or relative filename is taken from the current directory, as the file methods
            // take it, and not from the Windows directory, as the profile API would.
            if (!String.IsNullOrEmpty(m_ConfigFilename) && !Path.IsPathRooted(m_ConfigFilename))
                m_ConfigFilename = Path.GetFullPath(m_ConfigFilename);
            m_ConfigDirectory = String.IsNullOrEmpty(m_ConfigFilename) ? null : Path.GetDirectoryName(m_ConfigFilename);

            Create();

            Initialize();

        }

        public void Initialize()
        {

            m_KeyList = new string[c_ArraySize];

            m_SectionList = new string[c_ArraySize];

            iSection = 0;
            iKey = 0;

        }

        /// <summary>
        /// Opens the file held by Globals.ConfigFile, not necessarily this instance. Returns 0, or
        /// 1 when the chosen editor failed to start and the default editor was launched instead.
        /// When the file does not exist it starts nothing and still returns 0.
        /// </summary>
        public int Edit( string theEditor = "" )
        {

            int result = 0;

            string editor;
            // An empty argument falls back to the Options/Editor setting, which is read without an
            // access stamp.
            if (theEditor.Length > 0) editor = theEditor;
            else editor = Globals.ConfigFile.GetParameter("Options", "Editor", false);

            // Any value containing .exe, in any case, is used as given. Other values are
            // upper-cased and matched, so "wordpad" becomes wordpad.exe and an unknown name such
            // as "other" becomes Notepad.exe.
            if (Regex.IsMatch(editor, @"\.exe", RegexOptions.IgnoreCase))
            {
            }
            else
            {
                editor = editor.ToUpper();
                switch (editor)
                {
                    case "NOTEPAD":
                        editor = c_Editor_Notepad;
                        break;
                    case "WORDPAD":
                        editor = c_Editor_Wordpad;
                        break;
                    default:
                        editor = c_DefaultEditor;
                        break;
                }
            }

            String filename;
            filename = Globals.ConfigFile.ConfigFilename;
            if (File.Exists(filename))
            {
                // The quotes let a path with spaces reach the editor as a single argument.
                filename = "\"" + filename + "\"";
                try
                {
                    System.Diagnostics.Process.Start(editor, filename);
                    result = 0;
                }
                catch
                {
                    // This fallback start sits outside the try, so a failure here propagates to
                    // the caller.
                    System.Diagnostics.Process.Start(c_DefaultEditor, filename);
                    result = 1;
                }
            }

            return result;
        }


        /// <summary>
        /// Runs only when the file is missing. The empty file must exist first so that
        /// SectionExists can read it. The first SetParameter finds no [ConfigControl] header, so a
        /// new file starts with a divider line, then the four unmarked stamps, then the appended
        /// comment line.
        /// </summary>
        public void Create()
        {

            if (File.Exists(m_ConfigFilename)) return;

            String customMessage = "";
            File.AppendAllText(m_ConfigFilename, customMessage);

            SetParameter("ConfigControl", "Application", APP.GetApplicationConfigInfo(), false);
            SetParameter("ConfigControl", "Created", System.DateTime.Now.ToString(), false);
            SetParameter("ConfigControl", "Updated", System.DateTime.Now.ToString(), false);
            SetParameter("ConfigControl", "Accessed", System.DateTime.Now.ToString(), false);

            customMessage = "";
            customMessage += "; Accesses to Determine Help File Browser or Config File Editor Are Not Marked\r\n";
            customMessage += "\r\n";

            File.AppendAllText(m_ConfigFilename, customMessage);

        }

        public void Delete()
        {

            if (m_ConfigFilename.Length > 0)
            {
                if (File.Exists(m_ConfigFilename))
                {
                    File.Delete(m_ConfigFilename);
                }
            }

        }

        /// <summary>
        /// An empty key deletes the section and an empty value deletes the key; otherwise the value
        /// is written, after a divider when the section is new. Marking follows deletions as well
        /// as writes.
        /// </summary>
        public void SetParameter(String theSection, String theKey, String theValue, bool theUpdateMarked = true)
        {

            // If No Key, Delete Specified Section
            if (theKey.Length <= 0)
            {
                WritePrivateProfileString(theSection, null, null, m_ConfigFilename);
            }
            else
                // else If No Value, Delete Specified Key
                if (theValue.Length <= 0)
                {
                    WritePrivateProfileString(theSection, theKey, null, m_ConfigFilename);
                }
                else
                // else (Key and Value), Add New Value
                {
                    // Write Divider If First Key In New Section
                    if (SectionExists(theSection) == false) WriteDivider();

                    WritePrivateProfileString(theSection, theKey, theValue, m_ConfigFilename);
                }

            if (theUpdateMarked)
            {
                WritePrivateProfileString("ConfigControl", "Updated", System.DateTime.Now.ToString(), m_ConfigFilename);
                WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);
            }

        }

        /// <summary>
        /// An empty section returns every section name, and an empty key returns the section's
        /// keys, each followed by CRLF. Otherwise it returns the value, which is empty when the key
        /// is absent and at most 254 characters. In the list cases, GetSections or GetKeys also
        /// stamp access.
        /// </summary>
        public String GetParameter(String theSection, String theKey, bool theUpdateMarked = true)
        {

            StringBuilder resultString = new StringBuilder(255);
            string[] strings;

            if (theSection.Length <= 0)
            {
                strings = GetSections();
                for (int i = 0; ; i++)
                {
                    if (strings[i] == null) break;
                    resultString.Append(strings[i]);
                    resultString.Append("\r\n");
                }
            }
            else
                if (theKey.Length <= 0)
                {
                    strings = GetKeys(theSection);
                    for (int i = 0; ; i++)
                    {
                        if (strings[i] == null) break;
                        resultString.Append(strings[i]);
                        resultString.Append("\r\n");
                    }
                }
                else
                {
                    GetPrivateProfileString(theSection, theKey, "", resultString, 255, m_ConfigFilename);
                }

            if (theUpdateMarked)
            {
                WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
                WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);
            }

            return resultString.ToString();
        }

        /// <summary>
        /// Each zero closes one name, and n is stepped past it. If the next byte is also zero, the
        /// list has ended. Example: A\0B\0\0 stores A and B and stops at index 4. With no sections,
        /// slot 0 holds an empty string. Each byte becomes one char.
        /// </summary>
        public String[] GetSections()
        {

            StringBuilder founditem;
            byte[] buffer = new byte[64000];
            string[] sectionList = new string[c_ArraySize];

            founditem = new StringBuilder();

            GetPrivateProfileSectionNames(buffer, buffer.Length, m_ConfigFilename);

            int n;

            int key = 0;

            founditem.Clear();
            for (n = 0; ; n++)
            {
                if (buffer[n] == 0)
                {
                    sectionList[key] = founditem.ToString();
                    key++;
                    n++;
                    founditem.Clear();
                }

                if (buffer[n] == 0) break;

                byte b = buffer[n];
                founditem.Append((char)b);
            }

            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return sectionList;
        }


        /// <summary>
        /// Uses the same zero split as GetSections over the section's entries. Example:
        /// k1=v1\0k2=v2\0\0 stores k1 at the zero at index 5, k2 at index 11, and stops at index
        /// 12.
        /// </summary>
        public String[] GetKeys(String theSection)
        {

            StringBuilder founditem;
            byte[] buffer = new byte[64000];
            string[] keyList = new string[c_ArraySize];

            founditem = new StringBuilder();

            GetPrivateProfileSection(theSection, buffer, buffer.Length, m_ConfigFilename);

            int n;

            bool streamKey;
            int key = 0;

            founditem.Clear();
            streamKey = true;
            for (n = 0; ; n++)
            {
                // A zero at the start is an empty section: no key is listed.
                if (buffer[n] == 0 && n > 0)
                {
                    keyList[key] = founditem.ToString();
                    key++;
                    n++;
                    founditem.Clear();
                    streamKey = true;
                }

                if (buffer[n] == 0) break;

                byte b = buffer[n];
                // Only the part before '=' is kept, so each entry of the section yields just its
                // key.
                if (b == '=') streamKey = false;
                if (streamKey) founditem.Append((char)b);

            }

            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return keyList;
        }

        /// <summary>
        /// Resets the cursor, loads all section names and then the first section's keys. Returns
        /// true when that section has at least one key.
        /// </summary>
        public Boolean GetFirstParameter()
        {
            String s;
            bool result;

            Initialize();

            m_SectionList = GetSections();

            if (m_SectionList[0] == null)
            {
                result = false;
            }
            else
            {
                s = m_SectionList[0];
                m_KeyList = GetKeys(s);

                if (m_KeyList[0] == null) result = false;
                else result = true;
            }

            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return result;
        }

        /// <summary>
        /// Past the last key, it moves to the next section, reloads its keys and sets the key index
        /// to zero. Returns false at the end of the sections, and also when the next section has no
        /// keys.
        /// </summary>
        public Boolean GetNextParameter()
        {

            iKey++;

            Boolean result;

            string s = m_KeyList[iKey];

            if (s == null)
            {
                iSection++;
                iKey = 0;
                s = m_SectionList[iSection];

                if (s == null)
                {
                    result = false;
                }
                else
                {
                    m_KeyList = GetKeys(s);

                    if (m_KeyList[0] == null) result = false;
                    else result = true;
                }

            }
            else
            {
                result = true;
            }

            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return result;
        }


        public String GetCurrentSection()
        {

            String result;

            if (null == m_SectionList[iSection]) result = "";
            else result = m_SectionList[iSection];

            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return result;
        }

        /// <summary>
        /// A key found at the cursor is returned at once, before the stamp; only the empty case is
        /// stamped.
        /// </summary>
        public String GetCurrentKey()
        {

            string result;

            if (null == m_KeyList[iKey]) result = "";
            else return m_KeyList[iKey];


            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return result;
        }

        /// <summary>
        /// Fetches the value through GetParameter with marking on, so a present key is stamped
        /// there and again here.
        /// </summary>
        public String GetCurrentValue()
        {

            string result;

            if (null == m_SectionList[iSection]) result = "";
            else
                if (null == m_KeyList[iKey]) result = "";
                else result = GetParameter(m_SectionList[iSection], m_KeyList[iKey]);

            WritePrivateProfileString("ConfigControl", "Accessed", System.DateTime.Now.ToString(), m_ConfigFilename);
            WritePrivateProfileString("ConfigControl", "Application", APP.GetApplicationConfigInfo(), m_ConfigFilename);

            return result;
        }

        /// <summary>
        /// A plain, case-sensitive text search for [name] anywhere in the file, comment lines
        /// included. It reads the whole file, and File.ReadAllText throws when the file is missing.
        /// </summary>
        public Boolean SectionExists(String theSection)
        {

            bool result = false;

            String fileContent;

            string section = "[" + theSection + "]";

            fileContent = File.ReadAllText(m_ConfigFilename);

            if (fileContent.Contains(section)) result = true;
            else result = false;

            return result;
        }

        /// <summary>
        /// Appends a blank line, then ';' followed by theCount-1 copies of theString. The defaults
        /// give an 80-char line; a three-char string with a count of 3 gives 7 chars. A count of 1
        /// or less writes only ';'.
        /// </summary>
        public void WriteDivider(String theString = "-", int theCount = 80)
        {

            String customMessage = "";

            customMessage += "\r\n";

            customMessage += ";";
            for (int i = 0; i < (theCount - 1); i++) customMessage += theString;
            customMessage += "\r\n";

            File.AppendAllText(m_ConfigFilename, customMessage);

        }
    }
}
