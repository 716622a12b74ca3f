/*
 * Holds a string that callers extend at the end and shrink one character at a time from either
 * end, so reading from the front gives first-in-first-out order. Each change is made under a
 * shared lock object and marked as a critical region for the runtime host. Removing from an empty
 * buffer returns an empty string rather than failing.
 */
using System;
using System.Threading;


namespace ObneVia
{
    public class FIFO_StringBuffer
    {
        private string m_FIFO_StringBuffer;
        /// <summary>
        /// Taken by every method that replaces the string; the two properties read without it.
        /// </summary>
        private readonly object m_Lock = new object();


        public FIFO_StringBuffer()
        {
            // Starts with an empty string so the Length checks never meet null.
            Clear();
        }


        public string Buffer
        {
             get
             {
                Thread.BeginCriticalRegion();
                string tempFIFO = m_FIFO_StringBuffer;
                Thread.EndCriticalRegion();
                return tempFIFO;
             }
        }


        public bool Empty
        {
            get
            {
                Thread.BeginCriticalRegion();
                bool result = m_FIFO_StringBuffer.Length <= 0;
                Thread.EndCriticalRegion();
                return result;
            }
        }


        public void Clear()
        {
            Thread.BeginCriticalRegion();
            Monitor.Enter(m_Lock);
            m_FIFO_StringBuffer = "";
            Monitor.Exit(m_Lock);
            Thread.EndCriticalRegion();
        }


        public void AppendString(string theString)
        {
            Thread.BeginCriticalRegion();
            Monitor.Enter(m_Lock);
            // A null argument concatenates as nothing, leaving the buffer unchanged.
            m_FIFO_StringBuffer = m_FIFO_StringBuffer + theString;
            Monitor.Exit(m_Lock);
            Thread.EndCriticalRegion();
        }


        public string RemoveFirstChar()
        {
            Thread.BeginCriticalRegion();
            Monitor.Enter(m_Lock);
            string temp;
            if (m_FIFO_StringBuffer.Length > 0)
            {
                // With "abc" this returns "a" and leaves "bc".
                temp = m_FIFO_StringBuffer.Substring(0, 1);
                m_FIFO_StringBuffer = m_FIFO_StringBuffer.Substring(1);
            }
            else
            {
                temp = "";
            }
            Monitor.Exit(m_Lock);
            Thread.EndCriticalRegion();
            return temp;
        }


        public string RemoveLastChar()
        {
            Thread.BeginCriticalRegion();
            Monitor.Enter(m_Lock);
            string temp;
            if (m_FIFO_StringBuffer.Length > 0)
            {
                // With "abc" this returns "c" and leaves "ab".
                temp = m_FIFO_StringBuffer.Substring(m_FIFO_StringBuffer.Length - 1, 1);
                m_FIFO_StringBuffer = m_FIFO_StringBuffer.Substring(0, m_FIFO_StringBuffer.Length - 1);
            }
            else
            {
                temp = "";
            }
            Monitor.Exit(m_Lock);
            Thread.EndCriticalRegion();
            return temp;
        }
    }
}
