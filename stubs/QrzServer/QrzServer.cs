// Stand-in for the online callsign database that XML.QRZ_* queries: XML over HTTP on 127.0.0.1,
// the port from its argument, the fields after '?' separated by ';'. It answers from its own data
// file (QrzData.xml beside it): users who may log on, and callsign records.
//   username=U;password=P;agent=A   logs on: a new session key, or a Session Error
//   s=KEY;callsign=CALL             the Callsign record, or Error "Not found: CALL"
//   s=KEY;dxcc=CALL                 the DXCC entity of that record
//   s=KEY;bio=CALL                  the Bio of that record
// An unknown session key gives a Session Error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace QrzServer
{
    public class QrzServer
    {
        private static readonly XNamespace c_Namespace = "http://xmldata.qrz.com";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly XElement m_Data;
        /// <summary>
        /// Keys are kept until the process ends, so a session here never times out, unlike the QRZ
        /// service, whose keys expire and then give Session Timeout.
        /// </summary>
        private readonly Dictionary<string, XElement> m_Sessions = new Dictionary<string, XElement>();
        private int m_Count;

        public QrzServer(int thePort, string theDataFile)
        {
            m_Data = XElement.Load(theDataFile);
            m_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", thePort));
        }

        public static void Main(string[] theArguments)
        {
            int aPort = int.Parse(theArguments[0]);
            new QrzServer(aPort, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QrzData.xml")).Start();
            Console.WriteLine("Callsign database stand-in on http://127.0.0.1:{0}/xml/current/?", aPort);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "QrzServer" }.Start();
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext aContext = m_Listener.GetContext();
                string aQuery = aContext.Request.RawUrl;
                byte[] aAnswer = Encoding.UTF8.GetBytes(Answer(aQuery.Substring(aQuery.IndexOf('?') + 1)));
                aContext.Response.ContentType = "text/xml; charset=utf-8";
                try
                {
                    aContext.Response.OutputStream.Write(aAnswer, 0, aAnswer.Length);
                    aContext.Response.Close();
                }
                catch (IOException)
                {
                    // The client went away before the answer was written.
                }
            }
        }

        /// <summary>
        /// The document that answers one query.
        /// </summary>
        public string Answer(string theQuery)
        {
            Dictionary<string, string> aFields = theQuery.Split(';').Where(theField => theField.Contains("="))
                .ToDictionary(theField => theField.Substring(0, theField.IndexOf('=')).ToLower(),
                              theField => Uri.UnescapeDataString(theField.Substring(theField.IndexOf('=') + 1)));
            XElement aRoot = new XElement(c_Namespace + "QRZDatabase", new XAttribute("version", "1.34"));
            XElement aSession = new XElement(c_Namespace + "Session");
            string aKey = null;

            lock (m_Sessions)
            {
                if (aFields.ContainsKey("username"))
                {
                    XElement aUser = m_Data.Elements("User").FirstOrDefault(theUser =>
                        string.Equals((string)theUser.Attribute("name"), aFields["username"], StringComparison.OrdinalIgnoreCase)
                        && (string)theUser.Attribute("password") == (aFields.ContainsKey("password") ? aFields["password"] : null));
                    if (aUser == null)
                    {
                        aSession.Add(new XElement(c_Namespace + "Error", "Username/password incorrect"));
                    }
                    else
                    {
                        aKey = Guid.NewGuid().ToString("N");
                        m_Sessions[aKey] = aUser;
                        aSession.Add(new XElement(c_Namespace + "Key", aKey));
                    }
                }
                else if (!aFields.TryGetValue("s", out aKey) || !m_Sessions.ContainsKey(aKey))
                {
                    aSession.Add(new XElement(c_Namespace + "Error", "Session Timeout"));
                }
                else
                {
                    aSession.Add(new XElement(c_Namespace + "Key", aKey));
                    aRoot.Add(Record(aFields, aSession));
                }

                XElement aSessionUser;
                if (aKey != null && m_Sessions.TryGetValue(aKey, out aSessionUser))
                {
                    // One counter shared by all sessions and raised by every request with a valid
                    // key, logons included; the QRZ service reports each user's own lookup count.
                    aSession.Add(new XElement(c_Namespace + "Count", ++m_Count),
                                 new XElement(c_Namespace + "SubExp", (string)aSessionUser.Attribute("subexp")));
                }
            }
            aSession.Add(new XElement(c_Namespace + "GMTime", DateTime.UtcNow.ToString("ddd MMM d HH:mm:ss yyyy")));
            aRoot.Add(aSession);
            return new XDeclaration("1.0", "utf-8", null) + "\r\n" + aRoot.ToString();
        }

        /// <summary>
        /// The Callsign, DXCC or Bio element that a query asks for, or null with the error added
        /// to the session.
        /// </summary>
        private XElement Record(Dictionary<string, string> theFields, XElement theSession)
        {
            string aQuery = new[] { "callsign", "dxcc", "bio" }.FirstOrDefault(theFields.ContainsKey);
            string aCall = aQuery == null ? "" : theFields[aQuery];
            XElement aRecord = m_Data.Elements("Callsign").FirstOrDefault(theRecord =>
                string.Equals((string)theRecord.Element("call"), aCall, StringComparison.OrdinalIgnoreCase));

            if (aRecord == null)
            {
                theSession.Add(new XElement(c_Namespace + "Error", "Not found: " + aCall));
                return null;
            }
            switch (aQuery)
            {
                case "dxcc":
                    // Only a callsign held in the data file is accepted, and four fields come
                    // back; the QRZ service also takes a DXCC entity number and returns more
                    // fields.
                    return new XElement(c_Namespace + "DXCC",
                        new XElement(c_Namespace + "dxcc", (string)aRecord.Element("dxcc")),
                        new XElement(c_Namespace + "name", (string)aRecord.Element("country")),
                        new XElement(c_Namespace + "cqzone", (string)aRecord.Element("cqzone")),
                        new XElement(c_Namespace + "ituzone", (string)aRecord.Element("ituzone")));
                case "bio":
                    return new XElement(c_Namespace + "Bio",
                        new XElement(c_Namespace + "call", (string)aRecord.Element("call")),
                        new XElement(c_Namespace + "bio", (string)aRecord.Element("bio")));
                default:
                    return new XElement(c_Namespace + "Callsign",
                        aRecord.Elements().Select(theField => new XElement(c_Namespace + theField.Name.LocalName, theField.Value)));
            }
        }
    }
}
