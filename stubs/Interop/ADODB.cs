// Stand-in for the ADO connection (COM) that Schema opens for the ADOX catalog: it opens the
// SQLite file that the Data Source of the OLE DB connection string names (see stubs/OleDb).
using System;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace ADODB
{
    public class Connection
    {
        private SqliteConnection m_Sqlite;

        public void Open(string theConnectionString, string theUserID, string thePassword, int theOptions)
        {
            var aBuilder = new DbConnectionStringBuilder { ConnectionString = theConnectionString };
            string aSource = aBuilder["Data Source"].ToString().Replace('\\', '/');
            if (!File.Exists(aSource)) throw new FileNotFoundException(string.Format("Could not find file '{0}'.", aSource), aSource);

            m_Sqlite = new SqliteConnection("Data Source=" + aSource);
            m_Sqlite.Open();
        }

        public void Close()
        {
            if (m_Sqlite != null) m_Sqlite.Dispose();
            m_Sqlite = null;
        }

        internal SqliteConnection Sqlite
        {
            get
            {
                if (m_Sqlite == null) throw new InvalidOperationException("Operation is not allowed when the object is closed.");
                return m_Sqlite;
            }
        }
    }
}
