using System;
using System.Linq;
using ValleTec.Core;

namespace ValleTec.UDF.DVD.IFO
{
    /// <summary>
    /// Jump to exits the DVD video disc playback and returns to the player's default state.
    /// </summary>
    internal class PGCCommandJumpExit : PGCJumpCommand
    {
        /// <summary>
        /// Every jump variant only records its type and reads its operands lazily from the command
        /// bytes; no register is changed when it is decoded.
        /// </summary>
        public PGCCommandJumpExit(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.Exit)
        {

        }

        public override string ToString()
        {
            return string.Format("{0}Exit", base.ToString());
        }
    }



    /// <summary>
    /// JumpTT jumps to the specified entry title in Video Title Set 1, title 1.
    /// </summary>
    internal class PGCCommandJumpTT : PGCJumpCommand
    {
        public PGCCommandJumpTT(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpTT)
        {
        }

        /// <summary>
        /// Entry Title
        /// </summary>
        public ushort TTNumber
        {
            // Seven bits, so the title number is in the range 0 to 127.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 22, 7); }
        }

        public override string ToString()
        {
            return string.Format("{0}JumpTT TTNumber={1}", base.ToString(), TTNumber);
        }
    }

    /// <summary>
    /// JumpVTS_TT jumps to the entry title in a specified Video Title Set title with the title number set in TTN_GNR.
    /// </summary>
    internal class PGCCommandJumpVTS_TT : PGCJumpCommand
    {
        public PGCCommandJumpVTS_TT(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpVTS_TT)
        {
        }

        /// <summary>
        /// Defines the entry title to be jumped to. The value of this TTN parameter corresponds to the VTSTN_GNR5 register (VTS title number general registers).
        /// </summary>
        public ushort TTNumber
        {
            // This reads the same seven bits as JumpTT; the two differ only in the link type given
            // to the base class.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 22, 7); }
        }


        public override string ToString()
        {
            return string.Format("{0}JumpVTS_TT TTNumber={1}", base.ToString(), TTNumber);
        }
    }

    /// <summary>
    /// JumpVTS_PTT jumps to the entry title Part Of Title Number part of the title in a specified Video Title Set with the parameters set in TTN_GNR and TTN_GNR, or to the title number set in TTN_GNRS and the PTT number set in PTT_GNRS.
    /// </summary>
    internal class PGCCommandJumpVTS_PTT : PGCJumpCommand
    {
        public PGCCommandJumpVTS_PTT(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpVTS_PTT)
        {
        }

