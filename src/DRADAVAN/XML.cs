/*
 * Fetches XML from files and web addresses, shows and searches it, and runs a logon-then-query
 * exchange with the QRZ XML service, reading callsign fields out of its responses. Those responses
 * carry a default namespace, so before any XPath lookup the text is rewritten to turn that
 * declaration into xmlns:qrz. This leaves element names in no namespace, so plain paths such as
 * descendant::Key match them. A static session key is cached between calls: logon fills it, each
 * callsign response replaces it, and an empty key sends the next query back through logon. Most UI
 * methods work on one static working document, append their report to a ref string and return an
 * AppErrorCode. A separate group edits a parameter table held in an XmlConfigFile.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Xml;            // XmlDocument, XmlNode, XmlDeclaration, XmlNamespaceManager
using System.Xml.Linq;

namespace DRADAVAN
{
    /// <summary>
    /// Almost all state is static, so every instance shares the session key, the working document,
    /// its namespace manager and the saved responses. Only m_ParameterTable belongs to a single
    /// instance.
    /// </summary>
    public class XML
    {
        /// <summary>
        /// Logon field names. QRZ_CreateLogonQuery joins them with ';' after the configured base
        /// query URL, and each is followed directly by its value.
        /// </summary>
        const string c_QRZ_UseridParm = "username=";
        const string c_QRZ_PasswordParm = "password=";
        const string c_QRZ_AgentParm = "agent=";
        /// <summary>
        /// Session key field. QRZ_CreateQuery puts it first in every data query, ahead of the query
        /// type.
        /// </summary>
        const string c_QRZ_KeyParm = "s=";

        /// <summary>
        /// Query types. One is appended after the key field and followed directly by the callsign,
        /// so "callsign=" with call X gives "callsign=X".
        /// </summary>
        const string c_QRZ_CallsignQuery = "callsign=";
        const string c_QRZ_DXCC_Query = "dxcc=";
        const string c_QRZ_BioQuery = "bio=";

        const string c_QRZ_Agent = "q5.0";
        /// <summary>
        /// Sent as the agent value in every logon query that QRZ_CreateLogonQuery builds.
        /// </summary>
        const string c_PRIRENIA_Agent = "PRIRENIA_LOGGER";

        const string c_RensarelProxyServer = "http://proxy.base.example";
        const int c_RensarelProxyPort = 8080;

        /// <summary>
        /// Cached session key shared by both QRZ_CallsignQuery overloads. An empty string means no
        /// key is held, and the retry loops then log on.
        /// </summary>
        static string m_QRZ_SessionKey = "";
        /// <summary>
        /// Source address for XML_Get and TestWebClient. An empty value makes both return
        /// APP_Error_NoURL before any request is sent.
        /// </summary>
        static string m_URL = "";
        /// <summary>
        /// Proxy address passed to every network load in this class. An empty value makes the
        /// three-argument XML_Load hand off to the direct overload.
        /// </summary>
        static string m_ProxyServer = "";
        /// <summary>
        /// When this is non-empty, XmlnsSetup and XmlnsSetup2 register the document's default
        /// namespace under this prefix. When it is empty, they strip the default declarations from
        /// the text and reload the document instead.
        /// </summary>
        static string m_DefaultNamespacePrefix = "";

        /// <summary>
        /// The only per-instance state. The Parameters_ methods create or load it on demand, and
        /// XmlnsSetup2 reads its Filename when it is set.
        /// </summary>
        XmlConfigFile m_ParameterTable;

        /// <summary>
        /// Copies of the last logon and callsign responses as received, before the namespace
        /// rewrite. The string-result QRZ overloads refill them in place.
        /// </summary>
        static XmlDocument m_QRZ_LogonResponse;
        static XmlDocument m_QRZ_CallsignResponse;

        /// <summary>
        /// Shared working document for the UI methods. It starts null, and XML_Load sets it back to
        /// null when a file fails to load. The Show, Save and Search methods return
        /// APP_Error_NoDocument while it is null.
        /// </summary>
        static XmlDocument m_XML_Document;
        /// <summary>
        /// Built from m_XML_Document's NameTable, so XML_Load, XML_Get and XML_Create make a fresh
        /// one each time they replace the document.
        /// </summary>
        static XmlNamespaceManager m_XML_NamespaceManager;
        
        /// <summary>
        /// Holds the most recent control made by TestBrowser. Each call adds another control to the
        /// form and overwrites this reference.
        /// </summary>
        static System.Windows.Forms.WebBrowser m_WebBrowser;

        /// <summary>
        /// Turns the first default namespace declaration into a prefixed one by inserting ':' and
        /// the prefix just before its '='. For &lt;r xmlns="u"&gt; with prefix qrz, startLoc is 3
        /// and the result is &lt;r xmlns:qrz="u"&gt;. The element names then belong to no
        /// namespace, so XPath without prefixes matches them. An empty prefix or text without
        /// "xmlns=" comes back unchanged, and later default declarations are left as they are.
        /// </summary>
        public static string XmlnsReplace(string theXML_String, string theDefaultNamespacePrefix)
        {
            string xmlnsWords;

            const string xmlnsEquals = "xmlns=";
            int startLoc;

            if (theDefaultNamespacePrefix.Length <= 0)
                return theXML_String;

            if ((startLoc = theXML_String.IndexOf(xmlnsEquals)) < 0)
                return theXML_String;

            // startLoc + xmlnsEquals.Length - 1 is the index of the '=' itself. The first part
            // therefore ends with "xmlns" and the second part starts at the '='.
            xmlnsWords = theXML_String.Substring(0, startLoc + xmlnsEquals.Length - 1) +
                ":" + theDefaultNamespacePrefix +
                theXML_String.Substring(startLoc + xmlnsEquals.Length - 1);
            return xmlnsWords;
        }

        /// <summary>
        /// Returns the URI of the first default namespace declaration, read between the double
        /// quotes after xmlns=. For &lt;r xmlns="u"&gt;, startLoc is 3, the value starts at 10, the
        /// closing quote is at 11, and the result is "u". It gives "" when there is no declaration
        /// or no closing quote, or when the declaration starts at index 0, because startLoc must be
        /// above zero.
        /// </summary>
        public string XmlnsDefaultFind(string theXML_String)
        {
            string defaultNamespace;
            const string startString = "xmlns=\"";
            int startLoc, endLoc;

            if (((startLoc = theXML_String.IndexOf(startString)) >= 0))
            {
                // The search for the closing quote begins after the opening quote, which is part
                // of startString.
                endLoc = theXML_String.IndexOf("\"", startLoc + startString.Length);
            }
            else
            {
                endLoc = startLoc;
            }

            if ((startLoc > 0) && (endLoc > 0) && (endLoc > startLoc))
            {
                defaultNamespace = theXML_String.Substring(startLoc + startString.Length,
                    endLoc - startLoc - startString.Length);
            }
            else
            {
                defaultNamespace = "";
            }
            return defaultNamespace;
        }

        /// <summary>
        /// Repeatedly cuts the text from each "xmlns=" up to, but not including, the next '&gt;', or
        /// the '/' of a self-closing tag. Any attributes after the declaration in the same tag are
        /// cut with it. For example, &lt;r xmlns="u" id="1"&gt; becomes &lt;r &gt;.
        /// </summary>
        public string XmlnsDefaultRemove(string theXML_String)
        {
            string returnString = theXML_String;
            bool foundIt;

            // Each pass removes one declaration and rescans from the start, because the cut shifts
            // every later index. The loop ends when no "xmlns=" remains or the next one has no '>'
            // after it.
            do
            {
                const string startString = "xmlns=";
                int startLoc, endLoc;

                if (((startLoc = returnString.IndexOf(startString)) >= 0))
                {
                    endLoc = returnString.IndexOf(">", startLoc);
                    // Stepping back onto a '/' keeps self-closing tags intact: <r xmlns="u"/>
                    // becomes <r />, not <r >.
                    if (endLoc > 0 && returnString[endLoc - 1] == '/')
                        endLoc--;
                }
                else
                {
                    endLoc = startLoc;
                }

                // Neither the '>' nor the '/' can fall inside "xmlns=", so endLoc always lies past
                // those six characters and every successful pass removes the whole match. A match
                // at index 0 is never cut and ends the loop.
                if ((startLoc > 0) && (endLoc > 0) && (endLoc > startLoc))
                {
                    returnString = returnString.Substring(0, startLoc) +
                        returnString.Substring(endLoc);
                    foundIt = true;
                }
                else
                {
                    foundIt = false;
                }
            } while (foundIt);

            return returnString;
        }

        /// <summary>
        /// Registers the root element's namespace declarations in theXmlNamespaceManager, reading
        /// them as attributes of DocumentElement. The first pass adds prefixed declarations under
        /// their own prefix, before the second pass can reload the document. The second pass adds a
        /// default declaration under m_DefaultNamespacePrefix, or, when that prefix is empty,
        /// reloads the document with XmlnsDefaultRemove applied so unprefixed XPath can match.
        /// Declarations on deeper elements are not read.
        /// </summary>
        public void XmlnsSetup(ref XmlDocument theXmlDocument, ref XmlNamespaceManager theXmlNamespaceManager)
        {
            XmlNode theXmlNode = theXmlDocument.DocumentElement;
            if (theXmlNode.Attributes != null)
            {
                int attributeCount = theXmlNode.Attributes.Count;
                if (attributeCount > 0)
                {
                    string attributeName, attributeValue, namespacePrefix;

                    for (int attribute = 0; attribute < attributeCount; attribute++)
                    {
                        attributeName = theXmlNode.Attributes[attribute].Name;
                        attributeValue = theXmlNode.Attributes[attribute].Value;

                        if (attributeName.StartsWith("xmlns:"))
                        {
                            // For the attribute xmlns:q the registered prefix is q.
                            namespacePrefix = attributeName.Substring("xmlns:".Length);
                            theXmlNamespaceManager.AddNamespace(namespacePrefix, attributeValue);
                        }
                    }

                    for (int attribute = 0; attribute < attributeCount; attribute++)
                    {
                        attributeName = theXmlNode.Attributes[attribute].Name;
                        attributeValue = theXmlNode.Attributes[attribute].Value;

                        if (attributeName == "xmlns")
                        {
                            if (m_DefaultNamespacePrefix.Length > 0)
                            {
                                theXmlNamespaceManager.AddNamespace(m_DefaultNamespacePrefix, attributeValue);
                            }
                            else
                            {
                                // LoadXml runs on the caller's own document object, so the caller
                                // sees the stripped content afterwards.
                                theXmlDocument.LoadXml(XmlnsDefaultRemove(theXmlDocument.OuterXml));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A text-scanning counterpart of XmlnsSetup that works on the serialized document. The
        /// first "xmlns=" anywhere in the text supplies the default URI, which is registered under
        /// m_DefaultNamespacePrefix or stripped with a reload. The loop then registers every
        /// xmlns:prefix="value" found anywhere in the text, at any depth, not only on the root.
        /// </summary>
        public void XmlnsSetup2(ref XmlDocument theXmlDocument, ref XmlNamespaceManager theXmlNamespaceManager)
        {
            XDocument configDocument = new XDocument();
            if (m_ParameterTable != null)
                configDocument = XDocument.Load(m_ParameterTable.Filename);

            string xmlString = theXmlDocument.OuterXml;
            int spotLoc = 0;
            int xmlnsLoc = xmlString.IndexOf("xmlns=", spotLoc);
            if (xmlnsLoc >= 0)
            {
                // The extra 1 skips the opening quote. For xmlns="u" at index 3 the URI starts at
                // 10, the closing quote is at 11, and mainXML is "u".
                int defaultSpotLoc = xmlnsLoc + "xmlns=".Length + 1;

                spotLoc = xmlString.IndexOf("\"", defaultSpotLoc);
                if (spotLoc > 0)
                {
                    string mainXML = xmlString.Substring(defaultSpotLoc, spotLoc - defaultSpotLoc);
                    if (m_DefaultNamespacePrefix.Length > 0)
                    {
                        theXmlNamespaceManager.AddNamespace(m_DefaultNamespacePrefix, mainXML);
                    }
                    else
                    {
                        // xmlString now holds the stripped text, so the prefix scan below sees
                        // only what was loaded. A prefixed declaration written after the default
                        // one in the same tag is cut along with it and is not registered.
                        xmlString = XmlnsDefaultRemove(xmlString);
                        theXmlDocument.LoadXml(xmlString);
                    }
                }
            }

            // The scan starts again from the beginning to look for prefixed declarations.
            spotLoc = 0;

            do
            {
                xmlnsLoc = xmlString.IndexOf("xmlns:", spotLoc);
                if (xmlnsLoc < 0)
                {
                    break;
                }

                int fieldStart = xmlnsLoc + "xmlns:".Length;
                spotLoc = fieldStart;

                // For xmlns:q="v", the name runs from just after "xmlns:" up to the '="' pair,
                // giving q. The value starts two characters later.
                int fieldEnd = xmlString.IndexOf("=\"", spotLoc);
                if (fieldEnd < 0)
                {
                    break;
                }

                string fieldName = xmlString.Substring(fieldStart, fieldEnd - fieldStart);

                fieldEnd += "=\"".Length;
                spotLoc = fieldEnd;

                spotLoc = xmlString.IndexOf("\"", spotLoc);
                if (spotLoc < 0)
                {
                    break;
                }

                string fieldContents = xmlString.Substring(fieldEnd, spotLoc - fieldEnd);

                theXmlNamespaceManager.AddNamespace(fieldName, fieldContents);
                // Moving past the closing quote lets the next IndexOf find the following
                // declaration. spotLoc is at least 1 here, so the while test always holds and the
                // loop ends only through a break when a search fails.
                spotLoc++;
            } while (spotLoc > 0);
        }

        /// <summary>
        /// Appends a fixed message and returns APP_OK without touching the network or any document.
        /// </summary>
        public AppErrorCode TestRoutine(ref string theResult)
        {
            theResult = theResult + "Application Working AOK";

            return AppErrorCode.APP_OK;
        }

        public AppErrorCode TestWebClient(ref string theResult)
        {
            WebClient webClient;
            StreamReader streamReader;
            Stream webpageStream;
            string webpageString;
            string retrievedString;

            webpageString = m_URL;
            if (!(webpageString.Length > 0))
                return AppErrorCode.APP_Error_NoURL;

            if (!webpageString.StartsWith("http://") &&
                !webpageString.StartsWith("https://"))
                webpageString = "http://" + webpageString;

            try
            {
                webClient = new WebClient();
                webpageStream = webClient.OpenRead(webpageString);
                streamReader = new StreamReader(webpageStream);

                retrievedString = streamReader.ReadToEnd();
                theResult = theResult + retrievedString + "\r\n";

                webpageStream.Close();
                streamReader.Close();

                return AppErrorCode.APP_OK;
            }
            catch (Exception theException)
            {
                theResult = theResult + theException.Message + "\r\n";
                return AppErrorCode.APP_Error_Exception;
            }
        }

        /// <summary>
        /// Opens a visible Internet Explorer window at theURL, waits one second, then quits it.
        /// Nothing is read from the page.
        /// </summary>
        public AppErrorCode TestMSIE(ref string theResult, string theURL)
        {
            string theMessage;
            // Navigate2 takes its optional arguments by reference as objects, so this one boxed
            // zero is passed for all three of them.
            object URLZero = 0;

            SHDocVw.InternetExplorer IE = new SHDocVw.InternetExplorer();
            IE.Visible = true;
            object URLAddress = theURL;

            IE.Navigate2(ref URLAddress, ref URLZero, ref URLZero, ref URLZero);

            theMessage = "Document is Simulated\r\n";
            theResult = theResult + theMessage;

            System.Threading.Thread.Sleep(1000);

            // Close IE will stop the grabbing
            IE.Quit();

            theResult = theResult + "Application Working AOK";

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Places a new WebBrowser control on theForm at a fixed position and size and starts
        /// navigating to theURL. It then appends the control's DocumentText and a fixed message,
        /// and always returns APP_OK.
        /// </summary>
        public AppErrorCode TestBrowser(ref string theResult, System.Windows.Forms.Form theForm, string theURL)
        {
            m_WebBrowser = new System.Windows.Forms.WebBrowser();

            m_WebBrowser.Location = new System.Drawing.Point(10, 164);
            m_WebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            m_WebBrowser.Name = "m_WebBrowser";
            m_WebBrowser.Size = new System.Drawing.Size(835, 136);
            m_WebBrowser.TabIndex = 19;
            m_WebBrowser.Visible = true;
            theForm.Controls.Add(m_WebBrowser);

            m_WebBrowser.Show();
            m_WebBrowser.Navigate(theURL);

            theResult = theResult + m_WebBrowser.DocumentText;

            theResult = theResult + "Application Working AOK";

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Returns the document's whole serialized text under a heading. The document is not
        /// changed, and the ref parameter is never reassigned.
        /// </summary>
        public string XML_DisplayOverall(ref XmlDocument theXmlDocument)
        {
            string theResult = "";

            theResult = theResult + "\r\nOUTER XML\r\n";
            theResult = theResult + theXmlDocument.OuterXml;
            theResult = theResult + "\r\n";
               
            return theResult;
        }

        /// <summary>
        /// Walks theXmlNode and all its descendants depth first, writing one line per node: tabs,
        /// name, &lt;NodeType&gt; and =Value. Each attribute gets its own line four spaces further
        /// in, and children get one more tab than their parent. For &lt;a x="1"&gt;t&lt;/a&gt; at
        /// level 0 the lines are "a&lt;Element&gt;=", "    x=1&lt;Attribute&gt;", and a tab
        /// followed by "#text&lt;Text&gt;=t". An element's Value is null and prints as nothing.
        /// </summary>
        public string XML_DisplayNode(XmlNode theXmlNode, int theIndentLevel)
        {
            string theResult = "";
            string indentLevelString = "";

            for (int spaceCount = 0; spaceCount < theIndentLevel; spaceCount++)
            {
                indentLevelString = indentLevelString + "\t";
            }

            theResult = theResult + String.Format("{0}{1}<{2}>={3}\r\n",
                indentLevelString, theXmlNode.Name, theXmlNode.NodeType, theXmlNode.Value);

            if (theXmlNode.Attributes != null)
            {
                int attributeCount = theXmlNode.Attributes.Count;
                if (attributeCount > 0)
                {
                    for (int attribute = 0; attribute < attributeCount; attribute++)
                    {
                        theResult = theResult + String.Format("{0}    {1}={2}<Attribute>\r\n",
                            indentLevelString,
                            theXmlNode.Attributes[attribute].Name,
                            theXmlNode.Attributes[attribute].Value);
                    }
                }
            }

            if (theXmlNode.HasChildNodes)
            {
                // First Child
                XmlNode theXmlChildNode = theXmlNode.FirstChild;
                // Following NextSibling from FirstChild visits every child in document order,
                // including text, comment and whitespace nodes.
                while (null != theXmlChildNode)
                {
                    theResult = theResult + XML_DisplayNode(theXmlChildNode, theIndentLevel + 1);

                    theXmlChildNode = theXmlChildNode.NextSibling;
                }
            }

            return theResult;
        }

        // Display a node with its children.
        public string XML_DisplayBookstore(XmlNode theXmlNode)
        {
            string theResult = "";

            string XPath = "descendant::author";
            theResult = theResult + "Bookstore XPATH=" + XPath + "\r\n";
            // The path has no prefix and no namespace manager is passed, so only an author element
            // in no namespace matches. A document with a default namespace prints Key Not Found.
            XmlNode keyNode = theXmlNode.SelectSingleNode(XPath);
            if (keyNode != null)
            {
                theResult = theResult + XML_DisplayNode(keyNode, 0);
            }
            else
            {
                theResult = theResult + "Key Not Found";
            }

            return theResult;
        }

        // Display a node with its children.
        public string XML_DisplayQRZ(XmlNode theXmlNode)
        {
            string theResult = "";

            string XPath = "descendant::Key";
            theResult = theResult + "QRZ XPATH=" + XPath + "\r\n";
            // Same lookup rule as XML_DisplayBookstore: a Key element in a default namespace is
            // not found here. The QRZ methods avoid this by rewriting the namespace before they
            // search.
            XmlNode keyNode = theXmlNode.SelectSingleNode(XPath);
            if (keyNode != null)
            {
                theResult = theResult + XML_DisplayNode(keyNode, 0);
            }
            else
            {
                theResult = theResult + "Key Not Found";
            }

            return theResult;
        }

        /// <summary>
        /// Writes the working document's text with one run of tags per line, indenting by the
        /// nesting that the '&lt;' and '&lt;/' positions show. An opening tag followed by another
        /// opening tag ends a line and raises the indent by four. From a closing tag, the text up
        /// to its '&gt;' forms one line, and the indent drops by four.
        /// </summary>
        public AppErrorCode XML_ShowText(ref string theResult)
        {
            if (m_XML_Document == null)
            {
                return AppErrorCode.APP_Error_NoDocument;
            }

            XmlNode theXmlNode = m_XML_Document.DocumentElement;

            theResult = theResult + String.Format("Document Namespace={0}\r\n",
                m_XML_Document.NamespaceURI);
            theResult = theResult + String.Format("Document Node Namespace={0}\r\n",
                theXmlNode.NamespaceURI);

            string theEntireXML_String = m_XML_Document.OuterXml;
            string theNewXML_String = "";

            string workingString;
            int charLoc, startLoc, endLoc, lineLoc, fieldLoc;

            // lineLoc starts at -1 because the first pass cuts an empty field at the first '<' and
            // only raises it to 3. For <a><b>t</b></a> the lines are "<a>", "<b>t</b>" and "</a>",
            // indented by 3, 7 and 3 spaces.
            lineLoc = -1;
            charLoc = theEntireXML_String.IndexOf("<");
            fieldLoc = charLoc;
            startLoc = charLoc;
            endLoc = charLoc;
            while (true)
            {
                // The scan stops when a search failed on the previous pass or the position has run
                // past the end of the text.
                if ((endLoc < 0) || (startLoc < 0) || (charLoc >= theEntireXML_String.Length))
                {
                    break;
                }

                endLoc = theEntireXML_String.IndexOf("<", charLoc);
                startLoc = theEntireXML_String.IndexOf("</", charLoc);
                // When no "</" remains, startLoc takes endLoc so the else branch handles the rest.
                if (startLoc < 0)
                {
                    startLoc = endLoc;
                }

                // The next '<' comes before the next "</", so the text from fieldLoc up to it
                // holds an opening tag and any text that follows it.
                if (endLoc < startLoc)       // Have a field
                {
                    workingString = theEntireXML_String.Substring(fieldLoc, endLoc - fieldLoc);
                    string spacePad = "";
                    for (int i = 0; i < lineLoc; i++)
                    {
                        spacePad = spacePad + " ";
                    }

                    if (workingString.Length > 0)
                    {
                        theNewXML_String = theNewXML_String + "\r\n" + spacePad;
                        theNewXML_String = theNewXML_String + workingString;
                    }

                    lineLoc = lineLoc + 4;
                    
                    fieldLoc = endLoc;
                    charLoc = fieldLoc + 1;
                }
                else
                {
                    // Everything from fieldLoc through the '>' of the next closing tag becomes one
                    // line, which keeps a leaf such as <b>t</b> together.
                    charLoc = theEntireXML_String.IndexOf(">", startLoc);
                    workingString = theEntireXML_String.Substring(fieldLoc, charLoc - fieldLoc + 1);
                    string spacePad = "";
                    for (int i = 0; i < lineLoc; i++)
                    {
                        spacePad = spacePad + " ";
                    }

                    if (workingString.Length > 0)
                    {
                        theNewXML_String = theNewXML_String + "\r\n" + spacePad;
                        theNewXML_String = theNewXML_String + workingString;
                    }

                    lineLoc = lineLoc - 4;
                    
                    charLoc = charLoc + 1;
                    fieldLoc = charLoc;
                }
            }

            theResult = theResult + theNewXML_String;

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Prints the namespace URIs reported by the document and by its root element, then the
        /// whole tree through XML_DisplayNode starting at level 0.
        /// </summary>
        public AppErrorCode XML_ShowNodes(ref string theResult)
        {
            if (m_XML_Document == null)
            {
                return AppErrorCode.APP_Error_NoDocument;
            }

            XmlNode theXmlNode = m_XML_Document.DocumentElement;

            theResult = theResult + String.Format("Document Namespace={0}\r\n",
                m_XML_Document.NamespaceURI);
            theResult = theResult + String.Format("Document Node Namespace={0}\r\n",
                theXmlNode.NamespaceURI);

            theResult = theResult + XML_DisplayNode(theXmlNode, 0);

            theResult = theResult + "\r\n";

            return AppErrorCode.APP_OK;
        }
        
        /// <summary>
        /// Asks for a file with an open dialog that starts in Globals.ConfigFileDirectory, loads it
        /// into a new working document with a fresh namespace manager, and appends its text. A
        /// cancelled dialog returns APP_Error_NoFilename and leaves the working document as it was.
        /// A failed load sets it to null and returns APP_Error_Exception.
        /// </summary>
        public AppErrorCode XML_Load(ref string theResult)
        {
            AppErrorCode theErrorCode;
            string FilenameString;
            OpenFileDialog FileDialog = new OpenFileDialog();
            FileDialog.CheckFileExists = true;
            FileDialog.CheckPathExists = true;
            FileDialog.InitialDirectory = Globals.ConfigFileDirectory;
            FileDialog.RestoreDirectory = true;
            FileDialog.Title = "Open File: Schema Config File";
            FileDialog.Filter = "XML Files and Schemas|*.xml;*.xsd;*.xsl";

            if (FileDialog.ShowDialog() == DialogResult.OK)
            {
                FilenameString = FileDialog.FileName;

                // Create the XmlDocument.
                m_XML_Document = new XmlDocument();
                try
                {
                    m_XML_Document.Load(FilenameString);

                    m_XML_NamespaceManager = new XmlNamespaceManager(m_XML_Document.NameTable);

                    theResult = theResult + XML_DisplayOverall(ref m_XML_Document);

                    theErrorCode = AppErrorCode.APP_OK;
                }
                catch
                {
                    m_XML_Document = null;

                    theErrorCode = AppErrorCode.APP_Error_Exception;
                }
            }
            else
            {
                theErrorCode = AppErrorCode.APP_Error_NoFilename;
            }

            return theErrorCode;
        }

        /// <summary>
        /// Writes the working document to a file chosen in a save dialog. It returns
        /// APP_Error_NoDocument when there is no document, APP_Error_NoFilename on cancel, and
        /// APP_Error_Exception when Save throws. theResult is not written to.
        /// </summary>
        public AppErrorCode XML_Save(ref string theResult)
        {
            AppErrorCode theErrorCode;

            if (m_XML_Document == null)
            {
                theErrorCode = AppErrorCode.APP_Error_NoDocument;
            }
            else
            {
                string filenameString;
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Title = "Save File: XML Files";
                saveFileDialog.Filter = "XML Files|*.xml;*.xsd;*.xslt";

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    filenameString = saveFileDialog.FileName;
                    try
                    {
                        m_XML_Document.Save(filenameString);
                        theErrorCode = AppErrorCode.APP_OK;
                    }
                    catch
                    {
                        theErrorCode = AppErrorCode.APP_Error_Exception;
                    }
                }
                else
                {
                    theErrorCode = AppErrorCode.APP_Error_NoFilename;
                }
            }

            return theErrorCode;
        }

        /// <summary>
        /// Fetches theURL through the proxy theProxyServerURL and parses the body into
        /// theXmlDocument. An empty proxy string passes the job to the two-argument overload. The
        /// proxy sends the current user's default credentials, and the connection is not kept
        /// alive. A body that is not well-formed XML makes LoadXml throw to the caller instead of
        /// returning an error code.
        /// </summary>
        public static AppErrorCode XML_Load(ref XmlDocument theXmlDocument, string theURL, string theProxyServerURL)
        {
            if (!(theProxyServerURL.Length > 0))
                return XML_Load (ref theXmlDocument, theURL);

            HttpWebRequest httpWebRequest;
            HttpWebResponse httpResponse;

            httpWebRequest = (HttpWebRequest)WebRequest.Create(theURL);
            WebProxy myProxy = new WebProxy(theProxyServerURL);
            myProxy.Credentials = CredentialCache.DefaultCredentials;
            httpWebRequest.Proxy = myProxy;
            httpWebRequest.KeepAlive = false;

            // Create an HttpWebRequest for an XML file.
            // Get the response stream.
            try
            {
                // Any failure to get a response, including an HTTP error status, returns
                // APP_Error_Exception and leaves theXmlDocument untouched.
                httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch
            {
                return AppErrorCode.APP_Error_Exception;
            }

            Stream inputStream = httpResponse.GetResponseStream();
            // The body is decoded as UTF-8, whatever the response headers say.
            StreamReader streamReader = new StreamReader(inputStream, System.Text.Encoding.UTF8);
            string responseString;
            try
            {
                responseString = streamReader.ReadToEnd();
            }
            finally
            {
                // Closing in finally releases the response even when reading fails. An exception
                // from the read still leaves this method.
                httpResponse.Close();
                streamReader.Close();
            }

            // Load the response into an XML document.
            theXmlDocument.LoadXml(responseString);

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Loads theURL, a file path or an address, into theXmlDocument through an XmlReader. If
        /// that throws a WebException, it retries through the MSXML2 DOMDocument COM object and
        /// parses the text that object produces. Any other exception, and any failure during the
        /// retry, returns APP_Error_Exception.
        /// </summary>
        public static AppErrorCode XML_Load(ref XmlDocument theXmlDocument, string theURL)
        {
            XDocument Dox = new XDocument();

            try
            {
                Dox = XDocument.Load(theURL);
                using (XmlReader xmlReader = XmlReader.Create(theURL))
                {
                    theXmlDocument.Load(xmlReader);
                }

                return AppErrorCode.APP_OK;
            }
            catch (System.Net.WebException)
            {
                try
                {
                    MSXML2.DOMDocument dom = new MSXML2.DOMDocument();
                    // With async set to false, load blocks until the document is read, so dom.xml
                    // holds the result on the next line.
                    dom.async = false;
                    dom.load(theURL);

                    // With XmlResolver set to null, parsing this text does not resolve external
                    // resources such as a referenced DTD.
                    theXmlDocument.XmlResolver = null;
                    theXmlDocument.LoadXml(dom.xml);

                    Dox = XDocument.Parse(dom.xml);

                    return AppErrorCode.APP_OK;
                }
                catch (Exception)
                {
                    return AppErrorCode.APP_Error_Exception;
                }
            }
            catch (Exception)
            {
                return AppErrorCode.APP_Error_Exception;
            }
        }

        /// <summary>
        /// Loads m_URL, through m_ProxyServer when that is set, into a new shared working document.
        /// The load result is returned.
        /// </summary>
        public AppErrorCode XML_Get(ref string theResult)
        {
            AppErrorCode theErrorCode;

            if (!(m_URL.Length > 0))
            {
                theErrorCode = AppErrorCode.APP_Error_NoURL;
            }
            else
            {
                theResult = theResult + "URL=" + m_URL + "\r\n";
                m_XML_Document = new XmlDocument();

                // The response is parsed into this same document object, so the manager created
                // here matches its name table.
                m_XML_NamespaceManager = new XmlNamespaceManager(m_XML_Document.NameTable);

                theErrorCode = XML_Load(ref m_XML_Document, m_URL, m_ProxyServer);

                // The text is appended even when the load failed. In that case the new document is
                // empty and nothing follows the heading.
                theResult = theResult + XML_DisplayOverall(ref m_XML_Document);
            }

            return theErrorCode;
        }

        public AppErrorCode XML_Search(ref string theResult)
        {
            AppErrorCode theErrorCode;

            if (m_XML_Document == null)
            {
                return AppErrorCode.APP_Error_NoDocument;
            }

            XmlDocument WorkingXML_Document;
            XmlNode theXmlNode;
            string ValueString;
            bool useXMLNS = true;
            string SearchKey = "";

            if (!(SearchKey.Length > 0))
            {
                theErrorCode = AppErrorCode.APP_Error_NoSearchKey_QRZ;
                return theErrorCode;
            }

            theResult = theResult + String.Format("Search Key={0}\r\n", SearchKey);

            // WorkingXML_Document refers to the same object as m_XML_Document, so a reload inside
            // XmlnsSetup changes the shared working document.
            WorkingXML_Document = m_XML_Document;
            XmlnsSetup(ref WorkingXML_Document, ref m_XML_NamespaceManager);

            theXmlNode = WorkingXML_Document.DocumentElement;

            // With useXMLNS the key is searched at any depth as descendant::key. Without it, the
            // key is used as a whole path relative to the root element.
            if (useXMLNS)
            {
                ValueString = XML_GetElementText(ref theXmlNode,
                    "descendant::" + SearchKey, ref m_XML_NamespaceManager);
            }
            else
            {
                ValueString = XML_GetElementText(ref theXmlNode,
                    SearchKey, ref m_XML_NamespaceManager);
            }

            theResult = theResult + String.Format("Found Value={0}\r\n", ValueString);

            theErrorCode = AppErrorCode.APP_OK;
            return theErrorCode;
        }

        /// <summary>
        /// Returns a document holding only an XML 1.0 declaration with iso-8859-1 encoding. The
        /// empty standalone value leaves the standalone attribute out.
        /// </summary>
        public static XmlDocument XML_CreateDocument()
        {
            XmlDocument theXmlDocument = new XmlDocument();

            const string version = "1.0";
            const string encoding = "iso-8859-1";
            const string standalone = "";

            XmlDeclaration theXML_Declaration = theXmlDocument.CreateXmlDeclaration(version, encoding, standalone);
            theXmlDocument.PrependChild(theXML_Declaration);

            return theXmlDocument;
        }

        /// <summary>
        /// Replaces the working document with a built sample shaped like a callsign response. It
        /// holds header comments, a root element with a version attribute, a Callsign section of
        /// fixed fields and a Session section with a Key. Every element is created in the same
        /// namespace URI, so the serialized text declares it once, as a default xmlns on the root.
        /// It appends the root's namespace URI and the whole text, then returns APP_OK.
        /// </summary>
        public AppErrorCode XML_Create(ref string theResult)
        {
            AppErrorCode theErrorCode;

            XmlNode DocumentNode;
            XmlNode SectionNode;
            XmlNode Node;
            XmlAttribute Attribute;
            XmlDeclaration theXML_Declaration;
            string dateString;

            string defaultNamespace;
            string version;
            string encoding;
            string standalone;
            DateTime dateTime;
            FileInfo fileInfo;
            string appBuildDate;

            // The current local time, in short date and time form, goes into a comment inside the
            // root element.
            dateTime = System.DateTime.Now;
            dateString = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();

            // The executable's last write time is what the header comment reports as the build
            // date.
            fileInfo = new FileInfo(Application.ExecutablePath);
            dateTime = fileInfo.LastWriteTime;
            appBuildDate = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();

            defaultNamespace = "http://xmldata.qrz.com";

            m_XML_Document = new XmlDocument();

            m_XML_NamespaceManager = new XmlNamespaceManager(m_XML_Document.NameTable);

            version = "1.0";
            encoding = "iso-8859-1";
            standalone = "";

            theXML_Declaration = m_XML_Document.CreateXmlDeclaration(version, encoding, standalone);
            m_XML_Document.PrependChild(theXML_Declaration);

            // Create and insert Header comments in the mySchemaDoc.
            DocumentNode = m_XML_Document.CreateComment(
                "XML Generated by: " + Application.ProductName);
            m_XML_Document.AppendChild(DocumentNode);
            DocumentNode = m_XML_Document.CreateComment(
                "Version: " + Application.ProductVersion);
            m_XML_Document.AppendChild(DocumentNode);
            DocumentNode = m_XML_Document.CreateComment(
                "Software Build Date: " + appBuildDate);
            m_XML_Document.AppendChild(DocumentNode);
            DocumentNode = m_XML_Document.CreateComment(
                "Company Name: " + Application.CompanyName);
            m_XML_Document.AppendChild(DocumentNode);

            DocumentNode = m_XML_Document.CreateElement("QRZDatabase", defaultNamespace);
            m_XML_Document.AppendChild(DocumentNode);

            // Created with no namespace, the attribute serializes as a plain version attribute on
            // the root.
            Attribute = (XmlAttribute)m_XML_Document.CreateNode(XmlNodeType.Attribute, "version", null);
            Attribute.Value = "1.27";
            DocumentNode.Attributes.Append(Attribute);

            Node = m_XML_Document.CreateComment(
                "QRZ Database Generated by " + Application.ProductName + 
                " @ " + dateString);
            DocumentNode.AppendChild(Node);

            SectionNode = m_XML_Document.CreateElement("Callsign", defaultNamespace);
            DocumentNode.AppendChild(SectionNode);

            Node = m_XML_Document.CreateElement("call", defaultNamespace);
            Node.InnerText = "W1AW";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("dxcc", defaultNamespace);
            Node.InnerText = "291";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("name", defaultNamespace);
            Node.InnerText = "ARRL HQ OPERATORS CLUB";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("addr1", defaultNamespace);
            Node.InnerText = "225 MAIN ST";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("addr2", defaultNamespace);
            Node.InnerText = "NEWINGTON";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("state", defaultNamespace);
            Node.InnerText = "CT";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("zip", defaultNamespace);
            Node.InnerText = "06111";
            SectionNode.AppendChild(Node);
            Node = m_XML_Document.CreateElement("country", defaultNamespace);
            Node.InnerText = "United States";
            SectionNode.AppendChild(Node);

            SectionNode = m_XML_Document.CreateElement("Session", defaultNamespace);
            DocumentNode.AppendChild(SectionNode);

            Node = m_XML_Document.CreateElement("Key", defaultNamespace);
            Node.InnerText = "LogonKey";
            SectionNode.AppendChild(Node);

            theResult = theResult + String.Format("Document Namespace={0}\r\n",
                DocumentNode.NamespaceURI);

            theResult = theResult + String.Format("OUTER XML=\r\n{0}\r\n",
                m_XML_Document.OuterXml);

            theErrorCode = AppErrorCode.APP_OK;
            return theErrorCode;
        }

        /// <summary>
        /// Returns the text of the first node that theSearchKey selects under theXmlNode, resolving
        /// prefixes through theNamespaceManager, or "" when nothing matches. An invalid path or an
        /// undefined prefix makes SelectSingleNode throw. The message then comes back in angle
        /// brackets in place of a value, as "&lt;message&gt;".
        /// </summary>
        public string XML_GetElementText(ref XmlNode theXmlNode, string theSearchKey, ref XmlNamespaceManager theNamespaceManager)
        {
            string returnString;
            XmlNode keyNode;

            try
            {
                keyNode = theXmlNode.SelectSingleNode(theSearchKey, theNamespaceManager);
            }
            catch (System.Exception theException)
            {
                returnString = String.Format("<{0}>", theException.Message);
                return returnString;
            }

            if (keyNode != null)
            {
                returnString = XML_GetNodeText(ref keyNode);
            }
            else
            {
                returnString = "";
            }

            return returnString;
        }

        /// <summary>
        /// Works like the instance overload but without a namespace manager, so a path that uses a
        /// prefix fails. Any XPath error gives "", which a caller cannot tell apart from a missing
        /// element.
        /// </summary>
        public static string XML_GetElementText(ref XmlNode theXmlNode, string theSearchKey)
        {
            string returnString;
            XmlNode keyNode;

            try
            {
                keyNode = theXmlNode.SelectSingleNode(theSearchKey);
            }
            catch (System.Exception)
            {
                returnString = "";
                return returnString;
            }

            if (keyNode != null)
            {
                returnString = XML_GetNodeText(ref keyNode);
            }
            else
            {
                returnString = "";
            }

            return returnString;
        }

        public static string XML_GetNodeText(ref XmlNode theXmlNode)
        {
            // whichOption is fixed at XNTO_Default, so the result is the node's InnerXml. For
            // <call>X</call> it is X, child elements come back as markup, and special characters
            // stay escaped, so text a&b is returned as a&amp;b.
            XmlNodeTextOption whichOption = XmlNodeTextOption.XNTO_Default;
            XmlNode theChildXmlNode;
            string returnString = "";

            switch (whichOption)
            {
                case XmlNodeTextOption.XNTO_FirstText:
                    {
                        if (!theXmlNode.HasChildNodes)
                        {
                            break;
                        }

                        theChildXmlNode = theXmlNode.FirstChild;
                        do
                        {
                            if (theChildXmlNode.NodeType == XmlNodeType.Text)
                            {
                                returnString = returnString + theChildXmlNode.Value;
                                break;
                            }

                            theChildXmlNode = theChildXmlNode.NextSibling;
                        } while (theChildXmlNode != null);
                        break;
                    }

                case XmlNodeTextOption.XNTO_AllText:
                    {
                        if (!theXmlNode.HasChildNodes)
                        {
                            break;
                        }

                        returnString = "";
                        theChildXmlNode = theXmlNode.FirstChild;
                        do
                        {
                            if (theChildXmlNode.NodeType == XmlNodeType.Text)
                                returnString = returnString + theChildXmlNode.Value;

                            theChildXmlNode = theChildXmlNode.NextSibling;
                        } while (theChildXmlNode != null);
                        break;
                    }

                case XmlNodeTextOption.XNTO_InnerText:
                    {
                        returnString = theXmlNode.InnerText;
                        break;
                    }

                case XmlNodeTextOption.XNTO_InnerXml:
                case XmlNodeTextOption.XNTO_Default:
                    {
                        returnString = theXmlNode.InnerXml;
                        break;
                    }

                case XmlNodeTextOption.XNTO_FirstChildValue:
                    {
                        if (theXmlNode.HasChildNodes)
                            returnString = theXmlNode.FirstChild.Value;

                        break;
                    }

                case XmlNodeTextOption.XNTO_FirstChildInnerText:
                    {
                        if (theXmlNode.HasChildNodes)
                            returnString = theXmlNode.FirstChild.InnerText;

                        break;
                    }

                case XmlNodeTextOption.XNTO_FirstChildInnerXml:
                    {
                        if (theXmlNode.HasChildNodes)
                            returnString = theXmlNode.FirstChild.InnerXml;

                        break;
                    }
            }

            return returnString;
        }

        /// <summary>
        /// Builds the logon URL by adding fields separated by ';' to the configured base query URL.
        /// For example, the base followed by "username=U;password=P;agent=PRIRENIA_LOGGER". The
        /// values are not escaped, so any ';' in them splits the field.
        /// </summary>
        public static string QRZ_CreateLogonQuery(string theQRZ_Username, string theQRZ_Password)
        {
            string theURL;

            // Nothing is inserted between the configured base and the first field, so whatever
            // character begins the query string has to be part of the configured value.
            theURL = Globals.ConfigFile.GetParameter("QRZ", "QRZ.URL.XML_QUERY", true) +
                c_QRZ_UseridParm + theQRZ_Username +
                ";" + c_QRZ_PasswordParm + theQRZ_Password +
                ";" + c_QRZ_AgentParm + c_PRIRENIA_Agent;

            return theURL;
        }

        /// <summary>
        /// Returns the text of the first element named mySearchKey at any depth below the root,
        /// working on a copy so myXML_Document is not changed. With useXMLNS, the copy's first
        /// default declaration becomes xmlns:qrz. For &lt;QRZDatabase
        /// xmlns="u"&gt;&lt;Session&gt;&lt;Key&gt;K&lt;/Key&gt;, descendant::Key then gives K.
        /// Without the rewrite, a namespaced response finds nothing and gives "".
        /// </summary>
        public static string XML_GetDescendantValue(ref XmlDocument myXML_Document, string mySearchKey, bool useXMLNS = true)
        {
            string returnString;

            XmlDocument tempXmlDocument = new XmlDocument();
            if (useXMLNS)
                tempXmlDocument.LoadXml(XmlnsReplace(myXML_Document.OuterXml, "qrz"));
            else
                tempXmlDocument.LoadXml(myXML_Document.OuterXml);

            XmlNode tempXmlNode = tempXmlDocument.DocumentElement;

            string findString = String.Format("descendant::{0}", mySearchKey);
            returnString = XML_GetElementText(ref tempXmlNode, findString);

            return returnString;
        }

        /// <summary>
        /// Logs on and returns the Key element's text, or "" if there is none. theLogonResponse
        /// receives the raw response. A failed request is noted in theResult and gives "".
        /// </summary>
        public static string QRZ_GetSessionKey(ref string theResult, ref XmlDocument theLogonResponse, string theQRZ_Username, string theQRZ_Password)
        {
            string newSessionKey;     // This is the unencrypted Session key.
            AppErrorCode theErrorCode;
            
            string theURL = QRZ_CreateLogonQuery(theQRZ_Username, theQRZ_Password);

            theLogonResponse = new XmlDocument();
            // Only an exception result stops here. A response that parses but holds no Key element
            // carries on and gives "".
            theErrorCode = XML_Load(ref theLogonResponse, theURL, m_ProxyServer);
            if (theErrorCode == AppErrorCode.APP_Error_Exception)
            {
                theResult = theResult + "Exception Occurred Retrieving QRZ Login Key\r\n";
                return "";
            }

            XmlDocument tempXmlDocument = new XmlDocument();
            // Rewriting here and again inside XML_GetDescendantValue does no harm: once the
            // declaration reads xmlns:qrz=, the text no longer contains "xmlns=", so the second
            // pass leaves it unchanged.
            tempXmlDocument.LoadXml(XmlnsReplace(theLogonResponse.OuterXml, "qrz"));

            newSessionKey = XML_GetDescendantValue(ref tempXmlDocument, "Key", true);

            return newSessionKey;
        }

        /// <summary>
        /// Logs on like the other overload, then stores the key in m_QRZ_SessionKey and returns it.
        /// It also appends the Key, Message, Error, GMTime, SubExp and Count values from the
        /// response to theResult. Elements that are absent print as empty values.
        /// </summary>
        public static string QRZ_GetSessionKey(ref string theResult, string theQRZ_Username, string theQRZ_Password)
        {
            AppErrorCode theErrorCode;

            string theURL = QRZ_CreateLogonQuery(theQRZ_Username, theQRZ_Password);

            XmlDocument LogonResponse = new XmlDocument();
            theErrorCode = XML_Load(ref LogonResponse, theURL, m_ProxyServer);
            if (theErrorCode == AppErrorCode.APP_Error_Exception)
            {
                theResult = theResult + "Exception Occurred Retrieving QRZ Login Key\r\n";
                return "";
            }

            if (m_XML_Document == null)
                m_XML_Document = new XmlDocument();

            // The working document and m_QRZ_LogonResponse receive the response as received,
            // before the rewrite, so later displays show its real namespace.
            m_XML_Document.LoadXml(LogonResponse.OuterXml);

            if (m_QRZ_LogonResponse == null)
                m_QRZ_LogonResponse = new XmlDocument();
            m_QRZ_LogonResponse.LoadXml(LogonResponse.OuterXml);

            // The rewrite comes only after those copies. Every lookup below depends on it, because
            // the response's default namespace would otherwise hide every unprefixed name.
            LogonResponse.LoadXml(XmlnsReplace(LogonResponse.OuterXml, "qrz"));
            XmlNode theXmlNode = LogonResponse.DocumentElement;

            string ElementText = XML_GetElementText(ref theXmlNode, "descendant::Key");
            theResult = theResult + String.Format("Logon Key={0}\r\n", ElementText);
            // This becomes the cached key. An empty value makes the retry loops in
            // QRZ_CallsignQuery log on again.
            m_QRZ_SessionKey = XML_GetDescendantValue(ref LogonResponse, "Key", true);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::Message");
            theResult = theResult + String.Format("Message={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::Error");
            theResult = theResult + String.Format("Error={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::GMTime");
            theResult = theResult + String.Format("GMT={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::SubExp");
            theResult = theResult + String.Format("Subscription Expires={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::Count");
            theResult = theResult + String.Format("Query Count={0}\r\n", ElementText);

            return m_QRZ_SessionKey;
        }

        /// <summary>
        /// Runs a callsign query, a DXCC query and a bio query for theCallsign, logging on first if
        /// no session key is cached. Each raw response goes back through the ref documents. An
        /// empty theUserID or thePassword falls back to the QRZ.USERID or QRZ.PASSWORD parameter in
        /// Globals.ConfigFile. A missing callsign, user ID or password each returns its own error
        /// code before any request is made.
        /// </summary>
        public static AppErrorCode QRZ_CallsignQuery(ref XmlDocument theLogonResponse, ref XmlDocument theCallsignResponse,
            ref XmlDocument the_DXCC_Response, ref XmlDocument theBioResponse,
            string theCallsign, string theUserID = "", string thePassword = "")
        {
            AppErrorCode theErrorCode;

            if (!(theCallsign.Length > 0))
            {
                theErrorCode = AppErrorCode.APP_Error_NoSearchKey_QRZ;

                // If error, return nothing
                theLogonResponse = null;
                // Only the logon and callsign outputs are cleared. The DXCC and bio documents stay
                // as the caller passed them.
                theCallsignResponse = null;

                return theErrorCode;
            }

            string theQRZ_Userid;
            string theQRZ_Password;
            if (!(theUserID.Length > 0))
            {
                theQRZ_Userid = Globals.ConfigFile.GetParameter("QRZ", "QRZ.USERID", true);
            }
            else
            {
                theQRZ_Userid = theUserID;
            }

            if (!(theQRZ_Userid.Length > 0))
            {
                theErrorCode = AppErrorCode.APP_Error_NoUserID_QRZ;
                return theErrorCode;
            }

            if (!(thePassword.Length > 0))
                theQRZ_Password = Globals.ConfigFile.GetParameter("QRZ", "QRZ.PASSWORD", true);
            else
                theQRZ_Password = thePassword;

            if (!(theQRZ_Password.Length > 0))
            {
                theErrorCode = AppErrorCode.APP_Error_NoPassword_QRZ;
                return theErrorCode;
            }

            string theLogonResult;

            theLogonResult = "";
            // It tries logon up to 9 times and stops as soon as a key is held. A key already
            // cached from an earlier call skips logon; a response without a key clears it.
            for (int tryCount = 0; tryCount < 9; tryCount++)
            {
                if (!(m_QRZ_SessionKey.Length > 0))
                    m_QRZ_SessionKey = QRZ_GetSessionKey(ref theLogonResult,
                        ref theLogonResponse, theQRZ_Userid, theQRZ_Password);
                else
                {
                    break;
                }
            }

            // If every attempt came back without a key, no data query is sent and APP_Error is
            // returned.
            if (!(m_QRZ_SessionKey.Length > 0))
            {
                theErrorCode = AppErrorCode.APP_Error;
                return theErrorCode;
            }

            string theURL = QRZ_CreateQuery(theCallsign, c_QRZ_CallsignQuery, m_QRZ_SessionKey);

            theCallsignResponse = new XmlDocument();
            theErrorCode = XML_Load(ref theCallsignResponse, theURL, m_ProxyServer);
            // A successful callsign load replaces the cached key with the Key in that response,
            // which is "" if the response holds none. The DXCC and bio queries below use that
            // value, and an empty cache sends the next call through logon.
            if (theErrorCode == AppErrorCode.APP_OK)
                m_QRZ_SessionKey = XML_GetDescendantValue(ref theCallsignResponse, "Key", true);

            theURL = QRZ_CreateQuery(theCallsign, c_QRZ_DXCC_Query, m_QRZ_SessionKey);

            the_DXCC_Response = new XmlDocument();
            theErrorCode = XML_Load(ref the_DXCC_Response, theURL, m_ProxyServer);

            theURL = QRZ_CreateQuery(theCallsign, c_QRZ_BioQuery, m_QRZ_SessionKey);

            theBioResponse = new XmlDocument();
            theErrorCode = XML_Load(ref theBioResponse, theURL, m_ProxyServer);

            // Only the bio load's code is returned. The codes from the callsign and DXCC loads are
            // overwritten before this point.
            return theErrorCode;
        }

        /// <summary>
        /// Builds a data query from the configured base, the key field, the query type and the
        /// callsign. For key K, type callsign= and call X, the URL ends with s=K;callsign=X.
        /// Neither value is escaped.
        /// </summary>
        public static string QRZ_CreateQuery(string theCallsign, string theQueryType, string theSessionKey)
        {
            string theURL;

            theURL = Globals.ConfigFile.GetParameter("QRZ", "QRZ.URL.XML_QUERY", true) +
                c_QRZ_KeyParm + theSessionKey +
                ";" + theQueryType + theCallsign;

            return theURL;
        }

        /// <summary>
        /// Logs on if needed, runs one callsign query and appends each known field of the response
        /// as a labelled line. It returns APP_Error_Exception only when the load reports an
        /// exception, and APP_OK otherwise.
        /// </summary>
        public static AppErrorCode QRZ_CallsignQuery(ref string theResult, string theCallsign, string theUserID = "", string thePassword = "")
        {
            string theQRZ_Userid;
            if (!(theUserID.Length > 0))
            {
                theQRZ_Userid = Globals.ConfigFile.GetParameter("QRZ", "QRZ.USERID", true);
            }
            else
            {
                theQRZ_Userid = theUserID;
            }

            string theQRZ_Password;
            if (!(thePassword.Length > 0))
                theQRZ_Password = Globals.ConfigFile.GetParameter("QRZ", "QRZ.PASSWORD", true);
            else
                theQRZ_Password = thePassword;

            // The same cached-key retry as in the other overload: up to nine logons, skipped as
            // soon as a key is held.
            for (int tryCount = 0; tryCount < 9; tryCount++)
            {
                if (!(m_QRZ_SessionKey.Length > 0))
                    m_QRZ_SessionKey = QRZ_GetSessionKey(ref theResult, theQRZ_Userid, theQRZ_Password);
                else 
                {
                    break;
                }
            }

            XmlDocument CallsignResponse;
            XmlNode theXmlNode;
            string ElementText;

            string theURL = QRZ_CreateQuery(theCallsign, c_QRZ_CallsignQuery, m_QRZ_SessionKey);

            CallsignResponse = new XmlDocument();
            AppErrorCode theErrorCode = XML_Load(ref CallsignResponse, theURL, m_ProxyServer);
            if (theErrorCode == AppErrorCode.APP_Error_Exception)
            {
                theResult = theResult + "Exception Occurred Retrieving QRZ Callsign Info\r\n";
                return theErrorCode;
            }

            if (m_XML_Document == null)
                m_XML_Document = new XmlDocument();

            // As with logon, the working document and m_QRZ_CallsignResponse receive the response
            // before the namespace rewrite.
            m_XML_Document.LoadXml(CallsignResponse.OuterXml);

            if (m_QRZ_CallsignResponse == null)
                m_QRZ_CallsignResponse = new XmlDocument();
            m_QRZ_CallsignResponse.LoadXml(CallsignResponse.OuterXml);

            CallsignResponse.LoadXml(XmlnsReplace(CallsignResponse.OuterXml, "qrz"));
            theXmlNode = CallsignResponse.DocumentElement;

            theResult = theResult + "CALLSIGN QUERY:\r\n";
            ElementText = XML_GetElementText(ref theXmlNode, "descendant::Key");
            theResult = theResult + String.Format("Logon Key={0}\r\n", ElementText);
            // The Key in each callsign response becomes the cached key directly. A response
            // without one empties the cache, and the next call logs on again.
            m_QRZ_SessionKey = ElementText;

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::Error");
            theResult = theResult + String.Format("Error={0}\r\n", ElementText);

            // Each lookup takes the first element of that name anywhere below the root, in
            // document order, and prints "" when there is none. The labels are fixed text and play
            // no part in the lookup.
            ElementText = XML_GetElementText(ref theXmlNode, "descendant::call");
            theResult = theResult + String.Format("Call={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::aliases");
            theResult = theResult + String.Format("Aliases={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::dxcc");
            theResult = theResult + String.Format("DXCC={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::fname");
            theResult = theResult + String.Format("First Name={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::name");
            theResult = theResult + String.Format("Last Name={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::addr1");
            theResult = theResult + String.Format("Address={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::addr2");
            theResult = theResult + String.Format("City={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::state");
            theResult = theResult + String.Format("State={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::zip");
            theResult = theResult + String.Format("ZIP={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::country");
            theResult = theResult + String.Format("Country={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::ccode");
            theResult = theResult + String.Format("Country Code={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::lat");
            theResult = theResult + String.Format("Latitude={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::lon");
            theResult = theResult + String.Format("Longitude={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::grid");
            theResult = theResult + String.Format("Grid={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::county");
            theResult = theResult + String.Format("County={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::fips");
            theResult = theResult + String.Format("FIPS={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::land");
            theResult = theResult + String.Format("Land={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::efdate");
            theResult = theResult + String.Format("Effective Date={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::expdate");
            theResult = theResult + String.Format("Expire Date={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::p_call");
            theResult = theResult + String.Format("P Call={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::class");
            theResult = theResult + String.Format("Class={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::codes");
            theResult = theResult + String.Format("Codes={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::qslmgr");
            theResult = theResult + String.Format("QSL MGR={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::email");
            theResult = theResult + String.Format("EMAIL={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::url");
            theResult = theResult + String.Format("URL={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::u_views");
            theResult = theResult + String.Format("Views={0}\r\n", ElementText);

            // This is the bio element inside the callsign response, not the separate bio query of
            // the other overload. Its InnerXml is printed as it is, markup included.
            ElementText = XML_GetElementText(ref theXmlNode, "descendant::bio");
            theResult = theResult + String.Format("BIO={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::image");
            theResult = theResult + String.Format("Image={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::serial");
            theResult = theResult + String.Format("Serial={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::moddate");
            theResult = theResult + String.Format("Mod Date={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::MSA");
            theResult = theResult + String.Format("MSA={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::AreaCode");
            theResult = theResult + String.Format("Tel Area Code={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::TimeZone");
            theResult = theResult + String.Format("Time Zone={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::GMTOffset");
            theResult = theResult + String.Format("GMT Offset={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::DST");
            theResult = theResult + String.Format("DST={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::eqsl");
            theResult = theResult + String.Format("eQSL?={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::mqsl");
            theResult = theResult + String.Format("Paper QSL?={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::lotw");
            theResult = theResult + String.Format("LoTW?={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::cqzone");
            theResult = theResult + String.Format("CQ Zone={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::ituzone");
            theResult = theResult + String.Format("ITU Zone={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::iota");
            theResult = theResult + String.Format("IOTA={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::geoloc");
            theResult = theResult + String.Format("Source of Data={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::born");
            theResult = theResult + String.Format("Born={0}\r\n", ElementText);

            ElementText = XML_GetElementText(ref theXmlNode, "descendant::user");
            theResult = theResult + String.Format("QRZ Manager={0}\r\n", ElementText);

            // APP_OK is returned whatever the lookups found.
            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Replaces any table already held with a new XmlConfigFile. Create receives the chosen
        /// file name, or no argument when the dialog is cancelled. Both paths return APP_OK and
        /// write nothing to theResult.
        /// </summary>
        public AppErrorCode Parameters_CreateTable(ref string theResult)
        {
            string filenameString;
            SaveFileDialog FileDialog = new SaveFileDialog();
            FileDialog.RestoreDirectory = true;
            FileDialog.Title = "Save File: XML Config File";
            FileDialog.Filter = "XML Files | *.xml";

            if (FileDialog.ShowDialog() == DialogResult.OK)
            {
                filenameString = FileDialog.FileName;

                m_ParameterTable = new XmlConfigFile();
                m_ParameterTable.Create(filenameString);
            }
            else
            {
                m_ParameterTable = new XmlConfigFile();
                m_ParameterTable.Create();
            }

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// When no table is held, loads one from a config file chosen in an open dialog, returning
        /// APP_Error_NoDocument on cancel. It then appends one section and key with the value
        /// GetParameter returns.
        /// </summary>
        public AppErrorCode Parameters_Get(ref string theResult)
        {
            string sectionString = "";
            string parameterString = "";

            if (m_ParameterTable == null)
            {
                string filenameString;
                OpenFileDialog FileDialog = new OpenFileDialog();
                FileDialog.CheckFileExists = true;
                FileDialog.CheckPathExists = true;
                FileDialog.InitialDirectory = Globals.ConfigFileDirectory;
                FileDialog.RestoreDirectory = true;
                FileDialog.Title = "Open File: XML Config File";
                FileDialog.Filter = "XML Files | *.xml";

                if (FileDialog.ShowDialog() == DialogResult.OK)
                {
                    filenameString = FileDialog.FileName;

                    m_ParameterTable = new XmlConfigFile(filenameString);
                    m_ParameterTable.Load();
                }
                else
                {
                    return AppErrorCode.APP_Error_NoDocument;
                }
            }

            string theSection, theKey, theValue;

            theSection = sectionString;

            theKey = parameterString;

            theResult = theResult + String.Format("Section={0}, Parameter={1}\r\n", theSection, theKey);
            theValue = m_ParameterTable.GetParameter(theSection, theKey);
            theResult = theResult + String.Format("Value={0}\r\n", theValue);

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Sets one value in the held table. When none is held, it first loads a table from a file
        /// chosen in a save dialog, which, unlike the open dialogs here, does not require the file
        /// to exist. It appends the section, key and value it passes to SetParameter.
        /// </summary>
        public AppErrorCode Parameters_Set(ref string theResult)
        {
            string sectionString = "";
            string parameterString = "";
            string valueString = "";

            if (m_ParameterTable == null)
            {
                string filenameString;
                SaveFileDialog FileDialog = new SaveFileDialog();
                FileDialog.RestoreDirectory = true;
                FileDialog.Title = "Save File: XML Config File";
                FileDialog.Filter = "XML Files | *.xml";

                if (FileDialog.ShowDialog() == DialogResult.OK)
                {
                    filenameString = FileDialog.FileName;

                    m_ParameterTable = new XmlConfigFile(filenameString);
                    m_ParameterTable.Load();
                }
                else
                {
                    return AppErrorCode.APP_Error_NoDocument;
                }
            }

            string theSection, theKey;
            string theValue;

            theSection = sectionString;

            theKey = parameterString;

            theValue = valueString;

            theResult = theResult + String.Format("Section={0}, Parameter={1}, Value={2}\r\n", theSection, theKey, theValue);
            m_ParameterTable.SetParameter(theSection, theKey, theValue);

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Loads the held table from its file, first choosing a file and setting Filename when no
        /// table is held. With a table already held, no dialog appears and the table is reloaded
        /// from the file it already names.
        /// </summary>
        public AppErrorCode Parameters_LoadTable(ref string theResult)
        {
            if (null == m_ParameterTable)
            {
                string filenameString;
                OpenFileDialog FileDialog = new OpenFileDialog();
                FileDialog.CheckFileExists = true;
                FileDialog.CheckPathExists = true;
                FileDialog.RestoreDirectory = true;
                FileDialog.Title = "Open File: XML Config File";
                FileDialog.Filter = "XML Files | *.xml";

                if (FileDialog.ShowDialog() == DialogResult.OK)
                {
                    filenameString = FileDialog.FileName;

                    m_ParameterTable = new XmlConfigFile();
                    m_ParameterTable.Filename = filenameString;
                }
                else
                {
                    return AppErrorCode.APP_Error_NoDocument;
                }
            }

            m_ParameterTable.Load();

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Saves the held table and returns APP_OK, or returns APP_Error_NoDocument when no table
        /// is held.
        /// </summary>
        public AppErrorCode Parameters_SaveTable(ref string theResult)
        {
            if (m_ParameterTable != null)
            {
                m_ParameterTable.Save();
                return AppErrorCode.APP_OK;
            }

            return AppErrorCode.APP_Error_NoDocument;
        }

        /// <summary>
        /// Replaces theResult with a numbered list of the held table's section names, one per line,
        /// as Section[0]=name. m_ParameterTable has to be set first, for instance by
        /// Parameters_LoadTable.
        /// </summary>
        public AppErrorCode Parameters_GetSections(ref string theResult)
        {
            string[] stringArray;
            string stringLine;
            int stringLoc;

            stringArray = m_ParameterTable.GetSections();
            theResult = "Section List:\r\n";
            // The loop stops at the first null entry and does no length check, so it relies on
            // GetSections returning an array with a null after the last name.
            for (stringLoc = 0; null != (stringLine = stringArray[stringLoc]); stringLoc++)
            {
                theResult = theResult + String.Format("Section[{0}]={1}\r\n",
                    stringLoc, stringLine);
            }

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Lists the keys of one section the same way, replacing theResult. It has the same
        /// requirement as Parameters_GetSections: a held table and an array that ends with a null.
        /// </summary>
        public AppErrorCode Parameters_GetKeys(ref string theResult)
        {
            string sectionString = "";

            string theSection = sectionString;
            theResult = String.Format("Key List for Section={0}:\r\n", theSection);
            string[] stringArray = m_ParameterTable.GetKeys(theSection);
            string stringLine;
            int stringLoc;
            for (stringLoc = 0; null != (stringLine = stringArray[stringLoc]); stringLoc++)
            {
                theResult = theResult + String.Format("Key[{0}]={1}\r\n",
                    stringLoc, stringLine);
            }

            return AppErrorCode.APP_OK;
        }

        /// <summary>
        /// Appends one line per parameter by walking the table's cursor: GetFirstParameter starts
        /// it, and the loop runs while GetNextParameter returns true. An empty section, key or
        /// value is reported as a message instead of a line. With no table held it returns APP_OK
        /// and adds nothing.
        /// </summary>
        public AppErrorCode Parameters_ListConfig(ref string theResult)
        {
            string currentSection, currentKey, currentValue;

            if (m_ParameterTable == null)
                return AppErrorCode.APP_OK;
            
            if (m_ParameterTable.GetFirstParameter()) do {
                currentSection = m_ParameterTable.GetCurrentSection();
                currentKey = m_ParameterTable.GetCurrentKey();
                currentValue = m_ParameterTable.GetCurrentValue();

                // The checks run in order, so an empty section is reported before an empty key,
                // and an empty key before an empty value.
                if (!(currentSection.Length > 0))
                    theResult = theResult + "Config File Empty\r\n";
                else if (!(currentKey.Length > 0))
                    theResult = theResult + "Section Empty\r\n";
                else if (!(currentValue.Length > 0))
                    theResult = theResult + "Value Not Available\r\n";
                else
                    theResult = theResult + String.Format("Section={0}, Key={1}, Value={2}\r\n", 
                        currentSection, currentKey, currentValue);
            } while (m_ParameterTable.GetNextParameter());

            return AppErrorCode.APP_OK;
        }
    }
}
