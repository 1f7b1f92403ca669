/*
 * Base class for set commands. Building one both decodes it and runs it against currentMemory. The
 * base constructor first decodes an attached link command if there is one, and then computes
 * Condition according to Type. Subclass constructors run after that, so they read Condition to
 * decide whether to write registers. GetCommand picks the subclass from the type field, so
 * constructing the returned object is what applies its effect.
 */
using System;
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// PGC command for set 
    /// </summary>
    internal class PGCSetCommand : PGCCommand
    {
        /// <summary>
        /// This stays null when the Command field is zero.
        /// </summary>
        private PGCCommand linkCommand = null;
        private ushort firstCompareValue = 0;
        private ushort firstCompareRegister1 = 0;
        private ushort firstCompareRegister2 = 0;

        public PGCSetCommand(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes)
        {
            // A non-zero Command field marks an attached link. The link is decoded from these same
            // bytes by PGCLinkCommand.GetCommand.
            if (Command > 0)
            {
                //Get Linking bytes
                linkCommand = PGCLinkCommand.GetCommand(commandBytes, currentMemory);
            }

            // Types 5 and 6 share one comparison. Type 4 always runs its set. Any other Type
            // leaves Condition as the base constructor set it.
            switch (Type)
            {
                case (byte)2:
                    Condition = CompareOnConditionV2(currentMemory);
                    break;
                case (byte)3:
                    Condition = CompareOnConditionV3(currentMemory);
                    break;
                case (byte)4:
                    Condition = true;
                    break;
                case (byte)5:
                case (byte)6:
                    Condition = CompareOnConditionV5(currentMemory);
                    break;
            }

            // These values are copied once, at this point in construction. Later work in a
            // subclass constructor does not update them.
            FirstCompareValue = OperationValue;
            FirstCompareRegister1 = OperationRegister1;
            FirstCompareRegister2 = OperationRegister2;
        }

        public PGCCommand LinkCommand { get { return linkCommand; } }

        public ushort FirstCompareValue
        {
            get { return firstCompareValue; }
            protected set { firstCompareValue = value; }
        }

        public ushort FirstCompareRegister1
        {
            get { return firstCompareRegister1; }
            protected set { firstCompareRegister1 = value; }
        }

        public ushort FirstCompareRegister2
        {
            get { return firstCompareRegister2; }
            protected set { firstCompareRegister2 = value; }
        }

        /// <summary>
        /// Get the PGC Command based on command bytes and currentmemory
        /// </summary>
        /// <param name="commandBytes"></param>
        /// <param name="currentMemory"></param>
        /// <returns></returns>
        public static PGCCommand GetCommand(SubArrayHelper commandBytes, DVDMemory currentMemory)
        {
            PGCSetCommand cmd = null;
            // Commands of type 2 are told apart by the four-bit operand field. Types 3 to 6 all go
            // to PGCCommandSetSpecificType, which reads Type itself.
            switch ((byte)commandBytes.ReadBits(0, 5, 3))
            {
                case 2:
                    // Here the CommandSetOperand values only select a subclass: Mov gives SetSTN,
                    // Swap gives SetNVTMR, Add gives SetGPRMMD, Subtract gives SetAMXMD and Divide
                    // gives SetHL_BTNN.
                    switch ((CommandSetOperand)commandBytes.ReadBits(0, 0, 4))
                    {
                        case CommandSetOperand.Mov:
                            cmd = new PGCCommandSetSTN(commandBytes, currentMemory);
                            break;
                        case CommandSetOperand.Swap:
                            cmd = new PGCCommandSetNVTMR(commandBytes, currentMemory);
                            break;
                        case CommandSetOperand.Add:
                            cmd = new PGCCommandSetGPRMMD(commandBytes, currentMemory);
                            break;
                        case CommandSetOperand.Subtract:
                            cmd = new PGCCommandSetAMXMD(commandBytes, currentMemory);
                            break;
                        case CommandSetOperand.Divide:
                            cmd = new PGCCommandSetHL_BTNN(commandBytes, currentMemory);
                            break;
                        default:
                            // No command is built for an unlisted operand, so cmd stays null after
                            // the message.
                            System.Console.WriteLine("Unknown command.");
                            break;
                    }
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    cmd = new PGCCommandSetSpecificType(commandBytes, currentMemory);
                    break;
            }
            // The result is null for an unknown type-2 operand and for any type outside 2 to 6, so
            // callers must handle null.
            return cmd;
        }
    }
}
