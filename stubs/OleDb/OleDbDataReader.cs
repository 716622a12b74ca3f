// Stand-in for the Jet/ACE OLE DB providers (see OleDbConnection.cs): the reader hands on the
// rows of the SQLite reader it wraps.
using System.Collections;
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly DbDataReader m_Reader;

        internal OleDbDataReader(DbDataReader theReader)
        {
            m_Reader = theReader;
        }

        public override int Depth { get { return m_Reader.Depth; } }
        public override int FieldCount { get { return m_Reader.FieldCount; } }
        public override bool HasRows { get { return m_Reader.HasRows; } }
        public override bool IsClosed { get { return m_Reader.IsClosed; } }
        public override int RecordsAffected { get { return m_Reader.RecordsAffected; } }
        public override object this[int theOrdinal] { get { return m_Reader[theOrdinal]; } }
        public override object this[string theName] { get { return m_Reader[theName]; } }

        public override void Close() { m_Reader.Close(); }
        public override bool GetBoolean(int theOrdinal) { return m_Reader.GetBoolean(theOrdinal); }
        public override byte GetByte(int theOrdinal) { return m_Reader.GetByte(theOrdinal); }
        public override long GetBytes(int theOrdinal, long theOffset, byte[] theBuffer, int theBufferOffset, int theLength) { return m_Reader.GetBytes(theOrdinal, theOffset, theBuffer, theBufferOffset, theLength); }
        public override char GetChar(int theOrdinal) { return m_Reader.GetChar(theOrdinal); }
        public override long GetChars(int theOrdinal, long theOffset, char[] theBuffer, int theBufferOffset, int theLength) { return m_Reader.GetChars(theOrdinal, theOffset, theBuffer, theBufferOffset, theLength); }
        public override string GetDataTypeName(int theOrdinal) { return m_Reader.GetDataTypeName(theOrdinal); }
        public override DateTime GetDateTime(int theOrdinal) { return m_Reader.GetDateTime(theOrdinal); }
        public override decimal GetDecimal(int theOrdinal) { return m_Reader.GetDecimal(theOrdinal); }
        public override double GetDouble(int theOrdinal) { return m_Reader.GetDouble(theOrdinal); }
        public override IEnumerator GetEnumerator() { return ((IEnumerable)m_Reader).GetEnumerator(); }
        public override Type GetFieldType(int theOrdinal) { return m_Reader.GetFieldType(theOrdinal); }
        public override float GetFloat(int theOrdinal) { return m_Reader.GetFloat(theOrdinal); }
        public override Guid GetGuid(int theOrdinal) { return m_Reader.GetGuid(theOrdinal); }
        public override short GetInt16(int theOrdinal) { return m_Reader.GetInt16(theOrdinal); }
        public override int GetInt32(int theOrdinal) { return m_Reader.GetInt32(theOrdinal); }
        public override long GetInt64(int theOrdinal) { return m_Reader.GetInt64(theOrdinal); }
        public override string GetName(int theOrdinal) { return m_Reader.GetName(theOrdinal); }
        public override int GetOrdinal(string theName) { return m_Reader.GetOrdinal(theName); }
        /// <summary>
        /// Returns the wrapped reader's schema table as it is, so its columns and ProviderType
        /// values are that reader's, not the OLE DB ones the .NET OleDbDataReader gives.
        /// </summary>
        public override DataTable GetSchemaTable() { return m_Reader.GetSchemaTable(); }
        public override string GetString(int theOrdinal) { return m_Reader.GetString(theOrdinal); }
        public override object GetValue(int theOrdinal) { return m_Reader.GetValue(theOrdinal); }
        public override int GetValues(object[] theValues) { return m_Reader.GetValues(theValues); }
        public override bool IsDBNull(int theOrdinal) { return m_Reader.IsDBNull(theOrdinal); }
        public override bool NextResult() { return m_Reader.NextResult(); }
        public override bool Read() { return m_Reader.Read(); }
    }
}
