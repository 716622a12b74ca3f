// Stand-in for the MSXML2 COM library: DOMDocument loads a document from a URL for real, over
// HTTP with its own request, and gives its text back.
using System.Net;
using System.Text;
using System.Xml;

namespace MSXML2
{
    public class DOMDocument
    {
        private string m_Xml = "";

        /// <summary>
        /// Loads are always synchronous here; the flag is kept as the caller sets it.
        /// </summary>
        public bool async { get; set; }

        /// <summary>
        /// Fetches and parses the document; on failure returns false and leaves xml empty.
        /// </summary>
        public bool load(object xmlSource)
        {
            try
            {
                using (WebClient aClient = new WebClient())
                {
                    aClient.Encoding = Encoding.UTF8;
                    XmlDocument aDocument = new XmlDocument();
                    aDocument.LoadXml(aClient.DownloadString(xmlSource.ToString()));
                    m_Xml = aDocument.OuterXml;
                }
                return true;
            }
            catch (WebException)
            {
                m_Xml = "";
                return false;
            }
            catch (XmlException)
            {
                m_Xml = "";
                return false;
            }
        }

        public string xml
        {
            get { return m_Xml; }
        }
    }
}
