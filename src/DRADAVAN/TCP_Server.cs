using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DRADAVAN
{
    public class TCP_Server
    {
        private const string c_Default_IP_Address = "0.0.0.0";
        private const int c_DefaultPort = 8000;
        /// <summary>
        /// This is the largest chunk handed to ReceiveRoutine at once; one TCP read may hold part
        /// of a message or several.
        /// </summary>
        private const int c_ReceiveBufferSize = 4096;
        private const int c_TransmitBufferSize = 4096;
        TcpListener m_TCP_ServerListener;
        TcpClient m_TCP_ServerClient;
        NetworkStream m_TCP_ServerReceiveStream;
        string m_IP_Address;
        int m_Port;
        string m_Message = "";
        IPEndPoint m_IPEndPoint;

        byte[] m_ReceiveBuffer;
        byte[] m_TransmitBuffer;
        Thread m_ServerListenerThread;
        ReceiveRoutine m_ReceiveRoutine;
        NotifyRoutine m_NotifyRoutine;

        IP_Status m_IP_Status;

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
        // TCP_Server()
        //============================================================
        public TCP_Server()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
            m_ReceiveRoutine = null;
        }

        //============================================================
        // TCP_Server(...)
        //============================================================
        public TCP_Server(string theReceiver_IP_Address, int theReceiverPort, ReceiveRoutine theReceiveRoutine)
        {
            m_IP_Address = theReceiver_IP_Address;
            m_Port = theReceiverPort;
            this.ReceiveRoutine = theReceiveRoutine;
        }

        //============================================================
        // Start
        //============================================================
        public int Start()
        {
            try
            {
                m_IPEndPoint = new IPEndPoint(IPAddress.Parse(m_IP_Address), m_Port);
                // Binding is deferred to Listen, so a port already in use is reported from the
                // listener thread, after Start has already reported IP_TCP_Active.
                m_TCP_ServerListener = new TcpListener(m_IPEndPoint);

                m_ServerListenerThread = new Thread(this.Listen);
                m_ServerListenerThread.Name = string.Format("TCP Listen Port {0}", m_Port);
                m_IP_Status = IP_Status.IP_TCP_Active;
                m_Message = string.Format("TCP Listen Port Started on IP={0}, Port={1}", m_IP_Address, m_Port);
                // NotifyRoutine is invoked with no null check, so it must be set before Start or
                // Start throws inside its own catch.
                NotifyRoutine();
                m_ServerListenerThread.Start();
            }
            catch (Exception theEx)
            {
                m_IP_Status = IP_Status.IP_Error;
                m_Message = string.Format("TCP Listen Port Not Started: {0}", theEx.Message);
                NotifyRoutine();
                return 1;
            }
            return 0;
        }

        //============================================================
        // Stop
        //============================================================
        public int Stop()
        {
            // This throws if Start was never called. Stopping the listener makes a blocked
            // AcceptTcpClient throw, and Listen ends its thread quietly.
            m_TCP_ServerListener.Stop();
            if (m_ServerListenerThread != null)
                m_ServerListenerThread.Abort();
            if (m_TCP_ServerClient != null)
                m_TCP_ServerClient.Close();
            m_IP_Status = IP_Status.IP_Inactive;
            m_Message = "TCP Listen Port Stopped";
            NotifyRoutine();
            return 0;
        }

        //============================================================
        // Listen()
        //============================================================
        private void Listen()
        {
            int numberOfBytesRead;
            string ReceiveString;

            m_ReceiveBuffer = new byte[c_ReceiveBufferSize];

            try
            {
                // Bind and listen happen here; a port already held fails at this point.
                m_TCP_ServerListener.Start();
            }
            catch (Exception theEx)
            {
                Message = string.Format("Duplicate Server: {0}", theEx.Message);
                IPStatus = IP_Status.IP_Error;
                NotifyRoutine();
                return;
            }

            m_IP_Status = IP_Status.IP_TCP_Active;
            NotifyRoutine();

            //
            // Listen() waits for connection then reports receved strings until disconnect
            //
            try
            {
                while (true)
                {   // Accept a client connection.

                    // This blocks until a client connects; only one client is served.
                    m_TCP_ServerClient = m_TCP_ServerListener.AcceptTcpClient();
                    m_IP_Status = IP_Status.IP_TCP_Connected;
                    m_Message = string.Format("TCP Listen Port Connected on IP={0}, Port={1}", m_IP_Address, m_Port);
                    NotifyRoutine();

                    m_TCP_ServerReceiveStream = m_TCP_ServerClient.GetStream();

                    // Report received Strings; a client that drops the link abruptly ends it as a
                    // close does
                    try
                    {
                        while ((numberOfBytesRead = m_TCP_ServerReceiveStream.Read(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length)) != 0)
                        {   // Monitor data received from the Client
                            // ASCII turns bytes above 127 into '?', and a multi-byte character split
                            // across reads is not rejoined.
                            ReceiveString = System.Text.Encoding.ASCII.GetString(m_ReceiveBuffer, 0, numberOfBytesRead);
                            if (null != m_ReceiveRoutine)
                                m_ReceiveRoutine(ReceiveString);
                        }
                    }
                    catch (System.IO.IOException)
                    {
                    }

                    // Disconnected - Get Ready For New Connection
                    m_IP_Status = IP_Status.IP_TCP_Active;
                    // The listener is stopped after the first client leaves, and the loop breaks, so
                    // the server takes no new connection until Start runs again.
                    m_TCP_ServerClient.Close();
                    m_TCP_ServerListener.Stop();

                    m_Message = "TCP Listen Port Disconnected";
                    NotifyRoutine();
                    break;

                }//while (true)
            }
            catch (Exception)
            {
                // Stop closed the listener or the link under the blocked call: the thread ends
                // quietly.
            }

        }//Listen()

        //============================================================
        // Send - tested to work with DX4WIN 
        //
        // TCP = 4 Way Handshake for Connection
        //  1)  SYN (Synchronize Sequence Numbers)
        //  2)  SYN-ACK (Synchronize-Acknowledgement Sequence)
        //  3)  ACK (Acknowledgement Number)
        //  //Time To Send Something
        //  4) PSH  push 187 bytes 
        //  5) Ack 187 bytes
        //
        // For DX4WIN to Connect It Must Be Open and Listening
        // For PRIRENIA RigControl to Connect DX4WIN must be Open and Listening
        //
        //============================================================
        public void Send(string theString)
        {
            // Send only runs while a client is connected: before the first connection, and after a
            // disconnect, nothing is sent.
            if (m_IP_Status != IP_Status.IP_TCP_Connected)
                return;
            m_TransmitBuffer = System.Text.Encoding.ASCII.GetBytes(theString);
            // Write blocks on the calling thread and is not synchronized with the listener thread
            // reading the same stream.
            m_TCP_ServerReceiveStream.Write(m_TransmitBuffer, 0, m_TransmitBuffer.Length);
        }
    }
}
