/*
 * Decodes eight-byte navigation commands and runs them against a DVDMemory register set.
 * EvaluateCommand walks a buffer one command at a time. For each slot it wraps the bytes and
 * builds a bare PGCCommand only to read the type field. ParseCommand then turns that into a
 * concrete command through the factories of the special, jump, link and set command classes. Those
 * subclasses evaluate their condition in their constructors through one of the CompareOnCondition
 * variants, which store the registers and values they used so ToString can print the test.
 * ParseCommand returns a code that tells the loop to continue, go to a line, or stop.
 */
using System;

namespace ValleTec.UDF.DVD.IFO
{
    class PGCCommand
    {
        private const int COMMAND_SIZE = 8;

        /// <summary>
        /// View over the eight bytes of one command in the caller's buffer; every bit field below
        /// is read from it on each access.
        /// </summary>
        private Core.SubArrayHelper m_commandBytes;

        /// <summary>
        /// Outcome of the condition test that a subclass constructor stores; ParseCommand reads it
        /// to decide whether a goto, jump or link takes effect.
        /// </summary>
        private bool condition;

        /// <summary>
        /// This field and the two below are filled in by the CompareOnCondition and GetRegOrData
        /// methods as they run, so ToString can print the operands of the last test; they read 0
        /// until a condition has been evaluated.
        /// </summary>
        private ushort operationRegister1;

        private ushort operationRegister2;

        private ushort operationValue;

        public Core.SubArrayHelper CommandBytes
        {
            get { return this.m_commandBytes; }
            protected set { this.m_commandBytes = value; }
        }

        /// <summary>
        /// Three-bit command group taken from the first byte. ParseCommand dispatches on it: 0 is
        /// special, 1 is jump or link, and 2 to 6 are set commands.
        /// </summary>
        protected byte Type
        {
            get
            {
                return (byte)CommandBytes.ReadBits(0, 5, 3);
            }
        }

        /// <summary>
        /// One bit of the first byte. For type 1 it selects jump (1) over link (0), and
        /// CompareOnConditionV5 uses it to choose the two-register layout.
        /// </summary>
        protected bool Direct
        {
            get
            {
                return (CommandBytes.ReadBits(0, 4, 1) == 1);
            }
        }

        protected CommandSetOperand Set
        {
            get
            {
                return (CommandSetOperand)CommandBytes.ReadBits(0, 0, 4);
            }
        }

        /// <summary>
        /// When set, the second compare operand is an immediate value, otherwise a register number;
        /// it is passed to GetRegOrData as imm.
        /// </summary>
        protected bool DirCmp
        {
            get
            {
                return CommandBytes.ReadBits(1, 7, 1) > 0;
            }
        }

        /// <summary>
        /// Zero means the command has no condition, and every CompareOnCondition variant then
        /// returns true.
        /// </summary>
        protected CommandCompareOperand Compare
        {
            get
            {
                return (CommandCompareOperand)CommandBytes.ReadBits(1, 4, 3);
            }
        }

        /// <summary>
        /// Four-bit sub-code that the subclass factories switch on; CompareOnConditionV4 also uses
        /// it as a register number.
        /// </summary>
        protected byte Command
        {
            get
            {
                return (byte)CommandBytes.ReadExtraBits(0, 51, 4);
            }
        }

        protected bool Condition
        {
            get
            {
                return condition;
            }
            set
            {
                condition = value;
            }
        }

        protected UInt16 OperationRegister1
        {
            get
            {
                return operationRegister1;
            }
            set
            {
                operationRegister1 = value;
            }
        }

        protected UInt16 OperationRegister2
        {
            get
            {
                return operationRegister2;
            }
            set
            {
                operationRegister2 = value;
            }
        }

        protected UInt16 OperationValue
        {
            get
            {
                return operationValue;
            }
            set
            {
                operationValue = value;
            }
        }

        public PGCCommand(Core.SubArrayHelper commandBytes)
        {
            CommandBytes = commandBytes;
        }

