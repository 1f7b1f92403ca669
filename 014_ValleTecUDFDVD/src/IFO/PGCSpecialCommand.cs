/*
 * Builds type 0 commands, choosing the subclass from the four-bit sub-code and returning null for
 * codes other than 0 to 3. Each one reads an eight-bit target line and evaluates its condition
 * with CompareOnConditionV1 in the constructor.
 */
namespace ValleTec.UDF.DVD.IFO
{
    class PGCSpecialCommand : PGCCommand
    {
        private int line;

        public PGCSpecialCommand(Core.SubArrayHelper commandBytes, DVDMemory currentMemory) :
            base(commandBytes)
        {
            // Eight bits at position 7, so 0 to 255. ParseCommand returns it as the next line when
            // Condition holds, and 0 there means continue.
            Line = (int)CommandBytes.ReadExtraBits(0, 7, 8);

            Condition = CompareOnConditionV1(currentMemory);
        }

        public int Line
        {
            get { return line; }
            protected set
            {
                line = value;
            }
        }

        public static PGCCommand GetCommand(Core.SubArrayHelper commandBytes, DVDMemory currentMemory)
        {
            byte command = (byte)commandBytes.ReadExtraBits(0, 51, 4);

            switch(command)
            {
                case 0: //No Command
                    {
                        PGCSpecialCommand item = new PGCCommandNOP(commandBytes, currentMemory);

                        return item;
                    }
                case 1: //Jump to line
                    {
                        PGCSpecialCommand item = new PGCCommandGOTO(commandBytes, currentMemory);

                        return item;
                    }
                case 2: //Break
                    {
                        PGCSpecialCommand item = new PGCCommandBreak(commandBytes, currentMemory);

                        return item;
                    }
                case 3: //Set temporary parental management level
                    {
                        PGCSpecialCommand item = new PGCCommandSetTmpPML(commandBytes, currentMemory);

                        return item;
                    }
            }

            return null;
        }
    }
}
