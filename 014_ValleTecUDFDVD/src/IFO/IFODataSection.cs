namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// A view over one record inside a table's loaded data; every accessor seeks from m_Offset.
    /// </summary>
    public class IFODataSection
    {
        protected BigEndianStream m_DataStream;
        protected int m_Offset;

        public IFODataSection(BigEndianStream io, int offset)
        {
            m_DataStream = io;
            m_Offset = offset;
        }

        /// <summary>
        /// Offset of the record inside its table.
        /// </summary>
        public int Offset
        {
            get { return m_Offset; }
        }
    }
}
