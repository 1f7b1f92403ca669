/*
 * Three set commands that do their work in their constructors. Each one resolves its operand from
 * the command bytes, either as an immediate value or through a register as chosen by Direct. If
 * the base Condition holds, it writes to currentMemory. SetHL_BTNN stores a button number in
 * system register 8. SetSpecificType applies an arithmetic or bitwise operation to a general
 * register. SetSTN fills system registers 1 to 3 for the stream flags that are set. ToString only
 * formats the values captured during construction.
 */
using System;
using System.Linq;
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// SetHL_BTNN sets the button number for the highlighted rectangle, which is the rectangle that is drawn around a button when user navigation is allowed in the menus.
    /// </summary>
    internal class PGCCommandSetHL_BTNN : PGCSetCommand
    {
        private ushort btnNumber = 0;
        public PGCCommandSetHL_BTNN(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            // The value is resolved even when Condition is false, so ToString can still show it.
            btnNumber = GetRegOrData(currentMemory, Direct, 31);
            if (Condition)
            {
                // The register is written only when the condition held. Otherwise the decoded
                // value is kept but memory is left unchanged.
                currentMemory.SystemRegisters[8] = btnNumber;
            }
        }

        /// <summary>
        /// BTN_Number specifies the button which should be highlighted. Valid entries are 1 to 36, or G1 to G.
        /// </summary>
        public ushort BtnNumber { get { return btnNumber; } }

        public override string ToString()
        {
            string linkCommandText = "";

            if (LinkCommand != null)
            {
                linkCommandText = " and " + LinkCommand.ToString();
            }

            string data = "";
            if (Direct)
            {
                data = BtnNumber.ToString();
            }
            else
            {
                // In register mode the text shows the register number from OperationRegister2
                // followed by the value that was resolved from it.
                data = "Register[" + OperationRegister2.ToString() + "](" + BtnNumber.ToString() + ")";
            }
            return string.Format("{0}(SetHL_BTNN) Set Highlighted Button = {1}{2}", base.ToString(), data, linkCommandText);
        }
    }

    /// <summary>
    /// Set command, which in this case and command type there are only two possibilities.
    /// 3, 4,5,6 the low 4 bits define the command. Just know the command possibilities before hand.
    /// CommandTypes 3,4,5,6 dosn't matter, since we only have two commands when we reach here. 2-4,2-5,2-6,3-3,3-4,3-5,3-6,4-1,4-2,4-3,4-6
    /// </summary>
    internal class PGCCommandSetSpecificType : PGCSetCommand
    {
        /// <summary>
        /// reg is the general register that gets changed. reg2 is a second register, used as the
        /// target of Swap and shown in register-mode text.
        /// </summary>
        private byte reg = 0;
        private byte reg2 = 0;
        private ushort data = 0;

        public PGCCommandSetSpecificType(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            // For type 3, reg comes from offset 35, reg2 from offset 19, and the operand from
            // offset 31. For types 4 to 6, reg is the Command field itself, reg2 comes from offset
            // 35, and the operand is read at offset 47; types 5 and 6 use GetRegOrData3 for that
            // operand.
            switch (this.Type)
            {
                case 3:
                    {
                        reg = (byte)CommandBytes.ReadExtraBits(0, 35, 4);
                        reg2 = (byte)CommandBytes.ReadExtraBits(0, 19, 4);

                        data = GetRegOrData(currentMemory, Direct, 31);
                    }
                    break;
                case 4:
                    {
                        reg = this.Command;
                        reg2 = (byte)CommandBytes.ReadExtraBits(0, 35, 4);

                        data = GetRegOrData(currentMemory, Direct, 47);

                    }
                    break;
                case 5:
                case 6:
                    {
                        reg = this.Command;
                        reg2 = (byte)CommandBytes.ReadExtraBits(0, 35, 4);

                        data = GetRegOrData3(currentMemory, Direct, 47);
                    }
                    break;
            }
            // Type 4 reaches this point with Condition already true from the base constructor, so
            // its set always runs.
            if (Condition)
            {
                EvalSetOperation(currentMemory);
            }
            // For type 4 the comparison runs only after the set. It therefore sees the registers
            // as they are after the operation, and the result replaces Condition.
            if (Type == 4)
                Condition = CompareOnConditionV4(currentMemory);
        }

        public byte Reg { get { return reg; } }
        public byte Reg2 { get { return reg2; } }
        public ushort Data { get { return data; } }


        /// <summary>
        /// Applies Set to the general register reg using data. Add, Subtract and Multiply work in
        /// int before narrowing to ushort. Add caps at 65535: 65000 + 1000 gives 66000, stored as
        /// 65535. Subtract stops at 0: 5 - 10 gives -5, stored as 0. An operand with no case, such
        /// as None, changes nothing.
        /// </summary>
        private void EvalSetOperation(DVDMemory currentMemory)
        {
            int i_data;
            switch (this.Set)
            {
                case CommandSetOperand.Mov:
                    currentMemory.SetGPRM(reg, data);
                    break;
                case CommandSetOperand.Swap:
                    // Order matters here. reg2 must take reg's old value before reg is
                    // overwritten, or both registers would end up holding data.
                    currentMemory.SetGPRM(reg2, currentMemory.GetGPRM(reg));
                    currentMemory.SetGPRM(reg, data);
                    break;
                case CommandSetOperand.Add:
                    i_data = currentMemory.GetGPRM(reg) + data;
                    if (i_data > 65535)
                        i_data = 65535;
                    currentMemory.SetGPRM(reg, (ushort)i_data);
                    break;
                case CommandSetOperand.Subtract:
                    i_data = currentMemory.GetGPRM(reg) - data;
                    if (i_data < 0)
                        i_data = 0;
                    currentMemory.SetGPRM(reg, (ushort)i_data);
                    break;
                case CommandSetOperand.Multiply:
                    i_data = currentMemory.GetGPRM(reg) * data;
                    if (i_data > 65535)
                        i_data = 65535;
                    currentMemory.SetGPRM(reg, (ushort)i_data);
                    break;
                // Division truncates: 17 / 5 stores 3, and 17 % 5 stores 2. Both Divide and Mod
                // store 65535 when data is 0.
                case CommandSetOperand.Divide:
                    if (data != 0)
                    {
                        currentMemory.SetGPRM(reg, (ushort)(currentMemory.GetGPRM(reg) / data));
                    }
                    else
                    {
                        currentMemory.SetGPRM(reg, 65535);
                    }
                    break;
                case CommandSetOperand.Mod:
                    if (data != 0)
                    {
                        currentMemory.SetGPRM(reg, (ushort)(currentMemory.GetGPRM(reg) % data));
                    }
                    else
                    {
                        currentMemory.SetGPRM(reg, 65535);
                    }
                    break;
                case CommandSetOperand.Random:
                    // Random.Next treats max as exclusive, so data + 1 gives 1 to data; data 0
                    // gives 1.
                    currentMemory.SetGPRM(reg, (ushort)RandomNumber(1, data + 1));
                    break;
                case CommandSetOperand.And:
                    currentMemory.SetGPRM(reg, (ushort)((currentMemory.GetGPRM(reg)) & data));
                    break;
                case CommandSetOperand.Or:
                    currentMemory.SetGPRM(reg, (ushort)((currentMemory.GetGPRM(reg)) | data));
                    break;
                case CommandSetOperand.Xor:
                    currentMemory.SetGPRM(reg, (ushort)((currentMemory.GetGPRM(reg)) ^ data));
                    break;
            }

        }

        /// <summary>
        /// A new System.Random is created on every call.
        /// </summary>
        private int RandomNumber(int min, int max)
        {
            System.Random random = new System.Random();
            return random.Next(min, max);
        }

        /// <summary>
        /// Gives the operator symbols used in ToString. Mod prints as "%(mod)" without the equals
        /// sign that the other assignment operators show.
        /// </summary>
        private static string GetCommandSetOperandString(CommandSetOperand val)
        {
            switch (val)
            {
                case CommandSetOperand.Add:
                    return "+=(add)";
                case CommandSetOperand.And:
                    return "&=(and)";
                case CommandSetOperand.Divide:
                    return "/=(divide)";
                case CommandSetOperand.Mod:
                    return "%(mod)";
                case CommandSetOperand.Mov:
                    return "=(mov)";
                case CommandSetOperand.Multiply:
                    return "*=(multiply)";
                case CommandSetOperand.None:
                    return "None";
                case CommandSetOperand.Or:
                    return "|=(or)";
                case CommandSetOperand.Random:
                    return "Rnd";
                case CommandSetOperand.Subtract:
                    return "-=(subtract)";
                case CommandSetOperand.Swap:
                    return "swap";
                case CommandSetOperand.Xor:
                    return "^=(xor)";
                default:
                    return "Unknown Set";
            }
        }

        public override string ToString()
        {
            string linkCommandText = "";

            if (LinkCommand != null)
            {
                linkCommandText = " and " + LinkCommand.ToString();
            }

            // In direct mode the text shows the operand value. Otherwise it shows the register
            // number reg2, not the resolved data value.
            if (Direct)
                return string.Format("{0}Set (Type={5}) Register[{2}] {1} {3}{4}",
                    base.ToString(), GetCommandSetOperandString(Set), Reg, Data, linkCommandText, this.Type);
            else
                return string.Format("{0}Set (Type={5}) Register[{2}] {1} Register[{3}]{4}",
                    base.ToString(), GetCommandSetOperandString(Set), Reg, Reg2, linkCommandText, this.Type);
        }
    }



    /// <summary>
    /// SetSTN sets the Audio stream number, Subpicture (Sub-Picture Unit) stream number and the field angle.
    /// </summary>
    internal class PGCCommandSetSTN : PGCSetCommand
    {
        /// <summary>
        /// Holds three entries: index 0 is audio, 1 is subpicture, and 2 is angle. An entry whose
        /// flag bit is clear stays 0.
        /// </summary>
        private ushort[] data = null;

        public PGCCommandSetSTN(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory)
        {
            data = new ushort[3];

            // For i from 1 to 3, the flag offset 63 - (2 + i) * 8 gives 39, 31 and 23. The operand
            // offset 47 - 8 * i gives the same three positions.
            for (int i = 1; i <= 3; i++)
            {
                if (CommandBytes.ReadExtraBits(0, (63 - ((2 + i) * 8)), 1) > 0)
                {
                    data[i - 1] = GetRegOrData2(currentMemory, this.Direct, 47 - (8 * i));
                    if (Condition)
                    {
                        // Entry i goes to system register i, so audio, subpicture and angle land
                        // in registers 1, 2 and 3. Streams whose flag is clear leave their
                        // register untouched.
                        currentMemory.SystemRegisters[i] = data[i - 1];
                    }
                }
            }
        }

        public ushort[] Data { get { return data; } }

        public override string ToString()
        {
            string linkCommandText = "";

            if (LinkCommand != null)
            {
                linkCommandText = " and " + LinkCommand.ToString();
            }
            string op;
            if (this.Direct)
            {
                op = "from values";
            }
            else
            {
                op = "from registers";
            }

            // A 0 shown here can mean either a stored 0 or a stream whose flag was clear.
            return string.Format("{0}SetSTN (set {5}) Audio={1}, SubPicture={2}, Angle={3}{4}",
                base.ToString(), Data[0], Data[1], Data[2], linkCommandText, op);
        }
    }

}
