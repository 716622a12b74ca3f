/*
 * Tests the UDP receiver and sender, the TCP server and client, the IP settings dialog and the
 * TCPIP helper functions over loopback. Links run on ports taken from WorkingFolder.FreePort.
 * Their callbacks and notify routines feed blocking queues that are drained with a timeout, so a
 * missing message fails instead of hanging. Some checks bind a port again after Stop to show it
 * was released, and the TCP test counts exceptions left unhandled on link threads.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DRADAVAN;
using Xunit;

namespace ObneVia.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// A complete XML contact record with CRLF line ends. It is sent as a datagram and also
        /// used to check that record extraction drops trailing bytes.
        /// </summary>
        private const string c_ContactInfo = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<contactinfo>\r\n  <app>N1MM</app>\r\n  <call>K1ABC</call>\r\n"
                                           + "  <ContactInfo><band>3.5</band></ContactInfo>\r\n</contactinfo>\r\n";

        /// <summary>
        /// Waits up to theMilliseconds (5 s by default) for the next queued string. On timeout it
        /// returns null, which then fails the equality check that follows.
        /// </summary>
        private static string Take(BlockingCollection<string> theQueue, int theMilliseconds = 5000)
        {
            string aText;
            return theQueue.TryTake(out aText, theMilliseconds) ? aText : null;
        }

        [Fact]
        public void UdpReceiverHandsEveryDatagramToItsRoutineUntilStopped()
        {
            int aPort = WorkingFolder.FreePort();
            var aReceived = new BlockingCollection<string>();
            // The routine records the name of the thread calling it. The expected text shows that
            // thread is named UDP Listen Port plus the port number.
            var aReceiver = new UDP_RCVR("127.0.0.1", aPort, theText => aReceived.Add(Thread.CurrentThread.Name + ": " + theText));
            aReceiver.Start();
            Assert.Equal(IP_Status.IP_UDP_Active, aReceiver.IPStatus);

            using (var aPeer = new UdpClient())
            {
                byte[] aRecord = Encoding.UTF8.GetBytes(c_ContactInfo);
                aPeer.Send(aRecord, aRecord.Length, "127.0.0.1", aPort);
                // The bytes 65 and 66 are ASCII for AB and must arrive as a second, separate call.
                aPeer.Send(new byte[] { 65, 66 }, 2, "127.0.0.1", aPort);
            }
            Assert.Equal("UDP Listen Port " + aPort + ": " + c_ContactInfo, Take(aReceived));
            Assert.Equal("UDP Listen Port " + aPort + ": AB", Take(aReceived));

            aReceiver.Stop();
            Assert.Equal(IP_Status.IP_Inactive, aReceiver.IPStatus);
            // Binding a new UdpClient to the same port throws SocketException if the stopped
            // receiver still holds it, so this line proves the port was freed.
            new UdpClient(new IPEndPoint(IPAddress.Loopback, aPort)).Close();

            // Stop comes before the datagrams still waiting; a receiver without a routine frees its port.
            var aSlow = new UDP_RCVR("127.0.0.1", aPort, theText => { aReceived.Add(theText); Thread.Sleep(20); });
            aSlow.Start();
            using (var aPeer = new UdpClient())
                for (int i = 0; i < 200; i++)
                    aPeer.Send(new byte[] { 65, 66 }, 2, "127.0.0.1", aPort);
            // Waiting for the first delivery makes sure the receiver is busy in its slow routine
            // when Stop is called.
            Take(aReceived);
            var aWatch = System.Diagnostics.Stopwatch.StartNew();
            aSlow.Stop();
            // At 20 ms per datagram, the 200 sends would take about 4 s to drain. Returning within
            // 1 s shows that Stop does not wait for the queue.
            Assert.InRange(aWatch.ElapsedMilliseconds, 0, 1000);
            var aNoRoutine = new UDP_RCVR("127.0.0.1", aPort, null);
            aNoRoutine.Start();
            using (var aPeer = new UdpClient())
                aPeer.Send(new byte[] { 65, 66 }, 2, "127.0.0.1", aPort);
            Thread.Sleep(500);
            Assert.Equal(IP_Status.IP_Inactive, aNoRoutine.IPStatus);
            using (var aCheck = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // ReuseAddress is turned off, so the bind succeeds only if no other socket still
                // holds the port.
                aCheck.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
                aCheck.Bind(new IPEndPoint(IPAddress.Loopback, aPort));
            }

            // A host name that cannot be resolved makes Start set IP_Error.
            var aBadAddress = new UDP_RCVR("no.such.address", aPort, null);
            aBadAddress.Start();
            Assert.Equal(IP_Status.IP_Error, aBadAddress.IPStatus);
        }

        [Fact]
        public void UdpSenderReachesTheReceiverUntilStopped()
        {
            int aPort = WorkingFolder.FreePort();
            using (var aPeer = new UdpClient(new IPEndPoint(IPAddress.Loopback, aPort)))
            {
                // The 5 s receive timeout turns a lost datagram into a SocketException rather than
                // a hang.
                aPeer.Client.ReceiveTimeout = 5000;
                var aRemote = new IPEndPoint(IPAddress.Any, 0);
                var aSender = new UDP_XMTR("127.0.0.1", aPort);
                aSender.Start();
                aSender.Send("CQ TEST");
                Assert.Equal("CQ TEST", Encoding.UTF8.GetString(aPeer.Receive(ref aRemote)));
                Thread.Sleep(200);
                aSender.Send("de K1ABC");
                Assert.Equal("de K1ABC", Encoding.UTF8.GetString(aPeer.Receive(ref aRemote)));
                Assert.Equal(IP_Status.IP_UDP_Active, aSender.IPStatus);

                aSender.Stop();
                aSender.Send("after stop");
                // Send is still called after Stop, but nothing may arrive, so Receive must time
                // out after 500 ms and throw.
                aPeer.Client.ReceiveTimeout = 500;
                Assert.Throws<SocketException>(() => aPeer.Receive(ref aRemote));
            }
        }

        [Fact]
        public void TcpServerAndClientExchangeTextAndNotify()
        {
            // A link thread that dies on Stop ends ObneVia.exe; the test host only reports it here.
            var aCrashes = new ConcurrentQueue<object>();
            // Collects exceptions that reach the AppDomain unhandled from any thread. The handler
            // is removed before the list is checked to be empty.
            UnhandledExceptionEventHandler aCrash = (theSender, theArgs) => aCrashes.Enqueue(theArgs.ExceptionObject);
            AppDomain.CurrentDomain.UnhandledException += aCrash;
            int aPort = WorkingFolder.FreePort();
            var aNotes = new BlockingCollection<string>();
            var aAtServer = new BlockingCollection<string>();
            var aAtClient = new BlockingCollection<string>();
            var aServer = new TCP_Server("127.0.0.1", aPort, aAtServer.Add);
            aServer.NotifyRoutine = () => aNotes.Add("server " + aServer.IPStatus + " " + aServer.Message);
            aServer.Start();
            // Starting the server gives two notes in no fixed order. Both must report
            // IP_TCP_Active, and one must be the Started message with the address and port.
            string[] aStarted = { Take(aNotes), Take(aNotes) };
            Assert.All(aStarted, theNote => Assert.StartsWith("server IP_TCP_Active", theNote));
            Assert.Contains("server IP_TCP_Active TCP Listen Port Started on IP=127.0.0.1, Port=" + aPort, aStarted);

            var aClient = new TCP_Client("127.0.0.1", aPort, aAtClient.Add);
            aClient.NotifyRoutine = () => aNotes.Add("client " + aClient.IPStatus + " " + aClient.Message);
            aClient.Start();
            // Connecting yields one note from the client and one from the server, in either order.
            string[] aConnected = { Take(aNotes), Take(aNotes) };
            Assert.Contains("client IP_TCP_Connected TCP Client Port Started on IP=127.0.0.1, Port=" + aPort, aConnected);
            Assert.Contains("server IP_TCP_Connected TCP Listen Port Connected on IP=127.0.0.1, Port=" + aPort, aConnected);

            aClient.Send("QRZ?");
            Assert.Equal("QRZ?", Take(aAtServer));
            aServer.Send("73");
            Assert.Equal("73", Take(aAtClient));

            aClient.Stop();
            // When the client stops, the server returns to IP_TCP_Active with a Disconnected
            // message, and the client reports IP_Inactive.
            string[] aStopped = { Take(aNotes), Take(aNotes) };
            Assert.Contains("server IP_TCP_Active TCP Listen Port Disconnected", aStopped);
            Assert.Contains(aStopped, theNote => theNote.StartsWith("client IP_Inactive"));

            aServer.Start();
            Take(aNotes);
            Take(aNotes);
            // A plain TcpClient is enough to connect. Stopping the server while that connection is
            // open must give a Stopped note with IP_Inactive.
            using (new TcpClient("127.0.0.1", aPort))
            {
                Assert.StartsWith("server IP_TCP_Connected", Take(aNotes));
                aServer.Stop();
                Assert.Equal("server IP_Inactive TCP Listen Port Stopped", Take(aNotes));
            }

            // Stop while the server waits for a client.
            aServer.Start();
            Take(aNotes);
            Take(aNotes);
            aServer.Stop();
            Assert.Equal("server IP_Inactive TCP Listen Port Stopped", Take(aNotes));
            // The pause gives any link thread that fails after Stop time to raise its exception
            // before the handler is removed.
            Thread.Sleep(500);
            AppDomain.CurrentDomain.UnhandledException -= aCrash;
            Assert.Empty(aCrashes);

            // FreePort gives a port with no listener, so Start reports IP_Error with the Server
            // Not Available prefix.
            var aLonely = new TCP_Client("127.0.0.1", WorkingFolder.FreePort(), null);
            aLonely.NotifyRoutine = () => aNotes.Add("lonely " + aLonely.IPStatus + " " + aLonely.Message);
            aLonely.Start();
            Assert.StartsWith("lonely IP_Error Server Not Available: ", Take(aNotes));

            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint. The
            // peer accepts and closes at once, so the client sees the other end drop after its
            // first note.
            var aPeer = new TcpListener(IPAddress.Loopback, 0);
            aPeer.Start();
            var aDropped = new TCP_Client("127.0.0.1", ((IPEndPoint)aPeer.LocalEndpoint).Port, null);
            aDropped.NotifyRoutine = () => aNotes.Add("dropped " + aDropped.IPStatus + " " + aDropped.Message);
            aDropped.Start();
            Take(aNotes);
            aPeer.AcceptTcpClient().Close();
            Assert.Equal("dropped IP_Inactive TCP Client Port Disconnected", Take(aNotes));
            aPeer.Stop();
        }

        [Fact]
        public void IpSettingsDialogFillsPresetsAndConfiguresTheLinks()
        {
            using (var aDialog = new Dialog_IP_Settings("1"))
            {
                aDialog.Show();
                Func<string, Control> aControl = theName => aDialog.Controls[theName];
                // Each preset button, paired with the address and port it must put in the dialog.
                var aExpected = new[] { Tuple.Create("B_N1MM", "0.0.0.0", 12060), Tuple.Create("B_ANY", "0.0.0.0", 8000),
                                        Tuple.Create("B_ALL", "255.255.255.255", 8000), Tuple.Create("B_LOCAL", "127.0.0.1", 8000) };
                foreach (var aPreset in aExpected)
                {
                    ((Button)aControl(aPreset.Item1)).PerformClick();
                    Assert.Equal(Tuple.Create(aPreset.Item1, aPreset.Item2, aPreset.Item3), Tuple.Create(aPreset.Item1, aDialog.IP_Address, aDialog.IP_Port));
                }
                ((Button)aControl("B_BCST")).PerformClick();
                // B_BCST fills in the broadcast address derived from the machine's primary IPv4
                // address.
                Assert.Equal(TCPIP.GetIPv4_BroadcastAddress(TCPIP.GetPrimaryIPv4_IP_Address()).ToString(), aDialog.IP_Address);

                aControl("CB_IP_Address").Text = "10.0.0.5";
                aControl("CB_IP_Port").Text = "7362";
                Assert.Equal("10.0.0.5:7362", aDialog.IP_Address + ":" + aDialog.IP_Port);
                Assert.Equal("Status=OK", aControl("L_Status").Text);
                aControl("CB_IP_Port").Text = "port";
                Assert.StartsWith("Status=Error: IP Address=port, ", aControl("L_Status").Text);
                // A port text that does not parse gives an error status, while IP_Port keeps the
                // last good value, 7362.
                Assert.Equal(7362, aDialog.IP_Port);
            }

            var aReceiver = new UDP_RCVR();
            WorkingFolder.OnDialog<Dialog_IP_Settings>(theDialog =>
            {
                ((Button)theDialog.Controls["B_N1MM"]).PerformClick();
                theDialog.B_OK.PerformClick();
            });
            Assert.Equal(0, aReceiver.Configure());
            Assert.Equal("0.0.0.0:12060", aReceiver.IPADDR + ":" + aReceiver.Port);

            var aSender = new UDP_XMTR();
            WorkingFolder.OnDialog<Dialog_IP_Settings>(theDialog =>
            {
                Assert.Equal("IP Settings XMTR", theDialog.Text);
                ((Button)theDialog.Controls["B_ALL"]).PerformClick();
                ((Button)theDialog.Controls["B_Cancel"]).PerformClick();
            });
            Assert.Equal(1, aSender.Configure());
            Assert.Equal("127.0.0.1:8001", aSender.IPADDR + ":" + aSender.Port);
        }

        [Fact]
        public void TcpipHelpersConvertAndCutPackets()
        {
            Assert.Equal("10.255.255.255", TCPIP.GetIPv4_BroadcastAddress(IPAddress.Parse("10.1.2.3")).ToString());
            Assert.Equal("172.16.255.255", TCPIP.GetIPv4_BroadcastAddress(IPAddress.Parse("172.16.1.2")).ToString());
            Assert.Equal("192.168.9.255", TCPIP.GetIPv4_BroadcastAddress(IPAddress.Parse("192.168.9.7")).ToString());
            Assert.Equal("230.1.2.3", TCPIP.GetIPv4_BroadcastAddress(IPAddress.Parse("230.1.2.3")).ToString());
            Assert.Equal(IPAddress.Broadcast, TCPIP.GetIPv4_BroadcastAddress(null));

            Assert.Equal("A7", TCPIP.ConvertToHex((byte)0xA7));
            // A string is converted character by character: K is 4B, 1 is 31 and the newline is
            // 0A.
            Assert.Equal("4B310A", TCPIP.ConvertToHex("K1\n"));

            byte[] aDatagram = Encoding.UTF8.GetBytes(c_ContactInfo + "trailing junk");
            // The record is cut after its closing tag, so the trailing junk and the final CRLF are
            // gone. An element with no content gives an empty string.
            Assert.Equal(c_ContactInfo.TrimEnd(), TCPIP.DisplayN1MM(ref aDatagram));
            byte[] aNoRecord = Encoding.UTF8.GetBytes("<contactinfo></contactinfo>");
            Assert.Equal("", TCPIP.DisplayN1MM(ref aNoRecord));

            byte[] aOlder = new byte[12].Concat(Encoding.UTF8.GetBytes("DX de")).ToArray();
            // Twelve zero bytes come before the text, and the result is just DX de.
            Assert.Equal("DX de", TCPIP.DisplayRawPacket(ref aOlder, aOlder.Length));

            byte[] aGram = Encoding.UTF8.GetBytes("SPOT,K1ABC,14025.0, CW");
            // The first comma-separated field becomes Command and the second Name. The rest, later
            // commas included, becomes Message, followed by CRLF.
            Assert.Equal("Command=SPOT, Name=K1ABC, Message=14025.0, CW\r\n", TCPIP.DisplayDataGram(ref aGram));

            Assert.Equal("TCP Connected", TCPIP.Show_IP_Status(IP_Status.IP_TCP_Connected));
            // A status value cast from the integer 6 is shown as ERROR.
            Assert.Equal("ERROR", TCPIP.Show_IP_Status((IP_Status)6));
        }
    }
}
