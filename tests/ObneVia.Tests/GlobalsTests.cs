/*
 * Checks the path and config helpers of Globals against files written into a per-test working
 * folder, which Dispose releases after each test.
 */
using System;
using System.IO;
using DRADAVAN;
using Xunit;

namespace ObneVia.Tests
{
    public class GlobalsTests : IDisposable
    {
        private readonly WorkingFolder m_Folder = new WorkingFolder(false);

        public void Dispose()
        {
            m_Folder.Dispose();
        }

        [Fact]
        public void FindFileLooksInTheFolderThenBelowThenAboveWithinItsLimit()
        {
            // aStart is a subfolder of the working folder and aBelow is one level under it, so the
            // files placed around them test searching downward, upward and in both directions.
            string aStart = m_Folder.PathOf("a"), aBelow = Path.Combine(aStart, "b");
            Directory.CreateDirectory(aBelow);
            File.WriteAllText(Path.Combine(aBelow, "Both.ini"), "");
            File.WriteAllText(Path.Combine(aBelow, "Below.ini"), "");
            File.WriteAllText(m_Folder.PathOf("Above.ini"), "");
            File.WriteAllText(m_Folder.PathOf("Both.ini"), "");

            Assert.Equal(aBelow + @"\Below.ini", Globals.FindFile("Below.ini", aStart));
            Assert.Equal(m_Folder.m_Folder + @"\Above.ini", Globals.FindFile("Above.ini", aStart));
            // Both.ini exists both below aStart and above it, and the copy below wins. A limit of
            // 1 in the fifth argument leaves Below.ini unfound, and with no start folder the file
            // in the working folder is still found.
            Assert.Equal(aBelow + @"\Both.ini", Globals.FindFile("Both.ini", aStart));
            Assert.Equal(aBelow + @"\Both.ini", Globals.FindFile("Both.ini", aBelow));
            Assert.Equal("", Globals.FindFile("Below.ini", aStart, "", "", 1));
            Assert.Equal(m_Folder.m_Folder + @"\Above.ini", Globals.FindFile("Above.ini"));
        }

        [Fact]
        public void CreateConfigAndHelpFilesOnlyWhenMissing()
        {
            // Help.htm is written first to show that CreateHelpFile leaves an existing file
            // untouched, while the absent Config.ini is created holding only its section header.
            File.WriteAllText(m_Folder.PathOf("Help.htm"), "mine");
            Globals.CreateConfigFile();
            Globals.CreateHelpFile();

            Assert.Equal("[Config]\r\n", File.ReadAllText(m_Folder.PathOf("Config.ini")));
            Assert.Equal("mine", File.ReadAllText(m_Folder.PathOf("Help.htm")));
            Assert.Equal(m_Folder.m_Folder + @"\", Globals.ConfigFileDirectory);
        }

        [Fact]
        public void GetParentDirectoryWalksUpTheGivenLevels()
        {
            // Levels default to one. Two levels from C:\a\b give the drive with no trailing
            // backslash, more levels than the path has give an empty string, and zero returns the
            // path unchanged.
            Assert.Equal(@"C:\a", Globals.GetParentDirectory(@"C:\a\b"));
            Assert.Equal("C:", Globals.GetParentDirectory(@"C:\a\b", 2));
            Assert.Equal("", Globals.GetParentDirectory(@"C:\a\b", 4));
            Assert.Equal(@"C:\a\b", Globals.GetParentDirectory(@"C:\a\b", 0));
        }
    }
}
