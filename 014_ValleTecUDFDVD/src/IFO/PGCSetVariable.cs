/*
 * Three more set commands, each run by its constructor once the base Condition is known. SetNVTMR
 * stores a time operand in system register 9 and a PGC number in register 10. SetGPRMMD writes a
 * value into a general register and sets or clears that register's mode bit. SetAMXMD stores the
 * mixing mode in system register 11. Register writes happen only when Condition is true. The
 * exception is the GPRMMD mode bit, which is updated whether or not Condition holds.
 */
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// SetNVTMR command, which changes the playback time between "any" pgc. 
    /// </summary>
    internal class PGCCommandSetNVTMR : PGCSetCommand
    {
        private ushort time = 0;
        private ushort pgcNumber = 0;

        public PGCCommandSetNVTMR(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            this.time = GetRegOrData(currentMemory, Direct, 47);
            // The PGC number is always read straight from the bits at offset 23, whatever Direct
            // says. Only the time goes through GetRegOrData.
            this.pgcNumber = (ushort)CommandBytes.ReadExtraBits(0, 23, 8);

            if (Condition)
            {
                currentMemory.SystemRegisters[9] = this.time;
                currentMemory.SystemRegisters[10] = this.pgcNumber;
            }
        }

        public ushort Time { get { return this.time; } }
        public ushort PGCNumber { get { return this.pgcNumber; } }

        public override string ToString()
        {
            string linkCommandText = "";

            if (LinkCommand != null)
            {
                linkCommandText = " and " + LinkCommand.ToString();
            }

            return string.Format("{0}SetNVTMR Time={1}, PGCNumber={2}{3}",
                base.ToString(), Time, PGCNumber, linkCommandText);
        }
    }

    /// <summary>
    /// SetGPRMMD general parameter registers.
    /// </summary>
    internal class PGCCommandSetGPRMMD : PGCSetCommand
    {
        private ushort m_value = 0;
        private ushort regNumber = 0;
        public PGCCommandSetGPRMMD(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            this.m_value = GetRegOrData(currentMemory, Direct, 47);
            // The register number is the low four bits below the mode flag at offset 23.
            this.regNumber = (ushort)CommandBytes.ReadExtraBits(0, 19, 4);

            // The mode bit is updated before Condition is checked, so it changes even when the
            // value write is skipped.
            if (CommandBytes.ReadExtraBits(0, 23, 1) > 0)
            {
                currentMemory.GPRM_mode[regNumber] |= 1;
            }
            else
            {
                byte testByte = 1;
                // As a byte, ~1 is 0xFE, so this clears only bit 0 and keeps the other mode bits.
                currentMemory.GPRM_mode[regNumber] &= (byte)~testByte;
            }

            if (Condition)
            {
                // The four-bit register number is at most 15, so the byte cast keeps its value.
                currentMemory.SetGPRM((byte)regNumber, this.m_value);
            }
        }

        /// <summary>
        /// Value to set in GPRM
        /// </summary>
        public ushort Value { get { return this.m_value; } }

        /// <summary>
        /// Register Number
        /// </summary>
        public ushort RegNumber { get { return this.regNumber; } }

        public override string ToString()
        {
            string linkCommandText = "";

            if (LinkCommand != null)
            {
                linkCommandText = " and " + LinkCommand.ToString();
            }

            return string.Format("{0}SetGPRMMD Value={1}, RegNumber={2}{3}",
                base.ToString(), Value, RegNumber, linkCommandText);
        }
    }


    /// <summary>
    /// SetAMXMD sets the karaoke audio mixing mode.
    /// </summary>
    internal class PGCCommandSetAMXMD : PGCSetCommand
    {
        private ushort karaokeMode = 0;
        public PGCCommandSetAMXMD(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            // The mode is resolved from offset 31, either directly or through a register depending
            // on Direct. It is stored in system register 11 only when Condition holds.
            karaokeMode = GetRegOrData(currentMemory, Direct, 31);
            if (Condition)
                currentMemory.SystemRegisters[11] = karaokeMode;
        }
        /// <summary>
        /// Mode
        /// </summary>
        public ushort KaraokeMode { get { return karaokeMode; } }

        public override string ToString()
        {
            string linkCommandText = "";

            if (LinkCommand != null)
            {
                linkCommandText = " and " + LinkCommand.ToString();
            }

            return string.Format("{0}SetAMXMD KaraokeMode={1}{2}",
                base.ToString(), KaraokeMode, linkCommandText);
        }
    }




}
