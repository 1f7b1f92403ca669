/*
 * Copies a text data table into its own buffer. The length comes from the last-byte offset at
 * start + 0x10, not start + 4, and is clamped to the input as in the other tables.
 */
using System;
using System.IO;

namespace ValleTec.UDF.DVD.IFO
{

    public class VMG_TXTDT_MG_DataTable : IFODataTable
    {
        public VMG_TXTDT_MG_DataTable(Stream input, int start)
            : base(input, start)
        {
            BigEndianStream io = new BigEndianStream(input);
            io.Seek(start + 0x10, SeekOrigin.Begin);
            int length = io.ReadInt32() + 1;
            if (length < 0 || length > input.Length - start)
                length = (int)Math.Max(0, Math.Min(input.Length - start, Int32.MaxValue));
            LoadData(input, start, length);
        }
    }

}
