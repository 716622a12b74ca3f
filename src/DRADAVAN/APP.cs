using System;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Application-wide texts: the product and version written into the settings file, the help
    /// file and the caption, and the exception text appended to error messages.
    /// </summary>
    public static class APP
    {
        /// <summary>
        /// The running program's product name and version, e.g. "ObneVia 1.0.0.0".
        /// </summary>
        public static string GetApplicationConfigInfo()
        {
            return Application.ProductName + " " + Application.ProductVersion;
        }

        /// <summary>
        /// One line naming the exception and its message, ended by CRLF so that it can be
        /// appended to a report.
        /// </summary>
        public static string ShowException(Exception theException)
        {
            return string.Format("{0}: {1}\r\n", theException.GetType().Name, theException.Message);
        }
    }
}
