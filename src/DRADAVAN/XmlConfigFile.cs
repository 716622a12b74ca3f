using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace DRADAVAN
{
    /// <summary>
    /// The settings table as an XML file of sections holding key/value pairs, with the public
    /// behaviour of IniConfigFile. Section and key names match without regard to case. Changes
    /// stay in memory until Save.
    /// </summary>
    public class XmlConfigFile
    {
        public const string c_DefaultFilename = "Config.xml";

        private const string c_Root = "Config";
        private const string c_Section = "Section";
        private const string c_Key = "Key";
        private const string c_Name = "Name";

        private string m_Filename;
        private XDocument m_Document;

        // The walk over every parameter: one entry per key, or one with an empty key for a
        // section that has none.
        private List<string[]> m_Parameters = new List<string[]>();
        private int m_Current;

        public XmlConfigFile()
        {
            m_Filename = "";
            m_Document = new XDocument(new XElement(c_Root));
        }

        public XmlConfigFile(string theFilename)
        {
            m_Filename = theFilename;
            m_Document = new XDocument(new XElement(c_Root));
        }

        public string Filename { get { return m_Filename; } set { m_Filename = value; } }

        /// <summary>
        /// Creates the default file, Config.xml in the config file directory.
        /// </summary>
        public void Create()
        {
            Create(Globals.ConfigFileDirectory + c_DefaultFilename);
        }

        /// <summary>
        /// Takes theFilename as the table's file: an existing file is loaded, a missing one is
        /// written with an empty table.
        /// </summary>
        public void Create(string theFilename)
        {
            m_Filename = theFilename;
            if (File.Exists(m_Filename))
            {
                Load();
            }
            else
            {
                m_Document = new XDocument(new XElement(c_Root));
                Save();
            }
        }

        /// <summary>
        /// Reads the file; a missing file gives an empty table.
        /// </summary>
        public void Load()
        {
            m_Document = File.Exists(m_Filename) ? XDocument.Load(m_Filename) : new XDocument(new XElement(c_Root));
        }

        public void Save()
        {
            m_Document.Save(m_Filename);
        }

        /// <summary>
        /// An empty section lists the sections and an empty key lists the keys of the section, one
        /// per line ending in CRLF; else the value, or "" when there is none.
        /// </summary>
        public string GetParameter(string theSection, string theKey)
        {
            StringBuilder aResult = new StringBuilder();

            if (theSection.Length <= 0)
            {
                foreach (string aSection in Names(m_Document.Root)) aResult.Append(aSection + "\r\n");
            }
            else if (theKey.Length <= 0)
            {
                foreach (string aKey in Names(Find(m_Document.Root, c_Section, theSection))) aResult.Append(aKey + "\r\n");
            }
            else
            {
                XElement aKeyElement = Find(Find(m_Document.Root, c_Section, theSection), c_Key, theKey);
                if (aKeyElement != null) aResult.Append(aKeyElement.Value);
            }
            return aResult.ToString();
        }

        /// <summary>
        /// An empty key deletes the whole section and an empty value deletes the key.
        /// </summary>
        public void SetParameter(string theSection, string theKey, string theValue)
        {
            XElement aSection = Find(m_Document.Root, c_Section, theSection);

            if (theKey.Length <= 0)
            {
                if (aSection != null) aSection.Remove();
            }
            else if (theValue.Length <= 0)
            {
                XElement aKey = Find(aSection, c_Key, theKey);
                if (aKey != null) aKey.Remove();
            }
            else
            {
                if (aSection == null)
                {
                    aSection = new XElement(c_Section, new XAttribute(c_Name, theSection));
                    m_Document.Root.Add(aSection);
                }
                XElement aKey = Find(aSection, c_Key, theKey);
                if (aKey == null)
                {
                    aKey = new XElement(c_Key, new XAttribute(c_Name, theKey));
                    aSection.Add(aKey);
                }
                aKey.Value = theValue;
            }
        }

        /// <summary>
        /// The section names, ended by a null entry.
        /// </summary>
        public string[] GetSections()
        {
            List<string> aSections = Names(m_Document.Root);
            aSections.Add(null);
            return aSections.ToArray();
        }

        /// <summary>
        /// The keys of the section, ended by a null entry.
        /// </summary>
        public string[] GetKeys(string theSection)
        {
            List<string> aKeys = Names(Find(m_Document.Root, c_Section, theSection));
            aKeys.Add(null);
            return aKeys.ToArray();
        }

        //==========================================================
        // Walk over every parameter
        //==========================================================
        public bool GetFirstParameter()
        {
            m_Parameters.Clear();
            m_Current = 0;
            foreach (XElement aSection in m_Document.Root.Elements(c_Section))
            {
                string aSectionName = (string)aSection.Attribute(c_Name);
                List<string> aKeys = Names(aSection);
                if (aKeys.Count == 0) m_Parameters.Add(new string[] { aSectionName, "" });
                foreach (string aKey in aKeys) m_Parameters.Add(new string[] { aSectionName, aKey });
            }
            return m_Parameters.Count > 0;
        }

        public bool GetNextParameter()
        {
            m_Current++;
            return m_Current < m_Parameters.Count;
        }

        public string GetCurrentSection()
        {
            return m_Current < m_Parameters.Count ? m_Parameters[m_Current][0] : "";
        }

        public string GetCurrentKey()
        {
            return m_Current < m_Parameters.Count ? m_Parameters[m_Current][1] : "";
        }

        public string GetCurrentValue()
        {
            if (GetCurrentKey().Length <= 0) return "";
            return GetParameter(GetCurrentSection(), GetCurrentKey());
        }

        //==========================================================
        // Elements named by their Name attribute
        //==========================================================
        private static XElement Find(XElement theParent, string theElement, string theName)
        {
            if (theParent == null) return null;
            foreach (XElement aChild in theParent.Elements(theElement))
            {
                if (string.Equals((string)aChild.Attribute(c_Name), theName, StringComparison.OrdinalIgnoreCase)) return aChild;
            }
            return null;
        }

        private static List<string> Names(XElement theParent)
        {
            List<string> aNames = new List<string>();
            if (theParent == null) return aNames;
            foreach (XElement aChild in theParent.Elements())
            {
                aNames.Add((string)aChild.Attribute(c_Name));
            }
            return aNames;
        }
    }
}
