/*
 * Adds a settable BytesChanged count to Job for subclasses.
 */
using System.Security.Cryptography;

namespace ValleTec.Core
{
    public class BytesChangedJob : Job
    {
        public long BytesChanged { get; set; }

        public BytesChangedJob() : base()
        {
        }
    }
}
