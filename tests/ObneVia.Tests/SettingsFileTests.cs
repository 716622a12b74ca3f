/*
 * Tests IniConfigFile against a Test.ini in a fresh working folder. It covers setting, reading and
 * deleting keys and sections, listing and walking them, and the layout and ConfigControl entries
 * written to the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRADAVAN;
using Xunit;

namespace ObneVia.Tests
{
    public class SettingsFileTests : IDisposable
    {
        private readonly WorkingFolder m_Folder = new WorkingFolder();
        private readonly IniConfigFile m_Settings;

        public SettingsFileTests()
        {
            m_Settings = new IniConfigFile(m_Folder.PathOf("Test.ini"));
        }

        public void Dispose()
        {
            m_Folder.Dispose();
        }

        [Fact]
        public void SetGetAndDeleteKeysAndSections()
        {
            m_Settings.SetParameter("Radio", "Model", "IC-7300");
            m_Settings.SetParameter("Radio", "Band", "20m");
            Assert.Equal("IC-7300", m_Settings.GetParameter("Radio", "Model"));

            m_Settings.SetParameter("Radio", "Long", new string('x', 300));
            // Values are cut to 254 characters, so 300 x's read back as 254.
            Assert.Equal(new string('x', 254), m_Settings.GetParameter("Radio", "Long"));

            m_Settings.SetParameter("Radio", "Model", "");
            Assert.Equal("", m_Settings.GetParameter("Radio", "Model"));
            Assert.Equal("20m", m_Settings.GetParameter("Radio", "Band"));

            // An empty key removes the whole section, so its former keys read back as empty.
            m_Settings.SetParameter("Radio", "", "");
            Assert.DoesNotContain("Radio", m_Settings.GetSections());
            Assert.Equal("", m_Settings.GetParameter("Radio", "Band"));
        }

        [Fact]
        public void ListsSectionsAndKeysAndWalksAllParameters()
        {
            m_Settings.SetParameter("A", "k1", "v1");
            m_Settings.SetParameter("B", "k3", "v3");
            m_Settings.SetParameter("A", "k2", "v2");

            // An empty section and key list every section name, each followed by CRLF, with the
            // automatic ConfigControl first. An empty key alone lists that section's keys.
            Assert.Equal("ConfigControl\r\nA\r\nB\r\n", m_Settings.GetParameter("", ""));
            Assert.Equal("k1\r\nk2\r\n", m_Settings.GetParameter("A", ""));
            // GetKeys ends its list with null, and an unknown section gives null as its first
            // entry.
            Assert.Equal(new[] { "k3", null }, m_Settings.GetKeys("B").Take(2));
            Assert.Null(m_Settings.GetKeys("None")[0]);

            var aWalk = new List<string>();
            // GetFirstParameter and GetNextParameter move a cursor over every entry and return
            // false once none is left. The GetCurrent methods read the entry under the cursor.
            for (bool aFound = m_Settings.GetFirstParameter(); aFound; aFound = m_Settings.GetNextParameter())
            {
                aWalk.Add(m_Settings.GetCurrentSection() + "/" + m_Settings.GetCurrentKey() + "=" + m_Settings.GetCurrentValue());
            }
            // The ConfigControl values change over time, so only their names and order are
            // compared.
            Assert.Equal(new[] { "ConfigControl/Application", "ConfigControl/Created", "ConfigControl/Updated", "ConfigControl/Accessed" },
                         aWalk.Take(4).Select(theEntry => theEntry.Substring(0, theEntry.IndexOf('='))));
            Assert.Equal(new[] { "A/k1=v1", "A/k2=v2", "B/k3=v3" }, aWalk.Skip(4));
        }

        [Fact]
        public void NewSectionsGetDividersAndChangesAreMarked()
        {
            string aDivider = ";" + new string('-', 79);
            m_Settings.SetParameter("ConfigControl", "Updated", "never", false);
            m_Settings.SetParameter("ConfigControl", "Accessed", "never", false);
            m_Settings.SetParameter("Options", "Editor", "notepad");
            // The Options write changed Updated but not Accessed, and this read passes false so it
            // marks nothing. The default read of Updated on the next line does mark Accessed,
            // which is why Accessed is no longer never afterwards.
            Assert.Equal("never", m_Settings.GetParameter("ConfigControl", "Accessed", false));
            Assert.NotEqual("never", m_Settings.GetParameter("ConfigControl", "Updated"));
            Assert.NotEqual("never", m_Settings.GetParameter("ConfigControl", "Accessed", false));
            Assert.StartsWith("ConfigControl " + APP.GetApplicationConfigInfo(), "ConfigControl " + m_Settings.GetParameter("ConfigControl", "Application", false));

            string[] aLines = File.ReadAllLines(m_Settings.ConfigFilename);
            // The file opens with an empty line, a divider made of a semicolon and 79 dashes, and
            // the ConfigControl header. Each later section gets the same divider above it.
            Assert.Equal(new[] { "", aDivider, "[ConfigControl]" }, aLines.Take(3));
            Assert.Equal(aDivider, aLines[Array.IndexOf(aLines, "[Options]") - 1]);
            Assert.Contains("; Accesses to Determine Help File Browser or Config File Editor Are Not Marked", aLines);
            // Comment lines in the file are not returned as keys.
            Assert.DoesNotContain(m_Settings.GetKeys("ConfigControl"), theKey => theKey != null && theKey.StartsWith(";"));
        }
    }
}
