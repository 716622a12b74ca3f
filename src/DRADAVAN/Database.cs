/*
 * Static helpers that open and close OLE DB and ODBC connections to file-based data sources, pick
 * an OLE DB connection string from the file's extension, and turn query results, schema tables and
 * DataTables into lists, string arrays or column-aligned text reports. Opening a .txt source
 * through Open_Connection_OLEDB first writes a section for the file into a Schema.ini in its
 * folder, and Close_Connection_OLEDB tries to remove that section again, so the two calls are
 * meant to be used as a pair. Open and close do not throw on a failed Open or Close: they return a
 * DatabaseError and store the exception text and a category in static fields read through
 * ErrorMessage and ErrorCategory. The WinForms dialogs at the middle supply the file names these
 * helpers take.
 */
using System;
using System.Linq;

using System.IO; // for FileInfo
using System.Collections; // for ArrayList
using System.Data; // for DataTable and DataRow
using System.Data.OleDb; // for OleDbConnection
using System.Data.Odbc; // for OdbcConnection
using System.Windows.Forms; // for OpenFileDialog and SaveFileDialog

namespace DRADAVAN
{
    /// <summary>
    /// Apart from the constructor and Initialize, every member is static, so the error fields at
    /// the bottom are shared by all callers and hold only the latest caught open or close failure.
    /// </summary>
    public class Database
    {
        public Database()
        {
            Initialize();
        }
        public void Initialize()
        {
        }
        /// <summary>
        /// Text returned by APP.ShowException for the most recent caught open or close exception; a
        /// later successful call does not clear it, so read it only right after a call returned
        /// ExceptionOccurred.
        /// </summary>
        public static string ErrorMessage
        {
            get { return m_ErrorMessage; }
        }
        /// <summary>
        /// One of "OLEDB Open Error", "OLEDB Close Error", "ODBC Open error" or "ODBC Close Error",
        /// set together with ErrorMessage in the matching catch block.
        /// </summary>
        public static string ErrorCategory
        {
            get { return m_ErrorCategory; }
        }
        public static int ErrorID
        {
            get { return m_ErrorID; }
        }
        /// <summary>
        /// Maps a DatabaseError value to a spaced, readable label, e.g. DataSetError gives "DataSet
        /// Error". The default section is written first, but C# matches cases regardless of their
        /// order, so it is reached only by a value with no case of its own, such as an integer cast
        /// to the enum, and then yields the empty string.
        /// </summary>
        public static string DatabaseError_Message(DatabaseError myDatabaseError)
        {
            string s = "";
            switch (myDatabaseError)
            {
                default:
                    s = "";
                    break;
                case DatabaseError.AdapterError:
                    s = "Adapter Error";
                    break;
                case DatabaseError.ArgumentError:
                    s = "Argument Error";
                    break;
                case DatabaseError.ColumnNameError:
                    s = "Column Name Error";
                    break;
                case DatabaseError.CommandError:
                    s = "Command Error";
                    break;
                case DatabaseError.ConnectionStateError:
                    s = "Connection State Error";
                    break;
                case DatabaseError.DataError:
                    s = "Data Error";
                    break;
                case DatabaseError.DataFieldError:
                    s = "Data Field Error";
                    break;
                case DatabaseError.DataSetError:
                    s = "DataSet Error";
                    break;
                case DatabaseError.DataSourceError:
                    s = "Data Source Error";
                    break;
                case DatabaseError.DataTableError:
                    s = "DataTable Error";
                    break;
                case DatabaseError.ExceptionOccurred:
                    s = "Exception Occurred";
                    break;
                case DatabaseError.OK:
                    s = "OK";
                    break;
                case DatabaseError.QueryError:
                    s = "Query Error";
                    break;
                case DatabaseError.ReaderError:
                    s = "Reader Error";
                    break;
                case DatabaseError.TableNameError:
                    s = "Table Name Error";
                    break;
                case DatabaseError.UnknownError:
                    s = "Unknown Error";
                    break;
            }
            return s;
        }
        // Establish OLE DB connection
        public static string Create_ConnectionString_OLEDB(string theDatabaseFilename)
        {
            // Create a connection string based on the theDatabaseFilename extension
            DirectoryInfo myDirectoryInfo = new DirectoryInfo(theDatabaseFilename);
            // FileInfo supplies DirectoryName for the .csv and .txt cases below, where the text
            // driver takes a folder as its data source and treats each file in that folder as a
            // table.
            FileInfo myFileInfo = new FileInfo(theDatabaseFilename);
            string ConnectionString = "";

            // DirectoryInfo.Extension includes the dot, e.g. C:\data\Book1.XLSX gives ".XLSX".
            // Exactly ".mdb" gets the ACE 12.0 provider and exactly ".MDB" the Jet 4.0 provider;
            // every other spelling, including ".Mdb", reaches the nested switch, which lowercases
            // it and, finding no ".mdb" case there, builds the plain ACE string in its default.
            switch (myDirectoryInfo.Extension)
            {
                case ".mdb":
                    ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                    ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                    break;
                case ".MDB":
                    ConnectionString += "Provider=Microsoft.Jet.OLEDB.4.0;";
                    ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                    break;
                default:
                    switch (myDirectoryInfo.Extension.ToLower())
                    {
                        case ".db":
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            break;
                        case ".accdb":
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            break;
                        // HDR=Yes makes the provider take column names from the first row of each
                        // sheet; the older .xls format is read through the 4.0 provider, the newer
                        // workbook formats below through 12.0.
                        case ".xls":
                            ConnectionString += "Provider=Microsoft.Jet.OLEDB.4.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            ConnectionString += "Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1\";";
                            break;

                        case ".xlsx":
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            ConnectionString += "Extended Properties=\"Excel 12.0 Xml;HDR=YES\";";
                            break;

                        case ".xlsm":
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            ConnectionString += "Extended Properties=\"Excel 12.0 Macro;HDR=YES\";";
                            break;

                        case ".xlsb":
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            ConnectionString += "Extended Properties=\"Excel 12.0;HDR=YES\";";
                            break;

                        case ".csv":
                            // https://connectionstrings.com/csv/
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            // Data Source is the folder, not the file, so a query names the file
                            // as its table, e.g. Data Source=C:\data; with a table called
                            // people.csv, which is why Create_CommandBuilderList brackets names
                            // for .csv sources.
                            ConnectionString += "Data Source=" + myFileInfo.DirectoryName + ";";
                            ConnectionString += "Extended Properties=\"text;HDR=Yes;FMT=CSVDelimited\";";
                            break;

                        case ".gpx":
                            // https://connectionstrings.com/xml/
                            break;

                        // An .xml source gets the same 12.0 provider and the same extended
                        // properties as .xlsx.
                        case ".xml":
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            ConnectionString += "Extended Properties=\"Excel 12.0 Xml;HDR=YES\";";
                            break;

                        // Project files use their own provider and pass the path under the key
                        // Project Name instead of Data Source.
                        case ".mpp":
                            ConnectionString += "Provider=Microsoft.Project.OLEDB.11.0;";
                            ConnectionString += "Project Name=" + theDatabaseFilename + ";";
                            break;

                        case ".txt":
                            // https://connectionstrings.com/text-file/#q12
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            // As with .csv, the folder is the data source; FMT=TabDelimited here
                            // matches the Format=TabDelimited line that Create_Schema_INI_File
                            // writes for the file before the connection is opened.
                            ConnectionString += "Data Source=" + myFileInfo.DirectoryName + ";";
                            ConnectionString += "Extended Properties=\"text;HDR=Yes;FMT=TabDelimited\";";
                            break;

                        // Any other extension, e.g. .dat, gets the 12.0 provider with the file
                        // itself as Data Source and no extended properties.
                        default:
                            //Create default connection string
                            ConnectionString += "Provider=Microsoft.ACE.OLEDB.12.0;";
                            ConnectionString += "Data Source=" + theDatabaseFilename + ";";
                            break;
                    }
                    break;
            }

            // The string holds only the keys appended above; this method neither opens nor checks
            // for the file.
            return ConnectionString;
        }
        /// <summary>
        /// Opens theConnection on a string built from the file name and returns OK, or a
        /// DatabaseError instead of throwing. Checks run in order: an empty name gives
        /// DataSourceError, then any state other than Closed gives ConnectionStateError, so a
        /// caller must close before reopening. A null name or connection throws at these checks.
        /// </summary>
        public static DatabaseError Open_Connection_OLEDB(OleDbConnection theConnection, string theDatabaseFilename)
        {
            if (theDatabaseFilename.Length <= 0) return DatabaseError.DataSourceError;
            if (theConnection.State != ConnectionState.Closed) return DatabaseError.ConnectionStateError;

            // Create a connection string based on the theDatabaseFilename extension
            string ConnectionString = Create_ConnectionString_OLEDB(theDatabaseFilename);

            // A connection string can only be assigned while the connection is closed, which the
            // state check above guarantees.
            theConnection.ConnectionString = ConnectionString;
            // The Schema.ini section has to be in place before Open so the text driver sees the
            // header and tab settings; Contains matches ".txt" anywhere in the lowered path, not
            // just at its end.
            if (theDatabaseFilename.ToLower().Contains(".txt"))
            {
                Create_Schema_INI_File(theDatabaseFilename);
            }
            try
            {
                theConnection.Open();
                return DatabaseError.OK;
            }
            catch (Exception e)
            {
                // The exception is turned into a return value: its text and a category go into the
                // shared error fields for ErrorMessage and ErrorCategory.
                m_ErrorMessage = APP.ShowException(e);
                m_ErrorCategory = "OLEDB Open Error";
                return DatabaseError.ExceptionOccurred;
            }
        }
        /// <summary>
        /// Counterpart of Open_Connection_OLEDB: an already Closed connection gives
        /// ConnectionStateError; otherwise it closes and, when the connection's DataSource contains
        /// ".txt", passes that DataSource to Remove_Schema_INI_File.
        /// </summary>
        public static DatabaseError Close_Connection_OLEDB(OleDbConnection theConnection)
        {
            if (theConnection.State == ConnectionState.Closed) return DatabaseError.ConnectionStateError;

            try
            {
                theConnection.Close();
                string theConnectionString = theConnection.DataSource;
                // Remove_Schema_INI_File splits this value into a folder and a last segment, so
                // the section it looks for is named after the final segment of DataSource.
                if (theConnectionString.ToLower().Contains(".txt"))
                {
                    Remove_Schema_INI_File(theConnectionString);
                }
                return DatabaseError.OK;
            }
            catch (Exception e)
            {
                m_ErrorMessage = APP.ShowException(e);
                m_ErrorCategory = "OLEDB Close Error";
                return DatabaseError.ExceptionOccurred;
            }
        }
        /// <summary>
        /// Builds a CRLF-separated name=value listing of the connection for display; null Site or
        /// Container print as empty text. ServerVersion is added only while the connection is Open,
        /// because reading it on a closed connection throws InvalidOperationException.
        /// </summary>
        public static string Get_ConnectionProperties_OLEDB(OleDbConnection theConnection)
        {
            string s = "";
            s += "OLEDB CONNECTION:\r\n";
            s += "ToString=" + theConnection.ToString() + "\r\n";
            s += "Connection String=" + theConnection.ConnectionString + "\r\n";
            s += "Database=" + theConnection.Database + "\r\n";
            s += "DataSource=" + theConnection.DataSource + "\r\n";
            s += "Provider=" + theConnection.Provider + "\r\n";
            s += "Site=" + theConnection.Site + "\r\n";
            s += "ConnectionTimeout=" + theConnection.ConnectionTimeout + "\r\n";
            s += "Container=" + theConnection.Container + "\r\n";
            s += "State=" + theConnection.State + "\r\n";
            if (theConnection.State == ConnectionState.Open) s += "ServerVersion=" + theConnection.ServerVersion + "\r\n";
            return s;
        }
        // Establish ODBC connection
        // NOTE: ODBC Connection is very different from OLE DB when it comes to column headers and names and header schema.
        // This program uses OLE DB for all file types.
        public static string Create_ConnectionString_ODBC(ref string theDatabaseFilename)
        {
            // Create a connection string based on the theDatabaseFilename extension
            string ConnectionString = "Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" + theDatabaseFilename + ";";
            // Every file name gets the same Access driver string with the path as Dbq, whatever
            // its extension; the ref parameter is read but never reassigned.
            return ConnectionString;
        }
        /// <summary>
        /// Same argument and state checks, result codes and error recording as the OLE DB version,
        /// but with no Schema.ini handling for .txt files.
        /// </summary>
        public static DatabaseError Open_Connection_ODBC(OdbcConnection theConnection, string theDatabaseFilename)
        {
            if (theDatabaseFilename.Length <= 0) return DatabaseError.DataSourceError;
            if (theConnection.State != ConnectionState.Closed) return DatabaseError.ConnectionStateError;

            // Create a connection string based on the theDatabaseFilename extension
            string ConnectionString = Create_ConnectionString_ODBC(ref theDatabaseFilename);

            theConnection.ConnectionString = ConnectionString;
            try
            {
                theConnection.Open();
                return DatabaseError.OK;
            }
            catch (Exception e)
            {
                m_ErrorMessage = APP.ShowException(e);
                m_ErrorCategory = "ODBC Open error";
                return DatabaseError.ExceptionOccurred;
            }
        }
        /// <summary>
        /// Closed connections give ConnectionStateError; a throwing Close is recorded in the shared
        /// error fields and reported as ExceptionOccurred.
        /// </summary>
        public static DatabaseError Close_Connection_ODBC(OdbcConnection theConnection)
        {
            if (theConnection.State == ConnectionState.Closed) return DatabaseError.ConnectionStateError;

            try
            {
                theConnection.Close();
                return DatabaseError.OK;
            }
            catch (Exception e)
            {
                m_ErrorMessage = APP.ShowException(e);
                m_ErrorCategory = "ODBC Close Error";
                return DatabaseError.ExceptionOccurred;
            }
        }
        /// <summary>
        /// Same listing as the OLE DB version without the Provider line, which OdbcConnection does
        /// not expose.
        /// </summary>
        public static string Get_ConnectionProperties_ODBC(OdbcConnection theConnection)
        {
            string s = "";
            s += "ODBC CONNECTION:\r\n";
            s += "ToString=" + theConnection.ToString() + "\r\n";
            s += "Connection String=" + theConnection.ConnectionString + "\r\n";
            s += "Database=" + theConnection.Database + "\r\n";
            s += "DataSource=" + theConnection.DataSource + "\r\n";
            s += "Site=" + theConnection.Site + "\r\n";
            s += "ConnectionTimeout=" + theConnection.ConnectionTimeout + "\r\n";
            s += "Container=" + theConnection.Container + "\r\n";
            s += "State=" + theConnection.State + "\r\n";
            if (theConnection.State == ConnectionState.Open) s += "ServerVersion=" + theConnection.ServerVersion + "\r\n";
            return s;
        }
        // Update DataRow from another row
        public static void UpdateMyRow(ref DataRow theTargetRow, string theTargetColumnName, ref DataRow theSourceRow, string theSourceColumnName)
        {
            // Copies one cell only when the target row's table has the named column; otherwise the
            // target is left as it was. The source column is not checked, so a missing source name
            // throws ArgumentException from the DataRow indexer. Neither ref row is reassigned.
            DataTable theDataTable = theTargetRow.Table;
            if (theDataTable.Columns.Contains(theTargetColumnName)) theTargetRow[theTargetColumnName] = theSourceRow[theSourceColumnName];
        }
        /// <summary>
        /// Gathers the distinct, trimmed, comma-separated items found in one column across all
        /// rows, in first-seen order. Example: cells "a, b" and "b,,c " split into a, b, b, empty,
        /// c and give [a, b, c]. Empty pieces are dropped, DBNull cells become "" and add nothing,
        /// and the duplicate test is case-sensitive, so "A" and "a" are both kept.
        /// </summary>
        public static ArrayList GetListFromDataTable(ref DataTable theDataTable, int ColumnNumber = 0)
        {
            DataRow theDataRow;
            ArrayList theList = new ArrayList();
            string theCell;
            string[] thePieces;
            string theItem;
            for (int i = 0; i < theDataTable.Rows.Count; i++)
            {
                theDataRow = theDataTable.Rows[i];
                theCell = theDataRow[ColumnNumber].ToString();
                thePieces = theCell.Split(',');
                foreach (string thePiece in thePieces)
                {
                    theItem = thePiece.Trim();
                    if (theItem.Length > 0)
                        if (!theList.Contains(theItem))
                            theList.Add(theItem);
                }
            }
            return theList;

        }
        // UI methods
        public static string Select_Filename()
        {
            // Shows a modal open dialog and returns the chosen path, or string.Empty when
            // cancelled, so callers test for an empty result; like any WinForms common dialog it
            // needs an STA thread.
            string theFilename;
            OpenFileDialog theOpenFileDialog = new OpenFileDialog();
            theOpenFileDialog.CheckFileExists = true;
            theOpenFileDialog.CheckPathExists = true;
            theOpenFileDialog.RestoreDirectory = true;
            theOpenFileDialog.Title = "Open File: Database";

            // The filter is a chain of label|pattern pairs with ';' between patterns inside one
            // entry; the first pair, here the Access one, is selected when the dialog opens.
            theOpenFileDialog.Filter = "";
            theOpenFileDialog.Filter += "Access|*.mdb;*.accdb";
            theOpenFileDialog.Filter += "|Excel|*.xls;*.xlsx;*xlsm";
            theOpenFileDialog.Filter += "|Project|*.mpp";
            theOpenFileDialog.Filter += "|CSV|*.csv";
            theOpenFileDialog.Filter += "|TXT Tabbed|*.txt";
            theOpenFileDialog.Filter += "|DAT Fixed Fields|*.dat";
            theOpenFileDialog.Filter += "|XML|*.xml";
            theOpenFileDialog.Filter += "|ANY File|*.*";
            if (theOpenFileDialog.ShowDialog() == DialogResult.OK)
                theFilename = theOpenFileDialog.FileName;
            else
                theFilename = string.Empty;
            return theFilename;
        }
        /// <summary>
        /// Multi-select form of Select_Filename: returns every chosen path, or an empty array
        /// rather than null when cancelled.
        /// </summary>
        public static string[] Select_Filenames()
        {
            string[] theArray;
            OpenFileDialog theOpenFileDialog = new OpenFileDialog();
            theOpenFileDialog.CheckFileExists = true;
            theOpenFileDialog.CheckPathExists = true;
            theOpenFileDialog.RestoreDirectory = true;
            theOpenFileDialog.Multiselect = true;
            theOpenFileDialog.Title = "Open File: Database";

            theOpenFileDialog.Filter = "";
            theOpenFileDialog.Filter += "Access|*.mdb;*.accdb";
            theOpenFileDialog.Filter += "|Excel|*.xls;*.xlsx;*xlsm";
            theOpenFileDialog.Filter += "|Project|*.mpp";
            theOpenFileDialog.Filter += "|CSV|*.csv";
            theOpenFileDialog.Filter += "|TXT Tabbed|*.txt";
            theOpenFileDialog.Filter += "|DAT Fixed Fields|*.dat";
            theOpenFileDialog.Filter += "|XML|*.xml";
            theOpenFileDialog.Filter += "|ANY File|*.*";
            if (theOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                theArray = theOpenFileDialog.FileNames;
            }
            else
            {
                theArray = new string[0];
            }
            return theArray;
        }
        /// <summary>
        /// Save dialog that accepts a name that does not exist yet but requires its folder to
        /// exist; it returns the chosen path or string.Empty on cancel and creates no file itself.
        /// </summary>
        public static string Create_Filename()
        {
            string theFilename;
            SaveFileDialog theCreateFileDialog = new SaveFileDialog();
            theCreateFileDialog.CheckFileExists = false;
            theCreateFileDialog.CheckPathExists = true;
            theCreateFileDialog.RestoreDirectory = true;
            theCreateFileDialog.Title = "Create File: Database File";

            theCreateFileDialog.Filter = "";
            theCreateFileDialog.Filter += "Access 1997|*.mdb";
            theCreateFileDialog.Filter += "|Access 2007|*.accdb";
            theCreateFileDialog.Filter += "|Excel 1997|*.xls";
            theCreateFileDialog.Filter += "|Excel 2007|*.xlsx;*.xlsm";
            theCreateFileDialog.Filter += "|Project|*.mpp";
            theCreateFileDialog.Filter += "|CSV|*.csv";
            theCreateFileDialog.Filter += "|TXT Tabbed|*.txt";
            theCreateFileDialog.Filter += "|DAT Fixed Fields|*.dat";
            theCreateFileDialog.Filter += "|XML|*.xml";
            theCreateFileDialog.Filter += "|ANY File|*.*";
            if (theCreateFileDialog.ShowDialog() == DialogResult.OK)
                theFilename = theCreateFileDialog.FileName;
            else
                theFilename = string.Empty;
            return theFilename;
        }
        //Schema
        public static void Create_Schema_INI_File(string theDatabaseFilename)
        {
            // Schema.ini sits in the data file's folder and holds one [file name] section per
            // file; e.g. C:\data\log.txt gets C:\data\Schema.ini with a section [log.txt]
            // containing ColNameHeader=True and Format=TabDelimited.
            FileInfo theFileInfo = new FileInfo(theDatabaseFilename);
            string theSchemaFilename = theFileInfo.DirectoryName + "\\Schema.ini";
            string theSchemaText;
            string theContents = "";
            theContents += "[" + theFileInfo.Name + "]\r\n";
            theContents += "ColNameHeader=True\r\n";
            theContents += "Format=TabDelimited\r\n";
            // A section is appended only when Schema.ini has no [name] section for the file.
            // Repeated opens of the same file therefore add a single section.
            if (!File.Exists(theSchemaFilename))
            {
                // AppendAllText creates Schema.ini when it is missing, so the first section starts
                // the file.
                File.AppendAllText(theSchemaFilename, theContents);
            }
            else
            {
                // The section test is a plain, case-sensitive substring search over the whole file
                // text, matched against the header in brackets.
                theSchemaText = File.ReadAllText(theSchemaFilename);
                if (!theSchemaText.Contains("[" + theFileInfo.Name + "]"))
                {
                    File.AppendAllText(theSchemaFilename, theContents);
                }
            }
        }
        /// <summary>
        /// Cuts the [name] section for the file out of its folder's Schema.ini, and deletes
        /// Schema.ini itself when no text is left; nothing happens when the file or the section is
        /// absent.
        /// </summary>
        public static void Remove_Schema_INI_File(string theDatabaseFilename)
        {
            FileInfo theFileInfo = new FileInfo(theDatabaseFilename);
            string theSchemaFilename = theFileInfo.DirectoryName + "\\Schema.ini";
            if (File.Exists(theSchemaFilename))
            {
                string theText = File.ReadAllText(theSchemaFilename);
                if (theText.Contains("[" + theFileInfo.Name + "]"))
                {
                    // theStart is one past the header's '[', so the search for the next '[' skips
                    // the header's own bracket, and theStart - 1 is the header's index. Example:
                    // "[a.txt]\r\nX\r\n[b.txt]..." gives theStart 1 and theEnd 12, and the kept
                    // text is "" plus the text from index 12, "[b.txt]...".
                    int theStart = theText.IndexOf("[" + theFileInfo.Name + "]") + 1;
                    int theEnd = theText.IndexOf("[", theStart);
                    // No later '[' means the section runs to the end of the file, so everything
                    // from its header onward is dropped.
                    if (theEnd < 0)
                    {
                        theText = theText.Substring(0, theStart - 1);
                        // When the removed section was the only text, the file is deleted instead
                        // of being rewritten empty.
                        if (theText.Length <= 0)
                        {
                            File.Delete(theSchemaFilename);
                        }
                        else
                        {
                            File.WriteAllText(theSchemaFilename, theText);

                        }
                    }
                    else
                    {
                        theText = theText.Substring(0, theStart - 1) + theText.Substring(theEnd);
                        if (theText.Length <= 0)
                        {
                            File.Delete(theSchemaFilename);
                        }
                        else
                        {
                            File.WriteAllText(theSchemaFilename, theText);
                        }
                    }
                }
            }
        }
        // Database Schema methods
        // Schema simplified methods
        public static ArrayList Create_TableList(ref DataTable theDatabaseSchemaTable)
        {
            // Takes a table shaped like GetSchema("Tables") output and keeps the TABLE_NAME of
            // each row whose TABLE_TYPE is exactly "TABLE". Columns are located by name for every
            // row, so a schema table without a TABLE_TYPE column yields an empty list.
            ArrayList theDatabaseTableList = new ArrayList();
            string theTableName, theTableType;
            int theColumnCount, i;
            foreach (DataRow theDataRow in theDatabaseSchemaTable.Rows)
            {
                theTableName = "";
                theTableType = "";
                theColumnCount = theDatabaseSchemaTable.Columns.Count;
                for (i = 0; i < theColumnCount; i++)
                {
                    if (theDatabaseSchemaTable.Columns[i].ColumnName == "TABLE_NAME") theTableName = theDataRow[i].ToString();
                    if (theDatabaseSchemaTable.Columns[i].ColumnName == "TABLE_TYPE") theTableType = theDataRow[i].ToString();
                }
                if (theTableType == "TABLE")
                {
                    theDatabaseTableList.Add(theTableName);
                }
            }
            return theDatabaseTableList;
        }

