using System.Data.OleDb;

namespace DRADAVAN
{
    /// <summary>
    /// Reads whole tables through an open connection.
    /// </summary>
    public class Reader
    {
        /// <summary>
        /// All fields and rows of the table as text, as Database.Display_Data_UsingQuery prints a
        /// query; a failure gives its "ERROR:" text.
        /// </summary>
        public static string Display_AllFields_Connection(OleDbConnection theConnection, string theTableName)
        {
            return Database.Display_Data_UsingQuery(theConnection, "SELECT * FROM " + theTableName);
        }
    }
}
