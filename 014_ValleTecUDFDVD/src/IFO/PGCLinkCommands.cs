using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// PGCLinkCommand represents a PGC command that can link to a chapter, scene, cell 
    /// </summary>
    internal class PGCCommandLinkPGCN : PGCLinkCommand
    {
        /// <summary>
        /// Each link subclass passes its own link type to the base class, which keeps it as the
        /// command's type.
        /// </summary>
        public PGCCommandLinkPGCN(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.LinkPGCN)
        {

        }
        /// <summary>
        /// Program Chain Number to link to.
        /// </summary>
        public ushort PGCNumber
        {
            // Fifteen bits, so the number is in the range 0 to 32767.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 14, 15); }
        }

        public override string ToString()
        {
            return string.Format("{0}LinkPGCN PGCNumber={1}", base.ToString(), PGCNumber);
        }
    }

    /// <summary>
    /// extension of the LinkPTTN command, the title number (Part Of Title Number) is set as a register value
    /// </summary> 
    internal class PGCCommandLinkPTTN : PGCLinkCommand
    {

        public PGCCommandLinkPTTN(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.LinkPTTN)
        {

        }
        /// <summary>
        /// Part Of Title Number
        /// </summary>
        public ushort PTTNumber
        {
            // Ten bits, so the number is in the range 0 to 1023.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 9, 10); }
        }

        /// <summary>
        /// Highlight Button
        /// </summary>
        public ushort HighlightBtn
        {
            // Six bits, so the button number is in the range 0 to 63; the same field is read in
            // every link variant that has one.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 15, 6); }
        }

        public override string ToString()
        {
            return string.Format("{0}LinkPTTN PTTNumber={1} HighlightBtn#={2}", base.ToString(), PTTNumber, HighlightBtn);
        }
    }

    /// <summary>
    /// extension of the LinkPGN command, the 7-bit Program Number is set as a value in a GPRM register
    /// </summary>
    internal class PGCCommandLinkPGN : PGCLinkCommand
    {

        public PGCCommandLinkPGN(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.LinkPGN)
        {

        }
        /// <summary>
        /// Part Of Program Number
        /// </summary>
        public ushort PGNumber
        {
            // Seven bits, so the program number is in the range 0 to 127.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 6, 7); }
        }

        /// <summary>
        /// Highlight Button
        /// </summary>
        public ushort HighlightBtn
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 15, 6); }
        }

        public override string ToString()
        {
            return string.Format("{0}LinkPGN PGNumber={1} HighlightBtn#={2}", base.ToString(), PGNumber, HighlightBtn);
        }
    }

    /// <summary>
    /// extension of the LinkCN command, the cell number is set as a value in a GPRM register
    /// </summary>
    internal class PGCCommandLinkCN : PGCLinkCommand
    {

        public PGCCommandLinkCN(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.LinkCN)
        {

        }

        public ushort CellNumber
        {
            // Eight bits, so the cell number is in the range 0 to 255.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 7, 8); }
        }

        /// <summary>
        /// Highlight Button
        /// </summary>
        public ushort HighlightBtn
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 15, 6); }
        }

        public override string ToString()
        {
            return string.Format("{0}LinkCN CellNumber={1} HighlightBtn#={2}", base.ToString(), CellNumber, HighlightBtn);
        }
    }
}
