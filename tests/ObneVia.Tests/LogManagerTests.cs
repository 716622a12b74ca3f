/*
 * Exercises LogManager on Access databases and Excel workbooks opened through OLE DB. The
 * constructor copies the data files into the working folder and points the config at the HRD5
 * template and the frequency workbook. Each test then builds logs or adds rows through Schema and
 * Run before checking log type detection, contact lists for a time span, station information
 * lookups, band and frequency tables, quantity parsing and file selection. The SystemData alias
 * supplies the DataRow and DataTable types that the lookups return.
 */
extern alias SystemData;
using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using DRADAVAN;
using SystemData::System.Data;
using Xunit;

namespace ObneVia.Tests
{
    public class LogManagerTests : IDisposable
    {
        private readonly WorkingFolder m_Folder = new WorkingFolder();

        public LogManagerTests()
        {
            // Copies every file from the repository's src/ObneVia/Data folder, so the tests work
            // on copies and can add rows freely.
            foreach (string aFile in Directory.GetFiles(Path.Combine(WorkingFolder.c_RepositoryFolder, "src", "ObneVia", "Data")))
                File.Copy(aFile, m_Folder.PathOf(Path.GetFileName(aFile)));
            // These keys decide which template Create_EmptyLog_HRD5 copies and which workbook the
            // band and frequency lookups open. A test can later repoint a key, as the first test
            // does to force a failure.
            Globals.ConfigFile.SetParameter("Files", "EmptyDatabaseHRD5", "Empty Database (HRD5).mdb");
            Globals.ConfigFile.SetParameter("Files", "FrequencyConfigFile", "Frequencies.xlsx");
        }

        public void Dispose()
        {
            m_Folder.Dispose();
        }

        /// <summary>
        /// Opens the database or workbook over OLE DB and runs each statement in order. It fails
        /// the test at the first statement not reporting OK, then closes the connection.
        /// </summary>
        private static void Run(string theFile, params string[] theStatements)
        {
            using (var aConnection = new OleDbConnection())
            {
                Assert.Equal(DatabaseError.OK, Database.Open_Connection_OLEDB(aConnection, theFile));
                foreach (string aStatement in theStatements) Assert.Equal(DatabaseError.OK, Schema.SQL_Command(aConnection, aStatement));
                Database.Close_Connection_OLEDB(aConnection);
            }
        }

        /// <summary>
        /// Builds an empty database whose only added table is theTable. Get_LogType tells log kinds
        /// apart by table name, so the name alone picks the expected type.
        /// </summary>
        private string MakeLog(string theName, string theTable)
        {
            string aFile = m_Folder.PathOf(theName), aResult = "";
            Schema.Create_EmptyDatabase(ref aResult, aFile);
            Run(aFile, "CREATE TABLE " + theTable + " (ID LONG)");
            return aFile;
        }

        [Fact]
        public void TellsTheLogTypeAndCreatesAnEmptyLog()
        {
            string aLog = m_Folder.PathOf("Contest.mdb");
            // A file holding plain text stands for an existing log, showing that
            // Create_EmptyLog_HRD5 replaces it with a readable HRD5 database.
            File.WriteAllText(aLog, "old log");
            Assert.True(LogManager.Create_EmptyLog_HRD5(aLog));
            Assert.Equal(LogType.HRD5, LogManager.Get_LogType(aLog));
            // DXLOG marks N1MM, PrintQueue marks DXLab and QSO_LOG marks Prirenia. An unknown
            // table and a missing file both give ERROR.
            Assert.Equal(LogType.N1MM, LogManager.Get_LogType(MakeLog("N1MM.mdb", "DXLOG")));
            Assert.Equal(LogType.DXLAB, LogManager.Get_LogType(MakeLog("DXLab.mdb", "PrintQueue")));
            Assert.Equal(LogType.PRIRENIA, LogManager.Get_LogType(MakeLog("Prirenia.accdb", "QSO_LOG")));
            Assert.Equal(LogType.ERROR, LogManager.Get_LogType(MakeLog("Other.mdb", "Contacts")));
            Assert.Equal(LogType.ERROR, LogManager.Get_LogType(m_Folder.PathOf("Missing.mdb")));

            // With the template key pointing to no file, creation fails, and afterwards no file is
            // left at aLog, not even the earlier one.
            Globals.ConfigFile.SetParameter("Files", "EmptyDatabaseHRD5", "Missing Template.mdb");
            Assert.False(LogManager.Create_EmptyLog_HRD5(aLog));
            Assert.False(File.Exists(aLog));
        }