        /// <summary>
        /// Builds only the "if(...) then " prefix, and a command without a compare yields an empty
        /// string. Set commands print their own first-compare properties. Other commands print the
        /// operand fields captured while the constructor evaluated the condition.
        /// </summary>
        public override string ToString()
        {
            if (Compare != 0)
            {
                if (DirCmp)
                {
                    if (this is PGCSetCommand)
                    {
                        return string.Format("if(Register[{0}] {1} {2}) then ", ((PGCSetCommand)this).FirstCompareRegister1, GetCommandCompareOperandString(Compare), ((PGCSetCommand)this).FirstCompareValue);
                    }
                    else
                    {
                        return string.Format("if(Register[{0}] {1} {2}) then ", OperationRegister1, GetCommandCompareOperandString(Compare), OperationValue);
                    }
                }
                else
                {
                    if (this is PGCSetCommand)
                    {
                        return string.Format("if(Register[{0}] {1} Register[{2}]) then ", ((PGCSetCommand)this).FirstCompareRegister1, GetCommandCompareOperandString(Compare), ((PGCSetCommand)this).FirstCompareRegister2);
                    }
                    else
                    {
                        return string.Format("if(Register[{0}] {1} Register[{2}]) then ", OperationRegister1, GetCommandCompareOperandString(Compare), OperationRegister2);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// With imm set, reads a 16-bit immediate at bit position start and returns it. Otherwise
        /// it reads an 8-bit register number eight positions lower and returns that register's
        /// content from memory. In both cases the operand is stored for ToString.
        /// </summary>
        public UInt16 GetRegOrData(DVDMemory m_CurrentMemory, bool imm, int start)
        {
            if (imm)
            {
                OperationValue = (UInt16)CommandBytes.ReadExtraBits(0, start, 16);

                return OperationValue;
            }
            else
            {
                OperationRegister2 = (byte)CommandBytes.ReadExtraBits(0, start - 8, 8);

                return m_CurrentMemory.GetReg((byte)OperationRegister2);
            }
        }

        /// <summary>
        /// Narrow form: a 7-bit immediate at start - 1, or a 4-bit register number at start - 4
        /// whose value is read through GetGPRM instead of GetReg.
        /// </summary>
        public UInt16 GetRegOrData2(DVDMemory m_CurrentMemory, bool imm, int start)
        {
            if (imm)
            {
                OperationValue = (ushort)CommandBytes.ReadExtraBits(0, start - 1, 7);

                return OperationValue;
            }
            else
            {
                OperationRegister2 = (byte)CommandBytes.ReadExtraBits(0, start - 4, 4);

                return m_CurrentMemory.GetGPRM((byte)OperationRegister2);
            }
        }

        /// <summary>
        /// Same widths as GetRegOrData, but the register number is read at start itself rather than
        /// at start - 8.
        /// </summary>
        public UInt16 GetRegOrData3(DVDMemory m_CurrentMemory, bool imm, int start)
        {
            if (imm)
            {
                OperationValue = (UInt16)CommandBytes.ReadExtraBits(0, start, 16);

                return OperationValue;
            }
            else
            {
                OperationRegister2 = (byte)CommandBytes.ReadExtraBits(0, start, 8);

                return m_CurrentMemory.GetReg((byte)OperationRegister2);
            }
        }

        /// <summary>
        /// None yields false, but the CompareOnCondition methods never pass it, because they return
        /// true first when Compare is 0. BitCompare is true when the values share any set bit, for
        /// example 0x0C &amp; 0x04 = 4, which gives true. Comparisons are unsigned, since both
        /// values are ushort.
        /// </summary>
        private bool EvaluateCompare(CommandCompareOperand cmpOperand, ushort data1, ushort data2)
        {
            switch (cmpOperand)
            {
                case CommandCompareOperand.None:
                    {
                        return false;
                    }
                case CommandCompareOperand.BitCompare:
                    {
                        return ((data1 & data2) > 0) ? true : false;
                    }
                case CommandCompareOperand.Equals:
                    {
                        return (data1 == data2) ? true : false;
                    }
                case CommandCompareOperand.GreaterThanEquals:
                    {
                        return (data1 >= data2) ? true : false;
                    }
                case CommandCompareOperand.GreatherThan:
                    {
                        return (data1 > data2) ? true : false;
                    }
                case CommandCompareOperand.LessThan:
                    {
                        return (data1 < data2) ? true : false;
                    }
                case CommandCompareOperand.LessThanEquals:
                    {
                        return (data1 <= data2) ? true : false;
                    }
                case CommandCompareOperand.NotEquals:
                    {
                        return (!(data1 == data2)) ? true : false;
                    }
            }

            // Reached only for a code outside the listed cases; the command then counts as false.
            Console.WriteLine("EvaluateCompare: Invalid comparison code");
            return false;
        }

        /// <summary>
        /// The first operand is the register whose number is at bit 39; the second comes from
        /// GetRegOrData at 31, chosen by DirCmp. Link and special commands use this variant.
        /// </summary>
        protected bool CompareOnConditionV1(DVDMemory m_CurrentMemory)
        {
            if (Compare > 0)
            {
                OperationRegister1 = (byte)CommandBytes.ReadExtraBits(0, 39, 8);

                return EvaluateCompare(Compare, m_CurrentMemory.GetReg((byte)OperationRegister1), GetRegOrData(m_CurrentMemory, DirCmp, 31));
            }

            return true;
        }

        /// <summary>
        /// Always compares two registers, with numbers at positions 15 and 7, and ignores DirCmp;
        /// jump commands use this variant.
        /// </summary>
        protected bool CompareOnConditionV2(DVDMemory m_CurrentMemory)
        {
            if (Compare > 0)
            {
                OperationRegister1 = (byte)CommandBytes.ReadExtraBits(0, 15, 8);
                OperationRegister2 = (byte)CommandBytes.ReadExtraBits(0, 7, 8);

                return EvaluateCompare(Compare, m_CurrentMemory.GetReg((byte)OperationRegister1), m_CurrentMemory.GetReg((byte)OperationRegister2));
            }

            return true;
        }

        /// <summary>
        /// Like V1, but the first register number is at 47 and the second operand is read at 15.
        /// </summary>
        protected bool CompareOnConditionV3(DVDMemory m_CurrentMemory)
        {
            if (Compare > 0)
            {
                OperationRegister1 = (byte)CommandBytes.ReadExtraBits(0, 47, 8);

                return EvaluateCompare(Compare, m_CurrentMemory.GetReg((byte)OperationRegister1), GetRegOrData(m_CurrentMemory, DirCmp, 15));
            }

            return true;
        }

        /// <summary>
        /// Uses the four-bit Command field as the first register number, so only registers 0 to 15
        /// can be named.
        /// </summary>
        protected bool CompareOnConditionV4(DVDMemory m_CurrentMemory)
        {
            if (Compare > 0)
            {
                OperationRegister1 = (byte)Command;

                return EvaluateCompare(Compare, m_CurrentMemory.GetReg((byte)OperationRegister1), GetRegOrData(m_CurrentMemory, DirCmp, 31));
            }

            return true;
        }

        /// <summary>
        /// Direct chooses between two register numbers at 31 and 23, and the V1 layout.
        /// </summary>
        protected bool CompareOnConditionV5(DVDMemory m_CurrentMemory)
        {
            if (Compare > 0)
            {
                if (Direct)
                {
                    OperationRegister1 = (byte)CommandBytes.ReadExtraBits(0, 31, 8);
                    OperationRegister2 = (byte)CommandBytes.ReadExtraBits(0, 23, 8);

                    return EvaluateCompare(Compare, m_CurrentMemory.GetReg((byte)OperationRegister1), m_CurrentMemory.GetReg((byte)OperationRegister2));
                }
                else
                {
                    OperationRegister1 = (byte)CommandBytes.ReadExtraBits(0, 39, 8);

                    return EvaluateCompare(Compare, m_CurrentMemory.GetReg((byte)OperationRegister1), GetRegOrData(m_CurrentMemory, DirCmp, 31));
                }
            }

            return true;
        }

        /// <summary>
        /// Treats a command of types 1 to 6 whose sub-code fields are zero as a no-op before any
        /// factory sees it. Type 0 is not listed here and goes to PGCSpecialCommand, whose case 0
        /// also builds a PGCCommandNOP. The warning is printed on every match.
        /// </summary>
        private bool IsNOPCommand()
        {
            if ((Type == 1 && Command == 0) ||
                (Type == 2 && Set == 0) ||
                (Type == 3 && Set == 0) ||
                (Type == 4 && Set == 0 && Command == 0) ||
                (Type == 5 && Set == 0 && Command == 0) ||
                (Type == 6 && Set == 0 && Command == 0))
            {
                Console.WriteLine("!!!Warning!!! this could be a nop");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the concrete command and a code for EvaluateCommand. The code is 0 to go on to
        /// the next command, a positive 1-based line to go to, or -1 to end evaluation so the
        /// caller can act on the returned command. The returned object is new and is built over the
        /// same bytes.
        /// </summary>
        public PGCCommand ParseCommand(DVDMemory currentMemory, out int result)
        {
            PGCCommand retVal = null;

            if (IsNOPCommand())
            {
                retVal = new PGCCommandNOP(CommandBytes, currentMemory);

                result = 0;

                return retVal;
            }

            switch (Type)
            {
                case 0:
                    {
                        retVal = PGCSpecialCommand.GetCommand(CommandBytes, currentMemory);

                        if (retVal == null)
                        {
                            result = 0;

                            Console.WriteLine("Unknown Command!");
                        }
                        else if (retVal.Condition)
                        {
                            // Any special command whose condition holds reports its Line, so a
                            // line byte of 0 just continues.
                            result = ((PGCSpecialCommand)retVal).Line;
                        }
                        else
                        {
                            result = 0;
                        }

                        return retVal;
                    }
                case 1:
                    {
                        if (Direct)
                        {
                            retVal = PGCJumpCommand.GetCommand(CommandBytes, currentMemory);
                        }
                        else
                        {
                            retVal = PGCLinkCommand.GetCommand(CommandBytes, currentMemory);
                        }

                        if (retVal == null)
                        {
                            result = 0;

                            Console.WriteLine("Unknown Command!");
                        }
                        else
                        {
                            // A jump or link whose condition holds stops evaluation; one whose
                            // condition fails is skipped.
                            result = (retVal.Condition) ? -1 : 0;
                        }

                        return retVal;
                    }
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    {
                        retVal = PGCSetCommand.GetCommand(CommandBytes, currentMemory);

                        if (retVal == null)
                        {
                            result = 0;

                            Console.WriteLine("Unknown Command!");
                        }
                        else if (retVal.Condition && (((PGCSetCommand)retVal).LinkCommand != null))
                        {
                            result = -1;
                        }
                        else
                        {
                            result = 0;
                        }

                        return retVal;
                    }
            }

            // A type with no case ends here with a null command and code 0, so the loop moves on.
            result = 0;

            Console.WriteLine("Unknown Command!");
            return retVal;
        }

        public static bool EvaluateCommand(byte[] buffer, int num_commands, DVDMemory currentMemory, out PGCCommand command, int initOffset)
        {
            // Starts evaluation at the first command.
            return EvaluateCommand(buffer, num_commands, currentMemory, out command, initOffset, 0);
        }

       
        /// <summary>
        /// Command i starts at initOffset + 8i. Returns true with command set to the one that ended
        /// evaluation. Returns false when the index runs past num_commands or after 100000 steps,
        /// which ends endless goto loops; command then holds the last parsed command, or null if
        /// none ran.
        /// </summary>
        public static bool EvaluateCommand(byte[] buffer, int num_commands, DVDMemory currentMemory, out PGCCommand command, int initOffset, int commandIndex)
        {
            int index = commandIndex;

            int loopCounter = 0;

            command = null;

            int offset = 0;

            int result = 0;

            while ((index < num_commands) && (loopCounter < 100000))
            {
                offset = initOffset + (index * 8);

                Core.SubArrayHelper commandBytes = new Core.SubArrayHelper(buffer, offset, 8);

                command = new PGCCommand(commandBytes);

                command = command.ParseCommand(currentMemory, out result);

                // This is a command to exit evaluations.
                if (result < 0)
                {
                    return true;
                }

                // This is a jump to a particular command
                if (result > 0)
                {
                    index = result - 1;
                }
                else
                {
                    ++index;
                }

                ++loopCounter;
            }

            return false;
        }
        /// <summary>
        /// Maps a compare code to the operator text used by ToString; a value with no case gives
        /// "Unknown Compare".
        /// </summary>
        protected static string GetCommandCompareOperandString(CommandCompareOperand operand)
        {
            switch (operand)
            {
                case CommandCompareOperand.BitCompare:
                    {
                        return "&";
                    }
                case CommandCompareOperand.Equals:
                    {
                        return "==";
                    }
                case CommandCompareOperand.GreaterThanEquals:
                    {
                        return ">=";
                    }
                case CommandCompareOperand.GreatherThan:
                    {
                        return ">";
                    }
                case CommandCompareOperand.LessThan:
                    {
                        return "<";
                    }
                case CommandCompareOperand.LessThanEquals:
                    {
                        return "<=";
                    }
                case CommandCompareOperand.None:
                    {
                        return "None";
                    }
                case CommandCompareOperand.NotEquals:
                    {
                        return "!=";
                    }
            }

            return "Unknown Compare";
        }
    }
}
