using System;
using System.Threading;


namespace ObneVia
{
    /// <summary>
    /// Text queue: AppendString adds at the end, RemoveFirstChar takes from the front,
    /// RemoveLastChar from the back.
    /// </summary>
    public class FIFO_StringBuffer
    {
        private string m_FIFO_StringBuffer;


        public FIFO_StringBuffer()
        {
            // Starts as "" rather than null, because every member reads Length or concatenates
            // onto the field.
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
                bool result = m_FIFO_StringBuffer.Length > 0 ? false : true;
                Thread.EndCriticalRegion();
                return result;
            }
        }


        public void Clear()
        {
            Thread.BeginCriticalRegion();
            m_FIFO_StringBuffer = "";
            Thread.EndCriticalRegion();
        }


        public void AppendString(string theString)
        {
            Thread.BeginCriticalRegion();
            // A null argument appends nothing, since string concatenation treats null as "".
            m_FIFO_StringBuffer = m_FIFO_StringBuffer + theString;
            Thread.EndCriticalRegion();
        }


        public string RemoveFirstChar()
        {
            Thread.BeginCriticalRegion();
            string temp;
            if (m_FIFO_StringBuffer.Length > 0)
            {
                temp = m_FIFO_StringBuffer.Substring(0, 1);
                m_FIFO_StringBuffer = m_FIFO_StringBuffer.Substring(1);
            }
            else
            {
                // An empty buffer returns "" instead of throwing, so callers can test the result's
                // length.
                temp = "";
            }
            Thread.EndCriticalRegion();
            return temp;
        }


        public string RemoveLastChar()
        {
            Thread.BeginCriticalRegion();
            string temp;
            if (m_FIFO_StringBuffer.Length > 0)
            {
                // For "ABC" this returns "C" and leaves "AB".
                temp = m_FIFO_StringBuffer.Substring(m_FIFO_StringBuffer.Length - 1, 1);
                m_FIFO_StringBuffer = m_FIFO_StringBuffer.Substring(0, m_FIFO_StringBuffer.Length - 1);
            }
            else
            {
                temp = "";
            }
            Thread.EndCriticalRegion();
            return temp;
        }
    }
}
