using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

namespace DRADAVAN
{
    // ==========================================================
    // Each NetworkController Has
    // - Receiver IP_Address/IP_Port
    // - Receiver Thread 
    // - Receive Buffer
    // - Receiver Logging
    //
    // Receiving
    // - Process Received Packets
    // - Pass To Station
    // ==========================================================
    class UDP_RCVR
    {
        // private constants
        private const string c_Default_IP_Address = "127.0.0.1";
        /// <summary>
        /// This is also the TCP_Server default port, so both cannot be started with their defaults
        /// on the same address.
        /// </summary>
        private const int c_DefaultPort = 8000;

        string m_IP_Address;
        int m_Port;
        string m_Message = "";
        IP_Status m_IP_Status;
        ReceiveRoutine m_ReceiveRoutine;
        NotifyRoutine m_NotifyRoutine;

        // UDP_Receiver
        bool m_TerminateReceiver;
        IPEndPoint m_ReceiverIPEndPoint;
        UdpClient m_UDP_Receiver;
        Thread m_ListenerThread;
        byte[] m_ReceiveBuffer;

        // Constructor
        public UDP_RCVR()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
            // NotifyRoutine also stays null here and is never called by this class.
            ReceiveRoutine = null;
        }

        // Constructor with parameters
        public UDP_RCVR(string theReceiver_IP_Address, int theReceiverPort, ReceiveRoutine theReceiveRoutine)
        {
            m_IP_Address = theReceiver_IP_Address;
            m_Port = theReceiverPort;
            m_ReceiveRoutine = theReceiveRoutine;
        }

        //============================================================
        // Status
        //============================================================
        /// <summary>
        /// Get Status
        /// </summary>
        public IP_Status IPStatus
        {
            get { return m_IP_Status; }
            set { m_IP_Status = value; }
        }

        //============================================================
        // Message
        //============================================================
        /// <summary>
        /// Get Message
        /// </summary>
        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        //============================================================
        // IPADDR
        //============================================================
        public string IPADDR
        {
            get { return m_IP_Address; }
            set { m_IP_Address = value; }
        }

        //============================================================
        // Port
        //============================================================
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        //============================================================
        // ReceiveRoutine
        //============================================================
        public ReceiveRoutine ReceiveRoutine
        {
            get { return m_ReceiveRoutine; }
            set { m_ReceiveRoutine = value; }
        }

        //============================================================
        // NotifyRoutine
        //============================================================
        public NotifyRoutine NotifyRoutine
        {
            get { return m_NotifyRoutine; }
            set { m_NotifyRoutine = value; }
        }

        //============================================================
        // Configure
        //============================================================
        public int Configure(string theCaption = "RCVR")
        {
            int result;

            // Use the Dialog So Settings are Shared
            Dialog_IP_Settings theDialog = new Dialog_IP_Settings();
            theDialog.Text += string.Format(" {0}",theCaption);
            if (theDialog.ShowDialog() == DialogResult.OK)
            {
                IPADDR = theDialog.IP_Address;
                Port = theDialog.IP_Port;
                result = 0;
            }
            else
            {
                result = 1;
            }
            return result;
        }

        //============================================================
        // Start
        //============================================================
        public int Start()
        {
            m_TerminateReceiver = false;
            try
            {
                // The address must be a literal IP; a host name makes Parse throw and the status
                // becomes IP_Error. Start returns 0 in either case, so callers must check
                // IPStatus.
                m_ReceiverIPEndPoint = new IPEndPoint(IPAddress.Parse(m_IP_Address), m_Port);
                // Binding happens here, so a port already in use fails synchronously and the
                // listener thread is not started.
                m_UDP_Receiver = new UdpClient(m_ReceiverIPEndPoint);

                m_ListenerThread = new Thread(new ThreadStart(this.UDP_ServerReceive));
                m_ListenerThread.Name = string.Format("UDP Listen Port {0}", m_Port);
                // The status is set before the thread starts, so the thread's catch can set
                // IP_Inactive after it.
                m_IP_Status = IP_Status.IP_UDP_Active;
                m_ListenerThread.Start();
            }
            catch
            {
                m_IP_Status = IP_Status.IP_Error;
            }
            return 0;
        }

        //============================================================
        // Stop
        //============================================================
        public int Stop()
        {
            // Stop only raises a flag, and the listener sees it before the next datagram. Join
            // therefore blocks for as long as a callback keeps running.
            m_TerminateReceiver = true;
            if (m_ListenerThread != null)
            {
                // If Stop is called from inside ReceiveRoutine, which runs on this thread, Join
                // waits on itself and never returns.
                m_ListenerThread.Join();
                m_ListenerThread = null;
            }
            m_IP_Status = IP_Status.IP_Inactive;
            return 0;
        }

        ///
        /// Receive UDP Packets Forever
        /// This runs in its own Thread
        /// End Receipt by Closing Socket
        /// 
        private void UDP_ServerReceive()
        {
            try
            {
                while (true)
                {
                    // Polling Available with a 1 ms sleep, instead of a blocking Receive, is what
                    // lets the terminate flag be seen without closing the socket from another
                    // thread.
                    if (m_UDP_Receiver.Available > 0 && !m_TerminateReceiver)
                    {
                        // Receive overwrites m_ReceiverIPEndPoint with the sender's address, so it
                        // no longer holds the bound local endpoint after the first packet.
                        m_ReceiveBuffer = m_UDP_Receiver.Receive(ref m_ReceiverIPEndPoint);
                        ProcessReceivedData(ref m_ReceiveBuffer);
                    }
                    else
                    {// Nothing To Receive
                        if (m_TerminateReceiver)
                        {
                            // The socket is closed here, or in the catch below if an exception
                            // ends the loop.
                            m_UDP_Receiver.Close();
                            break;
                        }
                        Thread.Sleep(1);
                    }
                } // while
            }
            catch
            {
                m_UDP_Receiver.Close();
                m_IP_Status = IP_Status.IP_Inactive;
            }

        }// UDP_ServerReceive

        ///
        /// Process Received Data
        /// 
        private void ProcessReceivedData(ref byte[] theBuffer)
        {
            int bufferLength = theBuffer.Length;
            string theText = TCPIP.DisplayRawPacket(ref theBuffer, bufferLength);
            // ReceiveRoutine runs on the listener thread, not the UI thread. If it is null this
            // throws, the catch stops the loop, closes the socket and reports IP_Inactive.
            m_ReceiveRoutine(theText);
        }

    }// class RCVR
}
