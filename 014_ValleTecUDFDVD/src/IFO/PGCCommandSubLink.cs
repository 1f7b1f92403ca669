/*
 * Decodes a link sub-command from its command bytes. The constructor rejects out-of-range codes
 * and then sets JumpLinkCallCommandType from the same bit field. GetLinkTypeText turns that type
 * into a name, and ToString uses it to build the description. The highlight button number is read
 * from the bytes on each access and is never cached.
 */
using System;
using System.Collections.Generic;
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Links commands inside Linked PGC. No Stack command
    /// </summary>
    internal class PGCCommandSubLink : PGCLinkCommand
    {
        public PGCCommandSubLink(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.Unknown1)
        {
            // The accepted range is 0 to 16. A value of 16 passes this test, and only 17 or higher
            // throws.
            if (CommandBytes.ReadExtraBits(0, 4, 5) > 16)
            {
                //Exception. Undefined command
                throw new Exception("Unknown Link by SubCommand ");
            }

            // This replaces the Unknown1 type given to the base constructor. A code in range that
            // has no case in GetLinkTypeText still constructs, but it prints as "Unknown Link".
            JumpLinkCallCommandType = (PGCCommandJumpLinkCallType)CommandBytes.ReadExtraBits(0, 4, 5);
        }

        /// <summary>
        /// Highlight Button
        /// </summary>
        public ushort HighlightBtn
        {
            // The value is read from CommandBytes each time the property is used.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 15, 6); }
        }

        /// <summary>
        /// Shared by ToString and usable without an instance. RSM prints as "Resume", and every
        /// enum value without a case here falls back to "Unknown Link".
        /// </summary>
        public static string GetLinkTypeText(PGCCommandJumpLinkCallType type)
        {

            switch (type)
            {
                case PGCCommandJumpLinkCallType.LinkGoupPGC:
                    return "LinkGoupPGC";
                case PGCCommandJumpLinkCallType.LinkNextCell:
                    return "LinkNextCell";
                case PGCCommandJumpLinkCallType.LinkNextPG:
                    return "LinkNextPG";
                case PGCCommandJumpLinkCallType.LinkNextPGC:
                    return "LinkNextPGC";
                case PGCCommandJumpLinkCallType.LinkNoLink:
                    return "LinkNoLink";
                case PGCCommandJumpLinkCallType.LinkPrevCell:
                    return "LinkPrevCell";
                case PGCCommandJumpLinkCallType.LinkPrevPG:
                    return "LinkPrevPG";
                case PGCCommandJumpLinkCallType.LinkPrevPGC:
                    return "LinkPrevPGC";
                case PGCCommandJumpLinkCallType.LinkTailPGC:
                    return "LinkTailPGC";
                case PGCCommandJumpLinkCallType.LinkTopCell:
                    return "LinkTopCell";
                case PGCCommandJumpLinkCallType.LinkTopPG:
                    return "LinkTopPG";
                case PGCCommandJumpLinkCallType.LinkTopPGC:
                    return "LinkTopPGC";
                case PGCCommandJumpLinkCallType.RSM:
                    return "Resume";
                default:
                    return "Unknown Link";
            }
        }

        public override string ToString()
        {
            // The base ToString output comes first, so this text is appended to whatever prefix
            // the base produces.
            return string.Format("{0}PGCCommandSubLink LinkType={1} HighlightBtn#={2}",
            base.ToString(), GetLinkTypeText(JumpLinkCallCommandType), HighlightBtn);
        }
    }

}
