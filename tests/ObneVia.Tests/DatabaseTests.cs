/*
 * Drives the DRADAVAN library's Adapter, Database, Schema and SymbolTable classes with xUnit,
 * against database, text, spreadsheet and XML files made inside a WorkingFolder that each test
 * instance owns and disposes. MakeDatabase creates a file through the library itself, then runs
 * CREATE and INSERT statements on an open connection; MakeStationLog and MakeConfig build the two
 * sets of tables most tests start from. Most checks compare the exact text that library calls
 * write into their ref result strings, or the DatabaseError code returned for bad SQL, empty
 * names, missing files or tables and closed connections.
 */
extern alias SystemData;
using System;
using System.Collections;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using DRADAVAN;
using SystemData::System.Data;
using Xunit;

namespace ObneVia.Tests
{
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test and calls Dispose after it, so
        /// each test gets its own folder and the files one test makes never reach another.
        /// </summary>
        private readonly WorkingFolder m_Folder = new WorkingFolder();

        public void Dispose()
        {
            m_Folder.Dispose();
        }

        /// <summary>
        /// A new database file made through the library, holding its tables as given by their
        /// CREATE and INSERT statements.
        /// </summary>
        private string MakeDatabase(string theName, params string[] theStatements)
        {
            // An aResult still empty after Create_EmptyDatabase is taken as proof the file was
            // made; each statement after it must then return OK, so a broken CREATE or INSERT
            // fails here, before any later assertion.
            string aFile = m_Folder.PathOf(theName), aResult = "";
            Schema.Create_EmptyDatabase(ref aResult, aFile);
            Assert.Equal("", aResult);
            using (var aConnection = new OleDbConnection())
            {
                Assert.Equal(DatabaseError.OK, Database.Open_Connection_OLEDB(aConnection, aFile));
                foreach (string aStatement in theStatements) Assert.Equal(DatabaseError.OK, Schema.SQL_Command(aConnection, aStatement));
                Database.Close_Connection_OLEDB(aConnection);
            }
            return aFile;
        }

        private string MakeStationLog()
        {
            // Stations has an ID primary key and three rows; Bands has no key and two rows whose
            // Modes lists are written with and without a space after the comma, and
            // GetListFromDataTable must split both.
            return MakeDatabase("Stations.mdb",
                "CREATE TABLE Stations (ID LONG PRIMARY KEY, Callsign TEXT(20), Grid TEXT(10))",
                "INSERT INTO Stations VALUES (1, 'W1AW', 'FN31')",
                "INSERT INTO Stations VALUES (2, 'K1ABC', 'FN32')",
                "INSERT INTO Stations VALUES (3, 'DL9ZZZ', 'JO43')",
                "CREATE TABLE Bands (Designator TEXT(10), Modes TEXT(50))",
                "INSERT INTO Bands VALUES ('20m', 'CW, SSB')",
                "INSERT INTO Bands VALUES ('40m', 'SSB,FT8')");
        }

        [Fact]
        public void DisplaysADatabaseItsTablesAndRows()
        {
            string aFile = MakeStationLog();
            // Display_Database lists tables in name order, Bands before Stations; its Loaded lines
            // count tables from 1 (Stations is 2), while the per-table headers count from 0
            // (Stations is 1), and rows count from 0.
            string aDisplay = Adapter.Display_Database(aFile);
            Assert.StartsWith("Loaded Table[1]=Bands, FillCount=2\r\nLoaded Table[2]=Stations, FillCount=3\r\n", aDisplay);
            Assert.Contains("Table Name[1]=Stations, ReadOnly=False, Rows=3, Columns=3\r\nTable Contents:\r\n\tID\tCallsign\tGrid\r\nRow[0]\t1\tW1AW\tFN31\r\n", aDisplay);

            string aResult = "";
            DataSet aDataSet = null;
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataSet_From_Database(ref aResult, ref aDataSet, aFile));
            // The DataSet is named after the file name without its folder, and here the Loaded
            // lines count tables from 0.
            Assert.Equal("DataSet=Stations.mdb Created, From Database=" + aFile + "\r\nLoaded Table[0]=Bands, FillCount=2\r\nLoaded Table[1]=Stations, FillCount=3\r\n", aResult);
            Assert.Contains("DataSet Name=Stations.mdb\r\n", Adapter.Display_DataSet(ref aDataSet));
            aResult = "";
            // Bands has no primary key, so the report shows an empty key set and names row 0 by
            // its first column's value, 20m.
            Assert.Equal(DatabaseError.OK, Adapter.Show_DataSet_RowStatus(ref aResult, ref aDataSet, 1));
            Assert.StartsWith("DataSet Name=Stations.mdb\r\nTable[0] Name=Bands\r\nPrimaryKeys={}\r\n Row[0], Key=20m, \r\n", aResult);
            // Given a file path, Get_TableNames returns the names in alphabetical order; the
            // overload taking an open connection is used further down.
            Assert.Equal(new[] { "Bands", "Stations" }, Database.Get_TableNames(aFile).Cast<string>());

