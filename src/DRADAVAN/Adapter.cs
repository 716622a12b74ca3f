/*
 * Static helpers move data between OLE DB data sources and ADO.NET DataSets, and render that data
 * as text. Loading builds a connection string from a file name and reads the table list from the
 * schema, then fills one DataTable per table; the file extension decides whether table names are
 * bracketed. Saving walks each table's rows and, by RowState, sends hand-built UPDATE statements
 * (one per column), or one DELETE or INSERT, through Schema.SQL_Command, keyed on the first
 * primary key column. Most methods return a DatabaseError and append progress text to a caller's
 * string passed by ref. The XML load and save methods pick their file through a dialog.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// DRADAVAN is a library of routines for Database Adapters, used to simplify database operations
/// </summary>
namespace DRADAVAN
{
    /// <summary>
    /// The class holds no fields. Each static method builds its own connection, adapter and
    /// DataSet, so no state carries over between calls.
    /// </summary>
    public class Adapter
    {
        public Adapter()	// Constructor
        {
            // Initialize has an empty body, so creating an Adapter does nothing beyond allocating
            // the object.
            Initialize();
        }

        public void Initialize()
        {

        }

        /// <summary>
        /// Opens the file, reads its table list, fills every schema entry of type TABLE into one
        /// DataSet, and returns a log followed by the full dump from Display_DataSet_Details. Views
        /// and system entries are passed over because only the TABLE case of the switch does any
        /// work.
        /// </summary>
        public static string Display_Database(string theDatabaseFilename)
        {
            string theResult = "";

            // Length is read directly, so the name must be non-null. An empty name returns the
            // DataSourceError line before any connection object is made.
            if (theDatabaseFilename.Length <= 0)
            {
                theResult = string.Format("ERROR: {0}\r\n", DatabaseError.DataSourceError.ToString());
                return theResult;
            }

            OleDbConnection myConnection;
            OleDbDataAdapter myDataAdapter;
            OleDbCommandBuilder myCommandBuilder;

            // The background for the following can be found here:
            // http://www.connectionstrings.com/
            // http://www.connectionstrings.com/excel/
            // http://www.connectionstrings.com/excel/#p84
            // http://www.connectionstrings.com/textfile/#p84

            string theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);


            myConnection = new OleDbConnection(theConnectionString);
            myConnection.Open();

            // For text sources the schema INI file is written after the connection opens and
            // before the table list is read.
            if (theDatabaseFilename.ToLower().Contains(".txt"))
            {
                Database.Create_Schema_INI_File(theDatabaseFilename);
            }

            // Get the Table Schema
            // The schema is read while the connection is open. Fill reopens the closed connection
            // on its own for each table.
            DataTable schemaTable = myConnection.GetSchema("Tables");

            myConnection.Close();

            // Get the Tables
            DataSet myDataSet = new DataSet();

            string theSelectStatement;
            string theTableName;
            string theTableType;
            // RowNumber counts only TABLE entries, so the logged numbers start at 1 and skip over
            // views and system entries.
            int RowNumber = 0;
            int FillCount;
            int NumberOfColumns;
            
            foreach (DataRow myRow in schemaTable.Rows)
            {
                theTableName = "";
                theTableType = "";

                // Columns are matched by name on every row instead of by fixed position. If either
                // column is missing, its variable stays empty, no switch case matches, and the row
                // is skipped.
                NumberOfColumns = schemaTable.Columns.Count;

                for (int k = 0; k < NumberOfColumns; k++)
                {
                    if (schemaTable.Columns[k].ColumnName == "TABLE_NAME")
                        theTableName = myRow[k].ToString();

                    if (schemaTable.Columns[k].ColumnName == "TABLE_TYPE")
                        theTableType = myRow[k].ToString();

                }


                // Now Get the Table, View, or System Rows

                switch (theTableType)
                {
                    case "TABLE":							// This row in the schema table is a TABLE, so get the table

                        RowNumber++;

                        // Spreadsheet and text table names are wrapped in square brackets so the
                        // provider reads each one as a single identifier. Other sources get the
                        // bare name. The test is a substring match on the whole lowercased path,
                        // so a folder named with .txt in it also selects brackets.
                        if (   (theDatabaseFilename.ToLower().Contains(".xls"))
                            || (theDatabaseFilename.ToLower().Contains(".csv"))
                            || (theDatabaseFilename.ToLower().Contains(".txt")))
                        {
                            theSelectStatement = "Select * from [" + theTableName + "]";
                        }
                        else
                        {
                            theSelectStatement = "Select * from " + theTableName;
                        }


                        myDataAdapter = new OleDbDataAdapter(theSelectStatement, myConnection);

                        myCommandBuilder = new OleDbCommandBuilder(myDataAdapter);

                        // Fill names the DataTable after the schema entry, so each source table
                        // lands in its own DataTable. FillCount is the number of rows added.
                        FillCount = myDataAdapter.Fill(myDataSet, theTableName);

                        theResult += "Loaded Table[" + RowNumber + "]=" + theTableName + ", ";
                        theResult += "FillCount=" + FillCount + "\r\n";

                        break;						// End THis Row

                }
                

            }



            // Show the Content of the DataSet

            theResult += Adapter.Display_DataSet_Details(ref myDataSet);

            return theResult;
        }


        // Show the Dataset Details
        public static string Display_DataSet_Details(ref DataSet theDataSet)
        {
            string theResult = "\r\n";

            theResult += "DataSet Properties:\r\n";

            theResult+= "DataSet Name=" + theDataSet.DataSetName + "\r\n";
            theResult += "DataSet Type=" + theDataSet.GetType() + "\r\n";
            theResult += "DataSet Locale=" + theDataSet.Locale + "\r\n";
            
            for (int k = 0; k < theDataSet.Tables.Count; k++)
            {
                theResult += "\r\n";
                theResult += "Table Properties:\r\n";
                theResult += "Table Name[" + k + "]=" + theDataSet.Tables[k].TableName;
                theResult += ", ";
                theResult += "ReadOnly=" + theDataSet.Tables[k].Rows.IsReadOnly;
                theResult += ", ";
                theResult += "Rows=" + theDataSet.Tables[k].Rows.Count;
                theResult += ", ";
                theResult += "Columns=" + theDataSet.Tables[k].Columns.Count;
                theResult += "\r\n";

                theResult += "Table Contents:\r\n";

                for (int j = 0; j < theDataSet.Tables[k].Columns.Count; j++)
                {
                    theResult = theResult + "\t" + theDataSet.Tables[k].Columns[j].ColumnName;
                }

                theResult += "\r\n";

                for (int r = 0; r < theDataSet.Tables[k].Rows.Count; r++)
                {
                    theResult += "Row[" + r + "]";
                    for (int c = 0; c < theDataSet.Tables[k].Columns.Count; c++)
                    {
                        // Cells are shown with ToString, so DBNull prints as nothing. No row may
                        // be in the Deleted state, because reading a deleted row's current value
                        // throws.
                        theResult = theResult + "\t" + theDataSet.Tables[k].Rows[r][c].ToString();
                    }
                    theResult += "\r\n";
                }


            }

            return theResult;
        }

        // Reset the DataSet, Actively delete the Current DataSet
        public static DatabaseError Reset_DataSet(ref string theResult, ref DataSet theDataSet)
        {
            // Only the caller's reference is cleared through ref, and any other reference to the
            // same DataSet still reaches it. theResult is not touched, and the return value is OK
            // on every call.
            theDataSet = null;

            return DatabaseError.OK;
        }

        public static string Display_DataSet(ref DataSet theDataSet)
        {
            string theResult = "";

            // A null DataSet gives an error line here instead of reaching Display_DataSet_Details,
            // which reads its properties straight away.
            if ((theDataSet == null))
            {
                theResult = string.Format("ERROR: {0}, NULL\r\n", DatabaseError.DataSetError.ToString());
                return theResult;
            }

            theResult += Adapter.Display_DataSet_Details (ref theDataSet);

            return theResult;
        }

        /// <summary>
        /// Load a DataSet from an Existing Database
        /// Set DataSetName to Database Filename
        /// </summary>
        /// <param name="theResult"></param>
        /// <param name="theDataSet"></param>
        /// <param name="theDatabaseFilename"></param>
        /// <returns></returns>
        public static DatabaseError Load_DataSet_From_Database(ref string theResult, ref DataSet theDataSet, string theDatabaseFilename)
        {
            // theDatabaseError is first set by the schema lookup. After that it can change only to
            // QueryError, so the method returns OK unless the lookup or some table fill failed.
            DatabaseError theDatabaseError;
            OleDbDataAdapter theDataAdapter;
            OleDbCommandBuilder theCommandBuilder;
            DataTable theSchemaTable;
            ArrayList theTableList = null;
               
            // Verify Database
            if ((theDatabaseFilename == null) || (theDatabaseFilename.Length <= 0))
            {
                // Null and empty names both stop here, before any connection string is built.
                theResult += "No Database Selected\r\n";
                return DatabaseError.DataSourceError;
            }

            // Create Connection String for this Database

            string theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

            // Setup Connection, but do not open...
            OleDbConnection theConnection = new OleDbConnection(theConnectionString);

            string theQuery;
            string theResultBuffer;
            
            // Load Schema Table From Database
            theSchemaTable = null;

            // The schema lookup writes into its own buffer. That buffer is appended to theResult
            // only on failure, so a successful lookup adds nothing to the log.
            theResultBuffer = "";

            // The schema comes from the file name, not from theConnection. theConnection is never
            // opened here, so each Fill below opens and closes it for that table alone.
            theDatabaseError = Schema.Get_SchemaTable_from_Database(ref theResultBuffer, ref theSchemaTable, theDatabaseFilename);
            if (theDatabaseError != DatabaseError.OK)
            {
                theResult += theResultBuffer;
                return theDatabaseError;
            }


            // Get the Table List
            theTableList = Database.Create_TableList(ref theSchemaTable);


            // Create a DataSet for this Database
            theDataSet = new DataSet(Path.GetFileName(theDatabaseFilename));

            // The new DataSet replaces whatever the caller passed in. It is named after the file
            // name without its folder, e.g. C:\data\log.mdb gives log.mdb.
            theResult += string.Format("DataSet={0} Created, From Database={1}\r\n", theDataSet.DataSetName, theDatabaseFilename);


            int theFillCount;
            string theTableName;

            // Tables load in list order. A failed table is logged and the loop moves on, so the
            // DataSet can end up with only some of the tables while the result is QueryError.
            for (int k = 0; k < theTableList.Count; k++)
            {
                theTableName = (string)theTableList[k];
           
                // Create Query String
                if (   (theDatabaseFilename.ToLower().Contains(".xls"))
                    || (theDatabaseFilename.ToLower().Contains(".csv"))
                    || (theDatabaseFilename.ToLower().Contains(".txt")))
                {
                    // Same bracket rule as Display_Database, keyed on the extension found anywhere
                    // in the path.
                    theQuery = "Select * from [" + theTableName + "]";
                }
                else
                {
                    theQuery = "Select * from " + theTableName;
                }

                try
                {
                    theDataAdapter = new OleDbDataAdapter(theQuery, theConnection);

                    theCommandBuilder = new OleDbCommandBuilder(theDataAdapter);

                    theFillCount = theDataAdapter.Fill(theDataSet, theTableName);


                    // Here the logged index is k, starting at 0, unlike the 1-based count in
                    // Display_Database.
                    theResult += "Loaded Table[" + k + "]=" + theTableName + ", ";
                    theResult += "FillCount=" + theFillCount + "\r\n";
                }
                catch (Exception theException)
                {
                    theDatabaseError = DatabaseError.QueryError;

                    theResult += string.Format("Error Accessing Data: {0}\r\n",theException.Message);
                }
            }

            // A table that failed to load makes the result QueryError. Messages for each table are
            // collected in theResult.
            return theDatabaseError;
        }

        // Convenience Method used to get a single value from a Database
        public static string Get_Value_From_Database(string theDatabaseFilename, string theTableName, string theKeyColumnName, string theKeyValue, string theColumnName)
        {
            // Every failure along the way (a bad query, no table, no matching row) ends as an
            // empty string, because a null row makes Get_Value_From_DataRow return empty. The
            // status code and log from the load are discarded.
            string theValue = "";
            string theResult = "";
            DataRow theDataRow = null;
            string theQuery;

            // Only the key value is quoted, with single quotes doubled, e.g. O'Neil becomes
            // 'O''Neil', and a null key becomes ''. The key is always compared as text. Table and
            // column names go in as given.
            theQuery = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", theTableName, theKeyColumnName, (theKeyValue ?? "").Replace("'", "''"));

            // When several rows match, only the first row of the result is used.
            Load_DataRow_From_Database_Using_Query(ref theResult, ref theDataRow, theDatabaseFilename, theQuery);

            theValue = Get_Value_From_DataRow(ref theDataRow, theColumnName);

            return theValue;
        }

        // Convenience Method used to get Value from a Row Record
        public static string Get_Value_From_DataRow(ref DataRow theDataRow, string theColumnName)
        {
            // An empty string stands for a missing row, a missing column and a DBNull value alike,
            // since DBNull's ToString is empty. Callers cannot tell these cases apart.
            string theValue = "";
            if (theDataRow == null)
                return theValue;

            if (!theDataRow.Table.Columns.Contains(theColumnName))
                return theValue;

            theValue = theDataRow[theColumnName].ToString();

            return theValue;
        }

        // Convenience Method, used to load a single Dataset Record, given a Database Query 
        public static DatabaseError Load_DataRow_From_Database_Using_Query(ref string theResult, ref DataRow theDataRow, string theDatabaseFilename, string theQuery)
        {
            // Wraps Load_DataSet_From_Database_Using_Query and hands back the first row of the
            // first table. Every failure path sets theDataRow to null, so a row from an earlier
            // call never survives.
            DatabaseError theDatabaseError = DatabaseError.OK;

            // Create a Data Set
            DataSet theDataSet = new DataSet();

            // Load the Dataset from the database
            theDatabaseError = Adapter.Load_DataSet_From_Database_Using_Query(ref theResult, ref theDataSet, theDatabaseFilename, theQuery);
            if (theDatabaseError != DatabaseError.OK)
            {
                theDataRow = null;
                return theDatabaseError;
            }

            // Ensure the Dataset has at least one Table
            if (theDataSet.Tables.Count <= 0)
            {
                // An empty DataSet and an empty table both map to UnknownError, and neither adds a
                // message to theResult.
                theDatabaseError = DatabaseError.UnknownError;
                theDataRow = null;
                return theDatabaseError;
            }

            // Set a variable to the Table
            DataTable theDataTable = theDataSet.Tables[0];

            // Ensure the Table has at least one row
            if (theDataTable.Rows.Count <= 0)
            {
                theDatabaseError = DatabaseError.UnknownError;
                theDataRow = null;
                return theDatabaseError;
            }

            // Set the Row to the row associated with the first row in the table
            theDataRow = theDataTable.Rows[0];

            return theDatabaseError;
        }

        /// <summary>
        /// Runs any query against a fresh, unopened connection and puts the rows in a table named
        /// MyQuery inside theDataSet. Fill opens and closes the connection itself. An exception
        /// from building the adapter, the command builder or the fill is caught, its message is
        /// logged, and QueryError is returned.
        /// </summary>
        public static DatabaseError Load_DataSet_From_Database_Using_Query(ref string theResult, ref DataSet theDataSet, string theDatabaseFilename, string theQuery)
        {
            // Verify Database
            if ((theDatabaseFilename.Length <= 0))
            {
                // Only the empty name is caught here. The name must be non-null, because its
                // Length is read directly.
                theResult += "No Database Selected\r\n";
                return DatabaseError.DataSourceError;
            }

            DatabaseError theDatabaseError;
            OleDbDataAdapter myDataAdapter;
            OleDbCommandBuilder myCommandBuilder;

            // Create Connection String for this Database

            string theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

            // Setup Connection, but do not open...
            OleDbConnection myConnection = new OleDbConnection(theConnectionString);
            int theFillCount;

            try
            {
                myDataAdapter = new OleDbDataAdapter(theQuery, myConnection);

                myCommandBuilder = new OleDbCommandBuilder(myDataAdapter);

                // Rows are added to any MyQuery table already in theDataSet, so reusing one
                // DataSet across calls accumulates results.
                theFillCount = myDataAdapter.Fill(theDataSet, "MyQuery");

                theDatabaseError = DatabaseError.OK;

                theResult += string.Format("Loaded Dataset, FillCount={0},  Query: {1}\r\n", theFillCount, theQuery);
            }
            catch (Exception theException)
            {
                theResult += string.Format("Error Accessing Data: {0}\r\n", theException.Message);
                theDatabaseError = DatabaseError.QueryError;
            }

            return theDatabaseError;
        }

        /// <summary>
        /// Show DataSet RowStatus indicates the current state of each dataRow
        /// Read each row to show the Database Row name and Primary Key value
        /// </summary>
        /// <param name="theDataSet"></param>
        /// <param name="theOption">
        ///     1 = Key
        ///     2 = Key, RowState
        ///     3 = Key, RowState, HasErrors
        ///     4 = Key, RowState, HasErrors, RowErrors
        ///     5 = Key, RowState, HasErrors, RowErrors, ColumnsInError
        /// </param>
        /// <returns></returns>
        public static DatabaseError Show_DataSet_RowStatus(ref string theResult, ref DataSet theDataSet, int theOption = 99)
        {
            // A null DataSet returns DataSetError without writing anything. The default option 99
            // is at least 5, so by default every property is shown for each row.
            if (theDataSet == null)
                return DatabaseError.DataSetError;

            theResult += string.Format("DataSet Name={0}\r\n", theDataSet.DataSetName);

            DataTable theDataTable;
            DataRow theDataRow;
            DataColumn thePrimaryKey;
            int thePrimaryKeyOrdinal;
            DataColumn[] thePrimaryKeyList;
            string thePrimaryKeyString;
            int colIx;
            int keyIx;
            int j;

            for (int k = 0; k < theDataSet.Tables.Count; k++)
            {
                theDataTable = theDataSet.Tables[k];

                thePrimaryKeyList = theDataTable.PrimaryKey;
                // colIx is the key array's upper bound, one less than the number of key columns:
                // -1 for none, 0 for one, 1 for two.
                colIx = thePrimaryKeyList.GetUpperBound(0);

                // Create PrimaryKeys as a string
                thePrimaryKeyString = "{";
                // Builds a brace-wrapped, comma-separated list, e.g. keys ID and Name give {ID,
                // Name}. The length test finds the first name because the string is only { until a
                // name is added.
                for (keyIx = thePrimaryKeyList.GetLowerBound(0); keyIx <= thePrimaryKeyList.GetUpperBound(0); keyIx ++)
                {
                    thePrimaryKey = thePrimaryKeyList[keyIx];

                    if (thePrimaryKeyString.Length <= 1)
                        thePrimaryKeyString += thePrimaryKey.ColumnName;
                    else
                        thePrimaryKeyString += ", " + thePrimaryKey.ColumnName;

                }
                thePrimaryKeyString += "}";

                // With one or two key columns, the first key column's ordinal is used, and with no
                // key column, ordinal 0. A table with three or more key columns falls to default
                // and throws.
                switch (colIx)
                {
                    case -1:
                        // With no primary key, column 0 is the value each row reports as Key.
                        thePrimaryKeyOrdinal = 0;
                        break;
                    case 0:
                        thePrimaryKeyOrdinal = thePrimaryKeyList[0].Ordinal;
                        break;
                    case 1:
                        thePrimaryKeyOrdinal = thePrimaryKeyList[0].Ordinal;
                        break;
                    default:
                        thePrimaryKeyOrdinal = thePrimaryKeyList[0].Ordinal;
                        // When this throws, the lines for earlier tables are already in theResult.
                        throw new Exception("More Than One Primary Key Defined");
                }

                theResult += string.Format("Table[{0}] Name={1}\r\n", k, theDataTable.TableName);
                theResult += string.Format("PrimaryKeys={0}\r\n", thePrimaryKeyString);

                // Go Across each row in the database
                for (j = 0; j < theDataTable.Rows.Count; j++)
                {

                    theDataRow = theDataTable.Rows[j];

                    // Each line is Row[j] followed by the text from ShowRowProperties. That text
                    // ends with a comma and a space whenever at least one property is shown.
                    theResult += string.Format(" Row[{0}], {1}\r\n", j, Adapter.ShowRowProperties (ref theDataRow, thePrimaryKeyOrdinal, theOption));

                }


            }

            return DatabaseError.OK;
        }
        /// <summary>
        /// Builds a comma-separated property line that grows with theOption: 1 adds the key value,
        /// 2 the RowState, 3 HasErrors, 4 the row error text and 5 the columns in error. Zero or
        /// less returns an empty string. Options 4 and 5 add text only when the row has errors.
        /// </summary>
        public static string ShowRowProperties(ref DataRow theDataRow, int thePrimaryKeyIndex = 0, int theOption = 0)
        {
            // A Deleted row cannot be read, so it is rolled back with RejectChanges to read its
            // values and deleted again before returning. The reported RowState is the one cached
            // before that rollback, so it still says Deleted.
            string theResult;
            // Cache Current Value of RowState        
            DataRowState theRowState = theDataRow.RowState;

            // If the Row was Deleted, do not fail!
            if (theRowState ==  DataRowState.Deleted)
                theDataRow.RejectChanges();

            theResult = "";

            if (theOption >= 1)
                theResult += string.Format("Key={0}, ", theDataRow[thePrimaryKeyIndex].ToString());


            if (theOption >= 2)
                theResult += string.Format("RowState={0}, ", theRowState.ToString());


            if (theOption >= 3)
                theResult += string.Format("HasErrors={0}, ", theDataRow.HasErrors.ToString());


            if (theOption >= 4)
                if (theDataRow.HasErrors)
                    theResult += string.Format("RowError={0}, ", theDataRow.RowError.ToString());


            DataColumn[] theColumnInErrorList;
            string theColumnsInError;

            if (theOption >= 5)
                if (theDataRow.HasErrors)
                {
                    theColumnInErrorList = theDataRow.GetColumnsInError();

                    theColumnsInError = "{";
                    // Same brace list as the key string, e.g. errors on Name and Qty give {Name,
                    // Qty}.
                    for (int r = theColumnInErrorList.GetLowerBound(0); r <= theColumnInErrorList.GetUpperBound(0); r++)
                        if (theColumnsInError.Length <= 1)
                            theColumnsInError += theColumnInErrorList[r].ColumnName;
                        else
                            theColumnsInError += ", " + theColumnInErrorList[r].ColumnName;
                    theColumnsInError += "}";
                    theResult += string.Format("ColumnsInError={0}, ", theColumnsInError);
                }

            // Deleting again restores the Deleted state, so a later save still treats the row as a
            // delete.
            if (theRowState == DataRowState.Deleted)
                theDataRow.Delete();

            return theResult;
        }
        /// <summary>
        /// Opens one connection for all tables, saves each table's rows in turn, then closes it. A
        /// null DataSet returns DataSetError before any connection is made. A table with no primary
        /// key ends the whole save with DataTableError, after earlier tables have already been
        /// written.
        /// </summary>
        public static DatabaseError Save_DataSet_to_Database(ref string theResult, ref DataSet theDataSet, string theDatabaseFilename)
        {
            if (theDataSet == null)
                return DatabaseError.DataSetError;

            OleDbConnection theConnection = new OleDbConnection();

            Database.Open_Connection_OLEDB(theConnection, theDatabaseFilename);

            theResult += string.Format("DataSet Name={0}\r\n", theDataSet.DataSetName);

            DataTable theDataTable;
            int thePrimaryKeyColumnNumber;
            DatabaseError theDatabaseError = DatabaseError.OK;

            for (int k = 0; k < theDataSet.Tables.Count; k++)
            {
                theDataTable = theDataSet.Tables[k];

                theResult += string.Format("Table[{0}] Name={1}\r\n", k, theDataTable.TableName);

                // Every table must have a primary key set. Only the first key column is used.
                if (theDataTable.PrimaryKey.Length <= 0)
                {
                    Database.Close_Connection_OLEDB(theConnection);
                    return DatabaseError.DataTableError;
                }
                thePrimaryKeyColumnNumber = theDataTable.PrimaryKey[0].Ordinal;

                Save_DataTable_to_Database(ref theResult, ref theConnection, ref theDataTable, thePrimaryKeyColumnNumber);

                // A row whose command failed keeps its change, and the save reports it.
                if (theDataTable.GetChanges(DataRowState.Added | DataRowState.Modified) != null)
                    theDatabaseError = DatabaseError.CommandError;


            }

            Database.Close_Connection_OLEDB(theConnection);

            return theDatabaseError;
        }

        /// <summary>
        /// Each row's state is logged before its command runs, so the log shows the state that
        /// chose the command. Deleted rows stay in Rows in the Deleted state after their DELETE, so
        /// the indexes do not shift during the loop.
        /// </summary>
        public static void Save_DataTable_to_Database(ref string theResult, ref OleDbConnection theConnection, ref DataTable theDataTable, int thePrimaryKeyIndex)
        {
            DataRow theDataRow;
            string theTableName;
            string theKeyColumnName;
            theTableName = theDataTable.TableName;
            // The key column is chosen by ordinal, so thePrimaryKeyIndex must be a valid column
            // index of this table.
            theKeyColumnName = theDataTable.Columns[thePrimaryKeyIndex].ColumnName;

            theResult += " PrimaryKeys={";
            theResult += theKeyColumnName;
            theResult += "}\r\n";

            for (int k = 0; k < theDataTable.Rows.Count; k++)
            {
                theDataRow = theDataTable.Rows[k];

                theResult += string.Format("Row[{0}] Status={1}\r\n", k, theDataRow.RowState.ToString());

                Save_DataRow_to_Database(ref theResult, ref theConnection, ref theDataRow, thePrimaryKeyIndex);

            }


            theResult += "Save table=" + theTableName + "\r\n";
        }

        // Save Data Set to Database
        // The Row is Either, Added, Modified or Deleted
        public static void Save_DataRow_to_Database(ref string theResult, ref OleDbConnection theConnection, ref DataRow theDataRow, int thePrimaryKeyIndex)
        {
            // Unchanged and Detached rows match no case and are skipped. The status each command
            // returns is dropped here, and callers find failures by checking which rows are still
            // Added or Modified.
            switch (theDataRow.RowState)
            {
                case DataRowState.Modified:
                    Update_DataRow_in_Database(ref theResult, ref theConnection, ref theDataRow, thePrimaryKeyIndex);
                    break;
                case DataRowState.Deleted:
                    Delete_DataRow_in_Database(ref theResult, ref theConnection, ref theDataRow, thePrimaryKeyIndex);
                    break;
                case DataRowState.Added:
                    Insert_DataRow_in_Database(ref theResult, ref theConnection, ref theDataRow, thePrimaryKeyIndex);
                    break;
            }
        }


        /// <summary>
        /// Sends the current value of every non-key column, changed or not, so editing one field
        /// rewrites the whole row one column at a time.
        /// </summary>
        public static DatabaseError Update_DataRow_in_Database(ref string theResult, ref OleDbConnection theConnection, ref DataRow theDataRow, int thePrimaryKeyIndex)
        {
            DatabaseError theDatabaseError;

            DataTable theDataTable = theDataRow.Table;
            string theWhereClause;
            string theTableName = theDataTable.TableName;
            string theValue;
            string theQueryStatement;
            // thePrimaryKey is the column name used in the WHERE. The key value itself comes from
            // the Original version below.
            string thePrimaryKey = theDataRow.Table.Columns[thePrimaryKeyIndex].ColumnName;
            string theColumnName;

 
            // The WHERE value comes from the row's original key, the one the database holds.
            theWhereClause = theDataRow[thePrimaryKeyIndex, DataRowVersion.Original].ToString();

                                    
            // Format_Key_Value leaves numeric keys bare and quotes the rest, e.g. an Int32 key 38
            // gives 38 and a string key AB gives 'AB'.
            theWhereClause = Format_Key_Value(theDataRow.Table.Columns[thePrimaryKeyIndex], theWhereClause);
            theDatabaseError = DatabaseError.OK;
            // The key column is skipped, so the key is never updated. Each column gets its own
            // UPDATE statement. If one statement fails partway through, the columns written before
            // it stay written.
            for (int count = 0; count < theDataTable.Columns.Count; count++)
            {
                if (count == thePrimaryKeyIndex)
                    continue;
                theColumnName = theDataTable.Columns[count].ColumnName;

                // Emptiness is judged on the ToString text, so both DBNull and an empty string are
                // written as SQL NULL.
                theValue = theDataRow[count].ToString();

                
                if (theValue.Length <= 0)
                {
                    theValue = "NULL";
                    theQueryStatement = String.Format ("UPDATE {0} SET {1}={2} WHERE {3} = {4};",
                                       theTableName,
                                       theColumnName, theValue,
                                       thePrimaryKey, theWhereClause);

                }
                else
                {
                    theValue = theDataRow[count].ToString().Replace("'", "''");
                    // Every non-empty value becomes a quoted string literal whatever the column
                    // type, e.g. a Double 2.5 becomes '2.5'. The text is that value's ToString
                    // under the current culture.
                    theQueryStatement = String.Format("UPDATE {0} SET {1}='{2}' WHERE {3} = {4};",
                                                       theTableName,
                                                       theColumnName, theValue,
                                                       thePrimaryKey, theWhereClause);
                }


                // A failed UPDATE is kept in theDatabaseError. If the table has just the key
                // column, no statement runs and OK is returned.
                DatabaseError theCommandError = Schema.SQL_Command(theConnection, theQueryStatement);
                if (theCommandError != DatabaseError.OK)
                    theDatabaseError = theCommandError;

            }

            // The row is marked Unchanged only when every command succeeded; otherwise it is resent
            // on the next save.
            if (theDatabaseError == DatabaseError.OK)
                theDataRow.AcceptChanges();

            return theDatabaseError;

        }

        /// <summary>
        /// A Deleted row's values cannot be read, so the row is rolled back to read its key and
        /// then deleted again. After the rollback the key is the original value, so the WHERE
        /// matches what the database holds. No AcceptChanges follows, and the row stays Deleted in
        /// the table.
        /// </summary>
        public static DatabaseError Delete_DataRow_in_Database (ref string theResult, ref OleDbConnection theConnection, ref DataRow theDataRow, int thePrimaryKeyIndex)
        {
            DatabaseError theDatabaseError;

            DataTable theDataTable = theDataRow.Table;

            string theTableName = theDataTable.TableName;
            string theWhereClause;
            string theCondition;
            
            string thePrimaryKey = theDataRow.Table.Columns[thePrimaryKeyIndex].ColumnName;
            
            theDataRow.RejectChanges();
            theWhereClause = Format_Key_Value(theDataRow.Table.Columns[thePrimaryKeyIndex], theDataRow[thePrimaryKeyIndex].ToString());
            theDataRow.Delete();

            theCondition = String.Format ("{0} = {1}", thePrimaryKey, theWhereClause);

            string theQueryStatement = String.Format("DELETE FROM {0} WHERE {1};",
                                                             theTableName,
                                                                          theCondition);

            // The command's status is returned, and the row's state is the same whether the DELETE
            // worked or not.
            theDatabaseError = Schema.SQL_Command(theConnection, theQueryStatement);

            return theDatabaseError;

        }
    
        // Full Create: INSERT INTO Persons VALUES ('Gates', 'Bill', 'Xuanwumen 10', 'Beijing') OK
        // Just List: INSERT INTO Persons VALUES ('Gates', 'Bill', 'Xuanwumen 10', 'Beijing') NO
        // Full Create: INSERT INTO ALLDATA (KEY,SETUP,RESULT) VALUES  ('38', 'Step2', 'ABC') VALUES ('38', 'Step2', 'ABC') ERROR
        // Full Create: INSERT INTO ALLDATA VALUES ('38', 'Step2', 'ABC') OK, HOWEVER, MUST FIGURE OUT TYPE...
        // INSERT INTO Table1 VALUES (200, '200', 'John', #1996-10-07#)
        public static DatabaseError Insert_DataRow_in_Database(ref string theResult, ref OleDbConnection theConnection, ref DataRow theDataRow, int thePrimaryKeyIndex)
        {
            // Builds a positional INSERT with no column list, so the DataTable's columns must be
            // in the same order as the database table's columns. The key value is replaced with
            // one more than the highest key in the DataTable, e.g. keys 3, 7 and 12 give 13.
            DatabaseError theDatabaseError;

            DataTable theDataTable = theDataRow.Table;

            string theTableName = theDataTable.TableName;
            string theValue;

            string theStatementList = string.Format("INSERT INTO {0} VALUES (", theTableName);

            // The scan covers every row in the DataTable, including the row being inserted, so a
            // number the caller typed into its key also counts toward the maximum.
            int thePrimaryKeyAutoMax = CalculateAutoNumberPrimaryKey(ref theDataTable, thePrimaryKeyIndex);
            thePrimaryKeyAutoMax++;

           
            string theValueTypeName;
            string theStatementFormat;
            for (int count = 0; count < theDataTable.Columns.Count; count++)
            {
                // The generated number goes into the key column, the one scanned for the maximum.
                if (count == thePrimaryKeyIndex)
                {
                    theValue = thePrimaryKeyAutoMax.ToString();
                }
                else
                {
                    theValue = theDataRow[count].ToString();
                }


                theValueTypeName = theDataTable.Columns[count].DataType.Name;

                // The separator is added by position, so the value count always matches the column
                // count.
                if (count > 0)
                    theStatementList += ", ";


                // An empty value, DBNull included, is written as the bare word NULL.
                if (theValue.Length <= 0)
                {
                    theStatementList += "NULL";
                }
                else
                {
                    theStatementFormat = Adapter.CalculateFormat(theValueTypeName);
                    // Quoting is chosen by the .NET type name, e.g. Int32 42 gives 42 and String
                    // O'Neil gives 'O''Neil'. Quotes are doubled before formatting even for
                    // numeric columns.
                    theStatementList += string.Format(theStatementFormat, theValue.Replace("'", "''"));
                }

            }

            theStatementList += ");";
            theDatabaseError = Schema.SQL_Command(theConnection, theStatementList);


            // The generated key is written back into the row, so the next added row gets the
            // next number. A row whose INSERT failed stays Added.
            theDataRow[thePrimaryKeyIndex] = thePrimaryKeyAutoMax;
            // AcceptChanges runs after the key is written back, so a successful row ends Unchanged
            // and already holds its generated key.
            if (theDatabaseError == DatabaseError.OK)
                theDataRow.AcceptChanges();

            return theDatabaseError;

        }

        public static int CalculateAutoNumberPrimaryKey(ref DataTable theDataTable, int thePrimaryKeyColumnNumber)
        {
            // Starting from 0 means a table with no usable keys yields 0, so the first inserted
            // key is 1.
            int thePrimaryKeyAutoMax = 0;

            int theRowPrimaryKey;
            DataRow theDataRow;

            for (int k = 0; k < theDataTable.Rows.Count; k++)
            {
                theDataRow = theDataTable.Rows[k];

                try
                {
                    // The value goes through its text, so 12 and "12" both count as 12. Anything
                    // that fails to convert counts as 0, and so adds nothing to the maximum:
                    // DBNull, text such as 3.5, or a Deleted row that cannot be read.
                    theRowPrimaryKey = System.Convert.ToInt32(theDataRow[thePrimaryKeyColumnNumber].ToString());
                }
                catch
                {
                    theRowPrimaryKey = 0;
                }

                if (theRowPrimaryKey > thePrimaryKeyAutoMax)
                    thePrimaryKeyAutoMax = theRowPrimaryKey;
            }

            return thePrimaryKeyAutoMax;
        }
        /// <summary>
        /// Maps a Type.Name to a format string with {0} where the value goes. The numeric names
        /// give a bare value and the other listed names a single-quoted one, e.g. a Boolean becomes
        /// 'True'.
        /// </summary>
        public static string CalculateFormat(string theTypeName)
        {
            string theFormat;
            switch (theTypeName)
            {
                case "String":
                case "DateTime":
                case "TimeSpan":
                case "Char":
                case "Byte":
                case "Boolean":
                    theFormat = "'{0}'";
                    break;
                case "int":
                case "Int16":
                case "Int32":
                case "Int64":
                case "UInt16":
                case "UInt32":
                case "UInt64":
                case "Single":
                case "Double":
                case "Decimal":
                    theFormat = "{0}";
                    break;
                // An unlisted type, such as Guid or Byte[], still gets a quoted format, but first
                // a modal message box opens. The insert waits until the box is dismissed, so this
                // path needs a running UI.
                default:
                    theFormat = "'{0}'";
                    MessageBox.Show(string.Format("Type {0} Has Occurred During Database Updatate, Software Maintenance Required", theTypeName));
                    break;
            }

            return theFormat;
        }

        // Numeric keys are written as they are, all other keys as quoted literals
        private static string Format_Key_Value(DataColumn theKeyColumn, string theValue)
        {
            // TypeCode groups the key column's type: Decimal 10.5 stays 10.5, while a DateTime or
            // Char key becomes a quoted literal of its text.
            switch (Type.GetTypeCode(theKeyColumn.DataType))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return theValue;
                default:
                    return "'" + theValue.Replace("'", "''") + "'";
            }
        }
    
        // Load a table 
        // if theDatabaseTableName = "" the table name will be the first table in the database table file
        // Note However, Once You Provide theTabelName, a proper Query *MUST* be issued...
        // if theQuery is empty, the query will use the default based on table name
        // else the user is responsible for the query (useful is there is a nested query, from parent-child etc)
        public static DatabaseError Load_DataTable(ref string theMessages, ref DataTable theDataTable, string theDatabaseFilename, string theDatabaseTableName, string theQuery = "")
        {
            // Opens its own connection, fills a new DataSet with one table named
            // theDatabaseTableName, and hands that DataTable back through ref; it stays a child of
            // the new DataSet. A caller query replaces the default whole-table SELECT, but the
            // table name is still required. Each failure closes the connection and returns its own
            // code: AdapterError, CommandError or DataSetError.
            DatabaseError theDatabaseError = DatabaseError.OK;

            if (theDatabaseFilename.Length <= 0)
				return DatabaseError.DataSourceError;

            if (theDatabaseTableName.Length <= 0)
                return DatabaseError.TableNameError;

            // Setup theConnection
            OleDbConnection theConnection;
            string theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

            // The connection status decides whether the load goes on. A failed open returns its
            // code before any adapter is made.
            theConnection = new OleDbConnection(theConnectionString);

            // Open Connection
            if ((theDatabaseError = Database.Open_Connection_OLEDB(theConnection, theDatabaseFilename)) != DatabaseError.OK)
                return theDatabaseError;

            // Manipulate Data
            OleDbDataAdapter theDataAdapter;
            OleDbCommandBuilder theDataBuilder;
            DataSet theDataSet;

            // Default Querey if NULL String Provided
            string theQueryString;
            // theQuery must be non-null. Its default, the empty string, picks the whole-table
            // query, e.g. Log gives Select * from Log.
            if (theQuery.Length <= 0)
                theQueryString = String.Format("Select * from {0}", theDatabaseTableName);
            else
                theQueryString = theQuery;

            try
            {
                theDataAdapter = new OleDbDataAdapter(theQueryString, theConnection);
            }
            catch (Exception theException)
            {
                theMessages += APP.ShowException(theException);
                Database.Close_Connection_OLEDB(theConnection);
                return DatabaseError.AdapterError;
            }

            try
            {
                theDataBuilder = new OleDbCommandBuilder(theDataAdapter);
            }
            catch (Exception theException)
            {
                theMessages += APP.ShowException(theException);
                Database.Close_Connection_OLEDB(theConnection);
                return DatabaseError.CommandError;
            }


            try
            {
                theDataSet = new System.Data.DataSet();

                // Fill the Dataset with a Given TableName, rather than a table name from the database
                if (theDatabaseTableName.Length > 0)
                    theDataAdapter.Fill(theDataSet, theDatabaseTableName);
                else
                    theDataAdapter.Fill(theDataSet);

                // The table is looked up by the name used in Fill, so this is the table just
                // filled. On any failure theDataTable is left as the caller passed it.
                theDataTable = theDataSet.Tables[theDatabaseTableName];
            }
            catch (Exception theException)
            {
                theMessages += APP.ShowException(theException);
                Database.Close_Connection_OLEDB(theConnection);
                return DatabaseError.DataSetError;
            }

            // exit...

            // Close Connection
            if ((theDatabaseError = Database.Close_Connection_OLEDB(theConnection)) != DatabaseError.OK)
                return theDatabaseError;


            return theDatabaseError;

        }
        /// <summary>
        /// Works like Load_DataTable but fills the caller's DataSet with the provider's default
        /// table names, and returns the adapter through ref. Because the command builder is
        /// attached to that adapter, a later Update can generate its INSERT, UPDATE and DELETE
        /// commands. The adapter keeps the closed connection, and Fill or Update reopens it as
        /// needed.
        /// </summary>
        public static DatabaseError Load_DataSet(ref string theResult, ref DataSet theDataSet, ref OleDbDataAdapter theDataAdapter, string theDatabaseFilename, string theQuery)
        {
            DatabaseError theDatabaseError = DatabaseError.OK;

            // Verify Database
            if ((theDatabaseFilename.Length <= 0) )
                return DatabaseError.DataSourceError;

            // Setup Connection
            OleDbConnection theConnection;
            string theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

            theConnection = new OleDbConnection(theConnectionString);
            // Open Connection
            if ((theDatabaseError = Database.Open_Connection_OLEDB(theConnection, theDatabaseFilename)) != DatabaseError.OK)
                return theDatabaseError;

            // Manipulate Data
            OleDbCommandBuilder theDataBuilder;


            try
            {
                theDataAdapter = new OleDbDataAdapter(theQuery, theConnection);
            }
            catch (Exception theException)
            {
                theResult += APP.ShowException(theException);
                Database.Close_Connection_OLEDB(theConnection);
                return DatabaseError.AdapterError;
            }

            try
            {
                theDataBuilder = new OleDbCommandBuilder(theDataAdapter);
            }
            catch (Exception theException)
            {
                theResult += APP.ShowException(theException);
                Database.Close_Connection_OLEDB(theConnection);
                return DatabaseError.CommandError;
            }


            try
            {
                // Unnamed results go into tables named Table, then Table1 and so on. A null
                // DataSet makes Fill throw, which ends as DataSetError.
                theDataAdapter.Fill(theDataSet);
            }
            catch (Exception theException)
            {
                theResult += APP.ShowException(theException);
                Database.Close_Connection_OLEDB(theConnection);
                return DatabaseError.DataSetError;
            }

            // exit...

            // Close Connection
            if ((theDatabaseError = Database.Close_Connection_OLEDB(theConnection)) != DatabaseError.OK)
                return theDatabaseError;


            return theDatabaseError;
        }
        /// <summary>
        /// Reads the table list through the caller's connection. A closed connection is pointed at
        /// the file and opened, with the schema INI file written first for text sources; an open
        /// connection is used as it is. Both cases close the connection before returning, even one
        /// the caller opened. Exceptions from Open or GetSchema reach the caller.
        /// </summary>
        public static DatabaseError Load_Schema(ref string theResult, ref DataTable theSchemaTable, OleDbConnection theConnection, string theDatabaseFilename)
        {
            // Verify Database
            if ((theDatabaseFilename.Length <= 0))
                return DatabaseError.DataSourceError;

            // Connect, but Only Load Schema
            if (theConnection.State == System.Data.ConnectionState.Closed)
            {
                theConnection.ConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

                if (theDatabaseFilename.ToLower().Contains(".txt"))
                    Database.Create_Schema_INI_File(theDatabaseFilename);

                theConnection.Open();
            }
            

            // Get the Table Schema
            theSchemaTable = theConnection.GetSchema("Tables");


            // Got the Schema, Close the Database
            theConnection.Close();

            return DatabaseError.OK;
        }
        /// <summary>
        /// Cancelling the dialog returns DataSourceError, and theDataSet is unchanged except that a
        /// null one is replaced with an empty DataSet. ReadXmlSchema adds the file's tables,
        /// columns and constraints to the DataSet's schema, and exceptions from reading reach the
        /// caller.
        /// </summary>
        public static DatabaseError Load_XML_Schema_to_DataSet (ref string theResult, ref DataSet theDataSet )
        {
            // Open File
            DatabaseError theDatabaseError;
            DialogResult theDialogResult;
            string theFilename;

            OpenFileDialog theOpenFileDialog = new OpenFileDialog();
            theOpenFileDialog.CheckFileExists = true;
            theOpenFileDialog.CheckPathExists = true;
            theOpenFileDialog.RestoreDirectory = true;
            theOpenFileDialog.Title = "Open File: XML Schema";
            theOpenFileDialog.Filter = "XML Schema|*.xml;*.xsd;*.xslt";

            if (theDataSet == null)
                theDataSet = new DataSet();

            theDialogResult = theOpenFileDialog.ShowDialog();
            if (theDialogResult == DialogResult.OK)
            {
                theFilename = theOpenFileDialog.FileName;

                theDataSet.ReadXmlSchema(theFilename);

                theDatabaseError = DatabaseError.OK;
            }
            else
            {
                theDatabaseError = DatabaseError.DataSourceError;
            }


            return theDatabaseError;

            }
        /// <summary>
        /// Same dialog flow as the schema load, opening in Globals.ConfigFileDirectory. ReadXml
        /// merges the file's data, and any inline schema, into theDataSet. Exceptions from reading
        /// reach the caller.
        /// </summary>
        public static DatabaseError Load_XML_Database_to_DataSet(ref string theResult, ref DataSet theDataSet)
        {
            // Open File
            DatabaseError theDatabaseError;
            DialogResult theDialogResult;
            string theFilename;

            OpenFileDialog theOpenFileDialog = new OpenFileDialog();
            theOpenFileDialog.CheckFileExists = true;
            theOpenFileDialog.CheckPathExists = true;
            theOpenFileDialog.InitialDirectory = Globals.ConfigFileDirectory;
            theOpenFileDialog.RestoreDirectory = true;
            theOpenFileDialog.Title = "Open File: XML Database";
            theOpenFileDialog.Filter = "";
            theOpenFileDialog.Filter += "XML Database|*.xml";

            if (theDataSet == null)
                theDataSet = new DataSet();

            theDialogResult = theOpenFileDialog.ShowDialog();
            if (theDialogResult == DialogResult.OK)
            {
                theFilename = theOpenFileDialog.FileName;

                theDataSet.ReadXml(theFilename);

                theDatabaseError = DatabaseError.OK;
            }
            else
            {
                theDatabaseError = DatabaseError.DataSourceError;
            }


            return theDatabaseError;

        }
        /// <summary>
        /// WriteXml with only a file name writes the data without its schema, so reading it back
        /// relies on the DataSet already holding the schema or on inferring one. Cancelling returns
        /// DataSourceError.
        /// </summary>
        public static DatabaseError Save_DataSet_to_XML_Database(ref string theResult, ref DataSet theDataSet)
        {
            DatabaseError theDatabaseError;
            DialogResult theDialogResult;
            string theFilename;

            SaveFileDialog theSaveFileDialog = new SaveFileDialog();
            // A new file name is accepted, as is an existing file to overwrite.
            theSaveFileDialog.CheckFileExists = false;
            theSaveFileDialog.CheckPathExists = true;
            theSaveFileDialog.RestoreDirectory = true;
            theSaveFileDialog.Title = "Save File: XML Database";
            theSaveFileDialog.Filter = "XML Files | *.xml";

            theDialogResult = theSaveFileDialog.ShowDialog();
            if (theDialogResult == DialogResult.OK)
            {
                theFilename = theSaveFileDialog.FileName;

                theDataSet.WriteXml(theFilename);

                theDatabaseError = DatabaseError.OK;
            }
            else
            {
                theDatabaseError = DatabaseError.DataSourceError;
            }


            return theDatabaseError;
        }
        public static DatabaseError Save_DataSet_Schema_to_XML(ref string theResult, ref DataSet theDataSet)
        {
            DatabaseError theDatabaseError;
            DialogResult theDialogResult;
            string theFilename;

            SaveFileDialog theSaveFileDialog = new SaveFileDialog();
            // A new or an existing file is accepted. A null DataSet is replaced by an empty one and
            // writes an empty schema.
            theSaveFileDialog.CheckFileExists = false;
            theSaveFileDialog.CheckPathExists = true;
            theSaveFileDialog.RestoreDirectory = true;
            theSaveFileDialog.Title = "Save File: XML Schema";
            theSaveFileDialog.Filter = "XML Files | *.xml;*.xsd";

            if (theDataSet == null)
                theDataSet = new DataSet();

            theDialogResult = theSaveFileDialog.ShowDialog();
            if (theDialogResult == DialogResult.OK)
            {
                theFilename = theSaveFileDialog.FileName;

                // WriteXmlSchema writes only the structure, meaning tables, columns and
                // constraints, as XSD, with no rows.
                theDataSet.WriteXmlSchema(theFilename);

                theDatabaseError = DatabaseError.OK;
            }
            else
            {
                theDatabaseError = DatabaseError.DataSourceError;
            }


            return theDatabaseError;
        }


        // Database Command to Insert A Record/Row
        public static DatabaseError Update_Database(ref string theResult, OleDbConnection theConnection, string theDatabaseTableName, string theCallsign, string theBand, string theMode)
        {
            // Needs a connection that is already open. The adapter uses it as it is and leaves it
            // open. The method fills the named table and sets DBValue on the row at index 1, the
            // second row, so the table needs at least two rows. It adds a row with DBKey and
            // DBValue, then pushes both changes through the command builder.
            if (theDatabaseTableName.Length <= 0)
                return DatabaseError.TableNameError;

            if (theConnection.State != ConnectionState.Open)
                return DatabaseError.ConnectionStateError;

            // Manipulate Data
            string theQueryString;
            int theFillCount;

            OleDbDataAdapter theDataAdapter;
            OleDbCommandBuilder theDataBuilder;

            DataSet theDataSet = new DataSet();

            // The table name is joined into the query as given, and the same name names the filled
            // DataTable.
            theQueryString = "Select * from " + theDatabaseTableName;

            try
            {
                theDataAdapter = new OleDbDataAdapter(theQueryString, theConnection);
            }
            catch (Exception theException)
            {
                theResult += APP.ShowException(theException);
                return DatabaseError.AdapterError;
            }

            try
            {
                theDataBuilder = new OleDbCommandBuilder(theDataAdapter);
            }
            catch (Exception theException)
            {
                theResult += APP.ShowException(theException);
                return DatabaseError.CommandError;
            }


            try
            {
                theFillCount = theDataAdapter.Fill(theDataSet, theDatabaseTableName);
            }
            catch (Exception theException)
            {
                theResult += APP.ShowException(theException);
                return DatabaseError.DataSetError;
            }



            theResult += "FillCount=" + theFillCount + "\r\n";

            // Display DataSet


            // Modify Dataset

            theResult += Adapter.Display_DataSet_Details(ref theDataSet);

            DataRow theDataRow;

            // Rows[1] throws when the table has fewer than two rows, and that exception is not
            // caught here.
            theDataRow = theDataSet.Tables[theDatabaseTableName].Rows[1];
            theDataRow["DBValue"] = theCallsign;


            theDataRow = theDataSet.Tables[theDatabaseTableName].NewRow();
            theDataRow["DBKey"] = theBand;
            theDataRow["DBValue"] = theMode;

            theDataSet.Tables[theDatabaseTableName].Rows.Add(theDataRow);


            // Update sends the modified row and the added row through commands generated by the
            // command builder. Its exceptions reach the caller.
            theDataAdapter.Update(theDataSet, theDatabaseTableName);

            // Test By Reloading Dataset
            theDataSet.Tables[0].Clear();


            // The table is cleared before the refill so the stored rows are not appended a second
            // time. Tables[0] is the only table in this DataSet, the one filled above.
            theFillCount = theDataAdapter.Fill(theDataSet, theDatabaseTableName);

            theResult += Adapter.Display_DataSet_Details (ref theDataSet );

            return DatabaseError.OK;
        }


    }
}