        /// <summary>
        /// TTN_GNR is set, this TTN Entry Title parameter corresponds to the VTSTN_GNR5 Video Title Set Title Number General Registers.
        /// </summary>
        public ushort TTNumber
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 22, 7); }
        }

        /// <summary>
        /// Defines the PTT Part of Title parameter that is to be jumped to.If TTN_GNR is set, the TTN parameter corresponds to the PTT_GNR5 Part of Title General Registers.
        /// </summary>
        public ushort PTTNumber
        {
            // Ten bits at offset 41, so the number is in the range 0 to 1023.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 41, 10); }
        }


        public override string ToString()
        {
            return string.Format("{0}JumpVTS_PTT TTNumber={1} PTTNumber={2}", base.ToString(), TTNumber, PTTNumber);
        }
    }

    /// <summary>
    /// JumpSS FP jumps to the First Play PGC, exits VTSM, starts playback.
    /// </summary>
    internal class PGCCommandJumpSS_FP : PGCJumpCommand
    {
        public PGCCommandJumpSS_FP(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpSS_FP)
        {

        }

        public override string ToString()
        {
            return string.Format("{0}JumpSS_FP", base.ToString());
        }
    }

    /// <summary>
    /// JumpSS VMGM MENU jumps to the requested menu in the Video Manager domain
    /// </summary>
    internal class PGCCommandJumpSS_VMGM_MENU : PGCJumpCommand
    {
        public PGCCommandJumpSS_VMGM_MENU(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpSS_VMGM_MENU)
        {

        }

        /// <summary>
        /// The requested menu is defined with the Menu parameter
        /// </summary>
        public ushort VMGMenu
        {
            // Four bits at offset 19; MenuType in the VTSM jump reads the same field.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 19, 4); }
        }

        public override string ToString()
        {
            return string.Format("{0}JumpSS_VMGM_MENU VMGMenu={1}", base.ToString(), VMGMenu);
        }
    }

    /// <summary>
    /// JumpSS VTSM exits VMGM and jumps to the root menu in VTSM.
    /// </summary>
    internal class PGCCommandJumpSS_VTSM : PGCJumpCommand
    {
        public PGCCommandJumpSS_VTSM(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpSS_VTSM)
        {

        }

        /// <summary>
        /// Defines which Video Title Set menu is to be jumped to. The menu number corresponds to the number stored in the VTS_TTN_VOBS variable.
        /// </summary>
        public ushort VTS
        {
            // VTS and TTNumber are adjacent eight-bit fields at offsets 31 and 39, each in the
            // range 0 to 255.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 31, 8); }
        }
        /// <summary>
        /// Defines the Vide Title Set Title Number.
        /// </summary>
        public ushort TTNumber
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 39, 8); }
        }
        /// <summary>
        /// Version 1.0 of the DVD-Video specification lists all the four menus listed below, but future versions will no doubt see these menus replaced with 99 possible menus, as it is in version 1.1.
        /// </summary>
        public MenuType MenuType
        {
            // Four bits are cast to the enum, so values with no named member print as plain
            // numbers.
            get { return (MenuType)CommandBytes.ReadExtraBits(0, 19, 4); }
        }

        public override string ToString()
        {
            // The argument order is VTS, TTNumber, MenuType, so {3} is the menu type and {2} the
            // title number.
            return string.Format("{0}(JumpSS) Jump to VTSM #{1}, {3} menu (TTNumber #{2})", 
                base.ToString(), VTS, TTNumber, this.MenuType);
        }
    }

    /// <summary>
    /// JumpSS VMGM PGC
    /// </summary>
    internal class PGCCommandJumpSS_VMGM_PGC : PGCJumpCommand
    {
        public PGCCommandJumpSS_VMGM_PGC(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.JumpSS_VMGM_PGC)
        {
        }

        public ushort PGCNumber
        {
            // Fifteen bits at offset 46, the same field CallSS_VMGM_PGC reads.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 46, 15); }
        }

        public override string ToString()
        {
            return string.Format("{0}JumpSS_VMGM_PGC PGCNumber={1}", base.ToString(), PGCNumber);
        }
    }

    /// <summary>
    /// CallSS FP
    /// </summary>
    internal class PGCCommandCallSS_FP : PGCJumpCommand
    {
        public PGCCommandCallSS_FP(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.CallSS_FP)
        {
        }

        public ushort RSMCell
        {
            // The eight-bit resume cell sits at offset 31 in every call variant.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 31, 8); }
        }

        public override string ToString()
        {
            return string.Format("{0}CallSS_FP RSMCell={1}", base.ToString(), RSMCell);
        }
    }

    /// <summary>
    /// CallSS VMGM MENU
    /// </summary>
    internal class PGCCommandCallSS_VMGM_MENU : PGCJumpCommand
    {
        public PGCCommandCallSS_VMGM_MENU(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.CallSS_VMGM_MENU)
        {
        }

        public ushort VMGMenu
        {
            // This is the same four-bit field at offset 19 that the jump variant reads as its
            // menu.
            get { return (ushort)CommandBytes.ReadExtraBits(0, 19, 4); }
        }

        public ushort RSMCell
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 31, 8); }
        }

        public override string ToString()
        {
            return string.Format("{0}CallSS_VMGM_MENU VMGMenu={1} RSMCell={2}", base.ToString(), VMGMenu, RSMCell);
        }
    }

    /// <summary>
    /// CallSS VTSM calls VTSM defined by parameter Menu, and saves the cell address to resume playback from.
    /// </summary>
    internal class PGCCommandCallSS_VTSM : PGCJumpCommand
    {
        public PGCCommandCallSS_VTSM(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.CallSS_VTSM)
        {
        }

        /// <summary>
        /// Version 1.0 of the DVD-Video specification lists all the four menus listed below, but future versions will no doubt see these menus replaced with 99 possible menus, as it is in version 1.1.
        /// </summary>
        public MenuType MenuType
        {
            get { return (MenuType)CommandBytes.ReadExtraBits(0, 19, 4); }
        }

        /// <summary>
        /// Finally, 8 bits are the RSM_Cell parameter.
        /// </summary>
        public ushort RSMCell
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 31, 8); }
        }

        public override string ToString()
        {
            return string.Format("{0}CallSS_VTSM {1} menu (RSMCell #{2})", base.ToString(), this.MenuType, RSMCell);
        }
    }

    /// <summary>
    /// CallSS VMGM PGC
    /// </summary>
    internal class PGCCommandCallSS_VMGM_PGC : PGCJumpCommand
    {
        public PGCCommandCallSS_VMGM_PGC(SubArrayHelper commandBytes, DVDMemory currentMemory)
            : base(commandBytes, currentMemory, PGCCommandJumpLinkCallType.CallSS_VMGM_PGC)
        {
        }

        public ushort PGCNumber
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 46, 15); }
        }

        public ushort RSMCell
        {
            get { return (ushort)CommandBytes.ReadExtraBits(0, 31, 8); }
        }

        public override string ToString()
        {
            return string.Format("{0}CallSS_VMGM_PGC PGCNumber={1} RSMCell={2}", base.ToString(), PGCNumber, RSMCell);
        }
    }

}
