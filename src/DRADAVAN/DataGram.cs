using System.Text;

namespace DRADAVAN
{
    /// <summary>
    /// The "Command, Name, and Message" transport record: UTF-8 text whose first two commas
    /// separate the three fields; the message keeps any further commas.
    /// </summary>
    public class DataGram
    {
        public string m_Command = "";
        public string m_Name = "";
        public string m_Message = "";

        public DataGram()
        {
        }

        public DataGram(byte[] theBuffer)
        {
            string[] aFields = Encoding.UTF8.GetString(theBuffer).Split(new[] { ',' }, 3);

            m_Command = aFields[0];
            if (aFields.Length > 1) m_Name = aFields[1];
            if (aFields.Length > 2) m_Message = aFields[2];
        }
    }
}
