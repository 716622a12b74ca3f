// Stand-in for the Jet/ACE OLE DB providers (see OleDbConnection.cs): parameters are bound in
// the order they were added, whatever their names, as OLE DB does.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        /// <summary>
        /// Only Date is defined here; the .NET OleDbType enum has many more members.
        /// </summary>
        Date = 7
    }

    public sealed class OleDbParameter : DbParameter
    {
        /// <summary>
        /// DbType and OleDbType are separate properties here; in .NET, setting either one changes
        /// the other.
        /// </summary>
        public override DbType DbType { get; set; }
        public OleDbType OleDbType { get; set; }
        /// <summary>
        /// Starts at 0, which is no ParameterDirection member; the .NET OleDbParameter starts at
        /// Input.
        /// </summary>
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }

        /// <summary>
        /// Always String here; in .NET, resetting leaves the type to be inferred from Value.
        /// </summary>
        public override void ResetDbType()
        {
            DbType = DbType.String;
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_Parameters = new List<OleDbParameter>();

        public OleDbParameter AddWithValue(string theName, object theValue)
        {
            return Add(new OleDbParameter { ParameterName = theName, Value = theValue });
        }

        public OleDbParameter Add(string theName, OleDbType theType)
        {
            return Add(new OleDbParameter { ParameterName = theName, OleDbType = theType });
        }

        public OleDbParameter Add(OleDbParameter theParameter)
        {
            m_Parameters.Add(theParameter);
            return theParameter;
        }

        public override int Count { get { return m_Parameters.Count; } }
        public override object SyncRoot { get { return m_Parameters; } }

        public override int Add(object theValue) { m_Parameters.Add((OleDbParameter)theValue); return m_Parameters.Count - 1; }
        public override void AddRange(Array theValues) { foreach (object aValue in theValues) Add(aValue); }
        public override void Clear() { m_Parameters.Clear(); }
        public override bool Contains(object theValue) { return m_Parameters.Contains(theValue as OleDbParameter); }
        public override bool Contains(string theName) { return IndexOf(theName) >= 0; }
        public override void CopyTo(Array theArray, int theIndex) { ((ICollection)m_Parameters).CopyTo(theArray, theIndex); }
        public override IEnumerator GetEnumerator() { return m_Parameters.GetEnumerator(); }
        public override int IndexOf(object theValue) { return m_Parameters.IndexOf(theValue as OleDbParameter); }
        public override int IndexOf(string theName) { return m_Parameters.FindIndex(theParameter => theParameter.ParameterName == theName); }
        public override void Insert(int theIndex, object theValue) { m_Parameters.Insert(theIndex, (OleDbParameter)theValue); }
        public override void Remove(object theValue) { m_Parameters.Remove(theValue as OleDbParameter); }
        public override void RemoveAt(int theIndex) { m_Parameters.RemoveAt(theIndex); }
        public override void RemoveAt(string theName) { m_Parameters.RemoveAt(IndexOf(theName)); }
        protected override DbParameter GetParameter(int theIndex) { return m_Parameters[theIndex]; }
        protected override DbParameter GetParameter(string theName) { return m_Parameters[IndexOf(theName)]; }
        protected override void SetParameter(int theIndex, DbParameter theValue) { m_Parameters[theIndex] = (OleDbParameter)theValue; }
        protected override void SetParameter(string theName, DbParameter theValue) { m_Parameters[IndexOf(theName)] = (OleDbParameter)theValue; }
    }
}
