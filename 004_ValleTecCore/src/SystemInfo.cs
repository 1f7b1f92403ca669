using System;

namespace ValleTec.Core
{
    /// <summary>
    /// Facts about the computer the program runs on.
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// The number of logical processors (cores times hardware threads).
        /// </summary>
        public static int GetCpuNumberOfLogicalProcessors()
        {
            return Environment.ProcessorCount;
        }
    }
}