        [Fact]
        public void ListsTheContactsOfTheLastTimeSpan()
        {
            string aLog = m_Folder.PathOf("Net.mdb"), aResult = "";
            LogManager.Create_EmptyLog_HRD5(aLog);
            // Times are taken from UtcNow, so the two-hour span below contains every contact
            // except DL9ZZZ, which is five hours back.
            DateTime aNow = DateTime.UtcNow;
            string aInsert = "INSERT INTO TABLE_HRD_CONTACTS_V01 (COL_PRIMARY_KEY, COL_CALL, COL_NAME, COL_TIME_ON, COL_BAND) VALUES ({0}, '{1}', '{2}', #{3}#, {4})";
            // The bands differ on purpose: two contacts have '20m' or '40m', N0NET has an empty
            // band and KB1OFF has a NULL band.
            Run(aLog,
                string.Format(aInsert, 1, "K1ABC", "Alice", aNow.AddMinutes(-30), "'20m'"),
                string.Format(aInsert, 2, "W1AW", "Hiram", aNow.AddMinutes(-60), "'40m'"),
                string.Format(aInsert, 3, "N0NET", "Net Control", aNow.AddMinutes(-10), "''"),
                string.Format(aInsert, 4, "DL9ZZZ", "Dieter", aNow.AddHours(-5), "'20m'"),
                string.Format(aInsert, 5, "KB1OFF", "Off Air", aNow.AddMinutes(-20), "NULL"));
            TimeSpan aSpan = TimeSpan.FromHours(2);

            // The NCS list returns names within the span, and the net designator list returns
            // calls that have a band. The off-air list returns calls whose band is empty or NULL,
            // so an empty string and NULL count alike.
            Assert.Equal(new[] { "Alice", "Hiram", "Net Control", "Off Air" }, LogManager.Get_NCS_Callsign_List(ref aResult, aLog, aSpan).Cast<string>());
            Assert.Equal(new[] { "K1ABC", "W1AW" }, LogManager.Get_NET_Designator_List(ref aResult, aLog, aSpan).Cast<string>());
            Assert.Equal(new[] { "N0NET", "KB1OFF" }, LogManager.Get_OFF_AIR_Activity_List(ref aResult, aLog, aSpan).Cast<string>());
            System.Globalization.CultureInfo aCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Running under de-DE checks that the span query does not depend on the thread
            // culture's date format. The finally block restores the culture so that later code is
            // unaffected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(new[] { "K1ABC", "W1AW" }, LogManager.Get_NET_Designator_List(ref aResult, aLog, aSpan).Cast<string>());
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = aCulture;
            }
            // aResult stays empty while queries succeed. A missing log returns an empty list and
            // leaves the failing query text in aResult.
            Assert.Equal("", aResult);
            Assert.Empty(LogManager.Get_NCS_Callsign_List(ref aResult, m_Folder.PathOf("Missing.mdb"), aSpan));
            Assert.Contains(", Query=SELECT DISTINCT COL_NAME, COL_TIME_ON", aResult);
        }

        [Fact]
        public void FindsAndCopiesTheStationInformationOfADate()
        {
            // Adds one HAM row covering the 1990s and one SWL row covering a wide range, alongside
            // the rows already in the copied workbook.
            Run(m_Folder.PathOf("StationInformation.xlsx"),
                "INSERT INTO [Location$] (SERVICE, BEGIN_DATE, END_DATE, STATION_CALLSIGN, MY_GRIDSQUARE) VALUES ('HAM', '1990-01-01 00:00:00', '1999-12-31 00:00:00', 'N0OLD', 'EM10')",
                "INSERT INTO [Location$] (SERVICE, BEGIN_DATE, END_DATE, STATION_CALLSIGN) VALUES ('SWL', '1985-01-01 00:00:00', '2099-12-31 00:00:00', 'SWL-1')");
            string aResult = "";
            DataRow aStation = null;
            // A date inside the HAM range picks N0OLD, and a later date picks a HAM row from the
            // copied workbook. A date before any HAM row fails with QueryError even though the SWL
            // row covers it, so the service must match.
            Assert.Equal(DatabaseError.OK, LogManager.GetStationInfo(ref aResult, ref aStation, "HAM", "1995-06-01"));
            Assert.Equal("N0OLD", aStation["STATION_CALLSIGN"]);
            Assert.Equal(DatabaseError.OK, LogManager.GetStationInfo(ref aResult, ref aStation, "HAM", "2026-12-13"));
            Assert.Equal("N0CALL", aStation["STATION_CALLSIGN"]);
            Assert.Equal(DatabaseError.QueryError, LogManager.GetStationInfo(ref aResult, ref aStation, "HAM", "1985-06-01"));

            string aLog = m_Folder.PathOf("Station.mdb");
            LogManager.Create_EmptyLog_HRD5(aLog);
            DataTable aContacts = null;
            // A new row from the empty HRD5 contacts table gives UpdateMyStationInfo a record with
            // the log's COL_ columns to fill.
            Adapter.Load_DataTable(ref aResult, ref aContacts, aLog, Globals.c_HRD5_QSO_TABLE);
            DataRow aRecord = aContacts.NewRow();
            aRecord["COL_CALL"] = "K1ABC";
            aResult = "";
            Assert.Equal(DatabaseError.OK, LogManager.UpdateMyStationInfo(ref aResult, ref aRecord, "2026-12-13"));
            // The call stays as set, while station callsign, grid, city, state and country come
            // from the station row for the date. The operator field takes the station callsign
            // too.
            Assert.Equal(new object[] { "K1ABC", "N0CALL", "N0CALL", "FN31pr", "Newington", "CT", "United States" },
                         new[] { "CALL", "STATION_CALLSIGN", "OPERATOR", "MY_GRIDSQUARE", "MY_CITY", "MY_STATE", "MY_COUNTRY" }.Select(theField => aRecord["COL_" + theField]));
            Assert.Contains("Log Record After Update=\r\n", aResult);

            // aResult is cleared so the check sees only the failure message, which is appended as
            // the last line.
            aResult = "";
            Assert.Equal(DatabaseError.QueryError, LogManager.UpdateMyStationInfo(ref aResult, ref aRecord, "1985-06-01"));
            Assert.EndsWith("Error Searching Station Information for Date=1985-06-01\r\n", aResult);
        }

