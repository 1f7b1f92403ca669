/*
 * Special commands that mostly set Line for the command runner. NOP sets it to 0, Break sets it to
 * 256, and GOTO keeps whatever the base constructor decoded. SetTmpPML also writes its four-bit
 * Level into system register 13 when Condition holds, and its text reports both the level and the
 * line jump.
 */
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// NOP, no operation.
    /// </summary>
    internal class PGCCommandNOP : PGCSpecialCommand
    {
        public PGCCommandNOP(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            // NOP ignores any line in its bytes and always uses 0.
            Line = 0;
        }

        public override string ToString()
        {
            return "NOP";
        }
    }

    /// <summary>
    /// Goto line.
    /// </summary>
    internal class PGCCommandGOTO : PGCSpecialCommand
    {
        public PGCCommandGOTO(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {

        }

        public override string ToString()
        {
            return string.Format("{0}GOTO Line #{1}", base.ToString(), Line);
        }
    }

    /// <summary>
    /// Break command execution for the current video object unit or video title unit
    /// </summary>
    internal class PGCCommandBreak : PGCSpecialCommand
    {
        public PGCCommandBreak(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            // Break uses the fixed value 256 rather than the decoded line that GOTO keeps.
            Line = 256;
        }

        public override string ToString()
        {
            return string.Format("{0}Break", base.ToString());
        }
    }

    /// <summary>
    /// Sets the temporary parental management level.
    /// </summary>
    internal class PGCCommandSetTmpPML : PGCSpecialCommand
    {
        public PGCCommandSetTmpPML(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            if (Condition)
                currentMemory.SystemRegisters[13] = Level;
        }

        /// <summary>
        /// Level is read again from the command bytes on each access, including the one in the
        /// constructor.
        /// </summary>
        public int Level { get { return (int)CommandBytes.ReadExtraBits(0, 11, 4); } }

        public override string ToString()
        {
            return string.Format("{0}(SetTmpPML) Set Parental Management Level to {1} and jump to Line #{2}", base.ToString(), Level, Line);
        }
    }
}
