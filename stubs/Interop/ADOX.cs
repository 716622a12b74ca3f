// Stand-in for the ADOX catalog (COM) that Schema creates databases and tables with, over the
// same SQLite files as stubs/OleDb: Create makes the file, Tables.Append creates the table with
// its columns, types, sizes and primary key, Tables[name] and Columns[name] reflect the file (a
// primary key column is not nullable, as in Jet) and throw for what is not there, and a column's
// "Description" property is kept in the table MSysDescriptions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADOX
{
    public enum DataTypeEnum
    {
        adInteger = 3,
        adDouble = 5,
        adDate = 7,
        adVarWChar = 202,
        adLongVarWChar = 203
    }

    public enum KeyTypeEnum
    {
        adKeyPrimary = 1
    }

    public enum ColumnAttributesEnum
    {
        adColNullable = 2
    }

    public class Catalog
    {
        public ADODB.Connection ActiveConnection { get; set; }

        public Tables Tables
        {
            get { return new Tables(this); }
        }

        /// <summary>
        /// Makes the database file and leaves a connection open on it.
        /// </summary>
        public object Create(string theConnectionString)
        {
            string aSource = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = theConnectionString }["Data Source"].ToString();
            // Writes an empty file over any file already at the Data Source, where the ADOX
            // catalog refuses to create a database that already exists.
            System.IO.File.WriteAllBytes(aSource.Replace('\\', '/'), new byte[0]);
            ActiveConnection = new ADODB.Connection();
            ActiveConnection.Open(theConnectionString, "", "", -1);
            return ActiveConnection;
        }

        internal object Execute(string theSql, params object[] theValues)
        {
            using (SqliteCommand aCommand = new SqliteCommand(theSql, ActiveConnection.Sqlite))
            {
                foreach (object aValue in theValues) aCommand.Parameters.Add(new SqliteParameter { Value = aValue });
                return aCommand.ExecuteScalar();
            }
        }
    }

    public class Tables
    {
        private readonly Catalog m_Catalog;

        internal Tables(Catalog theCatalog)
        {
            m_Catalog = theCatalog;
        }

        public Table this[string theName]
        {
            get
            {
                // A name that is not found throws ArgumentException here, where the COM catalog
                // raises a COM error with this message.
                if (m_Catalog.Execute("SELECT name FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", theName) == null)
                    throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                return new Table { Name = theName, m_Catalog = m_Catalog };
            }
        }

        public void Append(Table theTable)
        {
            IEnumerable<string> aColumns = theTable.Columns.m_Appended.Select(theColumn => string.Format("[{0}] {1}{2}", theColumn.Name, SqlType(theColumn),
                theTable.Keys.m_Columns.Contains(theColumn.Name) || (theColumn.Attributes & ColumnAttributesEnum.adColNullable) == 0 ? " NOT NULL" : ""));
            if (theTable.Keys.m_Columns.Count > 0)
                aColumns = aColumns.Concat(new[] { "PRIMARY KEY (" + string.Join(", ", theTable.Keys.m_Columns.Select(theKey => "[" + theKey + "]")) + ")" });

            m_Catalog.Execute(string.Format("CREATE TABLE [{0}] ({1})", theTable.Name, string.Join(", ", aColumns)));
            theTable.m_Catalog = m_Catalog;
        }

        private static string SqlType(Column theColumn)
        {
            switch (theColumn.Type)
            {
                case DataTypeEnum.adInteger: return "LONG";
                case DataTypeEnum.adDouble: return "DOUBLE";
                case DataTypeEnum.adDate: return "DATETIME";
                case DataTypeEnum.adLongVarWChar: return "MEMO";
                default: return string.Format("TEXT({0})", theColumn.DefinedSize > 0 ? theColumn.DefinedSize : 255);
            }
        }
    }

    public class Table
    {
        internal Catalog m_Catalog;

        public Table()
        {
            Columns = new Columns(this);
            Keys = new Keys();
        }

        public string Name { get; set; }

        public Columns Columns { get; private set; }

        public Keys Keys { get; private set; }
    }

    public class Keys
    {
        internal readonly List<string> m_Columns = new List<string>();

        public void Append(object theItem, KeyTypeEnum theType, object theColumn, string theRelatedTable, string theRelatedColumn)
        {
            // Only the column name is kept; the key's name, its type and the related table and
            // column are dropped. Every appended key, foreign or unique ones too, therefore joins
            // the primary key that Tables.Append writes, unlike ADOX, which makes a key of the
            // given type.
            m_Columns.Add(theColumn.ToString());
        }
    }

    public class Columns
    {
        private readonly Table m_Table;
        internal readonly List<Column> m_Appended = new List<Column>();

        internal Columns(Table theTable)
        {
            m_Table = theTable;
        }

        /// <summary>
        /// Adds the column as it is; its own Type and DefinedSize stand.
        /// </summary>
        public void Append(Column theColumn, DataTypeEnum theType, int theDefinedSize)
        {
            theColumn.m_Table = m_Table;
            m_Appended.Add(theColumn);
        }

        public Column this[string theName]
        {
            get
            {
                Column aColumn = FromFile(theName);
                if (aColumn == null)
                    throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                return aColumn;
            }
        }

        private Column FromFile(string theName)
        {
            using (SqliteCommand aCommand = new SqliteCommand("SELECT name, type, \"notnull\", pk FROM pragma_table_info(?) WHERE name = ? COLLATE NOCASE", m_Table.m_Catalog.ActiveConnection.Sqlite))
            {
                aCommand.Parameters.Add(new SqliteParameter { Value = m_Table.Name });
                aCommand.Parameters.Add(new SqliteParameter { Value = theName });
                using (SqliteDataReader aReader = aCommand.ExecuteReader())
                {
                    if (!aReader.Read()) return null;

                    string aType = aReader.GetString(1).ToUpperInvariant();
                    Match aSize = Regex.Match(aType, @"\((\d+)\)");
                    Column aColumn = new Column { Name = aReader.GetString(0), m_Table = m_Table };
                    aColumn.Type = aType.StartsWith("MEMO") ? DataTypeEnum.adLongVarWChar
                                 : aType.StartsWith("LONG") || aType.StartsWith("INT") ? DataTypeEnum.adInteger
                                 : aType.StartsWith("DOUBLE") ? DataTypeEnum.adDouble
                                 : aType.StartsWith("DATE") ? DataTypeEnum.adDate
                                 : DataTypeEnum.adVarWChar;
                    aColumn.DefinedSize = aSize.Success ? int.Parse(aSize.Groups[1].Value) : 0;
                    aColumn.Attributes = Convert.ToInt64(aReader[2]) == 0 && Convert.ToInt64(aReader[3]) == 0 ? ColumnAttributesEnum.adColNullable : 0;
                    return aColumn;
                }
            }
        }
    }

    public class Column
    {
        internal Table m_Table;

        public string Name { get; set; }

        public DataTypeEnum Type { get; set; }

        public int DefinedSize { get; set; }

        public ColumnAttributesEnum Attributes { get; set; }

        public Properties Properties
        {
            get { return new Properties(this); }
        }
    }

    public class Properties
    {
        private readonly Column m_Column;

        internal Properties(Column theColumn)
        {
            m_Column = theColumn;
        }

        public Property this[string theName]
        {
            get
            {
                // Only Description is found, and only on a column whose table has a catalog, which
                // means after Tables.Append or from Tables[name]. ADOX columns carry the
                // provider's whole property set, such as Autoincrement and Nullable.
                if (theName != "Description" || m_Column.m_Table == null || m_Column.m_Table.m_Catalog == null)
                    throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
                return new Property(m_Column);
            }
        }
    }

    /// <summary>
    /// The column's description, kept in the database file.
    /// </summary>
    public class Property
    {
        private const string c_Descriptions = "MSysDescriptions";
        private readonly Column m_Column;

        internal Property(Column theColumn)
        {
            m_Column = theColumn;
        }

        public object Value
        {
            get
            {
                Catalog aCatalog = m_Column.m_Table.m_Catalog;
                aCatalog.Execute("CREATE TABLE IF NOT EXISTS " + c_Descriptions + " (TableName TEXT, ColumnName TEXT, Description TEXT, PRIMARY KEY (TableName, ColumnName))");
                return aCatalog.Execute("SELECT Description FROM " + c_Descriptions + " WHERE TableName = ? AND ColumnName = ?", m_Column.m_Table.Name, m_Column.Name);
            }
            set
            {
                Catalog aCatalog = m_Column.m_Table.m_Catalog;
                aCatalog.Execute("CREATE TABLE IF NOT EXISTS " + c_Descriptions + " (TableName TEXT, ColumnName TEXT, Description TEXT, PRIMARY KEY (TableName, ColumnName))");
                aCatalog.Execute("INSERT OR REPLACE INTO " + c_Descriptions + " VALUES (?, ?, ?)", m_Column.m_Table.Name, m_Column.Name, value);
            }
        }
    }
}
