// Stand-in for the Jet/ACE OLE DB providers (see OleDbConnection.cs): a command runs the Jet SQL
// that DRADAVAN sends on SQLite. #date# literals (month first, as Jet reads them), and text that
// an INSERT or UPDATE writes into a Date/Time column, become SQLite date text, "?" parameters
// bind in order whatever their names, [file.csv] names the text table file#csv, and
// "CREATE TABLE name" with no column list makes a table that the following
// "ALTER TABLE name ADD ..." statements fill.
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        // The column an empty table holds until its first ALTER TABLE ... ADD.
        private const string c_EmptyTableColumn = "JetEmptyTable";

        private OleDbConnection m_Connection;
        private readonly OleDbParameterCollection m_Parameters = new OleDbParameterCollection();

        public OleDbCommand(string theCommandText, OleDbConnection theConnection)
        {
            CommandText = theCommandText;
            m_Connection = theConnection;
        }

        public override string CommandText { get; set; }

        /// <summary>
        /// Starts at 0 rather than the provider's 30 seconds, and it is never passed to the SQLite
        /// command.
        /// </summary>
        public override int CommandTimeout { get; set; }

        /// <summary>
        /// Starts as 0, which is no CommandType member, where the provider starts at Text. It is
        /// ignored, so StoredProcedure or TableDirect text still runs as SQL.
        /// </summary>
        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OleDbConnection Connection
        {
            get { return m_Connection; }
            set { m_Connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return m_Connection; }
            set { m_Connection = (OleDbConnection)value; }
        }

        public new OleDbParameterCollection Parameters
        {
            get { return m_Parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return m_Parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Cancel and Prepare are empty here: nothing stops a running command, and nothing is
        /// compiled ahead of execution as the provider's Prepare does.
        /// </summary>
        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OleDbParameter();
        }

        public new OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior theBehavior)
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader(theBehavior));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior theBehavior)
        {
            return ExecuteReader(theBehavior);
        }

        public override object ExecuteScalar()
        {
            using (SqliteCommand aCommand = ToSqlite())
            {
                return aCommand.ExecuteScalar();
            }
        }

        public override int ExecuteNonQuery()
        {
            int aResult;
            using (SqliteCommand aCommand = ToSqlite())
            {
                aResult = aCommand.ExecuteNonQuery();
            }

            // Jet stores text written into a Date/Time column as the date it names.
            Match aWrite = Regex.Match(CommandText, @"^\s*(?:INSERT\s+INTO|UPDATE)\s+(\[[^\]]+\]|[^\s(;]+)", RegexOptions.IgnoreCase);
            if (aWrite.Success) StoreDates(aWrite.Groups[1].Value.Trim('[', ']'));

            // After the first column is added, the placeholder of an empty table goes.
            Match aAlter = Regex.Match(CommandText, @"^\s*ALTER\s+TABLE\s+(\[[^\]]+\]|\S+)\s+ADD\s", RegexOptions.IgnoreCase);
            if (aAlter.Success)
            {
                using (SqliteCommand aColumns = new SqliteCommand("SELECT COUNT(*) FROM pragma_table_info(?) WHERE name = ?", m_Connection.Sqlite))
                {
                    aColumns.Parameters.Add(new SqliteParameter { Value = aAlter.Groups[1].Value.Trim('[', ']') });
                    aColumns.Parameters.Add(new SqliteParameter { Value = c_EmptyTableColumn });
                    if (Convert.ToInt64(aColumns.ExecuteScalar()) > 0)
                    {
                        new SqliteCommand("ALTER TABLE " + aAlter.Groups[1].Value + " DROP COLUMN " + c_EmptyTableColumn, m_Connection.Sqlite).ExecuteNonQuery();
                    }
                }
            }
            return aResult;
        }

        /// <summary>
        /// Turns the culture's date text in the table's Date/Time columns into SQLite date text.
        /// </summary>
        private void StoreDates(string theTable)
        {
            var aColumns = new List<string>();
            using (SqliteCommand aInfo = new SqliteCommand("SELECT name FROM pragma_table_info(?) WHERE type LIKE 'DATE%'", m_Connection.Sqlite))
            {
                aInfo.Parameters.Add(new SqliteParameter { Value = theTable });
                using (SqliteDataReader aReader = aInfo.ExecuteReader())
                    while (aReader.Read()) aColumns.Add(aReader.GetString(0));
            }
            foreach (string aColumn in aColumns)
            {
                var aDates = new Dictionary<long, string>();
                string aSelect = string.Format("SELECT rowid, [{0}] FROM [{1}] WHERE typeof([{0}]) = 'text' AND [{0}] NOT GLOB '[0-9][0-9][0-9][0-9]-*'", aColumn, theTable);
                using (SqliteCommand aText = new SqliteCommand(aSelect, m_Connection.Sqlite))
                using (SqliteDataReader aReader = aText.ExecuteReader())
                {
                    DateTime aDate;
                    // Text that the current culture cannot read as a date stays as text in the
                    // column, where Jet refuses to write it into a Date/Time column. Every text
                    // row of the table is checked, not only the rows the statement wrote.
                    while (aReader.Read())
                        if (DateTime.TryParse(aReader.GetString(1), CultureInfo.CurrentCulture, DateTimeStyles.None, out aDate))
                            aDates[aReader.GetInt64(0)] = aDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                foreach (var aDate in aDates)
                {
                    using (SqliteCommand aStore = new SqliteCommand(string.Format("UPDATE [{1}] SET [{0}] = ? WHERE rowid = ?", aColumn, theTable), m_Connection.Sqlite))
                    {
                        aStore.Parameters.Add(new SqliteParameter { Value = aDate.Value });
                        aStore.Parameters.Add(new SqliteParameter { Value = aDate.Key });
                        aStore.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// The SQLite command for this command's text and parameters, on the open connection.
        /// </summary>
        private SqliteCommand ToSqlite()
        {
            if (m_Connection == null || m_Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command requires an open and available Connection.");

            SqliteCommand aCommand = new SqliteCommand(Translate(CommandText, m_Connection.IsTextFolder), m_Connection.Sqlite);
            foreach (OleDbParameter aParameter in m_Parameters)
            {
                aCommand.Parameters.Add(new SqliteParameter { Value = aParameter.Value ?? DBNull.Value });
            }
            return aCommand;
        }

        /// <summary>
        /// Jet SQL in the form SQLite runs.
        /// </summary>
        private static string Translate(string theSql, bool theTextFolder)
        {
            StringBuilder aResult = new StringBuilder();
            int i = 0;

            while (i < theSql.Length)
            {
                char aChar = theSql[i];
                int aEnd;
                if (aChar == '\'' && (aEnd = theSql.IndexOf('\'', i + 1)) > 0)
                {
                    aResult.Append(theSql, i, aEnd - i + 1);
                    i = aEnd + 1;
                }
                else if (aChar == '[' && (aEnd = theSql.IndexOf(']', i + 1)) > 0)
                {
                    string aName = theSql.Substring(i, aEnd - i + 1);
                    if (theTextFolder) aName = Regex.Replace(aName, @"\.(csv|txt)\]$", "#$1]", RegexOptions.IgnoreCase);
                    aResult.Append(aName);
                    i = aEnd + 1;
                }
                else if (aChar == '#' && (aEnd = theSql.IndexOf('#', i + 1)) > 0)
                {
                    DateTime aDate = DateTime.Parse(theSql.Substring(i + 1, aEnd - i - 1), CultureInfo.InvariantCulture);
                    aResult.Append("'" + aDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'");
                    i = aEnd + 1;
                }
                else
                {
                    aResult.Append(aChar);
                    i++;
                }
            }

            // Beyond these rewrites and the bare CREATE TABLE, the text reaches SQLite unchanged,
            // so Jet-only syntax such as TOP n or & for joining text is not translated.
            string aText = aResult.ToString();
            Match aCreate = Regex.Match(aText, @"^\s*CREATE\s+TABLE\s+(\[[^\]]+\]|[^\s(;]+)\s*;?\s*$", RegexOptions.IgnoreCase);
            if (aCreate.Success) aText = "CREATE TABLE " + aCreate.Groups[1].Value + " (" + c_EmptyTableColumn + " INTEGER)";
            return aText;
        }
    }
}
