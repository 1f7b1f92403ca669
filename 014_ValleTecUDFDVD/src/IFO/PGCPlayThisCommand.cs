/*
 * Holds a command kind and two 16-bit data values set by callers, and prints itself as "PlayThis".
 * Unlike the other command classes, its constructor reads no bit fields and evaluates no
 * condition, so Condition stays false unless set.
 */
using System;

namespace ValleTec.UDF.DVD.IFO
{
    class PGCPlayThisCommand : PGCCommand, IPGCCommandJumpLinkCall
    {
        /// <summary>
        /// Plain storage; these values are not read from the command bytes in this class.
        /// </summary>
        private UInt16 data1;
        private UInt16 data2;
        private PGCCommandJumpLinkCallType jumpLinkCallCommandType;

        public PGCPlayThisCommand(Core.SubArrayHelper commandBytes, PGCCommandJumpLinkCallType type) :
            base(commandBytes)
        {
            JumpLinkCallCommandType = type;
        }

        public override string ToString()
        {
            return "PlayThis";
        }

        public UInt16 Data1
        {
            get
            {
                return data1;
            }
            set
            {
                data1 = value;
            }
        }

        public UInt16 Data2
        {
            get
            {
                return data2;
            }
            set
            {
                data2 = value;
            }
        }

        #region IPGCCommandJumpLinkCall Members

        public PGCCommandJumpLinkCallType JumpLinkCallCommandType
        {
            get
            {
                return jumpLinkCallCommandType;
            }
            set
            {
                jumpLinkCallCommandType = value;
            }
        }

        #endregion
    }
}
