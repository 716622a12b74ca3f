/*
 * Tests the XML class against a local callsign-query server and a local HTTP listener. The cases
 * cover logging on and reusing a session key, the four-document query and its error codes, and
 * creating, showing, saving and loading the working document. They also cover the namespace
 * helpers, the settings-table dialogs and the test routines. Each test gets its own WorkingFolder
 * with fresh Globals, and the constructor points the QRZ settings at the server. File dialogs are
 * answered by queuing WorkingFolder.ChooseFile before the call that opens the modal dialog, since
 * that call blocks until the dialog closes.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DRADAVAN;
using Xunit;

namespace ObneVia.Tests
{
    public class XmlTests : IDisposable
    {
        /// <summary>
        /// A static field initializer, so the server starts once for the class and every test
        /// shares it and its URL.
        /// </summary>
        private static readonly string c_QueryURL = StartCallsignDatabase();
        /// <summary>
        /// Field initializers run before the constructor body, so the Globals made by WorkingFolder
        /// exist when the constructor writes the QRZ settings.
        /// </summary>
        private readonly WorkingFolder m_Folder = new WorkingFolder();
        /// <summary>
        /// The instance methods keep their working document and settings table in this object, so
        /// each test starts with neither loaded.
        /// </summary>
        private readonly XML m_Xml = new XML();

        public XmlTests()
        {
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.URL.XML_QUERY", c_QueryURL);
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.USERID", "W1TEST");
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.PASSWORD", "secret");
            // The session key is static, so clearing it makes the first query in each test log on
            // instead of reusing a key from an earlier test.
            SetSessionKey("");
        }

        private static void SetSessionKey(string theKey)
        {
            // The target is null because the field is static; if the field name changed, GetField
            // would return null and every test would fail in the constructor.
            typeof(XML).GetField("m_QRZ_SessionKey", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, theKey);
        }

        public void Dispose()
        {
            m_Folder.Dispose();
        }

        private static string StartCallsignDatabase()
        {
            // FreePort stops its listener before returning, leaving the port free for the server
            // to bind.
            int aPort = WorkingFolder.FreePort();
            // Records come from QrzData.xml in the test assembly's base folder.
            new QrzServer.QrzServer(aPort, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QrzData.xml")).Start();
            return "http://127.0.0.1:" + aPort + "/xml/current/?";
        }

        [Fact]
        public void CallsignQueryLogsOnOnceReusesTheKeyAndListsTheRecord()
        {
            string aFirst = "";
            // The string overload appends a text report; the lower-case call comes back upper-case
            // in the Call= line.
            Assert.Equal(AppErrorCode.APP_OK, XML.QRZ_CallsignQuery(ref aFirst, "w1aw"));
            // "Logon Key=" is 10 characters long, so the key starts 10 past the match; a match at
            // index 17 gives the 32 characters from index 27.
            string aKey = aFirst.Substring(aFirst.IndexOf("Logon Key=") + 10, 32);
            Assert.Contains("Query Count=", aFirst);
            // The report writes fields in a fixed order with CRLF endings and an empty Error= line
            // on success, so these checks depend on that order.
            Assert.Contains("CALLSIGN QUERY:\r\nLogon Key=" + aKey + "\r\nError=\r\nCall=W1AW\r\nAliases=W1AW/1\r\nDXCC=291\r\nFirst Name=HQ\r\n", aFirst);
            Assert.Contains("Grid=FN31pr\r\n", aFirst);
            Assert.EndsWith("Born=1914\r\nQRZ Manager=W1AW\r\n", aFirst);

            string aSecond = "";
            XML.QRZ_CallsignQuery(ref aSecond, "XX9XX");
            // The second query shows the same key, so no new logon happened; an unknown call
            // leaves Call= empty and puts the server's message in Error=.
            Assert.StartsWith("CALLSIGN QUERY:\r\nLogon Key=" + aKey + "\r\nError=Not found: XX9XX\r\nCall=\r\n", aSecond);

            string aLog = "";
            XmlDocument aResponse = null;
            // QRZ_GetSessionKey returns the 32-character key on success and an empty string when
            // the password is refused; aResponse receives the server's reply so its Error element
            // can be read.
            Assert.Equal(32, XML.QRZ_GetSessionKey(ref aLog, ref aResponse, "W1TEST", "secret").Length);
            Assert.Equal("", XML.QRZ_GetSessionKey(ref aLog, ref aResponse, "W1TEST", "wrong"));
            Assert.Equal("Username/password incorrect", XML.XML_GetDescendantValue(ref aResponse, "Error"));
            // Neither the accepted nor the refused logon writes anything to aLog.
            Assert.Equal("", aLog);

            // A key that the server has expired is dropped, and the next query logs on again.
            SetSessionKey("expired");
            string aThird = "";
            XML.QRZ_CallsignQuery(ref aThird, "w1aw");
            Assert.Contains("Error=Session Timeout\r\n", aThird);
            aThird = "";
            XML.QRZ_CallsignQuery(ref aThird, "w1aw");
            Assert.Contains("Error=\r\nCall=W1AW\r\n", aThird);

            SetSessionKey("");
            // FreePort's port has no listener, so both the logon and the callsign request fail;
            // the report gets the logon exception line first and the callsign line last.
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.URL.XML_QUERY", "http://127.0.0.1:" + WorkingFolder.FreePort() + "/?");
            string aDown = "";
            Assert.Equal(AppErrorCode.APP_Error_Exception, XML.QRZ_CallsignQuery(ref aDown, "w1aw"));
            Assert.StartsWith("Exception Occurred Retrieving QRZ Login Key\r\n", aDown);
            Assert.EndsWith("Exception Occurred Retrieving QRZ Callsign Info\r\n", aDown);
        }

        [Fact]
        public void FourDocumentQueryFillsTheDocumentsOrReturnsEarlyErrors()
        {
            XmlDocument aLogon = null, aCallsign = null, aDXCC = null, aBio = null;
            // This overload fills four documents, the logon reply with its Key, the callsign
            // record, the DXCC record and the biography, each read here with
            // XML_GetDescendantValue.
            Assert.Equal(AppErrorCode.APP_OK, XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "K1ABC"));
            Assert.Equal(32, XML.XML_GetDescendantValue(ref aLogon, "Key").Length);
            Assert.Equal("Alice", XML.XML_GetDescendantValue(ref aCallsign, "fname"));
            Assert.Equal("291", XML.XML_GetDescendantValue(ref aDXCC, "dxcc"));
            Assert.Equal("Contester on 40 and 20 meters", XML.XML_GetDescendantValue(ref aBio, "bio"));
            SetSessionKey("expired");
            XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "K1ABC");
            // With a key the server rejects, the callsign document carries Session Timeout; the
            // following call logs on again and gets the record.
            Assert.Equal("Session Timeout", XML.XML_GetDescendantValue(ref aCallsign, "Error"));
            XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "K1ABC");
            Assert.Equal("Alice", XML.XML_GetDescendantValue(ref aCallsign, "fname"));

            // An empty call returns APP_Error_NoSearchKey_QRZ, and the logon and callsign
            // documents come back null.
            Assert.Equal(AppErrorCode.APP_Error_NoSearchKey_QRZ, XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, ""));
            Assert.Null(aLogon);
            Assert.Null(aCallsign);
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.PASSWORD", "");
            // The password check fails even though a session key from the logon just above is
            // still set, so the credential checks come before key reuse.
            Assert.Equal(AppErrorCode.APP_Error_NoPassword_QRZ, XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "K1ABC"));
            // A password passed as an argument satisfies the check that just failed, even with an
            // empty user argument.
            Assert.Equal(AppErrorCode.APP_OK, XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "DL9ZZZ", "", "secret"));
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.USERID", "");
            // With the stored user id cleared, NoUserID is returned although a session key is set.
            Assert.Equal(AppErrorCode.APP_Error_NoUserID_QRZ, XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "K1ABC"));
            SetSessionKey("");
            Globals.ConfigFile.SetParameter("QRZ", "QRZ.URL.XML_QUERY", "http://127.0.0.1:" + WorkingFolder.FreePort() + "/?");
            // With explicit credentials and no listener, the failed logon gives APP_Error here,
            // not the APP_Error_Exception of the string overload.
            Assert.Equal(AppErrorCode.APP_Error, XML.QRZ_CallsignQuery(ref aLogon, ref aCallsign, ref aDXCC, ref aBio, "K1ABC", "W1TEST", "secret"));
        }
        [Fact]
        public void CreatesShowsSavesAndLoadsTheWorkingDocument()
        {
            string aCreated = "", aText = "", aNodes = "", aSaved = "", aLoaded = "";
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.XML_Create(ref aCreated));
            // XML_Create builds a sample document in the QRZ namespace with an iso-8859-1
            // declaration and reports its namespace and outer XML.
            Assert.StartsWith("Document Namespace=http://xmldata.qrz.com\r\nOUTER XML=\r\n<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>", aCreated);
            Assert.Contains("<QRZDatabase version=\"1.27\" xmlns=\"http://xmldata.qrz.com\">", aCreated);

            Assert.Equal(AppErrorCode.APP_OK, m_Xml.XML_ShowText(ref aText));
            // XML_ShowText starts each nested element line with CRLF and 35 spaces, the exact
            // width these checks expect.
            string aIndent = "\r\n" + new string(' ', 35);
            Assert.Contains("<Callsign>" + aIndent + "<call>W1AW</call>" + aIndent + "<dxcc>291</dxcc>", aText);
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.XML_ShowNodes(ref aNodes));
            // XML_ShowNodes writes name<NodeType>=value per node, with attributes indented four
            // spaces and children one tab per level.
            Assert.Contains("QRZDatabase<Element>=\r\n    version=1.27<Attribute>\r\n", aNodes);
            Assert.Contains("\t\tcall<Element>=\r\n\t\t\t#text<Text>=W1AW\r\n", aNodes);

            string aFile = m_Folder.PathOf("Sample.xml");
            // Queued before XML_Save because the save dialog is modal; if the file existed,
            // ChooseFile would also confirm the overwrite box.
            WorkingFolder.ChooseFile(aFile);
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.XML_Save(ref aSaved));
            Assert.Contains("<name>ARRL HQ OPERATORS CLUB</name>", File.ReadAllText(aFile));

            File.WriteAllText(aFile, "<log><qso call=\"K1ABC\" /></log>");
            WorkingFolder.ChooseFile(aFile);
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.XML_Load(ref aLoaded));
            // Loading replaces the working document with the file's content and reports its outer
            // XML.
            Assert.Equal("\r\nOUTER XML\r\n<log><qso call=\"K1ABC\" /></log>\r\n", aLoaded);

            WorkingFolder.ChooseFile(null);
            // Cancelling the open dialog gives APP_Error_NoFilename.
            Assert.Equal(AppErrorCode.APP_Error_NoFilename, m_Xml.XML_Load(ref aLoaded));
            File.WriteAllText(aFile, "not xml");
            WorkingFolder.ChooseFile(aFile);
            // Unparsable content gives APP_Error_Exception and leaves no working document, so
            // showing and saving afterwards report APP_Error_NoDocument.
            Assert.Equal(AppErrorCode.APP_Error_Exception, m_Xml.XML_Load(ref aLoaded));
            Assert.Equal(AppErrorCode.APP_Error_NoDocument, m_Xml.XML_ShowText(ref aText));
            Assert.Equal(AppErrorCode.APP_Error_NoDocument, m_Xml.XML_Save(ref aSaved));
        }

        [Fact]
        public void NamespaceHelpersAndElementText()
        {
            // Mixes a prefixed declaration, an ordinary attribute and a default declaration on the
            // root, with markup and an escaped ampersand inside p:x.
            const string c_Document = "<r xmlns:p=\"urn:prefixed-namespace-of-the-test\" id=\"1\" xmlns=\"urn:default\"><p:x>a &amp; <b>c</b></p:x><k>v</k></r>";
            // XmlnsReplace gives the default declaration the supplied prefix in place; an empty
            // prefix leaves the text unchanged.
            Assert.Equal("<r xmlns:q=\"urn:default\" id=\"1\">", XML.XmlnsReplace("<r xmlns=\"urn:default\" id=\"1\">", "q"));
            Assert.Equal("<r xmlns=\"u\">", XML.XmlnsReplace("<r xmlns=\"u\">", ""));
            Assert.Equal("urn:default", m_Xml.XmlnsDefaultFind(c_Document));
            // A bare declaration outside any tag yields an empty result.
            Assert.Equal("", m_Xml.XmlnsDefaultFind("xmlns=\"u\""));
            // XmlnsDefaultRemove drops the default declaration and the attribute after it from the
            // root tag, leaving "<r >", while the nested prefixed declaration stays.
            Assert.Equal("<r ><k xmlns:p=\"w\">v</k></r>", m_Xml.XmlnsDefaultRemove("<r xmlns=\"u\" id=\"1\"><k xmlns:p=\"w\">v</k></r>"));

            var aDocument = new XmlDocument();
            aDocument.LoadXml(c_Document);
            var aManager = new XmlNamespaceManager(aDocument.NameTable);
            // An element's namespace cannot change in place, so reaching "" afterwards means the
            // ref document was replaced by one without the default declaration, which lets
            // unprefixed paths such as k match.
            m_Xml.XmlnsSetup(ref aDocument, ref aManager);
            Assert.Equal("urn:prefixed-namespace-of-the-test", aManager.LookupNamespace("p"));
            Assert.Equal("", aDocument.DocumentElement.NamespaceURI);
            XmlNode aRoot = aDocument.DocumentElement;
            // With a manager the element text is inner XML, keeping child markup and the escaped
            // ampersand.
            Assert.Equal("a &amp; <b>c</b>", m_Xml.XML_GetElementText(ref aRoot, "descendant::p:x", ref aManager));
            // An undeclared prefix yields text starting with "<", whereas the overload without a
            // manager returns an empty string.
            Assert.StartsWith("<", m_Xml.XML_GetElementText(ref aRoot, "descendant::z:x", ref aManager));
            Assert.Equal("v", XML.XML_GetElementText(ref aRoot, "k"));
            Assert.Equal("", XML.XML_GetElementText(ref aRoot, "descendant::z:x"));
            XmlNode aFirst = aRoot.FirstChild;
            Assert.Equal("a &amp; <b>c</b>", XML.XML_GetNodeText(ref aFirst));

            var aQualified = new XmlDocument();
            aQualified.LoadXml(c_Document);
            // On a document still in urn:default, the default call finds k, but passing false
            // makes the unqualified name miss it and return empty.
            Assert.Equal("v", XML.XML_GetDescendantValue(ref aQualified, "k"));
            Assert.Equal("", XML.XML_GetDescendantValue(ref aQualified, "k", false));

            var aShort = new XmlDocument();
            aShort.LoadXml("<r xmlns:p=\"u\"/>");
            var aShortManager = new XmlNamespaceManager(aShort.NameTable);
            // XmlnsSetup2 registers prefixes on a document that has no default declaration.
            m_Xml.XmlnsSetup2(ref aShort, ref aShortManager);
            Assert.Equal("u", aShortManager.LookupNamespace("p"));

            string aResult = "";
            WorkingFolder.ChooseFile(m_Folder.PathOf("Table.xml"));
            // Creating a settings table first, through a save dialog answered with Table.xml, does
            // not change how XmlnsSetup2 treats the next document: p is registered and the default
            // namespace is gone.
            m_Xml.Parameters_CreateTable(ref aResult);
            var aSecond = new XmlDocument();
            aSecond.LoadXml(c_Document);
            var aSecondManager = new XmlNamespaceManager(aSecond.NameTable);
            m_Xml.XmlnsSetup2(ref aSecond, ref aSecondManager);
            Assert.Equal("urn:prefixed-namespace-of-the-test", aSecondManager.LookupNamespace("p"));
            Assert.Equal("", aSecond.DocumentElement.NamespaceURI);
        }

        [Fact]
        public void LoadsDocumentsOverHttpAndFallsBackToTheDomLoader()
        {
            // aRequests counts only "busy" requests, so the first one gets 503 and later ones 200;
            // any URL containing "down" always gets 503.
            int aPort = WorkingFolder.FreePort(), aRequests = 0;
            var aServer = new HttpListener();
            aServer.Prefixes.Add("http://127.0.0.1:" + aPort + "/");
            aServer.Start();
            // The listener thread is a background thread, and Stop makes the blocked GetContext
            // throw so the loop returns.
            new Thread(() =>
            {
                while (aServer.IsListening)
                {
                    HttpListenerContext aContext;
                    try { aContext = aServer.GetContext(); } catch (Exception) { return; }
                    bool aBusy = aContext.Request.RawUrl.Contains("busy") && Interlocked.Increment(ref aRequests) == 1 || aContext.Request.RawUrl.Contains("down");
                    aContext.Response.StatusCode = aBusy ? 503 : 200;
                    // The body echoes the request path, even with a 503, so each check shows which
                    // URL was fetched.
                    byte[] aBody = Encoding.UTF8.GetBytes("<spots><spot>" + aContext.Request.Url.AbsolutePath + "</spot></spots>");
                    aContext.Response.OutputStream.Write(aBody, 0, aBody.Length);
                    aContext.Response.Close();
                }
            }) { IsBackground = true }.Start();
            string aBase = "http://127.0.0.1:" + aPort;

            try
            {
                var aDocument = new XmlDocument();
                Assert.Equal(AppErrorCode.APP_OK, XML.XML_Load(ref aDocument, aBase + "/dx"));
                Assert.Equal("<spots><spot>/dx</spot></spots>", aDocument.OuterXml);

                aDocument = new XmlDocument();
                // A single 503 does not fail the load: the second "busy" request gets 200 and its
                // body ends up in the document, while /down fails every time.
                Assert.Equal(AppErrorCode.APP_OK, XML.XML_Load(ref aDocument, aBase + "/busy"));
                Assert.Equal("<spots><spot>/busy</spot></spots>", aDocument.OuterXml);
                Assert.Equal(AppErrorCode.APP_Error_Exception, XML.XML_Load(ref aDocument, aBase + "/down"));

                aDocument = new XmlDocument();
                // With a reachable first address the second is not needed; when the first has no
                // listener and the second answers 503, the load fails with APP_Error_Exception.
                Assert.Equal(AppErrorCode.APP_OK, XML.XML_Load(ref aDocument, aBase + "/proxied", aBase + "/"));
                Assert.Equal("<spots><spot>/proxied</spot></spots>", aDocument.OuterXml);
                Assert.Equal(AppErrorCode.APP_Error_Exception, XML.XML_Load(ref aDocument, "http://127.0.0.1:" + WorkingFolder.FreePort() + "/", aBase + "/down/"));
            }
            finally
            {
                aServer.Stop();
            }
        }

        [Fact]
        public void SettingsTableThroughItsFileDialogs()
        {
            string aFile = m_Folder.PathOf("Table.xml"), aResult = "";
            Assert.Equal(AppErrorCode.APP_Error_NoDocument, m_Xml.Parameters_SaveTable(ref aResult));
            WorkingFolder.ChooseFile(null);
            // Parameters_Get opens a file dialog, cancelled here, and still reports
            // APP_Error_NoDocument.
            Assert.Equal(AppErrorCode.APP_Error_NoDocument, m_Xml.Parameters_Get(ref aResult));

            var aTable = new XmlConfigFile(aFile);
            aTable.SetParameter("Options", "Editor", "notepad");
            aTable.SetParameter("QRZ", "QRZ.USERID", "W1TEST");
            aTable.SetParameter("Empty", "Key", "value");
            // Setting the value back to empty leaves the Empty section with no key in the listing
            // below.
            aTable.SetParameter("Empty", "Key", "");
            aTable.Save();

            WorkingFolder.ChooseFile(aFile);
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_LoadTable(ref aResult));
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_GetSections(ref aResult));
            // Sections are listed with an index in the order they were added; with no section
            // selected, GetKeys lists none.
            Assert.Equal("Section List:\r\nSection[0]=Options\r\nSection[1]=QRZ\r\nSection[2]=Empty\r\n", aResult);
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_GetKeys(ref aResult));
            Assert.Equal("Key List for Section=:\r\n", aResult);

            aResult = "";
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_ListConfig(ref aResult));
            // One line per key; a section without keys gets a bare "Section name" line.
            Assert.Equal("Section=Options, Key=Editor, Value=notepad\r\nSection=QRZ, Key=QRZ.USERID, Value=W1TEST\r\nSection Empty\r\n", aResult);
            aResult = "";
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_Get(ref aResult));
            // With no section or parameter chosen, the value lists the section names.
            Assert.Equal("Section=, Parameter=\r\nValue=Options\r\nQRZ\r\nEmpty\r\n\r\n", aResult);
            aResult = "";
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_Set(ref aResult));
            Assert.Equal("Section=, Parameter=, Value=\r\n", aResult);

            File.Delete(aFile);
            // No dialog is queued: SaveTable writes the loaded table back to the file it came
            // from, recreating the deleted file.
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.Parameters_SaveTable(ref aResult));
            var aSaved = new XmlConfigFile(aFile);
            aSaved.Load();
            Assert.Equal("notepad", aSaved.GetParameter("Options", "Editor"));

            var aFresh = new XML();
            string aNew = m_Folder.PathOf("New.xml");
            WorkingFolder.ChooseFile(aNew);
            Assert.Equal(AppErrorCode.APP_OK, aFresh.Parameters_CreateTable(ref aResult));
            // A fresh XML with no table writes an empty Config root to the chosen file.
            Assert.Equal("<Config />", File.ReadAllText(aNew).Substring(File.ReadAllText(aNew).IndexOf("<Config")));
        }

        [Fact]
        public void TestRoutineBrowserAndInternetExplorer()
        {
            string aResult = "";
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.TestRoutine(ref aResult));

            using (var aForm = new Form())
            {
                aResult = "";
                Assert.Equal(AppErrorCode.APP_OK, m_Xml.TestBrowser(ref aResult, aForm, "about:blank"));
                // TestBrowser puts a WebBrowser named m_WebBrowser on the form it is given.
                Assert.IsType<WebBrowser>(aForm.Controls["m_WebBrowser"]);
                Assert.EndsWith("Application Working AOK", aResult);
            }

            aResult = "";
            Assert.Equal(AppErrorCode.APP_OK, m_Xml.TestMSIE(ref aResult, "http://www.example.org/w1aw"));
            Assert.Equal("Document is Simulated\r\nApplication Working AOK", aResult);
            // StubLog polls 200 times at 50 ms, about ten seconds, for the one line written by the
            // program found on PATH, its name and the URL.
            Assert.Equal("InternetExplorer http://www.example.org/w1aw\n", m_Folder.StubLog());
        }
    }
}
