/*
 * Copies table definitions between Access-style database files, reached through OleDb and through
 * ADODB/ADOX catalogs, and "config" tables that hold one row per field with FieldName, DataTypeDB,
 * FieldLength and Description columns. The capture methods read a database table's columns from
 * the ADOX catalog and write them as config rows. The create methods read those rows back and
 * build tables, either with SQL DDL (CREATE TABLE then ALTER TABLE ADD) or with ADOX Table and
 * Column objects. ADOX_DataType and ADOX_FieldLength turn the config text into ADOX types and
 * sizes. Most methods report a DatabaseError value and append readable text to the ref theResult
 * string. The Display and Show methods format GetSchema output as text.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel;

using DRADAVAN;

/// file: Schema.cs
/// Namespace Declarations being with DRADAVAN
/// Class Declaration begins with public class Schema

namespace DRADAVAN
{
    /// <summary>
    /// A static class with no fields, so calls share no state. Methods that take an OleDbConnection
    /// expect the caller to supply it, and some of them check that it is open. Methods that take a
    /// filename open and close their own OleDb or ADODB connections.
    /// </summary>
    public class Schema
    {
         /// <summary>
        ///  STANDARD SQL DDL COMMANDS START HERE
        ///  Function for Standard SQL DDL Commands used with OleDb Objects</summary>
        /// <param name="theConnection">Valid OleDbConnection</param>
        /// <param name="theCommand">Valid Microsoft Access Query SQL DDL Command</param>
        /// <returns type="DatabaseError">DatabaseError</returns>

        public static DatabaseError SQL_Command(OleDbConnection theConnection,
            string theCommand)
        {
            DatabaseError theDatabaseError;
            OleDbCommand theOleDbCommand;

            // Every exception, whether from building the command or from running it (closed
            // connection, bad syntax, a table that already exists), becomes ExceptionOccurred and
            // its message is dropped. Capture_DatabaseTableSchema_toConfigFile depends on this
            // when it ignores the result of a DROP TABLE.
            try
            {
                theOleDbCommand = new OleDbCommand(
                    theCommand, theConnection);
                theOleDbCommand.ExecuteNonQuery();
                theDatabaseError = DatabaseError.OK;

            }
            catch (Exception)
            {
                theDatabaseError = DatabaseError.ExceptionOccurred;
            }
            return theDatabaseError;
        }


        /// <summary>
        /// Deletes any file at the path, writes a zero-length file with that name, opens an OleDb
        /// connection on it and sends CREATE DATABASE only if the open returned OK. theResult is
        /// not written to.
        /// </summary>
        public static DatabaseError Create_EmptyDatabase_SQL_DDL(ref string theResult,
            string theDatabaseFilename)
        {

            // Any earlier file at this path is removed, so its contents are lost before the new
            // connection is tried.
            if (File.Exists(theDatabaseFilename))
                File.Delete(theDatabaseFilename);

            // The empty file is in place before Open_Connection_OLEDB runs against that path.
            File.WriteAllText(theDatabaseFilename, "");

            DatabaseError rDatabaseError;

            OleDbConnection theOleDBConnection = new OleDbConnection();
            rDatabaseError = Database.Open_Connection_OLEDB(
                theOleDBConnection, theDatabaseFilename);

            string theCommand = string.Format(
                    "CREATE DATABASE '{0}'",
                    theDatabaseFilename);

            // A failed open or command is returned.
            if (rDatabaseError == DatabaseError.OK)
                rDatabaseError = SQL_Command(theOleDBConnection, theCommand);

            // The close runs on every path, whether or not the open or the command succeeded.
            Database.Close_Connection_OLEDB(theOleDBConnection);

            return rDatabaseError;
        }

        ///-----------------------------------------------------------
        /// Entering a Table Name brings a write enable to Add field 
        /// Names and Field Data Types
        /// Process Pressing Create Controls to create table in existing
        /// database.

        public static DatabaseError Create_DataTable_Using_DDL(ref string theResult,
                OleDbConnection theConnection,
                ComboBox theComboBox,
                string theField1,
                string theField2,
                string theField3,
                string theField4)
        {
            DatabaseError rDatabaseError;

            OleDbCommand theOleDbCommand;

            string theCommand;
            string theTitle;

            string theOutput = "";

            // The table name is the combo box's current text. An empty name returns
            // DataSourceError before any SQL is built.
            theTitle = theComboBox.Text;
            if (!(theTitle.Length > 0))
            {
                rDatabaseError = DatabaseError.DataSourceError;
                return rDatabaseError;
            }

            theCommand = "";
            // The names are concatenated without quoting or checks, and each one becomes
            // TEXT(255). For example, title "Parts" with fields "Name", "", "Size", "" builds
            // "Create TABLE Parts (Name TEXT(255), Size TEXT(255))".
            theCommand = theCommand + "Create TABLE " +
                theTitle + " (";

            if (theField1.Length > 0) theCommand = theCommand + theField1 + " TEXT(255)";
            if (theField2.Length > 0) theCommand = theCommand + ", " + theField2 + " TEXT(255)";
            if (theField3.Length > 0) theCommand = theCommand + ", " + theField3 + " TEXT(255)";
            if (theField4.Length > 0) theCommand = theCommand + ", " + theField4 + " TEXT(255)";

            theCommand = theCommand + ")";

            theOleDbCommand = new OleDbCommand(theCommand, theConnection);

            try
            {
                // On failure the exception text from APP.ShowException is appended to theResult
                // and CommandError is returned. The table is not read back.
                theOleDbCommand.ExecuteNonQuery();
            }
            catch (Exception ex2)
            {
                theResult = theResult + APP.ShowException(ex2);
                rDatabaseError = DatabaseError.CommandError;
                return rDatabaseError;
            }

            /// OK we have sucessfully added a table

            theOutput = Reader.Display_AllFields_Connection(
                theConnection, theTitle);

            // The new table is read back through Reader.Display_AllFields_Connection. Output that
            // begins with "ERROR:" is classified by substring in this order: "Table" gives
            // TableNameError, then "Connection" gives ConnectionStateError, and anything else
            // gives ReaderError. A message that contains both words therefore counts as a table
            // error. The read-back text itself is not appended to theResult.
            if (theOutput.StartsWith("ERROR:"))
            {
                if (theOutput.Contains("Table"))
                    rDatabaseError = DatabaseError.TableNameError;
                else if (theOutput.Contains("Connection"))
                    rDatabaseError = DatabaseError.ConnectionStateError;
                else
                    rDatabaseError = DatabaseError.ReaderError;
            }
            else
            {
                rDatabaseError = DatabaseError.OK;
            }

            return rDatabaseError;
        }
        /////// ALL STANDARD DDL COMMANDS END HERE;

        public static DatabaseError Capture_DatabaseSchema_toConfigFile(ref string theResult,
                string theDatabaseFilename,
                string theConfigFilename)
        {
            // Starts as OK. Each failing table overwrites the value, so the return is the error of
            // the last table that failed. For example, if table A fails with X, B succeeds and C
            // fails with Y, the method returns Y. Earlier failures show only in theResult.
            DatabaseError rDatabaseError = DatabaseError.OK;
            DatabaseError theTableError;

            /// One config table for each database table, under the table's name
            foreach (string theTableName in Database.Get_TableNames(theDatabaseFilename))
            {
                theTableError = Capture_DatabaseTableSchema_toConfigFile(ref theResult,
                    theDatabaseFilename, theTableName, theConfigFilename, theTableName);
                if (theTableError != DatabaseError.OK)
                    rDatabaseError = theTableError;
            }
            return rDatabaseError;
        }

        /// <summary>
        /// Create an Empty Table Schema for a Table from a config file
        /// </summary>
        /// <param name="theResult">Output from function</param>
        /// <param name="theDatabaseFilename">Database (.accdb) File</param>
        /// <param name="theDatabaseTableName">Database Table Name</param>
        /// <param name="theConfigFilename">Config File (.accdb) File</param>
        /// <param name="theConfigTableName">Config File Table Name</param>
        /// <returns></returns>
        public static DatabaseError Create_DatabaseTableSchema_from_ConfigFile(ref string theResult,
                string theDatabaseFilename,
                string theDatabaseTableName,
                string theConfigFilename,
                string theConfigTableName)
        {
            DatabaseError rDatabaseError;
            string theOutput = "";

            /// One config row for each field of the table
            DataTable tbl = new DataTable(theDatabaseTableName);
            // The config table gives one row per field. A failed load returns before any
            // connection to the target database is opened.
            rDatabaseError = Adapter.Load_DataTable(ref theOutput, ref tbl, theConfigFilename, theConfigTableName, "");
            theResult = theResult + theOutput;
            if (rDatabaseError != DatabaseError.OK)
                return rDatabaseError;

            ADODB.Connection theADOConnection = new ADODB.Connection();
            // An ADODB connection is opened on the target database and bound to a catalog. Nothing
            // in this method catches exceptions from these ADO calls, so they reach the caller.
            theADOConnection.Open(Database.Create_ConnectionString_OLEDB(theDatabaseFilename), "", "", -1);

            ADOX.Catalog theCatalog = new ADOX.Catalog();
            theCatalog.ActiveConnection = theADOConnection;

            // The table is assembled in memory and only created in the database when it is
            // appended to the catalog below.
            ADOX.Table theTable = new ADOX.Table();
            theTable.Name = theDatabaseTableName;
            ADOX.Column theColumn;

            string theFieldName;
            string theDataType;
            string theFldLength;

            foreach (DataRow row in tbl.Rows)
            {
                theFieldName = row["FieldName"].ToString();
                theDataType = row["DataTypeDB"].ToString();
                theFldLength = row["FieldLength"].ToString();

                theColumn = new ADOX.Column();
                theColumn.Name = theFieldName;
                theColumn.Type = ADOX_DataType(theDataType);
                // A size is set only when a length is given and the type maps to adVarWChar. For
                // example, "Text" with "50" gives DefinedSize 50, while "Memo" with "50" ignores
                // the length.
                if (theFldLength.Length > 0 &&
                    theColumn.Type == ADOX.DataTypeEnum.adVarWChar)
                    theColumn.DefinedSize = ADOX_FieldLength(theFldLength);

                // As in Create_DatabaseSchema_ADOX_from_ConfigFile, "Key" in DataTypeDB makes
                // the field a primary key and every other field is nullable.
                if (theDataType.Contains("Key"))
                    theTable.Keys.Append(theFieldName,
                        ADOX.KeyTypeEnum.adKeyPrimary,
                        theFieldName, "", "");
                else
                    theColumn.Attributes = ADOX.ColumnAttributesEnum.adColNullable;

                theTable.Columns.Append(theColumn, ADOX.DataTypeEnum.adVarWChar, 0);
            }

            // Appending the table to the catalog is the step that creates it in the database file,
            // with all columns and keys added above.
            theCatalog.Tables.Append(theTable);

            // Descriptions are set in a second pass, through the columns as looked up on the
            // appended table, once the table exists in the catalog.
            foreach (DataRow row in tbl.Rows)
                theTable.Columns[row["FieldName"].ToString()].Properties["Description"].Value = row["Description"].ToString();

            // Closes the ADO connection through the catalog. The return value is the config load
            // result, which is OK by this point.
            theCatalog.ActiveConnection.Close();
            return rDatabaseError;
        }

        /// <summary>
        /// Capture the Schema for a Table to a Config File
        /// </summary>
        /// <param name="theResult">Output Parameter</param>
        /// <param name="theDatabaseFilename">Database Filename</param>
        /// <param name="theDatabaseTableName">Database Table Name</param>
        /// <returns>DatabaseError</returns>
        public static DatabaseError Capture_DatabaseTableSchema_toConfigFile(ref string theResult,
                string theDatabaseFilename,
                string theDatabaseTableName,
                string theConfigFilename,
                string theConfigTableName)
        {
            DatabaseError rDatabaseError;
            string theOutput = "";

            /// The fields of the table, in table order
            DataTable tbl = new DataTable(theDatabaseTableName);
            // The database table is loaded only so that its column names and their order can drive
            // the loop below.
            rDatabaseError = Adapter.Load_DataTable(ref theOutput, ref tbl, theDatabaseFilename, theDatabaseTableName, "");
            theResult = theResult + theOutput;
            if (rDatabaseError != DatabaseError.OK)
                return rDatabaseError;

            /// A new config table, in a config file made when missing
            if (!File.Exists(theConfigFilename))
                Create_EmptyDatabase(ref theResult, theConfigFilename);

            OleDbConnection theConnection = new OleDbConnection();
            Database.Open_Connection_OLEDB(theConnection, theConfigFilename);

            // Drops any earlier config table of this name so that it is replaced. The result is
            // ignored because the drop fails when the table does not exist yet.
            SQL_Command(theConnection, string.Format("DROP TABLE {0}", theConfigTableName));
            // This layout (FieldName up to 64 characters, DataTypeDB up to 32, FieldLength up to
            // 8, Description as Memo) is the one the create methods read back by column name.
            rDatabaseError = SQL_Command(theConnection, string.Format(
                "CREATE TABLE {0} (FieldName Text(64), DataTypeDB Text(32), FieldLength Text(8), Description Memo)",
                theConfigTableName));
            // If the config table cannot be created, a message is appended and the config
            // connection is closed before the error is returned.
            if (rDatabaseError != DatabaseError.OK)
            {
                theResult = theResult + string.Format("Config Table [{0}] Not Created\r\n", theConfigTableName);
                Database.Close_Connection_OLEDB(theConnection);
                return rDatabaseError;
            }

            /// Type, length and description of each field from the ADOX catalog
            ADODB.Connection theADOConnection = new ADODB.Connection();
            theADOConnection.Open(Database.Create_ConnectionString_OLEDB(theDatabaseFilename), "", "", -1);

            ADOX.Catalog theCatalog = new ADOX.Catalog();
            theCatalog.ActiveConnection = theADOConnection;

            // The ADOX catalog supplies what the DataTable cannot: the stored type, the defined
            // size and the Description property of each column.
            ADOX.Table theTable = theCatalog.Tables[theDatabaseTableName];
            ADOX.Column theColumn;
            OleDbCommand theCommand;

            string theDataType;
            string theFldLength;

            foreach (DataColumn col in tbl.Columns)
            {
                theColumn = theTable.Columns[col.ColumnName];
                // Maps back only to names that ADOX_DataType recognises, so they round-trip. For
                // example, adInteger becomes "Long", which ADOX_DataType turns back into
                // adInteger. Any other type, such as a boolean column, is written as "Text" and
                // would be rebuilt as adVarWChar.
                switch (theColumn.Type)
                {
                    case ADOX.DataTypeEnum.adLongVarWChar: theDataType = "Memo"; break;
                    case ADOX.DataTypeEnum.adInteger: theDataType = "Long"; break;
                    case ADOX.DataTypeEnum.adDouble: theDataType = "Double"; break;
                    case ADOX.DataTypeEnum.adDate: theDataType = "DateTime"; break;
                    default: theDataType = "Text"; break;
                }

                // A length is recorded only for adVarWChar columns, for example "50" for a
                // Text(50) field. Memo and numeric fields get an empty string, which the create
                // methods treat as "no size".
                theFldLength = "";
                if (theColumn.Type == ADOX.DataTypeEnum.adVarWChar)
                    theFldLength = theColumn.DefinedSize.ToString();

                // In the config file only a key field is not nullable, as
                // Create_DatabaseSchema_ADOX_from_ConfigFile creates it.
                if ((theColumn.Attributes & ADOX.ColumnAttributesEnum.adColNullable) == 0)
                    theDataType = theDataType + " Key";

                // OleDb binds "?" placeholders by position, not by name, so the four AddWithValue
                // calls must stay in the same order as the column list.
                theCommand = new OleDbCommand(string.Format(
                    "INSERT INTO {0} (FieldName, DataTypeDB, FieldLength, Description) VALUES (?, ?, ?, ?)",
                    theConfigTableName), theConnection);
                theCommand.Parameters.AddWithValue("FieldName", col.ColumnName);
                theCommand.Parameters.AddWithValue("DataTypeDB", theDataType);
                theCommand.Parameters.AddWithValue("FieldLength", theFldLength);
                // Convert.ToString turns a missing description value into an empty string instead
                // of throwing.
                theCommand.Parameters.AddWithValue("Description", Convert.ToString(theColumn.Properties["Description"].Value));
                theCommand.ExecuteNonQuery();
            }

            theCatalog.ActiveConnection.Close();
            Database.Close_Connection_OLEDB(theConnection);
            return rDatabaseError;
        }

        /// <summary>
        /// Create the Schema for a Table fron a Config File
        /// </summary>
        /// <param name="theResult">Output Parameter</param>
        /// <param name="theDataTable">Input/Output DataTable
        ///   - Out: Create empty Table in Memeory
        ///   - In:  Fields to create Table
        ///        (*FieldName="Field 1") 
        ///        (*DataTypeSystem = "System.String")
        ///        (*Unts="String")
        ///        (*TypeCode="0")</param>
        /// <param name="theConfigFilename">Config Table Definition Filename</param>
        /// <param name="theConfigTableName">Config Table Definition Table Name</param>
        /// <param name="theFieldNameColumn">FieldName Column in Table Definition Table</param>
        /// <param name="theDataTypeSystemColumn">DataType Column in Table Definition Table</param>
        /// <param name="theUnitsColumn">Units Column in Table Definition Table</param>
        /// <param name="theTypeCodeColumn">TypeCode Column in Table Definition Table</param>
        /// <returns>DatabaseError</returns>
        /// <example>*FieldName="Field 1" *DataType="System.String" *Units="String" *TypeCode="0"</example>
        /// 
        public static DatabaseError Create_TableSchema_from_ConfigFile(ref string theResult,
            ref DataTable theDataTable,
            string theConfigFilename,
            string theConfigTableName,
            string theFieldNameColumn = "FieldName",
            string theDataTypeSystemColumn = "DataTypeSystem",
            string theUnitsColumn = "Units",
            string theTypeCodeColumn = "TypeCode")
        {
            DatabaseError rDatabaseError;

            string theOutput = "";

            DataTable tbl = new DataTable();

            Adapter.Load_DataTable(ref theOutput, ref tbl,
                theConfigFilename, theConfigTableName, "");

            DataRow row;
            DataColumn col;

            string theFieldName;
            string theDataType;
            string theUnits;
            string theTypeCode;

            int theRowCount = tbl.Rows.Count;
            // The caller's table is replaced by a new, empty one, so any table passed in is
            // discarded.
            theDataTable = new DataTable();

            for (int i = 0; i < theRowCount; i++)
            {
                row = tbl.Rows[i];
                // The four column names come from the optional parameters, which default to
                // FieldName, DataTypeSystem, Units and TypeCode.
                theFieldName = row[theFieldNameColumn].ToString();
                theDataType = row[theDataTypeSystemColumn].ToString();
                theUnits = row[theUnitsColumn].ToString();
                theTypeCode = row[theTypeCodeColumn].ToString();

                // Config rows with an empty field name add no column.
                if (theFieldName != string.Empty)
                {
                    col = new DataColumn();
                    col.ColumnName = theFieldName;
                    // Type.GetType needs a type name it can resolve, such as "System.String" or
                    // "System.Double".
                    col.DataType = System.Type.GetType(theDataType);
                    // Units and type code are kept as strings in the column's extended properties,
                    // which Display_Schema(ref DataTable) prints under each column.
                    col.ExtendedProperties.Add("Units", theUnits);
                    col.ExtendedProperties.Add("TypeCode", theTypeCode);
                    theDataTable.Columns.Add(col);
                }
            }
            // Once the loop completes, the method returns OK.
            rDatabaseError = DatabaseError.OK;
            return rDatabaseError;
        }

        /// <summary>
        /// Extracts the Tables schema from the database
        /// Create Schema Table From Database
        /// </summary>
        /// <param name="theResult">Output Parameter</param>
        /// <param name="theDataTable">Output Parameter</param>
        /// <param name="theDatabaseFilename">Input File Pathname</param>
        /// <returns></returns>
        /// 
        /// Extracts the Schema Table from an Accdb Database
        /// 1. Set up Connection String, Connection
        /// 2. Open Connectioin
        /// 3. Get Schema from Database
        /// 
        public static DatabaseError Get_SchemaTable_from_Database(ref string theResult, ref DataTable theDataTable, string theDatabaseFilename)
        {
            DatabaseError rDatabaseError;
            string theConnectionString;

            string theErrorOutput = "";

            // Check Input Parameters
            if (!(theDatabaseFilename.Length > 0))
            {
                // Each failure path sets theDataTable to null and appends a line of the form
                // "Error: <code>, <reason>".
                theDataTable = null;
                rDatabaseError = DatabaseError.DataSourceError;
                theErrorOutput = string.Format("Error: {0}, No Database Filename\r\n",
                    rDatabaseError.ToString());
                theResult = theResult + theErrorOutput;
                return rDatabaseError;
            }


            // Create Conneciton
            theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);
            // An empty connection string is reported as a data source error before any connection
            // object is made.
            if (!(theConnectionString.Length > 0))
            {
                theDataTable = null;
                rDatabaseError = DatabaseError.DataSourceError;
                theErrorOutput = string.Format("Error: {0}, No Connection String\r\n",
                    rDatabaseError.ToString());
                theResult = theResult + theErrorOutput;
                return rDatabaseError;
            }

            OleDbConnection theConnection = new OleDbConnection(theConnectionString);

            /// Check if Index Sequential Access (ISAM)
            /// Create Schema.ini file if Requiredied

            if (theConnection.DataSource.ToLower().Contains(".txt"))
                Database.Create_Schema_INI_File(theConnection.DataSource);

            /// Open Connection to Database
            /// Extract the Schema
            /// Close Connection to Database

            try
            {
                // For a data source whose name contains ".txt", a Schema.ini file is written
                // beside it before opening and removed after a successful read.
                theConnection.Open();
                // The "Tables" collection is the same one that Show_Tables formats by its
                // TABLE_NAME, TABLE_TYPE, DESCRIPTION, DATE_CREATED and DATE_MODIFIED columns.
                theDataTable = theConnection.GetSchema("Tables");
                theConnection.Close();

                if (theConnection.DataSource.ToLower().Contains(".txt"))
                    Database.Remove_Schema_INI_File(theConnection.DataSource);


                rDatabaseError = DatabaseError.OK;
                return rDatabaseError;
            }
            catch (Exception ex)
            {
                theDataTable = null;
                rDatabaseError = DatabaseError.ExceptionOccurred;
                theErrorOutput = string.Format("Error: {0}, {1}\r\n",
                    rDatabaseError.ToString(), ex.Message);
                theResult = theResult + theErrorOutput;
                return rDatabaseError;
            }
        }

        ///  Create Database Schema from Information in a Configuration File
        public static DatabaseError Create_DatabaseSchema_DDL_from_ConfigFile(ref string theResult,
            string theDatabaseFilename, string theConfigFilename)
        {

            DatabaseError rDatabaseError = DatabaseError.OK;
            string theOutput = "";

            /// Create Empty database that will accept tables

            rDatabaseError = Create_EmptyDatabase(ref theOutput, theDatabaseFilename);
            // Create_EmptyDatabase deletes any existing file first, so the database is rebuilt
            // from nothing. If that step fails, the method returns before the config file is read.
            theResult = theResult + theOutput;
            if (rDatabaseError != DatabaseError.OK)
                return rDatabaseError;

            /// Get the TABLE NAMES that are required from the Config File
            /// - TABLE NAMES Should match the Table Names found in a
            ///   Design Specification
            /// - TABLE NAMES use the following convention:
            ///   (*) A PascalCase extension to the Entity Class Name (Flag="DomainModel",
            ///     CreateModel="Yes")
            ///   (*) SubQuery tables do not contain a Flag or CreateModel

            ArrayList theTableNames = Database.Get_TableNames(theConfigFilename);

            /// Create Tables to to accept Field Names from Config File

            DataTable tbl;
            DataRow row;

            OleDbConnection theConnection;
            string theConnectionString;

            // One OleDb connection carries all the DDL statements for every table. It is closed
            // before the ADOX pass opens its own connection.
            theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);
            theConnection = new OleDbConnection(theConnectionString);
            Database.Open_Connection_OLEDB(theConnection, theDatabaseFilename);

            string theCommand;
            string theConfigTableName;

            string theModelName;
            string theFieldName;
            string theDataType;
            string theFldLength;

            foreach (string theTableName in theTableNames)
            {
                // A config table name ending in "$" is read in brackets, and the database table is
                // named without the trailing dollars. For example, "Parts$" is loaded as
                // "[Parts$]" and created as "Parts". Other names are used unchanged on both sides.
                if (theTableName.EndsWith("$"))
                {
                    theModelName = theTableName.TrimEnd(new char[] { '$' });
                    theConfigTableName = string.Format("[{0}]", theTableName);
                }
                else
                {
                    theModelName = theTableName;
                    theConfigTableName = theTableName;
                }

                // The table is first created with no columns, and each field is then added by its
                // own ALTER TABLE. The result of the CREATE is not checked.
                SQL_Command(theConnection, string.Format("CREATE TABLE {0}", theModelName));

                tbl = new DataTable(theModelName);

                theOutput = "";
                rDatabaseError = Adapter.Load_DataTable(ref theOutput, ref tbl, theConfigFilename, theConfigTableName, "");
                theResult = theResult + theOutput;

                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    row = tbl.Rows[i];
                    theFieldName = row["FieldName"].ToString();
                    theDataType = row["DataTypeDB"].ToString();
                    theFldLength = row["FieldLength"].ToString();

                    if (theFieldName.Length > 0)
                    {
                        // DataTypeDB is pasted into the SQL verbatim, unlike the ADOX path, which
                        // maps it through ADOX_DataType. For example, "Code", "Text", "10" gives
                        // "ALTER TABLE Parts ADD Code Text(10)", and "Notes", "Memo", "" gives
                        // "ALTER TABLE Parts ADD Notes Memo".
                        if (theFldLength.Length > 0)
                            theCommand = string.Format("ALTER TABLE {0} ADD {1} {2}({3})",
                                theModelName, theFieldName, theDataType, theFldLength);
                        else
                            theCommand = string.Format("ALTER TABLE {0} ADD {1} {2}",
                                theModelName, theFieldName, theDataType);


                        // rDatabaseError takes the result of each ALTER in turn, so after this
                        // pass it holds the last field's result. A failure appends a message
                        // naming the field and the statement, and the loop moves on to the next
                        // field.
                        rDatabaseError = SQL_Command(theConnection, theCommand);
                        if (rDatabaseError == DatabaseError.OK)
                            theOutput = "";
                        else

                            theOutput = string.Format("DDL Stmt Error, Field Name [{0}] is Reserved Word in Stmt [{1}]\r\n",
                                theFieldName, theCommand);

                        theResult = theResult + theOutput;
                    }
                }
            }
            Database.Close_Connection_OLEDB(theConnection);

            /// Add Descriptions to the Table Fields

            theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

            // The second pass sets column descriptions through an ADOX catalog, because the DDL
            // statements above carry no description.
            ADODB.Connection theADOConnection = new ADODB.Connection();
            theADOConnection.Open(theConnectionString, "", "", -1);

            ADOX.Catalog theCatalog = new ADOX.Catalog();
            theCatalog.ActiveConnection = theADOConnection;

            ADOX.Table theTable;
            ADOX.Column theColumn;
            
            string theDescr;

            // The same "$" name mapping as the first pass, and the config table is loaded a second
            // time for each database table.
            foreach (string theTableName in theTableNames)
            {
                if (theTableName.EndsWith("$"))
                {
                    theModelName = theTableName.TrimEnd(new char[] { '$' });
                    theConfigTableName = string.Format("[{0}]", theTableName);
                }
                else
                {
                    theModelName = theTableName;
                    theConfigTableName = theTableName;
                }


                tbl = new DataTable(theModelName);

                theOutput = "";
                DatabaseError theLoadError = Adapter.Load_DataTable(ref theOutput, ref tbl, theConfigFilename, theConfigTableName, "");
                if (theLoadError != DatabaseError.OK)
                    rDatabaseError = theLoadError;
                theResult = theResult + theOutput;

                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    row = tbl.Rows[i];
                    theFieldName = row["FieldName"].ToString();
                    theDescr = row["Description"].ToString();

                    // The catalog table is looked up again for each config row, outside the try
                    // below.
                    theTable = theCatalog.Tables[theModelName];

                    if (theFieldName.Length > 0)
                    {
                        // A field that is not in the table, for example one whose ALTER failed,
                        // throws on lookup. The catch appends "FieldName=... Not in table=..." and
                        // sets DataTableError, and the loop continues.
                        try
                        {
                            theColumn = theTable.Columns[theFieldName];

                            theColumn.Properties["Description"].Value = theDescr;
                        }
                        catch
                        {
                            theOutput = string.Format("FieldName={0} Not in table={1}\r\n", theFieldName, theModelName);
                            theResult = theResult + theOutput;
                            rDatabaseError = DatabaseError.DataTableError;
                        }
                    }
                }
            }
            theCatalog.ActiveConnection.Close();
            return rDatabaseError;


        }

        /// <summary>
        /// Matches by substring in a fixed order, so "Long Key" maps to adInteger and a value
        /// containing both "Text" and "Long" maps to adVarWChar. An empty or unrecognised value,
        /// such as "Currency", also falls back to adVarWChar.
        /// </summary>
        public static ADOX.DataTypeEnum ADOX_DataType(string theDataType)
        {
            ADOX.DataTypeEnum rDataType;
            if (!(theDataType.Length > 0))
                rDataType = ADOX.DataTypeEnum.adVarWChar;
            else if (theDataType.Contains("Text"))
                rDataType = ADOX.DataTypeEnum.adVarWChar;
            else if (theDataType.Contains("Memo"))
                rDataType = ADOX.DataTypeEnum.adLongVarWChar;
            else if (theDataType.Contains("Long"))
                rDataType = ADOX.DataTypeEnum.adInteger;
            else if (theDataType.Contains("Double"))
                rDataType = ADOX.DataTypeEnum.adDouble;
            else if (theDataType.Contains("DateTime"))
                rDataType = ADOX.DataTypeEnum.adDate;
            else
                rDataType = ADOX.DataTypeEnum.adVarWChar;

            return rDataType;
        }

        /// <summary>
        /// An empty string gives -1. Otherwise Convert.ToInt32 parses the text, for example "50"
        /// becomes 50, and a non-numeric value such as "abc" throws FormatException. The callers in
        /// this class pass only non-empty lengths.
        /// </summary>
        public static int ADOX_FieldLength(string theFieldLength)
        {
            int rFieldLength;
            if (!(theFieldLength.Length > 0))
                rFieldLength = -1;
            else
                rFieldLength = Convert.ToInt32(theFieldLength);
            return rFieldLength;
        }

        public static DatabaseError ADO_Function1(ref string theResult)
        {
            theResult = "ADO Function 1 NOT YET IMPLEMENTED";
            return DatabaseError.OK;
        }

        ///  Create an Empty Database
        public static DatabaseError Create_EmptyDatabase(ref string theResult,
            string theDatabaseFilename)
        {
            // The delete is outside the try, so a failure here, such as a file in use, reaches the
            // caller instead of becoming a DatabaseError.
            if (File.Exists(theDatabaseFilename))
                File.Delete(theDatabaseFilename);

            DatabaseError rDatabaseError;

            string theErrorOutput;

            try
            {
                string theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

                var theCatalog = new ADOX.Catalog();
                // Catalog.Create makes a new empty database file from the connection string and
                // leaves an active connection. That connection is closed at once so the file is
                // free for the next step.
                theCatalog.Create(theConnectionString);

                theCatalog.ActiveConnection.Close();
                rDatabaseError = DatabaseError.OK;

            }
            catch (Exception ex)
            {
                rDatabaseError = DatabaseError.ExceptionOccurred;
                theErrorOutput = string.Format("Error: {0}, Exception: {1}\r\n",
                    rDatabaseError.ToString(), ex.Message);
                theResult = theResult + theErrorOutput;

            }


            // A failure of the catalog step is returned, and its text appended to theResult.
            return rDatabaseError;
        }

        ///  Create Database Schema from Information in a Configuration File
        public static DatabaseError Create_DatabaseSchema_ADOX_from_ConfigFile(ref string theResult,
            string theDatabaseFilename, string theConfigFilename)
        {
            DatabaseError rDatabaseError;
            string theOutput = "";

            /// Create Empty database that will accept tables

            rDatabaseError = Create_EmptyDatabase(ref theOutput, theDatabaseFilename);
            // The target file is recreated from nothing. A failure to create it returns before the
            // config file is read.
            theResult = theResult + theOutput;
            if (rDatabaseError != DatabaseError.OK)
                return rDatabaseError;

            /// Get the TABLE NAMES that are required from the Config File
            /// - TABLE NAMES Should match the Table Names found in a
            ///   Design Specification
            /// - TABLE NAMES use the following convention:
            ///   (*) A PascalCase extension to the Entity Class Name (Flag="DomainModel",
            ///     CreateModel="Yes")
            ///   (*) SubQuery tables do not contain a Flag or CreateModel

            ArrayList theTableNames = Database.Get_TableNames(theConfigFilename);
            DataTable tbl;
            DataRow row;

            ADODB.Connection theADOConnection;
            ADOX.Catalog theCatalog;
            ADOX.Table theTable;
            ADOX.Column theColumn;

            /// Create Tables to to accept Field Names from Config File
            string theTableName;
            string theModelName;
            string theConnectionString;

            // Each table gets its own ADODB connection and catalog, which are closed at the end of
            // the iteration.
            foreach (string theTableNameItem in theTableNames)
            {
                if (theTableNameItem.EndsWith("$"))
                {
                    // Substring removes exactly one trailing "$", whereas the DDL path uses
                    // TrimEnd, which removes all of them. For example, "A$$" becomes "A$" here but
                    // "A" there.
                    theModelName = theTableNameItem.Substring(0, theTableNameItem.Length - 1);
                    theTableName = string.Format("[{0}]", theTableNameItem);
                }
                else
                {
                    theModelName = theTableNameItem;
                    theTableName = theTableNameItem;
                }

                theConnectionString = Database.Create_ConnectionString_OLEDB(theDatabaseFilename);

                theADOConnection = new ADODB.Connection();
                theADOConnection.Open(theConnectionString, "", "", -1);

                theCatalog = new ADOX.Catalog();
                theCatalog.ActiveConnection = theADOConnection;

                theTable = new ADOX.Table();
                theTable.Name = theModelName;

                tbl = new DataTable(theModelName);

                theOutput = "";
                // A load failure is recorded but the table is still appended with whatever rows
                // were loaded. A later successful load does not reset rDatabaseError, so the
                // method returns the last load failure or OK.
                DatabaseError theLoadError = Adapter.Load_DataTable(ref theOutput, ref tbl, theConfigFilename, theTableName, "");
                if (theLoadError != DatabaseError.OK)
                    rDatabaseError = theLoadError;
                theResult = theResult + theOutput;

                string theFieldName;
                string theDataType;
                string theFldLength;
                string theDescr;

                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    row = tbl.Rows[i];
                    theColumn = new ADOX.Column();

                    theFieldName = row["FieldName"].ToString();
                    theColumn.Name = theFieldName;

                    theDataType = row["DataTypeDB"].ToString();
                    theColumn.Type = ADOX_DataType(theDataType);

                    theFldLength = row["FieldLength"].ToString();
                    // The size is set under the same rule as in
                    // Create_DatabaseTableSchema_from_ConfigFile: only for adVarWChar with a
                    // non-empty length.
                    if (theFldLength.Length > 0 &&
                        theColumn.Type == ADOX.DataTypeEnum.adVarWChar)
                        theColumn.DefinedSize = ADOX_FieldLength(theFldLength);

                    // A DataTypeDB containing "Key" appends a primary key named after the field,
                    // over that single column. Every other field is marked nullable, which is how
                    // Capture_DatabaseTableSchema_toConfigFile recognises keys.
                    if (theDataType.Contains("Key"))
                        theTable.Keys.Append(theFieldName,
                            ADOX.KeyTypeEnum.adKeyPrimary,
                            theFieldName, "", "");
                    else
                        theColumn.Attributes = ADOX.ColumnAttributesEnum.adColNullable;

                    theTable.Columns.Append(theColumn, ADOX.DataTypeEnum.adVarWChar, 0);
                }

                theCatalog.Tables.Append(theTable);  // Add this table to the database

                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    row = tbl.Rows[i];
                    theFieldName = row["FieldName"].ToString();
                    theDescr = row["Description"].ToString();
                    // Unlike the DDL path, there is no try here, so a missing column or property
                    // throws to the caller.
                    theTable.Columns[theFieldName].Properties["Description"].Value = theDescr;
                }
                theCatalog.ActiveConnection.Close();

            }

            return rDatabaseError;
        }

        /// Schema Structure of Connection
        public static string Display_Schema(OleDbConnection theConnection)
        {
            // Schema.txt is a relative path, so it resolves against the process's current
            // directory. It is deleted before the connection check, so a closed connection still
            // removes the previous file.
            string rResult = "";

            string theOutput;
            string theTableName;
            DataTable theDataTable;
            DataTable theDataTableItem;

            const string theSchemaFilename = "Schema.txt";

            if (File.Exists(theSchemaFilename))
                File.Delete(theSchemaFilename);

            // A closed connection returns a single "ERROR: ConnectionStateError" line instead of
            // throwing.
            if (!(theConnection.State == ConnectionState.Open))
            {
                rResult =
                    string.Format("ERROR: {0}\r\n", DatabaseError.ConnectionStateError.ToString());
                return rResult;
            }

            // GetSchema with no arguments returns the list of metadata collections. Each row's
            // first column is a collection name, which the loop then fetches and formats one by
            // one.
            theDataTable = theConnection.GetSchema();

            theOutput = Display_Schema(ref theDataTable);
            // Each formatted section is both appended to the file and added to the returned
            // string, so the two hold the same text.
            File.AppendAllText(theSchemaFilename, theOutput);

            rResult = rResult + theOutput;

            foreach (DataRow row in theDataTable.Rows)
            {
                theTableName = row[0].ToString();

                theDataTableItem = theConnection.GetSchema(theTableName);

                theOutput = Display_Schema(ref theDataTableItem);

                File.AppendAllText(theSchemaFilename, theOutput);

                rResult = rResult + theOutput;
            }

            return rResult;
        }

        /// <summary>
        /// Requires an open connection and otherwise returns ConnectionStateError without writing
        /// anything. The table list is appended to theResult under a header line.
        /// </summary>
        public static DatabaseError Show_Tables(ref string theResult, OleDbConnection theConnection)
        {

            string theCollectionName = "Tables";
            string theItemResult = "";

            if (!(theConnection.State == ConnectionState.Open))
                return DatabaseError.ConnectionStateError;

            theResult = theResult + "LIST OF TABLES AND PROPERTIES\r\n";
            DataTable theDataTable = theConnection.GetSchema(theCollectionName);
            Show_Tables_All(ref theItemResult, theDataTable);
            theResult = theResult + theItemResult;

            // The result of Show_Tables_All is not used, so the method returns OK once the
            // connection is open.
            return DatabaseError.OK;
        }


        private static DatabaseError Show_Tables_All(ref string theResult, DataTable theDataTable)
        {
            DatabaseError rDatabaseError;
            string rResult = "";

            string theTableName;
            string theTableType;
            string theDescr;
            string theDateCreated;
            string theDateModified;

            string theFormat;

            // Negative widths left-justify and pad each value, for example a name to 30
            // characters. Longer values are not cut, so they push the later columns to the right.
            theFormat = "{0,-30} {1,-15} {2,-30} {3,-20} {4,-20}\r\n";
            rResult = rResult + string.Format(theFormat,
                "NAME", "TYPE", "DESCR", "CREATED", "MODIFIED");

            foreach (DataRow row in theDataTable.Rows)
            {
                // These column names are those of the OleDb "Tables" schema collection that
                // Show_Tables passes in.
                theTableName = row["TABLE_NAME"].ToString();
                theTableType = row["TABLE_TYPE"].ToString();
                theDescr = row["DESCRIPTION"].ToString();
                theDateCreated = row["DATE_CREATED"].ToString();
                theDateModified = row["DATE_MODIFIED"].ToString();

                rResult = rResult + string.Format(theFormat,
                    theTableName, theTableType,
                    theDescr, theDateCreated, theDateModified);

                switch (theTableType)
                {
                    case "TABLE":
                        break;
                    case "VIEW":
                        break;
                    case "ACCESS TABLE":
                        break;
                    case "SYSTEM TABLE":
                        break;

                    default:
                        break;
                }
            }
            theResult = theResult + rResult;

            rDatabaseError = DatabaseError.OK;
            return rDatabaseError;
        }

        // Fill DataTable with MetaData, especially Schema for Application
        public static string Display_Schema(ref DataTable theDataTable)
        {
            // Produces an indented listing: the table name, the table's extended properties, then
            // for each column its properties and its own extended properties. It is used for
            // GetSchema results and for tables built by Create_TableSchema_from_ConfigFile.
            string rResult = "";
            rResult = rResult +
                    string.Format("  TableName={0}\r\n", theDataTable.TableName);

            int theColumnCount;
            int theColumnIndex;

            rResult = rResult +
                    string.Format("    ExtendedProperties:\r\n", theDataTable.TableName);
            string thePropName;
            foreach (object theKeyword in theDataTable.ExtendedProperties.Keys)
            {
                // Extended property keys are cast to string, so a key of any other type would
                // throw InvalidCastException here.
                thePropName = (string)theKeyword;
                rResult = rResult + string.Format("      {0}={1}\r\n", thePropName,
                    theDataTable.ExtendedProperties[thePropName].ToString());

            }

            theColumnCount = theDataTable.Columns.Count;
            // Columns are listed by index, so the printed number matches each column's Ordinal.
            for (theColumnIndex = 0; theColumnIndex < theColumnCount; theColumnIndex++)
            {
                rResult = rResult +
                    string.Format("    Column[{0}]Name={1}\r\n",
                          theColumnIndex, theDataTable.Columns[theColumnIndex].ColumnName);

                rResult = rResult +
                    string.Format("      AllowDBNull={0}\r\n",
                        theDataTable.Columns[theColumnIndex].AllowDBNull.ToString());

                rResult = rResult +
                    string.Format("      AutoIncrement={0}\r\n",
                        theDataTable.Columns[theColumnIndex].AutoIncrement.ToString());

                rResult = rResult +
                    string.Format("      AutoIncrementSeed={0}\r\n",
                        theDataTable.Columns[theColumnIndex].AutoIncrementSeed.ToString());

                rResult = rResult +
                    string.Format("      AutoIncrementStep={0}\r\n",
                        theDataTable.Columns[theColumnIndex].AutoIncrementStep.ToString());

                rResult = rResult +
                    string.Format("      Caption={0}\r\n",
                        theDataTable.Columns[theColumnIndex].Caption.ToString());

                rResult = rResult +
                    string.Format("      DataType={0}\r\n",
                        theDataTable.Columns[theColumnIndex].DataType.ToString());

                rResult = rResult +
                    string.Format("      DateTimeMode={0}\r\n",
                         theDataTable.Columns[theColumnIndex].DateTimeMode.ToString());

                rResult = rResult +
                    string.Format("      DefaultValue={0}\r\n",
                        theDataTable.Columns[theColumnIndex].DefaultValue.ToString());

                rResult = rResult +
                    string.Format("      MaxLength={0}\r\n",
                        theDataTable.Columns[theColumnIndex].MaxLength.ToString());

                rResult = rResult +
                    string.Format("      Ordinal={0}\r\n",
                        theDataTable.Columns[theColumnIndex].Ordinal.ToString());

                rResult = rResult +
                    string.Format("      ReadOnly={0}\r\n",
                        theDataTable.Columns[theColumnIndex].ReadOnly.ToString());

                rResult = rResult +
                    string.Format("      Unique={0}\r\n",
                        theDataTable.Columns[theColumnIndex].Unique.ToString());

                rResult = rResult +
                    string.Format("      ExtendedProperties:\r\n",
                        theDataTable.Columns[theColumnIndex].Unique.ToString());

                // This prints the Units and TypeCode entries that
                // Create_TableSchema_from_ConfigFile stores on each column.
                foreach (object theKeyword in theDataTable.Columns[theColumnIndex].ExtendedProperties.Keys)
                {
                    thePropName = (string)theKeyword;
                    rResult = rResult + string.Format("        {0}={1}\r\n", thePropName,
                        theDataTable.Columns[theColumnIndex].ExtendedProperties[thePropName].ToString());

                }


            }
            return rResult;
        }

        /// <summary>
        /// Dumps the data, not the column definitions: each row under a "ROW[n]" header counted
        /// from 1, then one line per cell with the column name, the value and the column's .NET
        /// type, padded to fixed widths.
        /// </summary>
        public static string Display_Schema_MetaTable(ref DataTable theDataTable)
        {
            string rResult = "";

            rResult = rResult + string.Format("Table Name={0}\r\n", theDataTable.TableName);

            int theCount;
            int theNumberOfColumns = theDataTable.Columns.Count;

            theCount = 0;
            foreach (DataRow row in theDataTable.Rows)
            {
                theCount++;
                // The counter starts at 1, so the first row prints as "ROW[1]" and the third as
                // "ROW[3]".
                rResult = rResult + "ROW[" + theCount.ToString() + "]\r\n";

                for (int f = 0; f < theNumberOfColumns; f++)
                {
                    rResult = rResult +
                        string.Format("  Name={0,-40} Value={1,-40} Type={2,-20}\r\n",
                         theDataTable.Columns[f].ColumnName, row[f], theDataTable.Columns[f].DataType);
                }
                rResult = rResult + "\r\n";
            }
            return rResult;
        }
    }
}
