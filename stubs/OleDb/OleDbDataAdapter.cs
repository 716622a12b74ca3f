// Stand-in for the Jet/ACE OLE DB providers (see OleDbConnection.cs): the adapter fills and
// updates through OleDbCommand; the command builder makes its INSERT, UPDATE and DELETE commands
// from the key information of the SELECT, with "?" parameters.
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public event EventHandler<RowUpdatingEventArgs> RowUpdating;

        public OleDbDataAdapter(string theSelectCommandText, OleDbConnection theConnection)
        {
            SelectCommand = new OleDbCommand(theSelectCommandText, theConnection);
        }

        public new OleDbCommand SelectCommand
        {
            get { return (OleDbCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        protected override void OnRowUpdating(RowUpdatingEventArgs theArgs)
        {
            if (RowUpdating != null) RowUpdating(this, theArgs);
        }
    }

    public sealed class OleDbCommandBuilder : DbCommandBuilder
    {
        public OleDbCommandBuilder()
        {
            QuotePrefix = "[";
            QuoteSuffix = "]";
        }

        public OleDbCommandBuilder(OleDbDataAdapter theAdapter) : this()
        {
            DataAdapter = theAdapter;
        }

        /// <summary>
        /// Empty in this stub, so generated parameters keep the types the base builder gives them;
        /// the .NET OleDbCommandBuilder sets each parameter's OleDbType, precision and scale from
        /// the schema row.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter theParameter, DataRow theRow, StatementType theStatementType, bool theWhereClause)
        {
        }

        protected override string GetParameterName(int theParameterOrdinal)
        {
            return "p" + theParameterOrdinal;
        }

        protected override string GetParameterName(string theParameterName)
        {
            return "@" + theParameterName;
        }

        protected override string GetParameterPlaceholder(int theParameterOrdinal)
        {
            return "?";
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter theAdapter)
        {
            OleDbDataAdapter aAdapter = (OleDbDataAdapter)theAdapter;
            if (aAdapter == DataAdapter) aAdapter.RowUpdating -= OnRowUpdating;
            else aAdapter.RowUpdating += OnRowUpdating;
        }

        private void OnRowUpdating(object theSender, RowUpdatingEventArgs theArgs)
        {
            RowUpdatingHandler(theArgs);
        }
    }
}
