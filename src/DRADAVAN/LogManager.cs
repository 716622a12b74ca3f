/*
 * Static helpers for log databases and lookup workbooks opened through OLE DB. One group
 * identifies a log's kind from its table names or copies a template to make an empty log. Another
 * queries the HRD5 contacts table for recent rows and returns their first column as a list. The
 * lookup group finds a station row by service and date, or a frequency or band row by searching
 * each table of the frequency workbook in turn, and copies station values into a log record.
 * Methods taking a ref result string append progress and errors to it, and each lookup opens and
 * closes its own connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DRADAVAN;

namespace DRADAVAN
{
    class LogManager
    {
        private const string c_EmptyLogFilename = "Empty Database (HRD5).mdb";

        /// <summary>
        /// Name of the contacts table; it marks an HRD5 log and is also the table the list queries
        /// read.
        /// </summary>
        private const string c_HRD5_Indicator = "TABLE_HRD_CONTACTS_V01";
        /// <summary>
        /// The form of a date between Access date delimiters, #12/31/2026 23:59:00#.
        /// </summary>
        private const string c_AccessDateFormat = "MM/dd/yyyy HH:mm:ss";
        /// <summary>
        /// Table names that mark the other log kinds; Get_LogType also accepts three further names
        /// for DXLAB.
        /// </summary>
        private const string c_N1MM_Indicator = "DXLOG";
        private const string c_DXLAB_Indicator = "QSOs";
        private const string c_PRIRENIA_Indicator = "QSO_LOG";

        /// <summary>
        /// Deletes any existing target first, so a false result from a missing template leaves no
        /// file at the target. The template path is the config directory joined by plain
        /// concatenation to the Files/EmptyDatabaseHRD5 setting, which is read with an access
        /// stamp.
        /// </summary>
        public static bool Create_EmptyLog_HRD5(string theTargetLogFilename)
        {

            if (File.Exists(theTargetLogFilename)) File.Delete(theTargetLogFilename);

            bool bResult;
            string filename = Globals.ConfigFileDirectory + Globals.ConfigFile.GetParameter("Files", "EmptyDatabaseHRD5");

            if (File.Exists(filename))
            {

                File.Copy(filename, theTargetLogFilename);

                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Failing to open or to close the connection gives ERROR, even after a kind was found.
        /// </summary>
        public static LogType Get_LogType(string theDatabaseFilename)
        {

            LogType result;
            DatabaseError dbError;
            OleDbConnection theConnection = new OleDbConnection();

            dbError = Database.Open_Connection_OLEDB(theConnection, theDatabaseFilename);

            if (dbError == DatabaseError.OK)
            {
                result = Get_LogType(theConnection);

                dbError = Database.Close_Connection_OLEDB(theConnection);

                if (dbError != DatabaseError.OK) result = LogType.ERROR;
            }
            else { result = LogType.ERROR; }

            return result;
        }

        /// <summary>
        /// Every table is checked, and a later match overwrites an earlier one. A database holding
        /// tables of two kinds therefore gets the kind of whichever table is listed last. Names
        /// must match exactly, case included; no match leaves ERROR.
        /// </summary>
        public static LogType Get_LogType(OleDbConnection theConnection)
        {

            ArrayList tableNameList = Database.Get_TableNames(theConnection);

            LogType result = LogType.ERROR;

            foreach (String item in tableNameList)
            {
                switch (item)
                {
                    case c_HRD5_Indicator:
                        // HRD5
                        result = LogType.HRD5;
                        break;
                    case c_N1MM_Indicator:
                        // N1MM_Classic
                        result = LogType.N1MM;
                        break;
                    case c_DXLAB_Indicator:
                    case "QTHs":
                    case "Progress":
                    case "PrintQueue":
                        // DXLab Suite
                        result = LogType.DXLAB;
                        break;
                    case c_PRIRENIA_Indicator:
                        // PRIRENIA Suite
                        result = LogType.PRIRENIA;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled. RestoreDirectory puts the current
        /// directory back afterwards, which matters because IniConfigFile resolves relative names
        /// against it.
        /// </summary>
        public static String Select_Filename()
        {
            String result;

            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.CheckFileExists = true;
            fileDialog.CheckPathExists = true;
            fileDialog.RestoreDirectory = true;

            fileDialog.Title = "Open File: Log";
            fileDialog.Filter = "";
            // Each filter pair is a label and its patterns; the first pair, which is the default,
            // lists three extensions separated by semicolons.
            fileDialog.Filter += "MS Access or ADIF|*.mdb;*.accdb;*.adi";
            fileDialog.Filter += "|ANY File|*.*";

            if (fileDialog.ShowDialog() == DialogResult.OK) result = fileDialog.FileName;
            else result = String.Empty;

            return result;
        }

        /// <summary>
        /// For each column of the station row's table, hands the log record's COL_-prefixed column
        /// and the station column to Database.UpdateMyRow; a station column named CITY pairs with
        /// COL_CITY. If the lookup fails, its error code is returned before the record is touched.
        /// </summary>
        public static DatabaseError UpdateMyStationInfo(ref String theResult, ref DataRow theLogRecord, String theDateTime)
        {

            DatabaseError dbError;
            DataRow stationInfo = null;

            dbError = LogManager.GetStationInfo(ref theResult, ref stationInfo, "HAM", theDateTime);
            if (dbError != DatabaseError.OK)
            {
                theResult = theResult + String.Format("Error Searching Station Information for Date={0}\r\n", theDateTime);
                return dbError;
            }

            theResult = theResult + String.Format("Station Information Record for Date={0}\r\n{1}\r\n", theDateTime, Database.Display_DataRow(ref stationInfo));
            theResult = theResult + String.Format("Log Record Before Update=\r\n{0}\r\n", Database.Display_DataRow(ref theLogRecord));

            DataTable stationTable = stationInfo.Table;
            foreach (DataColumn column in stationTable.Columns)
            {
                String colName = column.ColumnName;
                string newName = "COL_" + colName;
                Database.UpdateMyRow(ref theLogRecord, newName, ref stationInfo, colName);
            }

            theResult = theResult + String.Format("Log Record After Update=\r\n{0}\r\n", Database.Display_DataRow(ref theLogRecord));

            return dbError;
        }

        public static ArrayList Get_NCS_Callsign_List(ref string theResult, string theDatabaseFilename, TimeSpan theTimeSpan)
        {

            String formattedQuery;
            String tableName, columnNames;
            // The cutoff is the current UTC time minus the span, so a two-hour span keeps rows
            // whose COL_TIME_ON is no earlier than two UTC hours ago.
            DateTime offsetTime = DateTime.UtcNow - theTimeSpan;

            tableName = c_HRD5_Indicator;
            columnNames = "COL_NAME, COL_TIME_ON";

            // The cutoff date is written into the SQL in the month-first form that Access date
            // delimiters take on any machine. DISTINCT applies to name and time together, so one
            // name appears once per contact time.
            formattedQuery = String.Format("SELECT DISTINCT {0} FROM {1} WHERE COL_TIME_ON >= #{2}# ORDER BY COL_NAME;", columnNames, tableName, offsetTime.ToString(c_AccessDateFormat, CultureInfo.InvariantCulture));

            // Only the first selected column, COL_NAME here, ends up in the list.
            ArrayList resultList = GetLogItemList(ref theResult, theDatabaseFilename, formattedQuery, theTimeSpan);

            return resultList;
        }

        /// <summary>
        /// Returns COL_CALL values from rows with a non-empty COL_BAND, sorted by call and then
        /// time. A call logged at several times appears once per time.
        /// </summary>
        public static ArrayList Get_NET_Designator_List(ref string theResult, string theDatabaseFilename, TimeSpan theTimeSpan)
        {

            String formattedQuery;
            String tableName, columnNames;
            DateTime offsetTime = DateTime.UtcNow - theTimeSpan;

            tableName = c_HRD5_Indicator;
            columnNames = "COL_CALL, COL_TIME_ON";

            formattedQuery = String.Format("SELECT DISTINCT {0} FROM {1} WHERE COL_TIME_ON >= #{2}# AND (COL_BAND IS NOT NULL AND COL_BAND <> '') ORDER BY {0};", columnNames, tableName, offsetTime.ToString(c_AccessDateFormat, CultureInfo.InvariantCulture));

            ArrayList resultList = GetLogItemList(ref theResult, theDatabaseFilename, formattedQuery, theTimeSpan);

            return resultList;
        }

        /// <summary>
        /// The exact complement of the band filter above: rows whose COL_BAND is null or empty,
        /// with their calls listed newest first.
        /// </summary>
        public static ArrayList Get_OFF_AIR_Activity_List(ref string theResult, string theDatabaseFilename, TimeSpan theTimeSpan)
        {

            String formattedQuery;
            String tableName, columnNames;
            DateTime offsetTime = DateTime.UtcNow - theTimeSpan;

            tableName = c_HRD5_Indicator;
            columnNames = "COL_CALL, COL_TIME_ON";

            formattedQuery = String.Format("SELECT DISTINCT {0} FROM {1} WHERE COL_TIME_ON >= #{2}# AND (COL_BAND IS NULL OR COL_BAND = '') ORDER BY COL_TIME_ON DESC;", columnNames, tableName, offsetTime.ToString(c_AccessDateFormat, CultureInfo.InvariantCulture));

            ArrayList resultList = GetLogItemList(ref theResult, theDatabaseFilename, formattedQuery, theTimeSpan);

            return resultList;
        }

        /// <summary>
        /// Returns column 0 of the first result table. On error it appends the error and the query
        /// to theResult and returns an empty list, so only theResult tells a failure apart from no
        /// rows.
        /// </summary>
        public static ArrayList GetLogItemList(ref string theResult, string theDatabaseFilename, string theQuery, TimeSpan theTimeSpan)
        {

            String resultMessage = "";

            DatabaseError dbError;
            DataSet dataSet = new DataSet("ItemList");
            dbError = Adapter.Load_DataSet_From_Database_Using_Query(ref resultMessage, ref dataSet, theDatabaseFilename, theQuery);

            DataTable dataTable;
            ArrayList resultList;
            if (dbError == DatabaseError.OK)
            {
                dataTable = dataSet.Tables[0];
                resultList = Database.GetListFromDataTable(ref dataTable, 0);
            }
            else
            {
                theResult = theResult + String.Format("{0}, Query={1}\r\n", dbError, theQuery);
                resultList = new ArrayList();
            }

            return resultList;
        }

        /// <summary>
        /// Defaults to StationInformation.xlsx in the config directory and its Location$ sheet; the
        /// brackets keep a name with '$' or spaces as one identifier. A row matches when SERVICE
        /// equals theService and the date lies between BEGIN_DATE and END_DATE, both ends
        /// inclusive.
        /// </summary>
        public static DatabaseError GetStationInfo(ref String theResult, ref DataRow theDataRow, String theService, String theDateTime, String theDatabaseFilename = "", String theDatabaseTableName = "")
        {

            DatabaseError result;

            String filename;

            if (theDatabaseFilename.Length > 0) filename = theDatabaseFilename;
            else filename = Globals.ConfigFileDirectory + "StationInformation.xlsx";

            String tableName;
            if (theDatabaseTableName.Length > 0) tableName = theDatabaseTableName;
            else tableName = "Location$";

            OleDbConnection connection = new OleDbConnection();

            result = Database.Open_Connection_OLEDB(connection, filename);
            if (result != DatabaseError.OK)
            {
                theResult = theResult + String.Format("Unable To Open Database={0}\r\n", filename);
                return result;
            }

            // Parsed with the current culture's date rules; Convert.ToDateTime throws
            // FormatException on text it cannot read.
            DateTime dateItem = Convert.ToDateTime(theDateTime);

            string query = String.Format("SELECT * from {0} WHERE SERVICE = ? AND BEGIN_DATE <= ? AND END_DATE >= ?", "[" + tableName + "]");

            var dataAdapter = new OleDbDataAdapter(query, connection);
            // OLE DB binds ? placeholders by position, not by these names, so the three parameters
            // must stay in placeholder order. The same date fills both bounds.
            dataAdapter.SelectCommand.Parameters.AddWithValue("@Service", theService ?? String.Empty);
            dataAdapter.SelectCommand.Parameters.Add("@BeginDate", OleDbType.Date).Value = dateItem;
            dataAdapter.SelectCommand.Parameters.Add("@EndDate", OleDbType.Date).Value = dateItem;
            var commandBuilder = new OleDbCommandBuilder(dataAdapter);
            var dataSet = new DataSet("StationInformation");
            dataAdapter.Fill(dataSet);

            DataTable dataTable = dataSet.Tables[0];

            // When several rows cover the date, only the first one is used.
            if (dataTable.Rows.Count <= 0)
            {
                theResult = theResult + String.Format("Error Reading Database={0}, Table={1}\r\n  Query={2}\r\n", filename, tableName, query);
                Database.Close_Connection_OLEDB(connection);
                result = DatabaseError.QueryError;
                return result;
            }
            theDataRow = dataTable.Rows[0];
            theResult = theResult + String.Format("Row=\r\n{0}\r\n", Database.Display_DataRow(ref theDataRow));

            result = Database.Close_Connection_OLEDB(connection);
            if (result != DatabaseError.OK)
            {
                theResult = theResult + String.Format("Error Closing Database={0}\r\n", filename);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Returns the Designator of the band row containing the frequency. It returns an empty
        /// string when the row comes back null, and the lookup's error code is not consulted.
        /// </summary>
        public static string GetFrequencyDesignator(ref string theResult, Int64 theFrequencyHz)
        {

            string band;

            DataRow dataRow = null;

            GetFrequencyRecord(ref theResult, ref dataRow, theFrequencyHz);

            if (dataRow == null) band = "";
            else band = dataRow["Designator"].ToString();

            theResult = theResult + String.Format("Freq={0}, Designator={1}\r\n", theFrequencyHz, band);
            return band;
        }
        /// <summary>
        /// Follows the same pattern over GetBandRecord and returns the Mode column.
        /// </summary>
        public static string GetDialMode(ref string theResult, string theBandDesignator)
        {

            string mode;

            DataRow dataRow = null;

            GetBandRecord(ref theResult, ref dataRow, theBandDesignator);

            if (dataRow == null) mode = "";
            else mode = dataRow["Mode"].ToString();

            theResult = theResult + String.Format("Mode={0}, BandDesignator={1}\r\n", mode, theBandDesignator);
            return mode;
        }

        /// <summary>
        /// Takes the first non-empty of DialFrequency, CenterFrequency and LowerFrequency; a DBNull
        /// cell gives empty text and falls through. Example: DialFrequency empty and
        /// CenterFrequency 1000 returns "1000".
        /// </summary>
        public static string GetDialFrequency(ref string theResult, string theBandDesignator)
        {

            String frequency;

            DataRow dataRow = null;

            GetBandRecord(ref theResult, ref dataRow, theBandDesignator);

            if (dataRow == null) frequency = "";
            else
            {
                frequency = dataRow["DialFrequency"].ToString();
                if (frequency.Length <= 0)
                {
                    frequency = dataRow["CenterFrequency"].ToString();
                    if (frequency.Length <= 0)
                    {
                        frequency = dataRow["LowerFrequency"].ToString();
                        if (frequency.Length <= 0)
                        {
                            frequency = "";
                        }
                    }
                }
            }

            theResult = theResult + String.Format("Freq={0}, BandDesignator={1}\r\n", frequency, theBandDesignator);
            return frequency;
        }

        /// <summary>
        /// Searches the workbook's tables in listed order and takes the first row of the first
        /// table that matches. The Files/FrequencyConfigFile setting is read, with an access stamp,
        /// even when theDatabaseFilename overrides it.
        /// </summary>
        public static DatabaseError GetFrequencyRecord(ref String theResult, ref DataRow theDataRow, Int64 theFrequencyHz, String theDatabaseFilename = "")
        {

            DatabaseError result;

            String configFilename;
            configFilename = Globals.ConfigFile.GetParameter("Files", "FrequencyConfigFile");

            String filename;
            if (theDatabaseFilename.Length > 0) filename = theDatabaseFilename;
            else filename = Globals.ConfigFileDirectory + configFilename;

            OleDbConnection connection = new OleDbConnection();

            result = Database.Open_Connection_OLEDB(connection, filename);
            if (result != DatabaseError.OK)
            {
                theResult = theResult + String.Format("Unable To Open Database={0}\r\n", filename);
                return result;
            }

            ArrayList tableNames = Database.Get_TableNames(connection);

            foreach (string tableName in tableNames)
            {

                String query;
                // The range is half-open: with rows 900 to 1000 and 1000 to 1100, a frequency of
                // 1000 matches only the second. The Int64 goes into the SQL as a number literal.
                query = String.Format("SELECT * from {0} WHERE LowerFrequency <= {1} AND UpperFrequency > {1}", "[" + tableName + "]", theFrequencyHz);

                var dataAdapter = new OleDbDataAdapter(query, connection);
                var commandBuilder = new OleDbCommandBuilder(dataAdapter);
                var dataSet = new DataSet("FrequencyInformation");
                int numberOfRows = dataAdapter.Fill(dataSet);

                if (numberOfRows > 0)
                {
                    DataTable dataTable = dataSet.Tables[0];

                    if (dataTable.Rows.Count <= 0)
                    {
                        theResult = theResult + String.Format("Error Reading Database={0}, Table={1}\r\n  Query={2}\r\n", filename, tableName, query);
                        result = DatabaseError.QueryError;
                        return result;
                    }
                    theDataRow = dataTable.Rows[0];
                    theResult = theResult + String.Format("Row=\r\n{0}\r\n", Database.Display_DataRow(ref theDataRow));

                    result = Database.Close_Connection_OLEDB(connection);
                    if (result != DatabaseError.OK)
                    {
                        theResult = theResult + String.Format("Error Closing Database={0}\r\n", filename);
                        return result;
                    }
                    return result;
                }
            }

            // Also returned when no sheet matches.
            Database.Close_Connection_OLEDB(connection);
            // A null row is how GetFrequencyDesignator detects that nothing matched.
            theDataRow = null;
            result = DatabaseError.UnknownError;
            return result;
        }

        /// <summary>
        /// Uses the same table-by-table search as GetFrequencyRecord, matching Designator through a
        /// positional parameter; a null designator is sent as an empty string.
        /// </summary>
        public static DatabaseError GetBandRecord(ref String theResult, ref DataRow theDataRow, string theBandDesignator, String theDatabaseFilename = "")
        {

            DatabaseError result;

            String configFilename;
            configFilename = Globals.ConfigFile.GetParameter("Files", "FrequencyConfigFile");

            String filename;
            if (theDatabaseFilename.Length > 0) filename = theDatabaseFilename;
            else filename = Globals.ConfigFileDirectory + configFilename;

            OleDbConnection connection = new OleDbConnection();

            result = Database.Open_Connection_OLEDB(connection, filename);
            if (result != DatabaseError.OK)
            {
                theResult = theResult + String.Format("Unable To Open Database={0}\r\n", filename);
                return result;
            }

            ArrayList tableNames = Database.Get_TableNames(connection);

            foreach (string tableName in tableNames)
            {

                String query;
                query = String.Format("SELECT * from {0} WHERE Designator = ? ", "[" + tableName + "]");

                var dataAdapter = new OleDbDataAdapter(query, connection);
                dataAdapter.SelectCommand.Parameters.AddWithValue("@Designator", theBandDesignator ?? String.Empty);
                var commandBuilder = new OleDbCommandBuilder(dataAdapter);
                var dataSet = new DataSet("FrequencyInformation");
                int numberOfRows = dataAdapter.Fill(dataSet);

                if (numberOfRows > 0)
                {
                    DataTable dataTable = dataSet.Tables[0];

                    if (dataTable.Rows.Count <= 0)
                    {
                        theResult = theResult + String.Format("Error Reading Database={0}, Table={1}\r\n  Query={2}\r\n", filename, tableName, query);
                        result = DatabaseError.QueryError;
                        return result;
                    }
                    theDataRow = dataTable.Rows[0];
                    theResult = theResult + String.Format("Row=\r\n{0}\r\n", Database.Display_DataRow(ref theDataRow));

                    result = Database.Close_Connection_OLEDB(connection);
                    if (result != DatabaseError.OK)
                    {
                        theResult = theResult + String.Format("Error Closing Database={0}\r\n", filename);
                        return result;
                    }
                    return result;
                }
            }

            Database.Close_Connection_OLEDB(connection);
            theDataRow = null;
            result = DatabaseError.UnknownError;
            return result;
        }

        /// <summary>
        /// Treats thePattern as a regular expression, case ignored, followed by optional spaces, an
        /// optional '=' and digits. Returns the first digit run inside the first match, so ("Count
        /// = 12 items", "count") gives "12" and "ch2" in "ch2=5" gives "2". With no match it
        /// returns the empty string.
        /// </summary>
        public static string ParseQuantity(string theString, string thePattern)
        {

            string patternString = thePattern + @"\s*=?\s*\d+";
            Match m = Regex.Match(theString, patternString, RegexOptions.IgnoreCase);
            if (m.Length > 0)
            {
                Match m2 = Regex.Match(m.Value, @"\d+", RegexOptions.IgnoreCase);
                return m2.Value;
            }
            else
            {
                return m.Value;
            }
        }

        /// <summary>
        /// Every member is static, so an instance carries no state.
        /// </summary>
        public LogManager()
        {
            // Constructor...
        }

    } // End Of Class
} // End Of Name Space
