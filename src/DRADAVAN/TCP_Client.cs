using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace DRADAVAN
{
    public class TCP_Client
    {
        private const string c_Default_IP_Address = "127.0.0.1";
        private const int c_DefaultPort = 8000;
        /// <summary>
        /// This is the largest chunk handed to ReceiveRoutine per read; message boundaries are not
        /// kept.
        /// </summary>
        private const int c_ReceiveBufferSize = 4096;
        private const int c_TransmitBufferSize = 4096;

        // Client Sender
        Thread m_ClientListenerThread;

        string m_IP_Address;
        int m_Port;
        string m_Message = "";

        TcpClient m_TcpClient;
        NetworkStream m_ClientNetworkStream;

        ReceiveRoutine m_ReceiveRoutine;
        NotifyRoutine m_NotifyRoutine;

        byte[] m_TransmitBuffer = new byte[c_TransmitBufferSize];
        byte[] m_ReceiveBuffer = new byte[c_ReceiveBufferSize];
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
        // TCP_Client()
        //============================================================
        public TCP_Client()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
            m_ReceiveRoutine = null;
        }

        //============================================================
        // TCP_Client(...)
        //============================================================
        public TCP_Client(string theReceiver_IP_Address, int theReceiverPort, ReceiveRoutine theReceiveRoutine)
        {
            m_IP_Address = theReceiver_IP_Address;
            m_Port = theReceiverPort;
            this.ReceiveRoutine = theReceiveRoutine;
        }

        //============================================================
        // Start
        //============================================================
        public void Start()
        {
            try
            {
                // This constructor connects synchronously, so Start blocks the caller until the
                // connection succeeds or fails. A refused connection is reported through
                // NotifyRoutine, which must not be null.
                m_TcpClient = new TcpClient(m_IP_Address, m_Port);
            }
            catch (Exception theEx)
            {
                Message = string.Format("Server Not Available: {0}", theEx.Message);
                IPStatus = IP_Status.IP_Error;
                NotifyRoutine();
                return;
            }

            // The status is set twice, before and after the thread starts; if the server closes at
            // once, the reader thread can report the disconnect before the second one.
            IPStatus = IP_Status.IP_TCP_Connected;
            m_ClientNetworkStream = m_TcpClient.GetStream();
            //Data sends and receives data through this NetworkStream object

            m_ClientListenerThread = new Thread(this.Receive);
            m_ClientListenerThread.Name = string.Format("TCP Client Receive Port {0}", m_Port);
            m_ClientListenerThread.Start();

            IPStatus = IP_Status.IP_TCP_Connected;
            m_Message = string.Format("TCP Client Port Started on IP={0}, Port={1}", m_IP_Address, m_Port);
            NotifyRoutine();

        }

        //============================================================
        // Stop
        //============================================================
        public void Stop()
        {
            // Closing the stream first makes the blocked Read in Receive throw, and Receive ends
            // its thread quietly.
            if (m_ClientNetworkStream != null)
                m_ClientNetworkStream.Close();
            if (m_TcpClient != null)
                m_TcpClient.Close();
            if (m_ClientListenerThread != null)
                m_ClientListenerThread.Abort();
            IPStatus = IP_Status.IP_Inactive;
            // NotifyRoutine is invoked with no null check.
            m_Message = "TCP Client Port Stopped";
            NotifyRoutine();
        }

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
            // Non-ASCII characters are sent as '?'. This throws if Start failed or Stop has
            // already closed the stream.
            m_TransmitBuffer = System.Text.Encoding.ASCII.GetBytes(theString);
            m_ClientNetworkStream.Write(m_TransmitBuffer, 0, m_TransmitBuffer.Length);
        }

        //============================================================
        // Receive
        //============================================================
        private void Receive()
        {
            // Listen for Message
            // Format to String

            m_ReceiveBuffer = new byte[c_ReceiveBufferSize];

            try
            {
                while (true)
                {
                    // Receive message
                    int numberOfBytesRead = m_ClientNetworkStream.Read(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length);
                    // A read of zero bytes ends the thread, and callers are told that the server
                    // disconnected.
                    if (numberOfBytesRead == 0)
                    {
                        IPStatus = IP_Status.IP_Inactive;
                        m_Message = "TCP Client Port Disconnected";
                        NotifyRoutine();
                        break; // Server closed the connection
                    }
                    // Each read is dispatched separately; callers must reassemble messages split
                    // across reads.
                    string message = System.Text.Encoding.ASCII.GetString(m_ReceiveBuffer, 0, numberOfBytesRead);

                    // Dispatch to Parent
                    if (null != m_ReceiveRoutine)
                        m_ReceiveRoutine(message);
                }
            }
            catch (Exception)
            {
                // Stop closed the stream under the blocked Read: the thread ends quietly.
            }
        }

    }
}
