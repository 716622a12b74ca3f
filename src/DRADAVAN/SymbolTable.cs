using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DRADAVAN;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>The Symbol Table class derives from the DictionaryBase class. It accommodates a string key and returns the associated DataRow object reference. 
    /// </summary>
    public class SymbolTable : DictionaryBase
    {
        protected DataTable m_Symbols;

        // Variable to hold our prime data object.

        /// <summary>Default Constructor for the SymbolTable class.
        /// </summary>
        public SymbolTable()
        {
            m_Symbols = new DataTable();		// Create the prime data object.
        }

        /// <summary>One of the constructors for the SymbolTable class.
        /// Creates a new recordset by loading from a config file and uses a string containing the table name to find the table;
        /// it uses a specific field in the recordset as the key for a dictionary.
        /// If a field name ID is not specified, the first field in the record is used.
        /// The constructor will then fill the dictionary.
        /// </summary>
        /// <param name="theConfigFilename">The fully qualified path and name of a config file.</param>
        /// <param name="theConfigTableName">The name of a table within the config file</param>
        /// <param name="theKeyFieldName">The name of a field within the table read from the config file ( optional ) ;
        /// if it is not specified, the first field in the table is used</param>
        public SymbolTable(string theConfigFilename, string theConfigTableName, string theKeyFieldName = "")
        {
            m_Symbols = new DataTable();		// Create the prime data object.

            string aError = "";

            Adapter.Load_DataTable(ref aError, ref m_Symbols, theConfigFilename, theConfigTableName, "");

            // Now create Symbol Table from recordset.
            CreateSymbolTable(ref m_Symbols, theKeyFieldName);
        }

        /// <summary>One of the constructors for the SymbolTable class.
        /// Creates a new recordset by loading from a config file and uses a string containing the table name to find the table;
        /// it uses a specific field in the recordset as the key for a dictionary.
        /// The constructor will then fill the dictionary.
        /// </summary>
        /// <param name="theConfigFilename">The fully qualified path and name of a config file.</param>
        /// <param name="theConfigTableName">The name of a table within the config file</param>
        /// <param name="theKeyFieldNumber">The index number of a field within the table read from the config file.</param>
        public SymbolTable(string theConfigFilename, string theConfigTableName, int theKeyFieldNumber)
        {
            m_Symbols = new DataTable();		// Create the prime data object.

            // Load the previous queries.
            string aError = "";
            Adapter.Load_DataTable(ref aError, ref m_Symbols, theConfigFilename, theConfigTableName, "");

            // Now create Symbol Table from recordset.
            CreateSymbolTable(ref m_Symbols, theKeyFieldNumber);
        }

        /// <summary>One of the constructors for the SymbolTable class.
        /// Creates a new dictionary from a recordset.
        /// It uses a specific field in the recordset as the key for a dictionary.
        /// If a field name ID is not specified, the first field in the record is used.
        /// The constructor will then fill the dictionary.
        /// </summary>
        /// <param name="theDataTable">A valid DataTable object</param>
        /// <param name="theKeyFieldName">The name of a field within the table; if not specified, the first field in the table is used.</param>
        public SymbolTable(ref DataTable theDataTable, string theKeyFieldName = "")
        {
            // These two constructors index the caller's table, which becomes the prime data object.
            m_Symbols = theDataTable;
            CreateSymbolTable(ref theDataTable, theKeyFieldName);
        }

        /// <summary>One of the constructors for the SymbolTable class.
        /// Creates a new dictionary from a recordset.
        /// It uses a specific field in the recordset as the key for a dictionary.
        /// The constructor will then fill the dictionary.
        /// </summary>
        /// <param name="theDataTable">A valid DataTable object.</param>
        /// <param name="theKeyFieldIndex">An integer index number of a field ordinal within the table; this will be the key for the dictionary.</param>
        public SymbolTable(ref DataTable theDataTable, int theKeyFieldIndex)
        {
            m_Symbols = theDataTable;
            CreateSymbolTable(ref theDataTable, theKeyFieldIndex);
        }
        /// <summary>This method takes a DataTable object and creates a dictionary given a key field name.</summary>
        /// <param name="theDataTable">A valid DataTable object.</param>
        /// <param name="theKeyFieldName">The name of a field within the table. If it is not specified, the first field in the table is used.</param>
        public void CreateSymbolTable(ref DataTable theDataTable, string theKeyFieldName = "")
        {
            // An empty key name falls back to the column at index 0, so the first column keys the
            // dictionary; a column name that does not exist throws from the row indexer below.
            if (theKeyFieldName == string.Empty)
            {
                CreateSymbolTable(ref theDataTable, 0);
                return;
            }

            DataRow aRecord;
            int aNum_Records = theDataTable.Rows.Count;
            string aID;

            int aRecordIndex = 0;

            for (aRecordIndex = 0; aRecordIndex < aNum_Records; aRecordIndex++)
            {
                aRecord = theDataTable.Rows[aRecordIndex];
                aID = aRecord[theKeyFieldName].ToString();
                // Rows whose key value is empty, or DBNull (which prints as empty), are kept in
                // the table but left out of the dictionary.
                if (aID.Length > 0)
                {
                    // The first row with a given key wins; later rows with the same key stay in
                    // the table but get no dictionary entry.
                    if (Dictionary.Contains(aID)) continue;
                    AddRow(aID, aRecord);
                }
            }
        }

        /// <summary>This method takes a DataTable object and creates a dictionary given a key field index number.
        /// </summary>
        /// <param name="theDataTable">A valid DataTable object.</param>
        /// <param name="theKeyFieldIndex">The index number for a field within the DataTable.</param>
        public void CreateSymbolTable(ref DataTable theDataTable, int theKeyFieldIndex)
        {
            int aNum_Records = theDataTable.Rows.Count;
            DataRow aRecord;
            string aID;

            int aRecordIndex = 0;

            for (aRecordIndex = 0; aRecordIndex < aNum_Records; aRecordIndex++)
            {
                aRecord = theDataTable.Rows[aRecordIndex];
                // An index outside the column range throws from the row indexer; there is no check
                // here.
                aID = aRecord[theKeyFieldIndex].ToString();
                if (aID.Length > 0)
                {
                    if (Dictionary.Contains(aID)) continue;
                    AddRow(aID, aRecord);
                }
            }
        }

        /// <summary>
        /// Method for adding a new row to the table.
        /// This function takes a variable number of arguments.
        /// It updates the DataRow object and the Dictionary object; with no key given, the first argument is the key.
        /// If the destination table has fewer columns than arguments, then the extra arguments are ignored.
        /// If there are more columns than arguments, new columns are blank filled.
        /// </summary>
        /// <param name="theKey">A string containing the text used for the dictionary key.</param>
        /// <param name="theArgumentList">A variable length of string values used to fill a table record.</param>
        public void AddRow(string theKey, params string[] theArgumentList)
        {
            DataRow aRow;

            aRow = m_Symbols.NewRow();

            int num_of_args;
            int num_of_fields = m_Symbols.Columns.Count;

            // determine the number of passed in arguments
            num_of_args = theArgumentList.Length;	// length of the array contains number of arguments

            // assign the passed in argument strings to columns of the new row
            for (int i = 0; i < num_of_fields; i++)
            {
                // Extra arguments past the column count are dropped, and missing ones become empty
                // strings; e.g. 3 columns and 2 arguments give the row ("a", "b", "").
                if (i < num_of_args) aRow[i] = theArgumentList[i];
                else aRow[i] = "";
            }

            // add the new row to the symbol table
            m_Symbols.Rows.Add(aRow);

            if (theKey.Length <= 0)
            {
                // An empty theKey falls back to the first argument; with that empty too, the row
                // stays unindexed.
                if (theArgumentList[0].Length > 0) AddRow(theArgumentList[0], aRow);		// use the first element in the array as a key
            }
            else AddRow(theKey, aRow);				// use the provided key
        }

        /// <summary>Clears the contents of any dictionary and recreates an empty table schema.</summary>
        public void Initialize()
        {
            // Clear the site symbol table

            // clear the symbol table
            this.Clear();

            // create a new DataTable object
            m_Symbols = new DataTable();
        }

        /// <summary>This method appends a DataColumn object to the current DataTable object.</summary>
        /// <param name="theDataColumn">A valid DataColumn object.</param>
        public void AddColumn(DataColumn theDataColumn)
        {
            m_Symbols.Columns.Add(theDataColumn);
        }

        /// <summary>This method appends a new DataColumn to the current DataTable object.</summary>
        /// <param name="theColumnName">The Name attribute value of the new column.</param>
        /// <param name="theColumnType">The Type attribute value of the column.</param>
        public void AddColumn(string theColumnName, Type theColumnType)
        {
            m_Symbols.Columns.Add(theColumnName, theColumnType);
        }

        /// <summary>Property object for accessing the current in-memory table referenced by the DataRowDictionary.</summary>
        public DataTable Symbols
        {
            get { return m_Symbols; }
            set { m_Symbols = value; }
        }
        /// <summary>Accesor function for a specified row within the table referenced by the dictionary.</summary>
        /// <param name="theKey">The string used for the dictionary key.</param>
        /// <returns>Returns a valid DataRow object if a key is found.</returns>
        public DataRow this[string theKey]
        {
            get
            {
                // A missing key returns null instead of throwing.
                if (Contains(theKey)) return (DataRow)Dictionary[theKey];
                else return null;
            }
            // The setter writes only the dictionary; the row is not added to m_Symbols, so
            // ToString's column widths can miss it.
            set { Dictionary[theKey] = value; }
        }

        // Look for Keys
        // no arguments - returns all the keys in the symbol table
        /// <summary>Method for fetching all keys within the current dictionary.</summary>
        /// <returns>An <seealso cref="System.Collections.IDictionary.Keys" /> value where the Type is <seealso cref="ICollection"/>. </returns>
        public ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        /// <summary>Method for determining whether a given string is within the current dictionary. </summary>
        /// <param name="theKey">The string to be searched for.</param>
        /// <returns>Returns a boolean result..</returns>
        public bool Contains(string theKey)
        {
            return Dictionary.Contains(theKey);
        }

        /// <summary>Method for adding a new string and object association to the dictionary.</summary>
        /// <param name="theKey">The string to be added to the dictionary</param>
        /// <param name="theDataRow">The DataRow to be associated with the string.</param>
        public void AddRow(string theKey, DataRow theDataRow)
        {
            // Adding a key that already exists does nothing, so the first row stays bound to it.
            if (!Dictionary.Contains(theKey)) Dictionary.Add(theKey, theDataRow);
        }

        /// <summary>Removes an entry from the dictionary.</summary>
        /// <param name="theKey">The Key to be searched for in the dictionary.</param>
        public void Remove(string theKey)
        {
            if (Dictionary.Contains(theKey))
            {
                // The row is looked up before the key is removed, because the indexer returns null
                // once the key is gone.
                DataRow aRow = this[theKey];
                Dictionary.Remove(theKey);
                // The row leaves the table as well, so its other data is lost too.
                m_Symbols.Rows.Remove(aRow);	// remove the row from the collection
            }
        }

        /// <summary>Overwritten ToString method; prints the contents of the current in-memory DataTable.</summary>
        /// <returns>Returns a string representation of the current in-memory DataTable.</returns>
        public override string ToString()
        {
            // The string is built by repeated concatenation, so the cost grows quickly with row
            // and column count.
            string aString = "";
            ICollection aKey_Collection = this.Keys;
            DataRow aRow;
            int num_of_columns = m_Symbols.Columns.Count;
            // With no columns there is nothing to align, so only the notice and the end marker are
            // returned.
            if (num_of_columns <= 0)
            {
                aString += "Symbol Table Has NO Schema\r\n";
                aString += "***** END OF TABLE *****\r\n\r\n";
                return aString;
            }

            int[] aColumn_Widths;	// for formatting columns within rows
            int aKey_Width;			// width of the key column
            int aColumn_Space = 1;
            // The doubled braces survive the first String.Format as literal braces; e.g. a width
            // of 5 gives "{0,-5}|", which left-aligns a value in 5 characters and then adds a bar.
            string space_format = "{{0,-{0}}}|";
            string aFormat;
            string aColumnFormat;

            aColumn_Widths = new int[num_of_columns];

            string aTypeString;
            int aLast;

            for (int i = 0; i < num_of_columns; i++)
            {
                aColumn_Widths[i] = 0;
                aColumn_Widths[i] = Math.Max(aColumn_Widths[i], m_Symbols.Columns[i].ColumnName.Length);
                aTypeString = m_Symbols.Columns[i].DataType.ToString();
                // The type name is shortened to its last part, e.g. "System.String" becomes
                // "String", so the width matches the header text printed later.
                if ((aLast = aTypeString.LastIndexOf(".")) >= 0)
                {
                    aTypeString = aTypeString.Substring(aLast + 1);
                    aColumn_Widths[i] = Math.Max(aColumn_Widths[i], aTypeString.Length);
                }
            }

            // Check the contents of every row and widen each column to fit its longest value
            for (int aRowIndex = 0; aRowIndex < m_Symbols.Rows.Count; aRowIndex++)
            {
                aRow = m_Symbols.Rows[aRowIndex];
                for (int i = 0; i < m_Symbols.Columns.Count; i++)
                {
                    string aString_Value = aRow[i].ToString();
                    aColumn_Widths[i] = Math.Max(aColumn_Widths[i], aString_Value.Length);
                }
            }

            aKey_Width = 0;
            // The key column is at least 4 wide so the NAME, TYPE and KEY labels fit.
            aKey_Width = Math.Max(aKey_Width, "NAME".Length);
            aKey_Width = Math.Max(aKey_Width, "TYPE".Length);
            aKey_Width = Math.Max(aKey_Width, "KEY".Length);
            string anID;

            foreach (Object anObject in aKey_Collection)
            {
                anID = (string)anObject;
                aKey_Width = Math.Max(aKey_Width, anID.Length);
            }

            // create a formatting string
            aFormat = String.Format(space_format, aKey_Width + aColumn_Space);

            // print out a header 
            aString += String.Format(aFormat, "NAME");
            for (int i = 0; i < num_of_columns; i++)
            {
                aColumnFormat = String.Format(space_format, aColumn_Widths[i] + aColumn_Space);
                aString += String.Format(aColumnFormat, m_Symbols.Columns[i].ColumnName);
            }
            aString += "\r\n";		// add a newline to the string

            // print out the column types
            aString += String.Format(aFormat, "TYPE");
            for (int i = 0; i < num_of_columns; i++)
            {
                aColumnFormat = String.Format(space_format, aColumn_Widths[i] + aColumn_Space);
                aTypeString = m_Symbols.Columns[i].DataType.ToString();
                if ((aLast = aTypeString.LastIndexOf(".")) >= 0) aTypeString = aTypeString.Substring(aLast + 1);
                aString += String.Format(aColumnFormat, aTypeString);
            }
            aString += "\r\n";		// add a newline to the string

            // The KEY label has no column padding, so it marks where the rows start rather than
            // lining up with the table.
            aString += "KEY";
            aString += "\r\n";		// add a newline to the string

            // The header and type lines are printed even when the dictionary is empty.
            if (Keys.Count <= 0)
            {
                aString += "Symbol Table is EMPTY\r\n";
                aString += "***** END OF TABLE *****\r\n\r\n";
                return aString;
            }

            // Print out all the rows
            foreach (Object anObject in aKey_Collection)
            {
                anID = (string)anObject;
                aString += String.Format(aFormat, anID);
                aRow = this[anID];

                for (int i = 0; i < num_of_columns; i++)
                {
                    aColumnFormat = String.Format(space_format, aColumn_Widths[i] + aColumn_Space);
                    string aString_Value = aRow[i].ToString();
                    aString += String.Format(aColumnFormat, aString_Value);
                }

                aString += "\r\n";		// add a newline to the string
            }

            aString += "***** END OF TABLE *****\r\n\r\n";
            return aString;					// return the current string
        }
    }
}
