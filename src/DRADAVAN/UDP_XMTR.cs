/*
 * Sends text as UDP datagrams to one address and port. Configure can fill the address and port
 * from the settings dialog. Start builds an IPv4 datagram socket and the destination endpoint,
 * then marks the sender active. Send encodes the text as UTF-8 and starts an asynchronous send,
 * whose completion runs UDP_ClientSend. Stop closes the socket. The status field gates sending:
 * Send transmits only while it reads IP_UDP_Active.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DRADAVAN
{
    // ==========================================================
    // Each NetworkController Has
    // - Transmitter IP_Address/IP_Port
    // - Transmit Buffer
    // - Transmit Queue
    // - Transmitter Logging
    // 
    // Transmitting
    // - Transmit Packets
    // ==========================================================

    class UDP_XMTR
    {
        // private constants
        private const string c_Default_IP_Address = "127.0.0.1";
        /// <summary>
        /// The default destination is loopback port 8001, while UDP_RCVR defaults to port 8000, so
        /// a sender and receiver built with defaults do not reach each other.
        /// </summary>
        private const int c_DefaultPort = 8001;

        // public members
        string m_IP_Address;
        int m_Port;
        string m_Message = "";
        IP_Status m_IP_Status;
        NotifyRoutine m_NotifyRoutine;

        // UDP Sender
        Socket m_Socket;
        IPEndPoint m_IPEndPoint;
        /// <summary>
        /// Same object as m_IPEndPoint, held as an EndPoint because BeginSendTo takes that type.
        /// </summary>
        EndPoint m_EndPoint;
        byte[] m_TransmitBuffer;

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
        // NotifyRoutine
        //============================================================
        public NotifyRoutine NotifyRoutine
        {
            get { return m_NotifyRoutine; }
            set { m_NotifyRoutine = value; }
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
        // UDP_XMTR Constructor
        //============================================================
        public UDP_XMTR()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
        }

        //============================================================
        // UDP_XMTR Constructor
        //============================================================
        public UDP_XMTR(string theSender_IP_Address, int theSenderPort)
        {
            m_IP_Address = theSender_IP_Address;
            m_Port = theSenderPort;
        }

        //============================================================
        // Configure
        //============================================================
        public int Configure(string theCaption = "XMTR")
        {
            int result;
            // Dialogs Are Share by All NetwrokControllers

            // Use the Dialog So Settings are Shared

            Dialog_IP_Settings theDialog = new Dialog_IP_Settings();
            theDialog.Text += string.Format(" {0}", theCaption);
            // Only OK changes the address and port. The endpoint is built in Start, so new
            // settings take effect at the next Start. Returns 0 on OK and 1 on cancel.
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
            //
            // Note:  001 Sockets can only do 1 connection at a time
            //
            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // IPAddress.Parse throws on text that is not an address, and Start has no catch, so
            // that exception reaches the caller with the status unchanged.
            m_IPEndPoint = new IPEndPoint(IPAddress.Parse(m_IP_Address), m_Port);
            m_EndPoint = m_IPEndPoint;
            // No bind or connect is done here; the destination is given with each send.
            m_IP_Status = IP_Status.IP_UDP_Active;
            return 0;
        }

        //============================================================
        // Stop
        //============================================================
        public int Stop()
        {
            if (m_Socket != null)
                m_Socket.Close();
            // Calling Stop before Start only sets the status. After Stop, Send skips every message
            // until Start builds a new socket.
            m_IP_Status = IP_Status.IP_Inactive;
            return 0;
        }

        //============================================================
        // Send (Async) v002 string of this data
        //============================================================
        public int Send(string theMessage)
        {
            // Data Transport Layer is:
            // Command, Name, and Message
            // So Thread Safe
            //

            if (theMessage.Length > 0)
            {
                // An empty message is never encoded or sent. GetBytes returns a new array on each
                // call, so reassigning the field leaves the buffer of an earlier send still in
                // flight untouched.
                m_TransmitBuffer = Encoding.UTF8.GetBytes(theMessage);
                if (m_IP_Status == IP_Status.IP_UDP_Active)
                {
                    try
                    {
                        // The call returns before the datagram goes out, and its completion runs
                        // UDP_ClientSend on another thread.
                        m_Socket.BeginSendTo(
                            m_TransmitBuffer,
                            0,
                            m_TransmitBuffer.Length,
                            SocketFlags.None,
                            m_EndPoint,
                            new AsyncCallback(this.UDP_ClientSend),
                            null);
                    }
                    catch
                    {
                        // A failure while starting the send sets IP_Error, which also blocks later
                        // Sends, since they check for IP_UDP_Active.
                        m_IP_Status = IP_Status.IP_Error;
                    }
                }
            }
            // The result is always 0, whether the message was sent, skipped or failed; callers
            // learn of skips and failures only through IPStatus.
            return 0;
        }

        private void UDP_ClientSend(IAsyncResult ar)
        {
            try
            {
                // EndSendTo is paired with BeginSendTo; the status must be reset or Send keeps
                // skipping after a failure.
                m_Socket.EndSendTo(ar);
            }
            catch
            {
                // Only Start sets IP_UDP_Active again; until then Send drops every message.
                m_IP_Status = IP_Status.IP_Inactive;
            }
        }

    }
}
