using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// TCPIP Code contains utility function that can be used from any TCIP programs.
    /// </summary>
    public class TCPIP
    {
        //==========================================================================
        // Utility Routines
        //==========================================================================

        /// <summary>
        /// Return the IP_Address for a broadcast on the given IP_Address/NetMask.
        /// </summary>
        static public IPAddress GetIPv4_BroadcastAddress(IPAddress theIPAddress)
        {
            IPAddress ip_Address;

            // Return Broadcast if theIPAddress is null
            if (null == theIPAddress) return IPAddress.Broadcast;
            // Only the first octet picks the result, so the host part is assumed to follow
            // classful rules; any subnet mask in use is ignored.
            byte Octet = theIPAddress.GetAddressBytes()[0];

            if (Octet < 128) //class A network
                ip_Address = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", 
                    theIPAddress.GetAddressBytes()[0], 255, 255, 255));
            else if (Octet < 192) // class B network
                ip_Address = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}",
                    theIPAddress.GetAddressBytes()[0], theIPAddress.GetAddressBytes()[1], 255, 255));
            else if (Octet < 224) // clas c 
                ip_Address = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}",
                    theIPAddress.GetAddressBytes()[0], theIPAddress.GetAddressBytes()[1], theIPAddress.GetAddressBytes()[2], 255));
            else 
                ip_Address = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}",
                    theIPAddress.GetAddressBytes()[0], theIPAddress.GetAddressBytes()[1], theIPAddress.GetAddressBytes()[2], theIPAddress.GetAddressBytes()[3]));
            
            // For first octets 224 and above the address comes back unchanged.
            return ip_Address;
        }

        //==========================================================================
        // returns IP Address for Device Computer
        //==========================================================================
        /// <summary>
        /// Get Primary IPv$ IP Address
        /// </summary>
        /// <returns></returns>
        static public IPAddress GetPrimaryIPv4_IP_Address()
        {
            string       strHostName;
            IPAddress[]  IPArray;
            IPAddress    theAddress, thePrimaryAddress;
            byte[]       Bytes;
            AddressFamily addrFamily;

            strHostName = System.Net.Dns.GetHostName();
            IPArray = System.Net.Dns.GetHostAddresses(strHostName);
            
            // Loop through the Array to An IPv$ address on our LAN.
            // Any 192.168.1.X,202... associated with My ISP is not valid.
            thePrimaryAddress = null;
            // The loop keeps going after a match, so the last IPv4 address with a last octet above
            // 1 wins. If no address has one, the first IPv4 address found is kept.
            foreach (IPAddress IPA in IPArray)
            {
                theAddress = IPA;
                Bytes = theAddress.GetAddressBytes();
                addrFamily = theAddress.AddressFamily;
                if (addrFamily == AddressFamily.InterNetwork) 
                {   // IPv4 Address
                    if (thePrimaryAddress == null)
                    {
                        thePrimaryAddress = theAddress; // This primary is DHCP
                    }
                    // This skips x.x.x.0 and x.x.x.1 whenever a later IPv4 address can replace
                    // them. Bytes has 4 entries here because the family check above has already
                    // passed.
                    if (Bytes[3] > 1)
                    {  
                        thePrimaryAddress = theAddress; // Primary is DHCP + N , Better ..
                    }
                }
            }
            
            // This is null when the host name resolves to no IPv4 address.
            return thePrimaryAddress;
        }


        //==========================================================================
        // returns IP Address for Device Computer
        //==========================================================================
        /// <summary>
        /// Get Primary IPv6 IP Address
        /// </summary>
        /// <returns></returns>
        static public IPAddress GetPrimaryIPv6_IP_Address()
        {
            string strHostName;
            IPAddress[]  IPArray;
            IPAddress    theAddress, thePrimaryAddress;
            byte[]       Bytes;
            AddressFamily addrFamily;

            strHostName = System.Net.Dns.GetHostName();
            IPArray = System.Net.Dns.GetHostAddresses(strHostName);
            
            // Loop through the Array to An IPv6 address on our LAN.
            thePrimaryAddress = null;
            foreach (IPAddress IPA in IPArray)
            {
                theAddress = IPA;
                Bytes = theAddress.GetAddressBytes();
                addrFamily = theAddress.AddressFamily;
                // Unlike the IPv4 version, the first IPv6 address in resolver order is kept;
                // link-local and other scopes are not told apart.
                if (addrFamily == AddressFamily.InterNetworkV6) 
                {   // IPv6 Address
                    if (thePrimaryAddress == null)
                    {
                        thePrimaryAddress = theAddress; // This primary is DHCP
                    }
                }
            }
            
            // This is null when there is no IPv6 address.
            return thePrimaryAddress;
        }

        //============================================================
        // Show_IP_Status
        //============================================================
        /// <summary>
        /// Show_IP_Status
        /// </summary>
        /// <param name="theIP_Status"></param>
        /// <returns></returns>
        public static string Show_IP_Status(IP_Status theIP_Status)
        {
            string IPStatus;
            switch (theIP_Status)
            {
                case IP_Status.IP_Inactive: IPStatus = "Inactive";      break;
                case IP_Status.IP_UDP_Active: IPStatus = "UDP Active";  break;
                case IP_Status.IP_TCP_Active: IPStatus = "TCP Active";  break;
                case IP_Status.IP_TCP_Connected: IPStatus = "TCP Connected";  break;
                case IP_Status.IP_Error: IPStatus = "IP Error";         break;
                case IP_Status.IP_Unknown: IPStatus = "Unknown";        break;
                // Any IP_Status value not listed above, including one added later, shows as
                // "ERROR".
                default: IPStatus = "ERROR"; break;
            }
            return (IPStatus);
        }

        /// <summary>
        /// A packet of at least 12 bytes whose second byte is zero is treated as the older format,
        /// and its first 12 bytes are dropped as a header. A shorter packet is shown whole. A
        /// length of zero returns an empty string without reading the buffer.
        /// </summary>
        public static string DisplayRawPacket(ref byte[] theBuffer, int theBufferLength)
        {
            // Show Packet segment after DN
            // Used to display received packets in ListBox

            string theText;

            if (theBufferLength > 0)
            {
                if (theBufferLength >= 12 && theBuffer[1] == 0) // Older Packets 
                    theText = Encoding.UTF8.GetString(theBuffer, 12, theBufferLength - 12);
                else // Newer Packets
                    theText = Encoding.UTF8.GetString(theBuffer, 0, theBufferLength);
            }
            else
            {
                theText = "";
            }

            return (theText);
        }




        //============================================================
        // Convert To Hex
        //============================================================
        /// <summary>
        /// Convert To Hex
        /// </summary>
        /// <param name="theByte"></param>
        /// <returns></returns>
        public static string ConvertToHex(byte theByte)
        {
            int h1, h2;

            string theHex = "";
            // The high nibble picks the first digit and the low nibble the second; 0xA7 gives
            // "A7".
            h1 = (theByte & 0xf0) >> 4;
            h2 = (theByte & 0x0f) >> 0;
            theHex += "0123456789ABCDEF".Substring(h1, 1);
            theHex += "0123456789ABCDEF".Substring(h2, 1);
            return theHex;
        }

        /// <summary>
        /// Each char is cast to a byte, so only the low 8 bits of a UTF-16 code unit survive. 'A'
        /// gives "41", but U+0141 also gives "41".
        /// </summary>
        public static string ConvertToHex(string theString)
        {
            string hexValue = "";
            byte byteValue;
            for (int i = 0; i < theString.Length; i++)
            {
                byteValue = (byte)theString[i];
                hexValue += ConvertToHex(byteValue);

            }
            return hexValue;
        }

        /// <summary>
        /// Build String shoing status fo a given Socket
        /// </summary>
        /// <param name="theSocket"></param>
        /// <returns></returns>
        public string ShowSocketStatus(Socket theSocket)
        {
            string theStatus = "IP Status =";
            if (theSocket != null)
            {
                theStatus = theStatus + " " + theSocket.SocketType.ToString();
                theStatus = theStatus + " " + theSocket.ProtocolType.ToString();
                if (theSocket.Connected)
                    theStatus += " Conn ";
                else theStatus += " Disc ";
            }
            return theStatus;
        }

        /// <summary>
        /// The output depends on the DataGram constructor's parsing of the buffer.
        /// </summary>
        public static string DisplayDataGram(ref byte[] theReceiveBuffer)
        {
            DataGram theDataGram = new DataGram(theReceiveBuffer);
            string theText = string.Format("Command={0}, Name={1}, Message={2}\r\n",
                      theDataGram.m_Command, theDataGram.m_Name, theDataGram.m_Message);
            return theText;
        }

        /// <summary>
        /// This returns the prefix of the buffer up to and including the end tag of the first
        /// element after the XML declaration. For "&lt;?xml
        /// ...?&gt;&lt;contactinfo&gt;...&lt;/contactinfo&gt;junk" the trailing junk is dropped. An
        /// empty string comes back if any marker is missing.
        /// </summary>
        public static string DisplayN1MM(ref byte[] theBuffer)
        {
            // Buffer 

            /*
00	<?xml version="1.0" encoding="utf-8"?>
63	<contactinfo> 
124   <app>N1MM</app> 
163   <StationName></StationName> 
203   <contestname>CQ-WW-CW</contestname> 
236   <contestnr>20</contestnr> 
264   <timestamp>2021-09-01 16:00:03</timestamp> 
305   <mycall></mycall> 
328   <band>3.5</band> 
371   <rxfreq>3502250</rxfreq> 
409   <txfreq>3502250</txfreq> 
447   <operator></operator> 
469   <mode>CW</mode> 
496   <call></call> 
521   <countryprefix>K</countryprefix> 
554   <wpxprefix></wpxprefix> 
588   <stationprefix></stationprefix> 
627   <continent>NA</continent> 
656   <snt>S</snt> 
677   <sntnr>0</sntnr> 
694   <rcv>S</rcv> 
715   <rcvnr>0</rcvnr> 
734   <gridsquare></gridsquare> 
757   <exchange1></exchange1> 
785   <section></section> 
808   <comment></comment> 
830   <qth></qth> 
850   <name></name> 
871   <misctext></misctext> 
895   <ze></ze> 
912   <p_sect></p_sect> 
936   <p_ssb></p_ssb> 
960   <p_ph></p_ph> 
985   <p_rtty></p_rtty> 
1011  <p_cw></p_cw> 
1035  <p_dg></p_dg> 
1059  <p_m></p_m> 
1082  <p_q></p_q> 
1105	<p_b></p_b> 
1126	<points>3</points> 
1151	<RadioNr>1</RadioNr> 
1177	<IsRunQSO>1</IsRunQSO> 
1226	<Run1Run2>1</Run1Run2> 
1277	<IsMultiplier1>0</IsMultiplier1> 
1308	<IsMultiplier2>0</IsMultiplier2> 
1329	<IsMultiplier3>0</IsMultiplier3> 
1350	<ContactType>SearchPounceQSO</ContactType> 
1396	<RadioInterfaced>1</RadioInterfaced> 
1425	<NetworkedCompNr>0</NetworkedCompNr> 
1453	<IsOriginal>True</IsOriginal> 
1484	<NetBiosName></NetBiosName> 
1516	<IsClaimedQso>True</IsClaimedQso> 
1548	<ID>6101dbbacb9c4214b54a914e1c276712</ID> 
1597	<IsRunToBeExchanged>False</IsRunToBeExchanged> 
1639	<IsClaimedMult1>False</IsClaimedMult1> 
1671	<IsClaimedMult2>False</IsClaimedMult2> 
1703	<QTCId>00000000000000000000000000000000</QTCId> 
1753	<ContactInfo> 
1770	<band>3.5</band> 
1793	<contestname>CQ-WW-CW</contestname> 
1826	<contestnr>20</contestnr> 
1854	<countryprefix>K</countryprefix> 
1887	<CountryName></CountryName> 
1921	<Continent>NA</Continent> 
1950	<call></call> 
1975	<comment></comment> 
1997	<gridsquare></gridsquare> 
2020	<IsMultiplier1>0</IsMultiplier1> 
2051	<IsMultiplier2>0</IsMultiplier2> 
2072	<IsMultiplier3>0</IsMultiplier3> 
2093	<IsOriginal>True</IsOriginal> 
2124	<IsRunQSO>1</IsRunQSO> 
2173	<mode>CW</mode> 
2200	<mycall></mycall> 
2223	<exchange1></exchange1> 
2251	<name></name> 
2272	<NetBiosName></NetBiosName> 
2304	<NetworkedCompNr>0</NetworkedCompNr> 
2332	<operator></operator> 
2354	<owncall></owncall> 
2377	<OwnName></OwnName> 
2401	<OwnQth></OwnQth> 
2425	<points>3</points> 
2450	<p_ssb> 
2464	<p_sect> 
2478	<p_cw>9</p_cw> 
2493	<p_dg> 
2506	<p_m> 
2518	<p_q>1</p_q> 
2531	<p_ph> 
2544	<p_rtty> 
2559	<p_b> 
2571	<prec></prec> 
2591	<gridLocator></gridLocator> 
2617	<ZE>0</ZE> 
2628	<QSOPoints>3</QSOPoints> 
2651	<QTH></QTH> 
2668	<RadioInterfaced>1</RadioInterfaced> 
2697	<RadioNr>1</RadioNr> 
2716	<RcvNr>0</RcvNr> 
2733	<rcv>S</rcv> 
2749	<section></section> 
2768	<snt>S</snt> 
2783	<SntNr>0</SntNr> 
2799	<sntNr>0</sntNr> 
2815	<stationPrefix></stationPrefix> 
2847	<timestamp>2021 -09-01 16:00:03</timestamp> 
2884	<txFreq>3502250</txFreq> 
2905	<wpxPrefix></wpxPrefix> 
2931	<rxfreq>3502250</rxfreq> 
2953	<utctimestamp>2021 -09-01 16:00:03</utctimestamp> 
2994	<RunToBeExchanged>false</RunToBeExchanged> 
3030	<spotted>false</spotted> 
3052	<ID>6101dbbacb9c4214b54a914e1c276712</ID> 
3093  </ContactInfo> 
</contactinfo> 

         */


            string theRecord = "";
            string theString;
            string firstTag, lastTag;

            // The whole buffer is decoded, so trailing bytes after the record are included until
            // the closing tag is found.
            theString = Encoding.UTF8.GetString(theBuffer, 0, theBuffer.Length);
            int strIndex = 0;
            firstTag = "<?";
            strIndex = theString.IndexOf(firstTag, strIndex);
            if (strIndex < 0) return theRecord;
            strIndex += firstTag.Length;

            lastTag = "?>";
            strIndex = theString.IndexOf(lastTag, strIndex);
            if (strIndex < 0) return theRecord;
            strIndex += lastTag.Length;


            firstTag = "<";
            // The first '<' after the declaration must open the root element; whitespace before it
            // is allowed.
            strIndex = theString.IndexOf(firstTag, strIndex);
            if (strIndex < 0) return theRecord;
            int strStart = strIndex;
            strIndex += firstTag.Length;

            lastTag = ">";
            strIndex = theString.IndexOf(lastTag, strIndex);
            if (strIndex < 0) return theRecord;
            strIndex += lastTag.Length;

            // innerTag is the full opening tag, e.g. "<contactinfo>". If the tag had attributes,
            // "</contactinfo a=..>" would never be found and the method would return empty.
            string innerTag = theString.Substring(strStart, strIndex - strStart);
            // "<contactinfo>" becomes "</contactinfo>". Matching is case-sensitive, so the nested
            // "<ContactInfo>" record is not mistaken for the end.
            string modTag = innerTag.Substring(0, 1) + @"/" + innerTag.Substring(1);

            lastTag = modTag;
            strIndex = theString.IndexOf(lastTag, strIndex);
            if (strIndex < 0) return theRecord;
            strIndex += lastTag.Length;

            // The slice starts at 0, so the XML declaration and any bytes before it are kept.
            theRecord = theString.Substring(0, strIndex);
            return theRecord;
        }


    }// class TCPIP
}
