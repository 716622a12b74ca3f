// Stand-in for the Access, Excel and text OLE DB providers (Jet/ACE), which Mono does not have:
// the System.Data.OleDb classes that DRADAVAN calls, compiled into DRADAVAN so that they take the
// place of Mono's, backed by SQLite through Mono.Data.Sqlite.
// The file named by Data Source is a SQLite database whatever its extension; a Data Source that
// is a folder (the text driver) shows each .csv/.txt file in it as a read-only table named
// "file#ext", header row as column names, comma or tab as FMT or its Schema.ini entry says.
// Column descriptions live in the table MSysDescriptions, which ADOX (stubs/Interop) writes.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        internal const string c_Descriptions = "MSysDescriptions";

        private string m_ConnectionString = "";
        private SqliteConnection m_Sqlite;
        private bool m_TextFolder;

        public OleDbConnection()
        {
        }

        public OleDbConnection(string theConnectionString)
        {
            m_ConnectionString = theConnectionString;
        }

        /// <summary>
        /// Any text is accepted here. A connection string with no Provider is not rejected, and a
        /// Provider that is given is never read by Open.
        /// </summary>
        public override string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value ?? ""; }
        }

        public override string Database { get { return ""; } }

        public override string DataSource { get { return Property("Data Source"); } }

        public string Provider { get { return Property("Provider"); } }

        public override string ServerVersion
        {
            get
            {
                if (m_Sqlite == null) throw new InvalidOperationException("Invalid operation. The connection is closed.");
                return m_Sqlite.ServerVersion;
            }
        }

        public override ConnectionState State
        {
            get { return m_Sqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        internal SqliteConnection Sqlite
        {
            get
            {
                if (m_Sqlite == null) throw new InvalidOperationException("The connection is not open.");
                return m_Sqlite;
            }
        }

        internal bool IsTextFolder { get { return m_TextFolder; } }

        public override void Open()
        {
            if (m_Sqlite != null) throw new InvalidOperationException("The connection is already open.");

            string aSource = DataSource.Replace('\\', '/');
            if (Directory.Exists(aSource))
            {
                // The folder's tables live in memory from Open to Close. Rows written to them
                // never reach the files, and files added after Open are not seen, while the text
                // driver appends inserted rows to the file.
                m_Sqlite = new SqliteConnection("Data Source=:memory:");
                m_Sqlite.Open();
                m_TextFolder = true;
                LoadTextFiles(aSource);
            }
            else if (File.Exists(aSource))
            {
                m_Sqlite = new SqliteConnection("Data Source=" + aSource);
                m_Sqlite.Open();
                m_TextFolder = false;
            }
            else
            {
                // A missing source throws FileNotFoundException here, where the provider raises an
                // OleDbException.
                throw new FileNotFoundException(string.Format("Could not find file '{0}'.", DataSource), DataSource);
            }
        }

        public override void Close()
        {
            if (m_Sqlite != null) m_Sqlite.Dispose();
            m_Sqlite = null;
        }

        public override void ChangeDatabase(string theDatabaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel theIsolationLevel)
        {
            // Transactions are not supported here, unlike the Jet provider.
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OleDbCommand("", this);
        }

        protected override void Dispose(bool theDisposing)
        {
            if (theDisposing) Close();
            base.Dispose(theDisposing);
        }

        private string Property(string theKey)
        {
            var aBuilder = new DbConnectionStringBuilder { ConnectionString = m_ConnectionString };
            object aValue;
            return aBuilder.TryGetValue(theKey, out aValue) ? aValue.ToString() : "";
        }

        //==========================================================
        // Schema collections
        //==========================================================
        public override DataTable GetSchema()
        {
            return GetSchema("MetaDataCollections");
        }

        public override DataTable GetSchema(string theCollectionName)
        {
            return GetSchema(theCollectionName, null);
        }

        /// <summary>
        /// Only these three collections exist, and the restrictions are ignored, so every table
        /// comes back whatever TABLE_NAME or TABLE_TYPE is asked for. The provider offers more
        /// collections and filters on restrictions.
        /// </summary>
        public override DataTable GetSchema(string theCollectionName, string[] theRestrictions)
        {
            DataTable aTable = new DataTable(theCollectionName);
            switch (theCollectionName.ToLowerInvariant())
            {
                case "metadatacollections":
                    aTable.TableName = "MetaDataCollections";
                    aTable.Columns.Add("CollectionName");
                    aTable.Columns.Add("NumberOfRestrictions", typeof(int));
                    aTable.Columns.Add("NumberOfIdentifierParts", typeof(int));
                    aTable.Rows.Add("MetaDataCollections", 0, 0);
                    aTable.Rows.Add("Tables", 4, 3);
                    aTable.Rows.Add("Columns", 4, 4);
                    return aTable;

                case "tables":
                    aTable.TableName = "Tables";
                    foreach (string aColumn in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE", "TABLE_GUID", "DESCRIPTION" })
                        aTable.Columns.Add(aColumn);
                    aTable.Columns.Add("TABLE_PROPID", typeof(long));
                    aTable.Columns.Add("DATE_CREATED", typeof(DateTime));
                    aTable.Columns.Add("DATE_MODIFIED", typeof(DateTime));
                    // Every table gets the database file's own creation and write times, or the
                    // current time for a text folder, rather than times of its own.
                    DateTime aCreated = DateTime.Now, aModified = DateTime.Now;
                    if (!m_TextFolder)
                    {
                        aCreated = File.GetCreationTime(DataSource.Replace('\\', '/'));
                        aModified = File.GetLastWriteTime(DataSource.Replace('\\', '/'));
                    }
                    foreach (string[] aEntry in TableEntries())
                        aTable.Rows.Add(null, null, aEntry[0], aEntry[1], null, null, null, aCreated, aModified);
                    return aTable;

                case "columns":
                    aTable.TableName = "Columns";
                    foreach (string aColumn in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "COLUMN_NAME" })
                        aTable.Columns.Add(aColumn);
                    aTable.Columns.Add("ORDINAL_POSITION", typeof(long));
                    aTable.Columns.Add("COLUMN_DEFAULT");
                    aTable.Columns.Add("IS_NULLABLE", typeof(bool));
                    // TYPE_NAME holds the SQLite declared type text, such as LONG or TEXT(50). The
                    // provider's rowset gives a numeric DATA_TYPE with no TYPE_NAME column.
                    aTable.Columns.Add("TYPE_NAME");
                    aTable.Columns.Add("DESCRIPTION");
                    foreach (string[] aEntry in TableEntries().Where(theEntry => theEntry[1] != "SYSTEM TABLE"))
                    {
                        using (SqliteCommand aCommand = new SqliteCommand("PRAGMA table_info([" + aEntry[0] + "])", Sqlite))
                        using (SqliteDataReader aReader = aCommand.ExecuteReader())
                        {
                            while (aReader.Read())
                            {
                                aTable.Rows.Add(null, null, aEntry[0], aReader["name"], Convert.ToInt64(aReader["cid"]) + 1,
                                                aReader["dflt_value"], Convert.ToInt64(aReader["notnull"]) == 0, aReader["type"],
                                                Description(aEntry[0], aReader["name"].ToString()));
                            }
                        }
                    }
                    return aTable;

                default:
                    throw new ArgumentException(string.Format("The requested collection ({0}) is not defined.", theCollectionName));
            }
        }

        /// <summary>
        /// Name and provider type of every table and view, by name.
        /// </summary>
        private List<string[]> TableEntries()
        {
            List<string[]> aEntries = new List<string[]>();
            using (SqliteCommand aCommand = new SqliteCommand("SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view') ORDER BY name COLLATE NOCASE", Sqlite))
            using (SqliteDataReader aReader = aCommand.ExecuteReader())
            {
                while (aReader.Read())
                {
                    string aName = aReader.GetString(0);
                    string aType = aReader.GetString(1) == "view" ? "VIEW" : "TABLE";
                    if (aName.StartsWith("sqlite_") || aName.StartsWith("MSys")) aType = "SYSTEM TABLE";
                    aEntries.Add(new[] { aName, aType });
                }
            }
            return aEntries;
        }

        private object Description(string theTable, string theColumn)
        {
            using (SqliteCommand aCommand = new SqliteCommand("SELECT Description FROM " + c_Descriptions + " WHERE TableName = ? AND ColumnName = ?", Sqlite))
            {
                aCommand.Parameters.Add(new SqliteParameter { Value = theTable });
                aCommand.Parameters.Add(new SqliteParameter { Value = theColumn });
                try
                {
                    return aCommand.ExecuteScalar();
                }
                catch (SqliteException)
                {
                    return null;
                }
            }
        }

        //==========================================================
        // Text driver: the .csv and .txt files of a folder
        //==========================================================
        private void LoadTextFiles(string theFolder)
        {
            Dictionary<string, string> aFormats = ReadSchemaIni(Path.Combine(theFolder, "Schema.ini"));
            string aDefault = Property("Extended Properties").IndexOf("TabDelimited", StringComparison.OrdinalIgnoreCase) >= 0 ? "\t" : ",";

            foreach (string aFile in Directory.GetFiles(theFolder).Where(theFile => theFile.EndsWith(".csv", StringComparison.OrdinalIgnoreCase)
                                                                                 || theFile.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)))
            {
                string aFormat;
                string aDelimiter = aDefault;
                if (aFormats.TryGetValue(Path.GetFileName(aFile).ToLowerInvariant(), out aFormat))
                    aDelimiter = aFormat.IndexOf("Tab", StringComparison.OrdinalIgnoreCase) >= 0 ? "\t" : ",";

                List<string[]> aRows = File.ReadAllLines(aFile).Where(theLine => theLine.Length > 0).Select(theLine => SplitLine(theLine, aDelimiter[0])).ToList();
                if (aRows.Count == 0) continue;

                string aTable = "[" + Path.GetFileName(aFile).Replace('.', '#') + "]";
                string[] aColumns = aRows[0];
                // Every column is TEXT, and the first line is always the header, whatever HDR
                // says. The text driver guesses column types from the data.
                Execute("CREATE TABLE " + aTable + " (" + string.Join(", ", aColumns.Select(theName => "[" + theName + "] TEXT")) + ")");
                string aInsert = "INSERT INTO " + aTable + " VALUES (" + string.Join(", ", aColumns.Select(theName => "?")) + ")";
                foreach (string[] aRow in aRows.Skip(1))
                    Execute(aInsert, aColumns.Select((theName, theIndex) => theIndex < aRow.Length ? aRow[theIndex] : null).ToArray());
            }
        }

        private void Execute(string theSql, params object[] theValues)
        {
            using (SqliteCommand aCommand = new SqliteCommand(theSql, m_Sqlite))
            {
                foreach (object aValue in theValues) aCommand.Parameters.Add(new SqliteParameter { Value = aValue ?? DBNull.Value });
                aCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The Format of each file section of Schema.ini, by lower-case file name.
        /// </summary>
        private static Dictionary<string, string> ReadSchemaIni(string theFilename)
        {
            Dictionary<string, string> aFormats = new Dictionary<string, string>();
            if (!File.Exists(theFilename)) return aFormats;

            string aSection = null;
            foreach (string aLine in File.ReadAllLines(theFilename).Select(theLine => theLine.Trim()))
            {
                if (aLine.StartsWith("[") && aLine.EndsWith("]")) aSection = aLine.Substring(1, aLine.Length - 2).ToLowerInvariant();
                else if (aSection != null && aLine.StartsWith("Format=", StringComparison.OrdinalIgnoreCase)) aFormats[aSection] = aLine.Substring(7);
            }
            return aFormats;
        }

        /// <summary>
        /// One line of delimited text; a field in double quotes may hold the delimiter, and "" in
        /// it stands for one quote.
        /// </summary>
        private static string[] SplitLine(string theLine, char theDelimiter)
        {
            List<string> aFields = new List<string>();
            StringBuilder aField = new StringBuilder();
            bool aQuoted = false;

            for (int i = 0; i < theLine.Length; i++)
            {
                char aChar = theLine[i];
                if (aQuoted && aChar == '"' && i + 1 < theLine.Length && theLine[i + 1] == '"')
                {
                    aField.Append('"');
                    i++;
                }
                else if (aChar == '"')
                {
                    aQuoted = !aQuoted;
                }
                else if (aChar == theDelimiter && !aQuoted)
                {
                    aFields.Add(aField.ToString());
                    aField.Clear();
                }
                else
                {
                    aField.Append(aChar);
                }
            }
            aFields.Add(aField.ToString());
            return aFields.ToArray();
        }
    }
}
