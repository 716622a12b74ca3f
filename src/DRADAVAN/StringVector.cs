namespace DRADAVAN
{
    /// <summary>
    /// A list of field names, as Database.Load_StringArray_from_ConfigFile takes it.
    /// </summary>
    public class StringVector
    {
        private string[] m_Vector;

        public StringVector(params string[] theNames)
        {
            m_Vector = theNames;
        }

        public string[] Vector
        {
            get { return m_Vector; }
        }
    }
}