        /// <summary>
        /// For each table name builds a "Select * from" adapter on theConnection plus an
        /// OleDbCommandBuilder over it, and returns the builders in table order. Names are wrapped
        /// in brackets when the data source path contains .xls, .csv or .txt, since names such as
        /// Sheet1$ or people.csv need them inside a query; other sources use the bare name.
        /// </summary>
        public static ArrayList Create_CommandBuilderList(OleDbConnection theConnection, OleDbDataAdapter theDataAdapter, ArrayList theDatabaseTableList)
        {
            ArrayList theAdapterList = new ArrayList();
            string theTableName, theCommandText;
            OleDbCommandBuilder theCommandBuilder;
            for (int i = 0; i < theDatabaseTableList.Count; i++)
            {
                theTableName = theDatabaseTableList[i].ToString();
                if (theConnection.DataSource.ToLower().Contains(".xls") || theConnection.DataSource.ToLower().Contains(".csv") || theConnection.DataSource.ToLower().Contains(".txt"))
                {
                    theCommandText = "Select * from [" + theTableName + "]";
                }
                else
                {
                    theCommandText = "Select * from " + theTableName;
                }
                theCommandBuilder = new OleDbCommandBuilder();
                theCommandBuilder.DataAdapter = theDataAdapter;
                theDataAdapter = new OleDbDataAdapter(theCommandText, theConnection);
                theCommandBuilder = new OleDbCommandBuilder(theDataAdapter);
                // Each builder keeps its adapter in its DataAdapter property, which is how a
                // caller reaches the adapter for a given table.
                theAdapterList.Add(theCommandBuilder);
            }
            return theAdapterList;
        }
        /// <summary>
        /// Overload that opens its own connection, lists the tables and closes it. The open and
        /// close result codes are not examined: when opening fails the connection is not Open and
        /// the other overload returns an empty list.
        /// </summary>
        public static ArrayList Get_TableNames(string theDatabaseFilename)
        {
            ArrayList theTableNames;
            string ConnectionString = Create_ConnectionString_OLEDB(theDatabaseFilename);
            OleDbConnection theConnection = new OleDbConnection(ConnectionString);
            Open_Connection_OLEDB(theConnection, theDatabaseFilename);
            theTableNames = Get_TableNames(theConnection);
            Close_Connection_OLEDB(theConnection);
            return theTableNames;
        }
        /// <summary>
        /// Returns an empty list, not an error, when the connection is not Open. Only rows typed
        /// "TABLE" are kept; the ACCESS TABLE, SYSTEM TABLE and VIEW cases only mark types that are
        /// skipped, and any other type matches no case and is skipped too.
        /// </summary>
        public static ArrayList Get_TableNames(OleDbConnection theConnection)
        {
            string theTableName;
            DataTable theSchemaTable;
            string theTableType;
            int theColumnCount, i;

            ArrayList theDatabaseTableList = new ArrayList();
            if (theConnection.State != ConnectionState.Open) return theDatabaseTableList;
            // The "Tables" schema collection has one row per table with TABLE_NAME and TABLE_TYPE
            // among its columns; the inner loop finds both by name.
            theSchemaTable = theConnection.GetSchema("Tables");
            foreach (DataRow theDataRow in theSchemaTable.Rows)
            {
                theTableName = "";
                theTableType = "";
                theColumnCount = theSchemaTable.Columns.Count;
                for (i = 0; i < theColumnCount; i++)
                {
                    if (theSchemaTable.Columns[i].ColumnName == "TABLE_NAME") theTableName = theDataRow[i].ToString();
                    if (theSchemaTable.Columns[i].ColumnName == "TABLE_TYPE") theTableType = theDataRow[i].ToString();
                }
                switch (theTableType)
                {
                    case "TABLE":
                        theDatabaseTableList.Add(theTableName);
                        break;
                    case "ACCESS TABLE":
                        // Access internal tables will be skipped
                        break;
                    case "SYSTEM TABLE":
                        // System tables will be skipped
                        break;
                    case "VIEW":
                        // Views will be skipped
                        break;
                }
            }
            return theDatabaseTableList;
        }
        /// <summary>
        /// Runs a SELECT, appends a tab-separated text report of it to theResult, which is never
        /// cleared, and replaces theStringArray with a [row, column] array holding every value as a
        /// string. If creating the command or the reader throws, the exception text is appended and
        /// CommandError or ReaderError is returned with theStringArray untouched; exceptions while
        /// reading rows are not caught here.
        /// </summary>
        public static DatabaseError Load_StringArray_from_DatabaseTable(ref string theResult, ref string[,] theStringArray, OleDbConnection theConnection, string theSelectSQL)
        {
            OleDbCommand theCommand;
            OleDbDataReader theDataReader;
            int theRowCount, theColumnCount;
            try
            {
                theCommand = new OleDbCommand(theSelectSQL, theConnection);
            }
            catch (Exception e)
            {
                theResult += APP.ShowException(e);
                return DatabaseError.CommandError;
            }
            try
            {
                theDataReader = theCommand.ExecuteReader();
            }
            catch (Exception e)
            {
                theResult += APP.ShowException(e);
                return DatabaseError.ReaderError;
            }

            theRowCount = 0;
            theColumnCount = theDataReader.FieldCount;
            theResult += theSelectSQL + "\r\n";
            theResult += "Field Count=" + theDataReader.FieldCount + "\r\n";

            // Three header lines follow: column names, .NET field types and provider type names,
            // each cell a tab plus text left-aligned in 25 characters, e.g. a column "ID" prints
            // as a tab, "ID" and 23 spaces; longer text is not cut.
            theResult += "Name";
            for (int i = 0; i < theColumnCount; i++)
            {
                theResult += String.Format("\t{0,-25}", theDataReader.GetName(i));
            }
            theResult += "\r\n";
            theResult += "FType";
            for (int i = 0; i < theColumnCount; i++)
            {
                theResult += String.Format("\t{0,-25}", theDataReader.GetFieldType(i));
            }
            theResult += "\r\n";
            theResult += "DType";
            for (int i = 0; i < theColumnCount; i++)
            {
                theResult += String.Format("\t{0,-25}", theDataReader.GetDataTypeName(i));
            }
            theResult += "\r\n";

            // Rows are buffered first because the row count is known only after the forward-only
            // reader is exhausted, while the 2-D array needs both sizes when created.
            ArrayList theRows = new ArrayList();
            string[] theRow;
            while (theDataReader.Read())
            {
                theRowCount += 1;
                theResult += "[" + theRowCount + "]";
                theRow = new string[theColumnCount];
                for (int i = 0; i < theColumnCount; i++)
                {
                    // DBNull values become empty strings in both the report and the array.
                    theRow[i] = theDataReader[i].ToString();
                    theResult += String.Format("\t{0,-25}", theRow[i]);
                }
                theRows.Add(theRow);
                theResult += "\r\n";
            }
            theResult += "Total Rows:" + theRowCount + "\r\n";
            theDataReader.Close();
            // The array holds the rows and columns that the query returned, as the report shows them.
            theStringArray = new string[theRowCount, theColumnCount];
            // Example: 2 rows of 3 columns fill theStringArray[0..1, 0..2], and theStringArray[1,
            // 2] is the third value of the second row.
            for (int j = 0; j < theRowCount; j++)
                for (int i = 0; i < theColumnCount; i++)
                    theStringArray[j, i] = ((string[])theRows[j])[i];
            return DatabaseError.OK;
        }
        /// <summary>
        /// Loads a table through Adapter.Load_DataTable and copies it into a string array; the
        /// load's report text is collected and then discarded, and the method returns OK on every
        /// path that finishes. Without theFieldNameList all columns are copied by position; with
        /// it, the width is the smaller of the table's column count and the list's length. Example:
        /// 5 columns and 3 list entries give [rows, 3]; 2 columns with the same list give [rows, 2]
        /// and read only the first 2 entries.
        /// </summary>
        public static DatabaseError Load_StringArray_from_ConfigFile(ref string[,] theStringArray, string theConfigFileName, string theConfigTableName, StringVector theFieldNameList = null)
        {
            string theResult;
            DataTable theDataTable = new DataTable();
            theResult = "";
            Adapter.Load_DataTable(ref theResult, ref theDataTable, theConfigFileName, theConfigTableName, "");
            DataRow theDataRow;
            int theRows = theDataTable.Rows.Count;
            int theColumns = theDataTable.Columns.Count;
            int theFieldCount, i, j;
            if (theFieldNameList == null)
            {
                theStringArray = new string[theRows, theColumns];
                for (i = 0; i < theRows; i++)
                {
                    theDataRow = theDataTable.Rows[i];
                    for (j = 0; j < theColumns; j++)
                        theStringArray[i, j] = theDataRow[j].ToString();
                }
            }
            else
            {
                theFieldCount = Math.Min(theColumns, theFieldNameList.Vector.GetUpperBound(0) + 1);
                theStringArray = new string[theRows, theFieldCount];
                for (i = 0; i < theRows; i++)
                {
                    theDataRow = theDataTable.Rows[i];
                    for (j = 0; j < theFieldCount; j++)
                        theStringArray[i, j] = theDataRow[(theFieldNameList.Vector[j])].ToString();
                }
            }
            return DatabaseError.OK;
        }
        // Format a DataRow
        public static string Display_DataRow(ref DataRow theDataRow, int theDisplayOption = 0)
        {
            // Formats every column of one row as name=value. Option 0 or any unlisted value gives
            // one indented line per column; 1 joins all pairs on one line with ", "; 2 and 3 are
            // those two forms skipping empty values. Example for A=1, B="", C=x: option 1 gives "
            // A=1, B=, C=x", option 3 gives "  A=1, C=x".
            string theResult = "";
            // A deleted row's current values cannot be read and throw
            // DeletedRowInaccessibleException, so the row is reported as deleted instead.
            if (theDataRow.RowState == DataRowState.Deleted) return "DataRow Deleted\r\n";

            int theColumns = theDataRow.Table.Columns.Count;
            string theColumnName, theVar;
            int c;
            for (c = 0; c < theColumns; c++)
            {
                theColumnName = theDataRow.Table.Columns[c].ColumnName;
                theVar = theDataRow[c].ToString();
                switch (theDisplayOption)
                {
                    default:
                        theResult += String.Format("  {0}={1}\r\n", theColumnName, theVar);
                        break;
                    case 1:
                        // theResult is empty only before the first pair is written, which chooses
                        // the leading indent over the ", " separator.
                        if (theResult.Length <= 0)
                            theResult += String.Format("  {0}={1}", theColumnName, theVar);
                        else
                            theResult += String.Format(", {0}={1}", theColumnName, theVar);
                        break;
                    case 2:
                        if (theVar.Length > 0) theResult += String.Format("  {0}={1}\r\n", theColumnName, theVar);
                        break;
                    case 3:
                        if (theVar.Length > 0)
                        {
                            if (theResult.Length <= 0)
                                theResult += String.Format("  {0}={1}", theColumnName, theVar);
                            else
                                theResult += String.Format(", {0}={1}", theColumnName, theVar);
                        }
                        break;
                }
            }
            return theResult;

        }
        // Display data of a query...
        public static string Display_Data_UsingQuery(OleDbConnection theConnection, string theSelectSQL)
        {
            // Runs the query twice: the first reader pass only measures column widths over names,
            // types and every value, then ExecuteReader runs again on the same command and the
            // second pass prints the rows padded to those widths. If creating the command or a
            // reader throws, the method returns text starting "ERROR:" with the DatabaseError name
            // and the exception text instead of a report.
            string theResult = "";
            string theRow;
            OleDbCommand theCommand;
            OleDbDataReader theReader;
            int theRows, theColumns;
            string theData;
            int[] theColumnWidth;
            int theGap;
            string theName, theFormat;

            try
            {
                theCommand = new OleDbCommand(theSelectSQL, theConnection);
            }
            catch (Exception e)
            {
                theResult = string.Format("ERROR: {0}\r\n", DatabaseError.CommandError);
                theResult += APP.ShowException(e);
                return theResult;
            }
            try
            {
                theReader = theCommand.ExecuteReader();
            }
            catch (Exception e)
            {
                theResult = string.Format("ERROR: {0}\r\n", DatabaseError.ReaderError);
                theResult += APP.ShowException(e);
                return theResult;
            }

            theColumns = theReader.FieldCount;
            theColumnWidth = new int[theColumns];
            for (int c = 0; c < theColumns; c++) theColumnWidth[c] = 0;
            // Two spaces are added after every measured width so adjacent columns never touch.
            theGap = 2;
            // Each width starts at the name length and grows to the longest of name, .NET type
            // name, provider type name and every value. Example: a column "ID" of type
            // System.Int32 holding 12345 reaches 12, the length of "System.Int32", when its
            // provider type name is not longer, so its cells pad to 14.
            for (int c = 0; c < theColumns; c++)
            {
                theName = theReader.GetName(c);
                theColumnWidth[c] = theName.Length;
            }
            for (int c = 0; c < theColumns; c++)
            {
                theData = theReader.GetFieldType(c).ToString();
                theColumnWidth[c] = Math.Max(theColumnWidth[c], theData.Length);
            }
            for (int c = 0; c < theColumns; c++)
            {
                theData = theReader.GetDataTypeName(c);
                theColumnWidth[c] = Math.Max(theColumnWidth[c], theData.Length);
            }
            while (theReader.Read())
            {
                for (int i = 0; i < theColumns; i++)
                {
                    theData = theReader[i].ToString();
                    theColumnWidth[i] = Math.Max(theColumnWidth[i], theData.Length);
                }
            }
            theResult += string.Format("Query: {0}\r\n", theSelectSQL);
            theResult += string.Format("Column Count={0}\r\n", theColumns);
            theRow = "";
            for (int c = 0; c < theColumns; c++)
            {
                // Doubled braces escape to literal braces, so a width of 12 plus the gap of 2
                // yields the format "{0,-14}", which left-aligns text in 14 characters.
                theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                theName = theReader.GetName(c);
                if (c == 0)
                {
                    // Only the first cell carries a row label and a tab, so the columns line up
                    // behind "Name\t", "D Type\t", "F Type\t" and the "[n]\t" row numbers.
                    theRow += string.Format("Name\t" + theFormat, theName);
                }
                else
                    theRow += string.Format(theFormat, theName);
            }
            theRow += "\r\n";
            theResult += theRow;
            theRow = "";
            for (int c = 0; c < theColumns; c++)
            {
                theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                theName = theReader.GetDataTypeName(c);
                if (c == 0)
                {
                    theRow += string.Format("D Type\t" + theFormat, theName);
                }
                else
                    theRow += string.Format(theFormat, theName);
            }
            theRow += "\r\n";
            theResult += theRow;
            theRow = "";
            for (int c = 0; c < theColumns; c++)
            {
                theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                theName = theReader.GetFieldType(c).ToString();
                if (c == 0)
                {
                    theRow += string.Format("F Type\t" + theFormat, theName);
                }
                else
                    theRow += string.Format(theFormat, theName);
            }
            theRow += "\r\n";
            theResult += theRow;
            theResult += "ROW\r\n";
            // The measuring pass has consumed this forward-only reader and it cannot be rewound,
            // so it is closed and a new reader is opened for printing.
            theReader.Close();
            try
            {
                theReader = theCommand.ExecuteReader();
            }
            catch (Exception e)
            {
                // theResult is reassigned here, so the header lines built so far are dropped and
                // only the error text is returned.
                theResult = string.Format("ERROR: {0}\r\n", DatabaseError.ExceptionOccurred);
                theResult += APP.ShowException(e);
                return theResult;
            }
            theRows = 0;
            theColumns = theReader.FieldCount;
            while (theReader.Read())
            {
                theRows += 1;
                theRow = "";
                for (int i = 0; i < theColumns; i++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[i] + theGap);
                    theData = theReader[i].ToString();
                    if (i == 0)
                        theRow += string.Format("[{1}]\t" + theFormat, theData, theRows);
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            theResult += string.Format("Total Rows:{0}\r\n", theRows);
            theResult += "\t***** END OF DATA *****\r\n";
            theReader.Close();
            return theResult;
        }
        /// <summary>
        /// Fills theResult with Schema.Display_Schema's text for the connection's "Tables" schema;
        /// when the connection is not Open it returns ConnectionStateError and leaves theResult
        /// unchanged.
        /// </summary>
        public static DatabaseError List_MetaSchemaTables(ref string theResult, OleDbConnection theConnection)
        {
            // Read Schema
            if (theConnection.State != ConnectionState.Open) return DatabaseError.ConnectionStateError;
            DataTable theSchemaTable = theConnection.GetSchema("Tables");
            theResult = Schema.Display_Schema(ref theSchemaTable);
            return DatabaseError.OK;
        }
        /// <summary>
        /// Renders a DataTable as a fixed-width text grid whose detail grows with DisplayDetail: 0
        /// prints the column-name line and the rows; 1 adds table properties and the ORD, Type,
        /// Max, CAPTN and extended-property lines; 2 adds NULL?, UNIQ?, AUTO?, RO? and DEFT; 3 adds
        /// EXPR, PFX and NMSPC; 4 adds MAP. A negative value leaves out even the name line. All
        /// widths are measured before the first grid line is written.
        /// </summary>
        public static string Display_DataTable_Data(ref DataTable theDataTable, int DisplayDetail = 0)
        {
            string theResult = "";
            string theData, theRow;

            int theRows = theDataTable.Rows.Count;
            int theColumns = theDataTable.Columns.Count;
            DataRow theDataRow;
            int[] theColumnWidth;
            int theGap, i, j;
            string theFormatColumn, theFormat;
            string theTableName = theDataTable.TableName;
            theResult += string.Format("TableName={0}\r\n", theTableName);
            if (DisplayDetail >= 1)
            {
                theResult += "  TableProperties:\r\n";
                theResult += string.Format("    Rows={0}, Columns={1}\r\n", theRows, theColumns);
                theResult += string.Format("    {0}={1}\r\n", "CaseSensitive", theDataTable.CaseSensitive.ToString());
                theResult += string.Format("    {0}={1}\r\n", "Namespace", theDataTable.Namespace);
                theResult += string.Format("    {0}={1}\r\n", "Prefix", theDataTable.Prefix);
                theResult += "    ExtendedProperties:\r\n";
                // foreach casts each key to string, so an extended property stored under a
                // non-string key throws InvalidCastException.
                foreach (string theKey in theDataTable.ExtendedProperties.Keys)
                {
                    theResult += string.Format("      {0}[{1}]={2}\r\n", "ExtendedProperty", theKey, theDataTable.ExtendedProperties[theKey].ToString());
                }
                theResult += "    PrimaryKeys:\r\n";
                for (int c = 0; c < theDataTable.PrimaryKey.Length; c++)
                    theResult += string.Format("      {0}[{1}]={2}\r\n", "PrimaryKey", c, theDataTable.PrimaryKey[c].ColumnName);
            }

            // Measuring starts every column and the label column at 6 characters, so a narrow
            // column still ends up 6 plus the later gap of 2, i.e. 8 wide.
            theGap = 6;
            theColumnWidth = new int[theColumns];
            for (i = 0; i < theColumns; i++) theColumnWidth[i] = theGap;
            int theKeyColumnWidth = theGap;

            // These are the labels printed in the first column; none is longer than 5 characters,
            // so with the start value of 6 only a longer extended-property key widens the label
            // column.
            string[] theExtProps = new string[] { "NAME", "ORD", "Type", "Max", "NULL?", "UNIQ?", "AUTO?", "RO?", "DEFT", "EXPR", "PFX", "NMSPC", "MAP", "CAPTN" };

            for (i = 0; i < theColumns; i++)
            {
                foreach (string theKey in theDataTable.Columns[i].ExtendedProperties.Keys)
                {
                    theKeyColumnWidth = Math.Max(theKeyColumnWidth, theKey.Length);
                    theData = theDataTable.Columns[i].ExtendedProperties[theKey].ToString();
                    theColumnWidth[i] = Math.Max(theColumnWidth[i], theData.Length);
                }

                foreach (string theKey in theExtProps)
                {
                    theKeyColumnWidth = Math.Max(theKeyColumnWidth, theKey.Length);
                }
            }
            for (i = 0; i < theColumns; i++)
            {
                theData = theDataTable.Columns[i].ColumnName;
                theColumnWidth[i] = Math.Max(theColumnWidth[i], theData.Length);
            }
            if (DisplayDetail >= 1)
            {
                for (i = 0; i < theColumns; i++)
                {
                    theData = theDataTable.Columns[i].Caption;
                    theColumnWidth[i] = Math.Max(theColumnWidth[i], theData.Length);
                }
            }
            if (DisplayDetail >= 2)
            {
                for (i = 0; i < theColumns; i++)
                {
                    theData = theDataTable.Columns[i].DataType.ToString();
                    // Type names are cut after the first dot, e.g. System.String becomes String
                    // and System.Byte[] becomes Byte[].
                    j = theData.IndexOf('.');
                    theData = theData.Substring(j + 1);
                    theColumnWidth[i] = Math.Max(theColumnWidth[i], theData.Length);
                }
            }
            for (i = 0; i < theRows; i++)
            {
                theDataRow = theDataTable.Rows[i];
                for (j = 0; j < theColumns; j++)
                {
                    theData = theDataRow[j].ToString();
                    theColumnWidth[j] = Math.Max(theColumnWidth[j], theData.Length);
                }
            }

            // The gap changes from 6 to 2 here: 6 served only as the minimum width above, and 2 is
            // the spacing added to each measured width when printing.
            theGap = 2;
            // theFormatColumn pads argument 1, the label, and theFormat pads argument 0, the cell,
            // so a line's first cell is formatted as label then value from one call. Example: a
            // label width of 6 gives "{1,-8}" followed by the column's "{0,-w}".
            theFormatColumn = string.Format("{{1,-{0}}}", theKeyColumnWidth + theGap);
            if (DisplayDetail >= 0)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].ColumnName;
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "NAME");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 1)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].Ordinal.ToString();
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "ORD");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 1)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    // The same first-dot cut as the measuring step, e.g. System.Int32 prints as
                    // Int32.
                    theData = theDataTable.Columns[c].DataType.ToString();
                    i = theData.IndexOf('.');
                    theData = theData.Substring(i + 1);
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "Type");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 1)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    // MaxLength is -1 for columns with no length limit.
                    theData = theDataTable.Columns[c].MaxLength.ToString();
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "Max");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 2)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].AllowDBNull ? "YES" : "NO";
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "NULL?");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 2)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].Unique ? "YES" : "NO";
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "UNIQ?");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 2)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    // Auto-increment columns show seed/step, e.g. "1/1" for seed 1 and step 1;
                    // other columns show NO.
                    if (theDataTable.Columns[c].AutoIncrement)
                        theData = string.Format("{0}/{1}", theDataTable.Columns[c].AutoIncrementSeed, theDataTable.Columns[c].AutoIncrementStep);
                    else
                        theData = "NO";
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "AUTO?");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 2)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].ReadOnly ? "YES" : "NO";
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "RO?");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 2)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    // DefaultValue is DBNull when none was set, which prints as an empty cell.
                    theData = theDataTable.Columns[c].DefaultValue.ToString();
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "DEFT");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 3)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].Expression;
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "EXPR");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 3)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].Prefix;
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "PFX");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 3)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].Namespace;
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "NMSPC");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 4)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].ColumnMapping.ToString();
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "MAP");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 1)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataTable.Columns[c].Caption;
                    if (c == 0)
                    {
                        theRow += string.Format(theFormatColumn + theFormat, theData, "CAPTN");
                    }
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            if (DisplayDetail >= 1)
            {
                theRow = "";
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    // Every key and value of every column is appended to this single line; in
                    // column 0 each value is preceded by its key as the label, other columns
                    // append their values only.
                    foreach (string theKey in theDataTable.Columns[c].ExtendedProperties.Keys)
                    {
                        theData = theDataTable.Columns[c].ExtendedProperties[theKey].ToString();
                        if (c == 0)
                        {
                            theRow += string.Format(theFormatColumn + theFormat, theData, theKey);
                        }
                        else
                            theRow += string.Format(theFormat, theData);
                    }
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            for (i = 0; i < theRows; i++)
            {
                theRow = "";
                theDataRow = theDataTable.Rows[i];
                for (int c = 0; c < theColumns; c++)
                {
                    theFormat = string.Format("{{0,-{0}}}", theColumnWidth[c] + theGap);
                    theData = theDataRow[c].ToString();
                    // Data rows carry their 0-based index, e.g. "[0]\t" for the first row, while
                    // Display_Data_UsingQuery numbers its rows from 1.
                    if (c == 0)
                        theRow += string.Format("[{1}]\t" + theFormat, theData, i);
                    else
                        theRow += string.Format(theFormat, theData);
                }
                theRow += "\r\n";
                theResult += theRow;
            }
            theRow = "\t===== END OF TABLE =====\r\n";
            theResult += theRow;
            return theResult;
        }
        /// <summary>
        /// Backing store for ErrorMessage; each caught open or close exception overwrites it and no
        /// successful call resets it.
        /// </summary>
        private static string m_ErrorMessage = "";
        private static string m_ErrorCategory = "";
        private static int m_ErrorID = 0;
    }
}
