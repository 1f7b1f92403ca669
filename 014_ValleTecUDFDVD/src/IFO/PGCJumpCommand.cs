/*
 * Picks and builds the jump or call command for a type 1 command whose Direct bit is set.
 * GetCommand switches on the four-bit sub-code. For sub-codes 6 and 8 it also switches on a
 * two-bit field at position 23, and it returns null for anything it does not know, so ParseCommand
 * can report it. Each command's condition is evaluated once, in the constructor, by comparing two
 * registers through CompareOnConditionV2.
 */
namespace ValleTec.UDF.DVD.IFO
{
    class PGCJumpCommand : PGCCommand, IPGCCommandJumpLinkCall
    {
        /// <summary>
        /// Tells callers which jump, link or call kind this is; each subclass passes it through the
        /// constructor.
        /// </summary>
        private PGCCommandJumpLinkCallType jumpLinkCallCommandType;

        /// <summary>
        /// Condition is computed from the register contents at construction time, so later register
        /// changes do not update it.
        /// </summary>
        public PGCJumpCommand(Core.SubArrayHelper commandBytes, DVDMemory currentMemory, 
            PGCCommandJumpLinkCallType type) :
            base(commandBytes)
        {
            this.JumpLinkCallCommandType = type;

            Condition = CompareOnConditionV2(currentMemory);
        }

        /// <summary>
        /// Sub-codes without a case, such as 4 and 7, return null; sub-code 0 is already caught as
        /// a no-op in ParseCommand.
        /// </summary>
        public static PGCCommand GetCommand(Core.SubArrayHelper commandBytes, DVDMemory currentMemory)
        {
            byte command = (byte)commandBytes.ReadExtraBits(0, 51, 4);

            switch (command)
            {
                case 1: //Exit
                    {
                        PGCJumpCommand item = new PGCCommandJumpExit(commandBytes, currentMemory);

                        return item;
                    }
                case 2: //Jump to Title
                    {
                        PGCJumpCommand item = new PGCCommandJumpTT(commandBytes, currentMemory);

                        return item;
                    }
                case 3: //Jump to VTS Title N
                    {
                        PGCJumpCommand item = new PGCCommandJumpVTS_TT(commandBytes, currentMemory);

                        return item;
                    }
                case 5: //Jump to VTS Part of Title
                    {
                        PGCJumpCommand item = new PGCCommandJumpVTS_PTT(commandBytes, currentMemory);

                        return item;
                    }
                case 6: //System Space. Used to perform VTS (Video Title Set) operations.
                    {
                        // The two-bit selector picks one of the four system-space targets; any
                        // other value reaches break and returns null.
                        int instruction = (int)commandBytes.ReadExtraBits(0, 23, 2);

                        switch (instruction)
                        {
                            case 0: //FP
                                {
                                    PGCJumpCommand item = new PGCCommandJumpSS_FP(commandBytes, currentMemory);

                                    return item;
                                }
                            case 1: //VMGM Menu
                                {
                                    PGCJumpCommand item = new PGCCommandJumpSS_VMGM_MENU(commandBytes, currentMemory);

                                    return item;
                                }
                            case 2: //VTSM Menu
                                {
                                    PGCJumpCommand item = new PGCCommandJumpSS_VTSM(commandBytes, currentMemory);

                                    return item;
                                }
                            case 3: //VMGM PGC (Video Manager Menu, Program Chain)
                                {
                                    PGCJumpCommand item = new PGCCommandJumpSS_VMGM_PGC(commandBytes, currentMemory);

                                    return item;
                                }
                        }
                        break;
                    }
                case 8: //System Space *Call*. Used to perform VTS (Video Title Set) operations.
                    {
                        // Same selector as in the jump case, read into a byte here; it chooses the
                        // call form of each target.
                        byte instruction = (byte)commandBytes.ReadExtraBits(0, 23, 2);

                        switch (instruction)
                        {
                            case 0: //FP (resume)
                                {
                                    PGCJumpCommand item = new PGCCommandCallSS_FP(commandBytes, currentMemory);

                                    return item;
                                }
                            case 1: //VMGM Menu
                                {
                                    PGCJumpCommand item = new PGCCommandCallSS_VMGM_MENU(commandBytes, currentMemory);

                                    return item;
                                }
                            case 2: //VTSM Menu
                                {
                                    PGCJumpCommand item = new PGCCommandCallSS_VTSM(commandBytes, currentMemory);

                                    return item;
                                }
                            case 3: //VMGM PGC (Video Manager Menu, Program Chain)
                                {
                                    PGCJumpCommand item = new PGCCommandCallSS_VMGM_PGC(commandBytes, currentMemory);

                                    return item;
                                }
                        }
                        break;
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
