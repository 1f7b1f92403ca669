/*
 * Builds the link command for a type 1 command whose Direct bit is clear, choosing the subclass
 * from the four-bit sub-code. Sub-codes other than 1, 4, 5, 6 and 7 give null. The condition is
 * evaluated in the constructor with CompareOnConditionV1, which compares a register with either an
 * immediate or a second register.
 */
namespace ValleTec.UDF.DVD.IFO
{
    class PGCLinkCommand : PGCCommand, IPGCCommandJumpLinkCall
    {
        private PGCCommandJumpLinkCallType jumpLinkCallCommandType;

        public PGCLinkCommand(Core.SubArrayHelper commandBytes, DVDMemory currentMemory, 
            PGCCommandJumpLinkCallType type) :
            base(commandBytes)
        {
            // Captures the result against the current registers; ParseCommand turns a true result
            // into -1, which ends evaluation.
            Condition = CompareOnConditionV1(currentMemory);

            JumpLinkCallCommandType = type;
        }

        public static PGCCommand GetCommand(Core.SubArrayHelper commandBytes, DVDMemory currentMemory)
        {
            byte command = (byte)commandBytes.ReadExtraBits(0, 51, 4);
           
            switch (command)
            {
                case 1: //Link SubPic StreamN
                    {
                        PGCLinkCommand item = new PGCCommandSubLink(commandBytes, currentMemory);

                        return item;
                    }
                case 4: //Link PGCN (Program Chain)
                    {
                        PGCLinkCommand item = new PGCCommandLinkPGCN(commandBytes, currentMemory);

                        return item;
                    }
                case 5: //Link Part of PTT (Part of Title)
                    {
                        PGCLinkCommand item = new PGCCommandLinkPTTN(commandBytes, currentMemory);

                        return item;
                    }
                case 6: //Link Program in PGC (Program Chain)
                    {
                        PGCLinkCommand item = new PGCCommandLinkPGN(commandBytes, currentMemory);

                        return item;
                    }
                case 7: //Link Cell in PGC (Cell)
                    {
                        PGCLinkCommand item = new PGCCommandLinkCN(commandBytes, currentMemory);

                        return item;
                    }
            }

            return null;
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