            DataTable aStations = aDataSet.Tables["Stations"];
            string aTable = Database.Display_DataTable_Data(ref aStations);
            // Each column is padded to a fixed width: ID and Grid to 8 characters, and Callsign to
            // 10, two more than its eight-letter name. Data rows are numbered from [0].
            Assert.Contains("NAME    ID      Callsign  Grid    \r\n[0]\t1       W1AW      FN31    \r\n[1]\t2       K1ABC     FN32    \r\n", aTable);
            DataRow aRow = aStations.Rows[2];
            // Display_DataRow prints name=value pairs joined by ", "; with 1 as the second
            // argument, the line begins with two spaces.
            Assert.Equal("  ID=3, Callsign=DL9ZZZ, Grid=JO43", Database.Display_DataRow(ref aRow, 1));

            using (var aConnection = new OleDbConnection())
            {
                Assert.Equal(DatabaseError.OK, Database.Open_Connection_OLEDB(aConnection, aFile));
                // WHERE ID > 1 leaves K1ABC and DL9ZZZ, and the trailer counts those 2 rows; ORDER
                // BY Callsign puts DL9ZZZ first.
                string aQuery = Database.Display_Data_UsingQuery(aConnection, "SELECT Callsign FROM Stations WHERE ID > 1 ORDER BY Callsign");
                Assert.Contains("Column Count=1\r\n", aQuery);
                Assert.Contains("DL9ZZZ", aQuery);
                Assert.EndsWith("Total Rows:2\r\n\t***** END OF DATA *****\r\n", aQuery);

                string[,] aArray = null;
                aResult = "";
                // The report numbers rows from 1 and pads each value to 25 characters ("40m" plus
                // 22 spaces), while the returned array is indexed from 0, with one column per
                // selected field.
                Assert.Equal(DatabaseError.OK, Database.Load_StringArray_from_DatabaseTable(ref aResult, ref aArray, aConnection, "SELECT * FROM Bands"));
                Assert.Contains("[2]\t40m                      \tSSB,FT8                  \r\nTotal Rows:2\r\n", aResult);
                Assert.Equal(new[,] { { "20m", "CW, SSB" }, { "40m", "SSB,FT8" } }, aArray);

                // With null as its second argument, Create_CommandBuilderList makes one builder
                // per table name, in the order given, each with a "Select * from" command for that
                // table.
                ArrayList aBuilders = Database.Create_CommandBuilderList(aConnection, null, Database.Get_TableNames(aConnection));
                Assert.Equal(new[] { "Select * from Bands", "Select * from Stations" },
                             aBuilders.Cast<OleDbCommandBuilder>().Select(theBuilder => theBuilder.DataAdapter.SelectCommand.CommandText));

                aResult = "";
                // The listing must include the Tables schema collection.
                Assert.Equal(DatabaseError.OK, Database.List_MetaSchemaTables(ref aResult, aConnection));
                Assert.Contains("  TableName=Tables\r\n", aResult);
                aResult = "";
                Assert.Equal(DatabaseError.OK, Schema.Show_Tables(ref aResult, aConnection));
                Assert.Contains("\r\nStations                       TABLE", aResult);

                // Display_Schema's text must equal Schema.txt, read relative to the test's working
                // directory, so any change to the station log tables or to that format needs the
                // file changed with it.
                string aSchema = Schema.Display_Schema(aConnection);
                Assert.Equal(aSchema, File.ReadAllText("Schema.txt"));
                Database.Close_Connection_OLEDB(aConnection);
                // Once the connection is closed, Show_Tables returns ConnectionStateError instead
                // of querying.
                Assert.Equal(DatabaseError.ConnectionStateError, Schema.Show_Tables(ref aResult, aConnection));
            }