        [Fact]
        public void LooksUpBandsAndFrequencies()
        {
            string aResult = "";
            // Frequencies are whole hertz. 7000000, at the lower edge of 40m, maps to that band,
            // while 14350000 maps to no band and gives an empty string.
            Assert.Equal("20m", LogManager.GetFrequencyDesignator(ref aResult, 14074000));
            Assert.Equal("40m", LogManager.GetFrequencyDesignator(ref aResult, 7000000));
            Assert.Equal("", LogManager.GetFrequencyDesignator(ref aResult, 14350000));
            Assert.Equal("LSB", LogManager.GetDialMode(ref aResult, "40m"));
            Assert.Equal("", LogManager.GetDialMode(ref aResult, "99m"));
            // Dial frequencies come back as strings of hertz. An unknown band gives an empty
            // string here, just as it does for the dial mode.
            Assert.Equal("14074000", LogManager.GetDialFrequency(ref aResult, "20m"));
            Assert.Equal("5357000", LogManager.GetDialFrequency(ref aResult, "60m"));
            Assert.Equal("144000000", LogManager.GetDialFrequency(ref aResult, "2m"));
            Assert.Equal("", LogManager.GetDialFrequency(ref aResult, "99m"));

            DataRow aRow = null;
            Assert.Equal(DatabaseError.OK, LogManager.GetFrequencyRecord(ref aResult, ref aRow, 50313000));
            Assert.Equal("6m", aRow["Designator"]);
            // A frequency in no band yields UnknownError and sets the row to null. A missing
            // workbook passed as the last argument yields ExceptionOccurred instead.
            Assert.Equal(DatabaseError.UnknownError, LogManager.GetFrequencyRecord(ref aResult, ref aRow, 1));
            Assert.Null(aRow);
            Assert.Equal(DatabaseError.OK, LogManager.GetBandRecord(ref aResult, ref aRow, "15m"));
            Assert.Equal(21450000.0, aRow["UpperFrequency"]);
            Assert.Equal(DatabaseError.UnknownError, LogManager.GetBandRecord(ref aResult, ref aRow, "99m"));
            Assert.Equal(DatabaseError.ExceptionOccurred, LogManager.GetBandRecord(ref aResult, ref aRow, "15m", m_Folder.PathOf("Missing.xlsx")));
        }

        [Fact]
        public void ParsesQuantitiesAndSelectsALogFile()
        {
            // The name is matched as a regular expression, and the number after the match is
            // returned. qso\b skips "qsos", so the second count, 7, is taken, and no match gives
            // an empty string.
            Assert.Equal("12", LogManager.ParseQuantity("QSO=12 more", "QSO"));
            Assert.Equal("7", LogManager.ParseQuantity("Total qsos 9, qso 7", "qso\\b"));
            Assert.Equal("", LogManager.ParseQuantity("no count here", "QSO"));

            string aLog = m_Folder.PathOf("Empty Database (HRD5).mdb");
            // Select_Filename returns the path chosen through WorkingFolder.ChooseFile, and an
            // empty string when none is chosen.
            WorkingFolder.ChooseFile(aLog);
            Assert.Equal(aLog, LogManager.Select_Filename());
            WorkingFolder.ChooseFile(null);
            Assert.Equal("", LogManager.Select_Filename());
        }
    }
}