            DataTable aSchemaTable = null;
            aResult = "";
            // Get_SchemaTable_from_Database opens the file by itself and gives one row per table,
            // in name order, with the table's name in TABLE_NAME.
            Assert.Equal(DatabaseError.OK, Schema.Get_SchemaTable_from_Database(ref aResult, ref aSchemaTable, aFile));
            Assert.Equal(new[] { "Bands", "Stations" }, aSchemaTable.Rows.Cast<DataRow>().Select(theRow => theRow["TABLE_NAME"]));
        }

        [Fact]
        public void QueriesTextFilesAndKeepsOneSchemaIniSectionEach()
        {
            // The text files go in their own folder because Schema.ini is written beside them, as
            // text/Schema.ini.
            Directory.CreateDirectory(m_Folder.PathOf("text"));
            string aCsv = m_Folder.PathOf("text/spots.csv"), aTxt = m_Folder.PathOf("text/nets.txt");
            File.WriteAllText(aCsv, "Call,Freq\r\nW1AW,14025\r\nK1ABC,7030\r\n");
            File.WriteAllText(aTxt, "Net\tDay\r\nTraffic\tMonday\r\n");

            // For a text file, the data source is the file's path and the table is its bracketed
            // file name; the lookup finds the row whose Call is K1ABC and returns its Freq as
            // text.
            string aValue = Adapter.Get_Value_From_Database(aCsv, "[spots.csv]", "Call", "K1ABC", "Freq");
            Assert.Equal("7030", aValue);

            string aResult = "";
            // aSection is the shared tail of each file's Schema.ini section; the first call makes
            // a section for cwnets.txt, which is never created, and sections follow the order of
            // the calls.
            string aSection = "]\r\nColNameHeader=True\r\nFormat=TabDelimited\r\n", aCwNets = m_Folder.PathOf("text/cwnets.txt");
            Database.Create_Schema_INI_File(aCwNets);
            Database.Create_Schema_INI_File(aTxt);
            Assert.Equal("[cwnets.txt" + aSection + "[nets.txt" + aSection, File.ReadAllText(m_Folder.PathOf("text/Schema.ini")));
            // Removing one file's section keeps the other's, and removing the last one deletes
            // Schema.ini itself.
            Database.Remove_Schema_INI_File(aTxt);
            Assert.Equal("[cwnets.txt" + aSection, File.ReadAllText(m_Folder.PathOf("text/Schema.ini")));
            Database.Remove_Schema_INI_File(aCwNets);
            Assert.False(File.Exists(m_Folder.PathOf("text/Schema.ini")));

            DataTable aTable = null;
            // Load_DataTable is called after Schema.ini has been removed, and must still take Net
            // from the header line as a column name.
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataTable(ref aResult, ref aTable, aTxt, "[nets.txt]"));
            Assert.Equal("Traffic", aTable.Rows[0]["Net"]);
        }
        [Fact]
        public void QueriesValuesRowsAndTablesAndReportsErrors()
        {
            string aFile = MakeStationLog(), aResult = "";
            Assert.Equal("FN32", Adapter.Get_Value_From_Database(aFile, "Stations", "Callsign", "K1ABC", "Grid"));
            // A key holding an apostrophe and a column that does not exist both give an empty
            // string rather than an error.
            Assert.Equal("", Adapter.Get_Value_From_Database(aFile, "Stations", "Callsign", "O'Neil", "Grid"));
            Assert.Equal("", Adapter.Get_Value_From_Database(aFile, "Stations", "Callsign", "K1ABC", "Missing"));

            DataRow aRow = null;
            // A query matching one row hands that row back through aRow; matching none gives
            // UnknownError and sets aRow to null. SQL that will not parse gives QueryError, with
            // an "Error Accessing Data: " message in aResult.
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataRow_From_Database_Using_Query(ref aResult, ref aRow, aFile, "SELECT * FROM Stations WHERE ID = 3"));
            Assert.Equal("DL9ZZZ", aRow["Callsign"]);
            Assert.Equal(DatabaseError.UnknownError, Adapter.Load_DataRow_From_Database_Using_Query(ref aResult, ref aRow, aFile, "SELECT * FROM Stations WHERE ID = 9"));
            Assert.Null(aRow);
            Assert.Equal(DatabaseError.QueryError, Adapter.Load_DataRow_From_Database_Using_Query(ref aResult, ref aRow, aFile, "SELEC * FROM Stations"));
            Assert.Contains("Error Accessing Data: ", aResult);

            DataTable aTable = null;
            // With only a table name, every row loads; a query given as well decides the rows and
            // columns, here Grid alone for IDs 1 and 2.
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataTable(ref aResult, ref aTable, aFile, "Stations"));
            Assert.Equal(3, aTable.Rows.Count);
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataTable(ref aResult, ref aTable, aFile, "Stations", "SELECT Grid FROM Stations WHERE ID < 3"));
            Assert.Equal(new object[] { "FN31", "FN32" }, aTable.Rows.Cast<DataRow>().Select(theRow => theRow[0]));
            // Each failure has its own code: an unknown table gives DataSetError, a missing file
            // ExceptionOccurred, an empty table name TableNameError and an empty data source
            // DataSourceError.
            Assert.Equal(DatabaseError.DataSetError, Adapter.Load_DataTable(ref aResult, ref aTable, aFile, "Missing"));
            Assert.Equal(DatabaseError.ExceptionOccurred, Adapter.Load_DataTable(ref aResult, ref aTable, m_Folder.PathOf("Missing.mdb"), "Stations"));
            Assert.Equal(DatabaseError.TableNameError, Adapter.Load_DataTable(ref aResult, ref aTable, aFile, ""));
            Assert.Equal(DatabaseError.DataSourceError, Adapter.Load_DataTable(ref aResult, ref aTable, "", "Stations"));

            var aDataSet = new DataSet();
            OleDbDataAdapter aAdapter = null;
            // Load_DataSet fills the DataSet it is given and hands back its adapter through
            // aAdapter; a query on a table that does not exist gives DataSetError.
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataSet(ref aResult, ref aDataSet, ref aAdapter, aFile, "SELECT * FROM Bands"));
            Assert.Equal(2, aDataSet.Tables[0].Rows.Count);
            Assert.Equal(DatabaseError.DataSetError, Adapter.Load_DataSet(ref aResult, ref aDataSet, ref aAdapter, aFile, "SELECT * FROM Missing"));

            string[,] aArray = null;
            // The StringVector picks and orders the columns: row 1 (ID 2) gives Grid FN32 in
            // column 0 and Callsign K1ABC in column 1. Without it, every column comes back in
            // table order, so [2, 1] is the third row's Callsign.
            Assert.Equal(DatabaseError.OK, Database.Load_StringArray_from_ConfigFile(ref aArray, aFile, "Stations", new StringVector("Grid", "Callsign")));
            Assert.Equal(new[] { "FN32", "K1ABC" }, new[] { aArray[1, 0], aArray[1, 1] });
            Assert.Equal(DatabaseError.OK, Database.Load_StringArray_from_ConfigFile(ref aArray, aFile, "Stations"));
            Assert.Equal("DL9ZZZ", aArray[2, 1]);

            Adapter.Load_DataTable(ref aResult, ref aTable, aFile, "Bands");
            // Column 1 is Modes: "CW, SSB" and "SSB,FT8" are split at commas and trimmed, and the
            // repeated SSB is dropped, giving CW, SSB, FT8 in first-seen order.
            Assert.Equal(new[] { "CW", "SSB", "FT8" }, Database.GetListFromDataTable(ref aTable, 1).Cast<string>());
        }

        [Fact]
        public void SavesDataSetChangesAndUpdatesThroughTheCommandBuilder()
        {
            string aFile = MakeStationLog(), aResult = "";
            DataSet aDataSet = null;
            Adapter.Load_DataSet_From_Database(ref aResult, ref aDataSet, aFile);
            // Removing Bands leaves Stations as the only table the save writes.
            aDataSet.Tables.Remove("Bands");
            DataTable aStations = aDataSet.Tables["Stations"];
            // The key is set by hand before the save; the report lists it as PrimaryKeys={ID}.
            aStations.PrimaryKey = new[] { aStations.Columns["ID"] };
            // One modified, one deleted and one added row. The deleted row stays in Rows until
            // changes are accepted, so the added row is Row[3] in the report.
            aStations.Rows[1]["Grid"] = "FN42";
            aStations.Rows[2].Delete();
            aStations.Rows.Add(99, "N0CALL", "EM10");

            aResult = "";
            Assert.Equal(DatabaseError.OK, Adapter.Save_DataSet_to_Database(ref aResult, ref aDataSet, aFile));
            Assert.Equal("DataSet Name=Stations.mdb\r\nTable[0] Name=Stations\r\n PrimaryKeys={ID}\r\nRow[0] Status=Unchanged\r\nRow[1] Status=Modified\r\n"
                         + "Row[2] Status=Deleted\r\nRow[3] Status=Added\r\nSave table=Stations\r\n", aResult);
            DataTable aSaved = null;
            Adapter.Load_DataTable(ref aResult, ref aSaved, aFile, "Stations", "SELECT * FROM Stations ORDER BY ID");
            // Added rows get new keys: here 99 comes back as 100, and in the Log test below, with
            // keys 3 and 7, rows added as 0 and -1 come back as 8 and 9. The deleted DL9ZZZ row is
            // gone, and K1ABC's grid is FN42.
            Assert.Equal(new[] { "1 W1AW FN31", "2 K1ABC FN42", "100 N0CALL EM10" },
                         aSaved.Rows.Cast<DataRow>().Select(theRow => string.Join(" ", theRow.ItemArray)));

            // Settings has a text primary key, DBKey, and an .accdb file name, unlike the .mdb
            // station log.
            string aSettings = MakeDatabase("Settings.accdb",
                "CREATE TABLE Settings (DBKey TEXT(20) PRIMARY KEY, DBValue TEXT(50))",
                "INSERT INTO Settings VALUES ('Call', 'W1AW')",
                "INSERT INTO Settings VALUES ('Grid', 'FN31')");
            using (var aConnection = new OleDbConnection())
            {
                aResult = "";
                // Before the connection is opened, Update_Database gives ConnectionStateError, and
                // with an empty table name it gives TableNameError.
                Assert.Equal(DatabaseError.ConnectionStateError, Adapter.Update_Database(ref aResult, aConnection, "Settings", "FN42", "Band", "20m"));
                Database.Open_Connection_OLEDB(aConnection, aSettings);
                Assert.Equal(DatabaseError.TableNameError, Adapter.Update_Database(ref aResult, aConnection, "", "FN42", "Band", "20m"));
                // After the call, the report shows Grid changed to FN42 and a new Band row holding
                // 20m, with rows numbered from 0; the two lookups after the connection closes read
                // both values back from the file.
                Assert.Equal(DatabaseError.OK, Adapter.Update_Database(ref aResult, aConnection, "Settings", "FN42", "Band", "20m"));
                Assert.EndsWith("Row[0]\tCall\tW1AW\r\nRow[1]\tGrid\tFN42\r\nRow[2]\tBand\t20m\r\n", aResult);
                Database.Close_Connection_OLEDB(aConnection);
            }
            Assert.Equal("FN42", Adapter.Get_Value_From_Database(aSettings, "Settings", "DBKey", "Grid", "DBValue"));
            Assert.Equal("20m", Adapter.Get_Value_From_Database(aSettings, "Settings", "DBKey", "Band", "DBValue"));
        }

        [Fact]
        public void SavesAddedRowsWithNewKeysAndDatesAsDates()
        {
            // Both # date literals in this test are built with DateTime's current-culture
            // ToString, the later one in the WHERE clause.
            string aFile = MakeDatabase("Log.mdb",
                "CREATE TABLE Log (ID LONG PRIMARY KEY, Callsign TEXT(20), TimeOn DATETIME)",
                "INSERT INTO Log VALUES (3, 'W1AW', #" + new DateTime(2026, 12, 1, 10, 0, 0) + "#)",
                "INSERT INTO Log VALUES (7, 'K1ABC', NULL)"), aResult = "";
            DataSet aDataSet = null;
            Adapter.Load_DataSet_From_Database(ref aResult, ref aDataSet, aFile);
            DataTable aLog = aDataSet.Tables["Log"];
            aLog.PrimaryKey = new[] { aLog.Columns["ID"] };
            aLog.Rows[0]["Callsign"] = "W1AW/P";
            // These rows are added with IDs 0 and -1; the second gives only two values, so its
            // TimeOn stays null.
            aLog.Rows.Add(0, "N0CALL", new DateTime(2026, 12, 3, 8, 0, 0));
            aLog.Rows.Add(-1, "K2OPS");
            Assert.Equal(DatabaseError.OK, Adapter.Save_DataSet_to_Database(ref aResult, ref aDataSet, aFile));

            DataTable aSaved = null;
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataTable(ref aResult, ref aSaved, aFile, "Log", "SELECT ID, Callsign FROM Log ORDER BY ID"));
            Assert.Equal(new[] { "3 W1AW/P", "7 K1ABC", "8 N0CALL", "9 K2OPS" }, aSaved.Rows.Cast<DataRow>().Select(theRow => string.Join(" ", theRow.ItemArray)));
            // Only rows dated on or after 1 December come back: W1AW and the added N0CALL, while
            // K1ABC and K2OPS have no date. Their TimeOn values come back as DateTime, so the
            // added date was stored as a date.
            Assert.Equal(DatabaseError.OK, Adapter.Load_DataTable(ref aResult, ref aSaved, aFile, "Log",
                                                                  "SELECT * FROM Log WHERE TimeOn >= #" + new DateTime(2026, 12, 1) + "# ORDER BY ID"));
            Assert.Equal(new object[] { new DateTime(2026, 12, 1, 10, 0, 0), new DateTime(2026, 12, 3, 8, 0, 0) }, aSaved.Rows.Cast<DataRow>().Select(theRow => theRow["TimeOn"]));

            // A key after the first column; an update that the database refuses is kept and reported.
            string aGrids = MakeDatabase("Grids.mdb",
                "CREATE TABLE Grids (Grid TEXT(10) NOT NULL, ID LONG PRIMARY KEY)",
                "INSERT INTO Grids VALUES ('FN31', 1)",
                "INSERT INTO Grids VALUES ('FN32', 2)");
            Adapter.Load_DataSet_From_Database(ref aResult, ref aDataSet, aGrids);
            DataTable aTable = aDataSet.Tables["Grids"];
            aTable.PrimaryKey = new[] { aTable.Columns["ID"] };
            // Row 1's null Grid is the refused update. The other two changes still reach the file:
            // FN41 for ID 1, and the row added with key 0, stored as 3, one above the two existing
            // keys.
            aTable.Rows[0]["Grid"] = "FN41";
            aTable.Rows[1]["Grid"] = DBNull.Value;
            aTable.Rows.Add("EM10", 0);
            Assert.Equal(DatabaseError.CommandError, Adapter.Save_DataSet_to_Database(ref aResult, ref aDataSet, aGrids));
            Assert.Equal(DataRowState.Modified, aTable.Rows[1].RowState);
            Adapter.Load_DataTable(ref aResult, ref aSaved, aGrids, "Grids", "SELECT * FROM Grids ORDER BY ID");
            Assert.Equal(new[] { "FN41 1", "FN32 2", "EM10 3" }, aSaved.Rows.Cast<DataRow>().Select(theRow => string.Join(" ", theRow.ItemArray)));
        }

        private string MakeConfig()
        {
            // Each sheet row describes one column: its name, type word, length and description.
            // "Long Key" marks the key column, Memo a long text, and Select is a reserved word
            // that the DDL route cannot add.
            return MakeDatabase("Config.xlsx",
                "CREATE TABLE [Contacts$] (FieldName TEXT(50), DataTypeDB TEXT(20), FieldLength TEXT(5), Description TEXT(100))",
                "INSERT INTO [Contacts$] VALUES ('ID', 'Long Key', '', 'Contact number')",
                "INSERT INTO [Contacts$] VALUES ('Callsign', 'Text', '20', 'Station worked')",
                "INSERT INTO [Contacts$] VALUES ('TimeOn', 'DateTime', '', 'Start of contact')",
                "INSERT INTO [Contacts$] VALUES ('Notes', 'Memo', '', 'Remarks')",
                "INSERT INTO [Contacts$] VALUES ('Select', 'Text', '10', 'A reserved word')",
                "CREATE TABLE [Bands$] (FieldName TEXT(50), DataTypeDB TEXT(20), FieldLength TEXT(5), Description TEXT(100))",
                "INSERT INTO [Bands$] VALUES ('Designator', 'Text', '10', 'Band name')",
                "INSERT INTO [Bands$] VALUES ('LowerFrequency', 'Double', '', 'Lower edge')");
        }

        [Fact]
        public void CreatesATableSchemaInMemoryFromAConfigFile()
        {
            string aConfig = MakeDatabase("Units.xls",
                "CREATE TABLE [Units$] (FieldName TEXT(50), DataTypeSystem TEXT(50), Units TEXT(10), TypeCode TEXT(5))",
                "INSERT INTO [Units$] VALUES ('Frequency', 'System.Double', 'Hz', '14')",
                "INSERT INTO [Units$] VALUES ('', 'System.String', '', '')",
                "INSERT INTO [Units$] VALUES ('Mode', 'System.String', 'Text', '18')");
            string aResult = "";
            DataTable aUnits = null;
            // The blank FieldName row is skipped; DataTypeSystem gives each column's .NET type,
            // and every other config column, here Units and TypeCode, lands in the column's
            // ExtendedProperties under its own name.
            Assert.Equal(DatabaseError.OK, Schema.Create_TableSchema_from_ConfigFile(ref aResult, ref aUnits, aConfig, "[Units$]"));
            Assert.Equal(new[] { "Frequency", "Mode" }, aUnits.Columns.Cast<DataColumn>().Select(theColumn => theColumn.ColumnName));
            Assert.Equal(typeof(double), aUnits.Columns["Frequency"].DataType);
            Assert.Equal("Hz", aUnits.Columns["Frequency"].ExtendedProperties["Units"]);
            Assert.Equal("18", aUnits.Columns["Mode"].ExtendedProperties["TypeCode"]);
        }

        /// <summary>
        /// Opens an ADO connection with the library's connection string and leaves it open; each
        /// caller closes the catalog's ActiveConnection when done.
        /// </summary>
        private static ADOX.Catalog OpenCatalog(string theFile)
        {
            var aConnection = new ADODB.Connection();
            aConnection.Open(Database.Create_ConnectionString_OLEDB(theFile), "", "", -1);
            return new ADOX.Catalog { ActiveConnection = aConnection };
        }

        [Fact]
        public void CreatesDatabasesAndTablesFromAConfigFile()
        {
            string aConfig = MakeConfig(), aAdox = m_Folder.PathOf("Adox.accdb"), aDdl = m_Folder.PathOf("Ddl.mdb"), aResult = "";
            // The ADOX route writes nothing into aResult on success. Its Contacts table has ID as
            // a non-nullable integer, Callsign as a 20-character text carrying the sheet's
            // description and Notes as a long text, and Bands has LowerFrequency as a double.
            Assert.Equal(DatabaseError.OK, Schema.Create_DatabaseSchema_ADOX_from_ConfigFile(ref aResult, aAdox, aConfig));
            Assert.Equal("", aResult);
            ADOX.Catalog aCatalog = OpenCatalog(aAdox);
            ADOX.Columns aColumns = aCatalog.Tables["Contacts"].Columns;
            Assert.Equal(ADOX.DataTypeEnum.adInteger, aColumns["ID"].Type);
            Assert.NotEqual(ADOX.ColumnAttributesEnum.adColNullable, aColumns["ID"].Attributes);
            Assert.Equal(ADOX.DataTypeEnum.adVarWChar, aColumns["Callsign"].Type);
            Assert.Equal(20, aColumns["Callsign"].DefinedSize);
            Assert.Equal(ADOX.DataTypeEnum.adLongVarWChar, aColumns["Notes"].Type);
            Assert.Equal("Station worked", aColumns["Callsign"].Properties["Description"].Value);
            Assert.Equal(ADOX.DataTypeEnum.adDouble, aCatalog.Tables["Bands"].Columns["LowerFrequency"].Type);
            // Closes the connection OpenCatalog left open before the file is opened again by name.
            aCatalog.ActiveConnection.Close();
            Assert.Equal(new[] { "Bands", "Contacts" }, Database.Get_TableNames(aAdox).Cast<string>());

            // A target in a folder that does not exist gives ExceptionOccurred and an "Error:
            // ExceptionOccurred, Exception: " message.
            Assert.Equal(DatabaseError.ExceptionOccurred, Schema.Create_DatabaseSchema_ADOX_from_ConfigFile(ref aResult, m_Folder.PathOf("No/Such.accdb"), aConfig));
            Assert.StartsWith("Error: ExceptionOccurred, Exception: ", aResult);

            aResult = "";
            // The DDL route adds each field with its own ALTER TABLE. The Select field fails as a
            // reserved word, gives two lines in aResult and returns DataTableError, while the
            // other four Contacts columns and the Bands descriptions are still made.
            Assert.Equal(DatabaseError.DataTableError, Schema.Create_DatabaseSchema_DDL_from_ConfigFile(ref aResult, aDdl, aConfig));
            Assert.Equal("DDL Stmt Error, Field Name [Select] is Reserved Word in Stmt [ALTER TABLE Contacts ADD Select Text(10)]\r\n"
                         + "FieldName=Select Not in table=Contacts\r\n", aResult);
            DataTable aContacts = null;
            Adapter.Load_DataTable(ref aResult, ref aContacts, aDdl, "Contacts");
            Assert.Equal(new[] { "ID", "Callsign", "TimeOn", "Notes" }, aContacts.Columns.Cast<DataColumn>().Select(theColumn => theColumn.ColumnName));
            aCatalog = OpenCatalog(aDdl);
            Assert.Equal("Lower edge", aCatalog.Tables["Bands"].Columns["LowerFrequency"].Properties["Description"].Value);
            aCatalog.ActiveConnection.Close();

            string aEmpty = m_Folder.PathOf("Empty.mdb");
            // Create_EmptyDatabase_SQL_DDL returns ExceptionOccurred here; the file then has no
            // tables, and the connection below opens it and adds a Log table.
            Assert.Equal(DatabaseError.ExceptionOccurred, Schema.Create_EmptyDatabase_SQL_DDL(ref aResult, aEmpty));
            Assert.Empty(Database.Get_TableNames(aEmpty));
            using (var aConnection = new OleDbConnection())
            using (var aName = new System.Windows.Forms.ComboBox { Text = "Log" })
            {
                Database.Open_Connection_OLEDB(aConnection, aEmpty);
                aResult = "";
                // Field names left empty are not made into columns, so Log gets only Call and
                // Band. Making Log a second time gives CommandError, and an empty table name gives
                // DataSourceError.
                Assert.Equal(DatabaseError.OK, Schema.Create_DataTable_Using_DDL(ref aResult, aConnection, aName, "Call", "Band", "", ""));
                Assert.Equal(DatabaseError.CommandError, Schema.Create_DataTable_Using_DDL(ref aResult, aConnection, aName, "Call", "Band", "", ""));
                aName.Text = "";
                Assert.Equal(DatabaseError.DataSourceError, Schema.Create_DataTable_Using_DDL(ref aResult, aConnection, aName, "Call", "", "", ""));
                Database.Close_Connection_OLEDB(aConnection);
            }
            DataTable aLog = null;
            Adapter.Load_DataTable(ref aResult, ref aLog, aEmpty, "Log");
            Assert.Equal(new[] { "Call", "Band" }, aLog.Columns.Cast<DataColumn>().Select(theColumn => theColumn.ColumnName));
        }
        [Fact]
        public void CapturesADatabaseSchemaToAConfigFileAndCreatesTablesFromIt()
        {
            string aConfig = MakeConfig(), aAdox = m_Folder.PathOf("Adox.accdb"), aCopy = m_Folder.PathOf("Copy.accdb"), aResult = "";
            string aCaptured = m_Folder.PathOf("Captured.xlsx"), aRecaptured = m_Folder.PathOf("Recaptured.xlsx");
            // A round trip: build Adox from the config, capture it to a spreadsheet, rebuild Copy
            // from that capture, add a Log table from its Contacts sheet, then capture Copy again.
            Schema.Create_DatabaseSchema_ADOX_from_ConfigFile(ref aResult, aAdox, aConfig);
            Assert.Equal(DatabaseError.OK, Schema.Capture_DatabaseSchema_toConfigFile(ref aResult, aAdox, aCaptured));
            Assert.Equal(DatabaseError.OK, Schema.Create_DatabaseSchema_ADOX_from_ConfigFile(ref aResult, aCopy, aCaptured));
            Assert.Equal(DatabaseError.OK, Schema.Create_DatabaseTableSchema_from_ConfigFile(ref aResult, aCopy, "Log", aCaptured, "Contacts"));
            Assert.Equal(DatabaseError.OK, Schema.Capture_DatabaseSchema_toConfigFile(ref aResult, aCopy, aRecaptured));
            // aResult is never cleared in this test, so this check fails if any of the calls above
            // wrote text into it.
            Assert.Equal("", aResult);
            Assert.Equal(new[] { "Bands", "Contacts", "Log" }, Database.Get_TableNames(aRecaptured).Cast<string>());

            string[,] aExpected = null, aActual = null;
            // The recaptured file is read by plain table names and the source config by its
            // [Name$] sheet names; Log must hold the same rows as Contacts, since it was built
            // from that sheet.
            foreach (var aTables in new[] { new[] { "[Contacts$]", "Contacts" }, new[] { "[Bands$]", "Bands" }, new[] { "[Contacts$]", "Log" } })
            {
                Database.Load_StringArray_from_ConfigFile(ref aExpected, aConfig, aTables[0]);
                Database.Load_StringArray_from_ConfigFile(ref aActual, aRecaptured, aTables[1]);
                Assert.Equal(aExpected, aActual);
            }
            // A sheet or table name that does not exist gives DataSetError in both directions.
            Assert.Equal(DatabaseError.DataSetError, Schema.Create_DatabaseTableSchema_from_ConfigFile(ref aResult, aCopy, "Log2", aCaptured, "Missing"));
            Assert.Equal(DatabaseError.DataSetError, Schema.Capture_DatabaseTableSchema_toConfigFile(ref aResult, aCopy, "Missing", aCaptured, "Missing"));
        }

        [Fact]
        public void SymbolTablesFromAConfigTableAndFromADataTable()
        {
            // Keys are the Callsign values. Looking one up gives that row, or null for an unknown
            // key, and Remove takes the row out of Symbols too.
            var aStations = new SymbolTable(MakeStationLog(), "Stations", "Callsign");
            Assert.Equal(new[] { "DL9ZZZ", "K1ABC", "W1AW" }, aStations.Keys.Cast<string>().OrderBy(theKey => theKey));
            Assert.Equal("FN32", aStations["K1ABC"]["Grid"]);
            Assert.Null(aStations["N0CALL"]);
            aStations.Remove("W1AW");
            Assert.False(aStations.Contains("W1AW"));
            Assert.Equal(2, aStations.Symbols.Rows.Count);
            string aText = aStations.ToString();
            // ToString pads each column to its longest entry among name, type and values, plus one
            // space, and ends it with "|". ID is 6 wide because "Int64" is 5, and Callsign is 9
            // for its own name. The first column holds each row's key.
            Assert.StartsWith("NAME   |ID    |Callsign |Grid   |\r\nTYPE   |Int64 |String   |String |\r\nKEY\r\n", aText);
            Assert.Contains("K1ABC  |2     |K1ABC    |FN32   |\r\n", aText);

            // This reuses the Stations.mdb made above. A column number as key takes keys from that
            // column as text, so ID 3 is "3"; a table that does not exist gives an empty symbol
            // table, not an exception.
            var aNumbered = new SymbolTable(m_Folder.PathOf("Stations.mdb"), "Stations", 0);
            Assert.Equal("DL9ZZZ", aNumbered["3"]["Callsign"]);
            Assert.Empty(new SymbolTable(m_Folder.PathOf("Stations.mdb"), "Missing", 0).Keys);

            var aTable = new DataTable();
            aTable.Columns.Add("Call");
            aTable.Columns.Add("Name");
            aTable.Rows.Add("W1AW", "Hiram");
            aTable.Rows.Add("", "Nobody");
            aTable.Rows.Add("W1AW", "Second");
            // Rows with an empty key are skipped, and a repeated key keeps its first row, so W1AW
            // maps to Hiram.
            var aSymbols = new SymbolTable(ref aTable, "Call");
            Assert.Equal(new[] { "W1AW" }, aSymbols.Keys.Cast<string>());
            Assert.Equal("Hiram", aSymbols["W1AW"]["Name"]);
            // An empty key argument takes the key from the key column's value (K1ABC); a key that
            // is given is used as it is, so Bob maps to the N0CALL row.
            aSymbols.AddRow("", "K1ABC", "Alice");
            aSymbols.AddRow("Bob", "N0CALL", "Bob");
            Assert.Equal("Alice", aSymbols["K1ABC"]["Name"]);
            Assert.Equal("N0CALL", aSymbols["Bob"]["Call"]);
            Assert.Equal(new[] { "Bob", "K1ABC", "W1AW" }, aSymbols.Keys.Cast<string>().OrderBy(theKey => theKey));
            Assert.Contains("Bob   |N0CALL |Bob    |\r\n", aSymbols.ToString());
            // AddRow wrote its rows into aTable itself, so this second table, built from column 0,
            // sees K1ABC and N0CALL as well; removing W1AW leaves just those two.
            var aNumberedTable = new SymbolTable(ref aTable, 0);
            aNumberedTable.Remove("W1AW");
            Assert.Equal(new[] { "K1ABC", "N0CALL" }, aNumberedTable.Keys.Cast<string>().OrderBy(theKey => theKey));
            // A symbol table made with no arguments has no schema and prints only this notice and
            // the end line.
            Assert.Equal("Symbol Table Has NO Schema\r\n***** END OF TABLE *****\r\n\r\n", new SymbolTable().ToString());
        }

        [Fact]
        public void XmlDataSetsAndFileNamesThroughTheirDialogs()
        {
            string aFile = MakeStationLog(), aResult = "", aXml = m_Folder.PathOf("Stations.xml"), aXsd = m_Folder.PathOf("Stations.xsd");
            DataSet aDataSet = null;
            Adapter.Load_DataSet_From_Database(ref aResult, ref aDataSet, aFile);

            // ChooseFile sets the path that the next file dialog hands back; ChooseFile(null)
            // gives a dialog closed without a file, which makes loads return DataSourceError and
            // Select_Filename return an empty name.
            WorkingFolder.ChooseFile(aXml);
            Assert.Equal(DatabaseError.OK, Adapter.Save_DataSet_to_XML_Database(ref aResult, ref aDataSet));
            Assert.Contains("<Callsign>K1ABC</Callsign>", File.ReadAllText(aXml));
            WorkingFolder.ChooseFile(aXsd);
            Assert.Equal(DatabaseError.OK, Adapter.Save_DataSet_Schema_to_XML(ref aResult, ref aDataSet));
            Assert.Contains("name=\"Callsign\"", File.ReadAllText(aXsd));

            DataSet aSchema = null, aData = null;
            WorkingFolder.ChooseFile(aXsd);
            // Loading only the schema gives empty tables that keep their column types, with ID as
            // long; loading the XML gives the rows.
            Assert.Equal(DatabaseError.OK, Adapter.Load_XML_Schema_to_DataSet(ref aResult, ref aSchema));
            Assert.Equal(0, aSchema.Tables["Stations"].Rows.Count);
            Assert.Equal(typeof(long), aSchema.Tables["Stations"].Columns["ID"].DataType);
            WorkingFolder.ChooseFile(aXml);
            Assert.Equal(DatabaseError.OK, Adapter.Load_XML_Database_to_DataSet(ref aResult, ref aData));
            Assert.Equal("DL9ZZZ", aData.Tables["Stations"].Rows[2]["Callsign"]);
            WorkingFolder.ChooseFile(null);
            Assert.Equal(DatabaseError.DataSourceError, Adapter.Load_XML_Database_to_DataSet(ref aResult, ref aData));

            WorkingFolder.ChooseFile(aFile);
            Assert.Equal(aFile, Database.Select_Filename());
            WorkingFolder.ChooseFile(null);
            Assert.Equal("", Database.Select_Filename());
            WorkingFolder.ChooseFile(aFile);
            // Select_Filenames returns the chosen files as an array, and Create_Filename returns
            // the path for a new file.
            Assert.Equal(new[] { aFile }, Database.Select_Filenames());
            WorkingFolder.ChooseFile(m_Folder.PathOf("New.mdb"));
            Assert.Equal(m_Folder.PathOf("New.mdb"), Database.Create_Filename());
        }
    }
}
