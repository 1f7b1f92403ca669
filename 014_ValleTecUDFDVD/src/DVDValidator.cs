/*
 * Simulates DVD navigation over a parsed disc to find which program chains, cells and titlesets
 * can be reached, then logs counts of each. The constructor resets the player registers and
 * selects the first-play PGC. Validate runs it, clicks every menu button it finds, visits each
 * touched titleset's menus and prints the report. ProcessCommand interprets jump, link and call
 * commands through PlayPGC, PlayPG, PlayCell and PlayPostCommands until a play-this command
 * remains. All steps share one DVDValidatorState, and RunPGC stops when a titleset, title, cell
 * and register snapshot repeats.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Text;
using ValleTec.Core;
using ValleTec.UDF.DVD;
using ValleTec.UDF.DVD.IFO;


#endregion

namespace ValleTec.UDF.DVD
{
    /// <summary>
    /// Try to read/parse/run all the code on a DVD.
    /// </summary>
    class DVDValidator
    {
        /// <summary>
        /// Length of one navigation command in bytes; the synthetic commands built below are
        /// wrapped at this size.
        /// </summary>
        private const int COMMAND_SIZE = 8;
        DVDVideoDisc m_DVDDisc;

        /// <summary>
        /// Shared player state. RestoreState replaces the whole object rather than copying into it,
        /// so anything holding the old object no longer sees later changes.
        /// </summary>
        DVDValidatorState m_state;

        /// <summary>
        /// Snapshots taken while stepping through cells; a repeated one stops RunPGC. Nothing
        /// clears them, so they carry over across every run within one validator.
        /// </summary>
        List<MemorySnapshot> m_MemorySnapshots;
        /// <summary>
        /// Buttons already clicked, identified by titleset, PGC number and button number; the
        /// report also uses its count as the number of buttons.
        /// </summary>
        List<MenuButtonSnapshot> m_MenuButtonSnapshots;

        public DVDValidatorState State
        {
            get { return m_state; }
            set { m_state = value; }
        }
        
        /// <summary>
        /// Order matters: default registers must be in place before SetFirstPlayPGC, because PGC
        /// lookups read the menu language from system register 0.
        /// </summary>
        public DVDValidator(DVDVideoDisc disc, DVDValidatorState state)
        {
            State = state;
            m_DVDDisc = disc;

            m_MemorySnapshots = new List<MemorySnapshot>();
            m_MenuButtonSnapshots = new List<MenuButtonSnapshot>();
            SetDefaultParameters();
            SetFirstPlayPGC();
        }

        /// <summary>
        /// Works on a copy so later changes do not alter the saved state. CurrentPGC is looked up
        /// again because PGC objects are not part of the state; the lookup uses the copy's domain
        /// and titleset.
        /// </summary>
        private void RestoreState(DVDValidatorState sourceState)
        {
            State = sourceState.Clone();
            CurrentPGC = GetPGCForDomainAndLanguage(sourceState.CurrentPGCNumber);
        }

        /// <summary>
        /// Resets registers and position but keeps the CurrentPGC chosen by the constructor, since
        /// SetDefaultParameters does not touch it. It then plays from the first-play PGC until a
        /// menu with buttons shows, clicks those buttons, and visits the top menus.
        /// </summary>
        public void Validate()
        {
            if (m_DVDDisc == null)
            {
                return;
            }
            SetDefaultParameters();
            RunPGC(PlayPGC());
            SimulateClickOnMenuButtons(State.CurrentTitleset, 0);
            TouchSpecificMenuPGC();

            PrintReport();
        }

        /// <summary>
        /// Each domain pass starts from fresh default registers, so one menu's changes do not leak
        /// into the next. The manager menu goes first, then titlesets from 1.
        /// </summary>
        private void TouchSpecificMenuPGC()
        {
            SetDefaultParameters();
            TouchSpecificMenuPGCForDomain(DomainType.VMGM_DOMAIN, 0);
            for (int i = 1; i < m_DVDDisc.Titlesets.Length; i++)
            {
                SetDefaultParameters();
                TouchSpecificMenuPGCForDomain(DomainType.VTSM_DOMAIN, i);
            }
        }

        private void TouchSpecificMenuPGCForDomain(DomainType domain, int titleset)
        {
            // Titleset menus are visited only for titlesets that navigation has already touched;
            // the manager menu is always visited.
            if(domain != DomainType.VMGM_DOMAIN && !m_DVDDisc.Titlesets[titleset].Touched)
            {
                return;
            }

            State.CurrentTitleset = titleset;
            State.CurrentDomain = domain;
            // PGC number 0 means none has been chosen yet, which the title-domain branch checks
            // later.
            State.CurrentPGCNumber = 0;

            switch (domain)
            {
                case DomainType.FP_DOMAIN:
                case DomainType.VMGM_DOMAIN:
                    // The language unit is chosen by register 0; -1 means the table is missing,
                    // and nothing is visited.
                    int currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if(currentLanguageUnit != -1)
                    {
                        if (m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.MenuCount > 0)
                        {
                            foreach (MenuPGCHeader pgc in m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.MenuHeaders)
                            {
                                // Only the first top-level menu header is used, because the method
                                // returns after the simulated call.
                                if (pgc.Type == MenuType.TopLevel)
                                {
                                    State.CurrentPGCNumber = 1;
                                    CurrentPGC = GetPGCForDomainAndLanguage(State.CurrentPGCNumber);

                                    // A synthetic call command is built from a fixed eight-byte
                                    // template, with byte 5 set to 0x40 plus the menu type, and
                                    // run as if a button had issued it.
                                    byte[] commandBytes = { 0x30, 0x08, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00 };
                                    commandBytes[5] = (byte)(0x40 + (int)pgc.Type);

                                    SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                                    PGCCommand command2 = new PGCCommandCallSS_VMGM_MENU(bytes, State.CurrentMemory);
                                    // Simulate click on menu 
                                    RunPGC(command2);
                                    // RunPGC may move to another titleset, so the titleset under
                                    // inspection is put back before returning.
                                    State.CurrentTitleset = titleset;
                                    return;
                                }
                            }
                        }
                    }
                    break;

                case DomainType.VTS_DOMAIN:
                    break;

                case DomainType.VTSM_DOMAIN:
                    if (m_DVDDisc.Titlesets[State.CurrentTitleset].IFO == null)
                    {
                        return;
                    }

                    currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnit != -1 && m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.MenuCount > 0)
                        {
                            foreach (MenuPGCHeader pgc in m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.MenuHeaders)
                            {
                                // Header types 3 to 7 are handled, and unlike the manager branch
                                // every matching header is processed. For each one, the first
                                // touched title PGC of this titleset becomes current, or PGC 1 if
                                // none was touched. A titleset-menu call with byte 5 set to 0x80
                                // plus the type is then run.
                                if ((int)pgc.Type >= 0x03 && (int)pgc.Type <= 0x07)
                                {
                                    // The domain switches to the title domain so that CurrentPGC
                                    // is resolved among title PGCs, not menu PGCs.
                                    State.CurrentDomain = DomainType.VTS_DOMAIN;
                                    for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCCount; i++)
                                    {
                                        if (m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCs[i].Touched)
                                        {
                                            State.CurrentPGCNumber = i + 1;
                                            break;
                                        }
                                    }
                                    if (State.CurrentPGCNumber == 0)
                                    {
                                        State.CurrentPGCNumber = 1;
                                    }

                                    CurrentPGC = GetPGCForDomainAndLanguage(State.CurrentPGCNumber);

                                    byte[] commandBytes = { 0x30, 0x08, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00 };
                                    commandBytes[5] = (byte)(0x80 + (int)pgc.Type);

                                    SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                                    PGCCommand command = new PGCCommandCallSS_VTSM(bytes, State.CurrentMemory);
                                    // Simulate click on menu 
                                    RunPGC(command);
                                    // The titleset is restored after each call, and the loop goes
                                    // on with later headers of the same language unit.
                                    State.CurrentTitleset = titleset;
                                }
                            }
                        }
                    break;
            }
        }

        /// <summary>
        /// Totals count the manager menu once and, for each titleset from 1, its menu PGCs and
        /// title PGCs; menu counts use only the language unit chosen by register 0.
        /// </summary>
        private void PrintReport()
        {
            int numPGCs = 0;
            numPGCs = GetNumberOfPGCs(DomainType.VMGM_DOMAIN, 0);
            for (int i = 1; i < m_DVDDisc.Titlesets.Length; i++)
            {
                numPGCs += GetNumberOfPGCs(DomainType.VTSM_DOMAIN, i);
                numPGCs += GetNumberOfPGCs(DomainType.VTS_DOMAIN, i);
            }

            int numTouchedPGCs = 0;
            numTouchedPGCs = GetNumberOfTouchedPGCs(DomainType.VMGM_DOMAIN, 0);
            for (int i = 1; i < m_DVDDisc.Titlesets.Length; i++)
            {
                numTouchedPGCs += GetNumberOfTouchedPGCs(DomainType.VTSM_DOMAIN, i);
                numTouchedPGCs += GetNumberOfTouchedPGCs(DomainType.VTS_DOMAIN, i);
            }

            int numCells = 0;
            numCells = GetNumberOfCells(DomainType.VMGM_DOMAIN, 0);
            for (int i = 1; i < m_DVDDisc.Titlesets.Length; i++)
            {
                numCells += GetNumberOfCells(DomainType.VTSM_DOMAIN, i);
                numCells += GetNumberOfCells(DomainType.VTS_DOMAIN, i);
            }

            int numTouchedCells = 0;
            numTouchedCells = GetNumberOfTouchedCells(DomainType.VMGM_DOMAIN, 0);
            for (int i = 1; i < m_DVDDisc.Titlesets.Length; i++)
            {
                numTouchedCells += GetNumberOfTouchedCells(DomainType.VTSM_DOMAIN, i);
                numTouchedCells += GetNumberOfTouchedCells(DomainType.VTS_DOMAIN, i);
            }

            Logger.WriteLine("-----------------------------------");
            // Every loop here starts at index 1, so entry 0 is left out of the titleset count as
            // well.
            Logger.WriteLine("Number of Titlesets: " + (m_DVDDisc.Titlesets.Length - 1));
            Logger.WriteLine("Number of Touched Titlesets: " + GetNumberOfTouchedTitlesets());

            Logger.WriteLine("-----------------------------------");
            Logger.WriteLine("Number of PGCs: " + (numPGCs));
            Logger.WriteLine("Number of Touched PGCs: " + (numTouchedPGCs));

            Logger.WriteLine("-----------------------------------");
            Logger.WriteLine("Number of Cells: " + (numCells));
            Logger.WriteLine("Number of Touched Cells: " + (numTouchedCells));

            Logger.WriteLine("-----------------------------------");
            Logger.WriteLine("Number of buttons: " + (m_MenuButtonSnapshots.Count));
        }

        /// <summary>
        /// Menu counts are 0 when the language unit cannot be found; other domains also fall
        /// through to 0.
        /// </summary>
        private int GetNumberOfPGCs(DomainType domain, int titleset)
        {
            switch(domain)
            {
                case DomainType.VTS_DOMAIN:
                    return m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCCount;
                case DomainType.VTSM_DOMAIN:
                    int currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnit != -1)
                    {
                        return m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs.Length;
                    }
                    return 0;
                 case DomainType.FP_DOMAIN:
                 case DomainType.VMGM_DOMAIN:
                    int currentLanguageUnitVMGM = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnitVMGM != -1)
                    {
                        return m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs.Length;
                    }
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// A PGC's Touched flag is set only when the CurrentPGC setter replaces it, so the PGC
        /// still current at report time counts only if it had been left before.
        /// </summary>
        private int GetNumberOfTouchedPGCs(DomainType domain, int titleset)
        {
            int numPGCs = 0;
            switch (domain)
            {
                case DomainType.VTS_DOMAIN:
                    for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCCount; i++)
                    {
                        if(m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCs[i].Touched)
                        {
                            numPGCs++;
                        }
                    }
                    break;
                case DomainType.VTSM_DOMAIN:
                    int currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnit != -1)
                    {
                        for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs.Length; i++)
                        {
                            if(m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs[i].Touched)
                            {
                                numPGCs++;
                            }
                        }
                    }
                    break;
                case DomainType.FP_DOMAIN:
                case DomainType.VMGM_DOMAIN:
                    int currentLanguageUnitVMGM = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnitVMGM != -1)
                    {
                        for (int i = 0; i < m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs.Length; i++)
                        {
                            if (m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs[i].Touched)
                            {
                                numPGCs++;
                            }
                        }
                    }
                    break;
            }
            return numPGCs;
        }

        /// <summary>
        /// A titleset's Touched flag is set only by SetCurrentTitleset, when the titleset changes.
        /// </summary>
        private int GetNumberOfTouchedTitlesets()
        {
            int numTitlesets = 0;
            for (int i = 1; i < m_DVDDisc.Titlesets.Length; i++)
            {
                if (m_DVDDisc.Titlesets[i].Touched)
                {
                    numTitlesets++;
                }
            }
            return numTitlesets;
        }

        /// <summary>
        /// Sums each PGC's CellCount field rather than counting playback entries.
        /// </summary>
        private int GetNumberOfCells(DomainType domain, int titleset)
        {
            int numCells = 0;
            switch (domain)
            {
                case DomainType.VTS_DOMAIN:
                    for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCCount; i++)
                    {
                        numCells += m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCs[i].CellCount;
                    }
                    break;
                case DomainType.VTSM_DOMAIN:
                    int currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnit != -1)
                    {
                        for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs.Length; i++)
                        {
                            numCells += m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs[i].CellCount;
                        }
                    }
                    break;
                case DomainType.FP_DOMAIN:
                case DomainType.VMGM_DOMAIN:
                    int currentLanguageUnitVMGM = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnitVMGM != -1)
                    {
                        for (int i = 0; i < m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs.Length; i++)
                        {
                            numCells += m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs[i].CellCount;
                        }
                    }
                    break;
            }
            return numCells;
        }

        /// <summary>
        /// Cell flags are set by PlayCell, PlayCellPostCommands, resume handling and
        /// GetNAVPacketWithButtons.
        /// </summary>
        private int GetNumberOfTouchedCells(DomainType domain, int titleset)
        {
            int numCells = 0;
            switch (domain)
            {
                case DomainType.VTS_DOMAIN:
                    for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCCount; i++)
                    {
                        for (int j = 0; j < m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCs[i].CellCount; j++)
                        {
                            if (m_DVDDisc.Titlesets[titleset].IFO.VTS_PGCITI.PGCs[i].CellPlayback[j].Touched)
                            {
                                numCells++;
                            }
                        }
                    }
                    break;
                case DomainType.VTSM_DOMAIN:
                    int currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnit != -1)
                    {
                        for (int i = 0; i < m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs.Length; i++)
                        {
                            for (int j = 0; j < m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs[i].CellCount; j++)
                            {
                                if (m_DVDDisc.Titlesets[titleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs[i].CellPlayback[j].Touched)
                                {
                                    numCells++;
                                }
                            }
                        }
                    }
                    break;
                case DomainType.FP_DOMAIN:
                case DomainType.VMGM_DOMAIN:
                    int currentLanguageUnitVMGM = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (currentLanguageUnitVMGM != -1)
                    {
                        for (int i = 0; i < m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs.Length; i++)
                        {
                            for (int j = 0; j < m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs[i].CellCount; j++)
                            {
                                if (m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnitVMGM].LanguageUnit.PGCs[i].CellPlayback[j].Touched)
                                {
                                    numCells++;
                                }
                            }
                        }
                    }
                    break;
            }
            return numCells;
        }


        /// <summary>
        /// Processes the command, then keeps stepping while no menu buttons are visible. Each inner
        /// round advances to the next cell through PlayCellPostCommands until the titleset, domain
        /// or PGC changes. Before each step the current titleset, title, cell and registers are
        /// compared with all earlier snapshots; a match means navigation is looping, and false is
        /// returned. Once buttons appear, the result of the last processed command is returned.
        /// </summary>
        bool RunPGC(PGCCommand command)
        {
            bool ret = false;

            ret = ProcessCommand(command);
            // Outside menu domains the button count is 0, so title playback is stepped cell by
            // cell until a menu with buttons is reached or a state repeats.
            while (GetMenuButtonsNumber() == 0)
            {
                // Position before stepping; a change in any of these three ends the inner loop,
                // and buttons are checked again.
                int memoryTitlesetN = State.CurrentTitleset;
                DomainType memoryDomain = State.CurrentDomain;
                int memoryPGCN = State.CurrentPGCNumber;

                // PGC goes to the next cell
                while (memoryTitlesetN == State.CurrentTitleset && memoryDomain == State.CurrentDomain && memoryPGCN == State.CurrentPGCNumber)
                {
                    for (int i = 0; i < m_MemorySnapshots.Count; i++)
                    {
                        if (m_MemorySnapshots[i].Titleset == State.CurrentTitleset &&
                            m_MemorySnapshots[i].Title == State.CurrentTitle &&
                            m_MemorySnapshots[i].Cell == State.CurrentCellNumber &&
                            m_MemorySnapshots[i].Memory.Equals(State.CurrentMemory))
                        {
                            return false;
                        }
                    }

                    m_MemorySnapshots.Add(new MemorySnapshot(State.CurrentTitleset, State.CurrentTitle, State.CurrentCellNumber, State.CurrentMemory));
                    ret = ProcessCommand(PlayCellPostCommands());
                }
            }
            return ret;
        }

        /// <summary>
        /// Buttons are looked for only in the manager or titleset menu domains; any other domain
        /// gives 0.
        /// </summary>
        private int GetMenuButtonsNumber()
        {
            if (State.CurrentDomain != DomainType.VTSM_DOMAIN && State.CurrentDomain != DomainType.VMGM_DOMAIN)
            {
                return 0;
            }

            NAVPacket packet = GetNAVPacketWithButtons(State.CurrentTitleset);
            if (packet != null)
            {
                return packet.ButtonsCount;
            }
            return 0;
        }

        /// <summary>
        /// Walks the menu's VOBU address map from the first VOBU inside the first cell, reading a
        /// navigation packet at each VOBU start until one has buttons or the VOBUs pass the end of
        /// the last cell. The packet returned is the last one read, so it may have no buttons. It
        /// returns null when the domain is not a menu, the map is missing, the PGC has no cells, no
        /// reader opens, or the first VOBU examined already lies past the end.
        /// </summary>
        private NAVPacket GetNAVPacketWithButtons(int titleset)
        {
            if (State.CurrentDomain != DomainType.VTSM_DOMAIN && State.CurrentDomain != DomainType.VMGM_DOMAIN)
            {
                return null;
            }
            NAVPacket packet = null;
            PGC currentMenu = GetPGCForDomainAndLanguage(State.CurrentPGCNumber);
            // If no VOBU starts inside the first cell, the search starts at VOBU 0.
            int startVOBUNumber = 0;
            int currectVOBU = 0;

            VOBU_ADMAP_DataTable admap = null;
            // The manager menu is read whatever titleset number the state still holds.
            if (State.CurrentDomain == DomainType.VMGM_DOMAIN)
            {
                admap = m_DVDDisc.Menu.IFO.VMGM_VOBU_ADMAP;
            }
            else
            {
                admap = m_DVDDisc.Titlesets[titleset].IFO.VTSM_VOBU_ADMAP;
            }

            if (admap == null)
            {
                return null;
            }

            if (currentMenu.CellCount > 0)
            {
                // Find first VOBU containing a packet
                for (int i = 0; i < admap.VOBU.Length; i++)
                {
                    currectVOBU = (int)admap.VOBU[i].StartSector;
                    if (currentMenu.CellPlayback[0].EntryPointSector <= currectVOBU &&
                        currentMenu.CellPlayback[0].LastSectorOfCell >= currectVOBU)
                    {
                        startVOBUNumber = i;
                        break;
                    }
                }
            }
            else
            {
                return null;
            }

            // Search for packet with buttons in PGC
            for (int i = startVOBUNumber; i < admap.VOBU.Length; i++)
            {
                if ((long)admap.VOBU[i].StartSector > currentPGC.CellPlayback[currentMenu.CellCount - 1].LastSectorOfCell)
                {
                    break;
                }

                // get current vobu
                TitlesetReader reader = null;
                // A new reader is opened for each VOBU examined.
                if (State.CurrentDomain == DomainType.VMGM_DOMAIN)
                {
                    reader = m_DVDDisc.Menu.Open();
                }
                else
                {
                    reader = m_DVDDisc.Titlesets[titleset].OpenMenu();
                }

                if (reader == null)
                {
                    return null;
                }

                reader.Open();

                currectVOBU = (int)admap.VOBU[i].StartSector;
                PGCReader pgcReader = new PGCReader(reader, currentMenu, 0, currectVOBU);
                packet = new NAVPacket();
                packet.Read(pgcReader);
                // The first cell whose last sector lies after the VOBU's start sector is marked
                // touched.
                if (packet.ButtonsCount > 0)
                {
                    for (int j = 0; j < currentMenu.CellCount; j++)
                    {
                        if (currentPGC.CellPlayback[j].LastSectorOfCell > currectVOBU)
                        {
                            currentPGC.CellPlayback[j].Touched = true;
                            break;
                        }
                    }

                    break;
                }
            }
            return packet;
        }

        /// <summary>
        /// Clicks each button of the current menu once per titleset and PGC number, restoring the
        /// saved state after every button so that each click starts from the same menu. When a
        /// click lands in a titleset menu, that menu's buttons are clicked recursively; the
        /// snapshot list prevents repeats and so bounds the recursion. The titleset argument
        /// selects the titleset menu's address map.
        /// </summary>
        private void SimulateClickOnMenuButtons(int titleset, int startButtonNumber)
        {
            NAVPacket packet = GetNAVPacketWithButtons(titleset);
            if (packet != null && packet.ButtonsCount > 0)
            {
                // Saved once per menu. RestoreState clones it each time, so this saved copy never
                // changes.
                DVDValidatorState previousState = State.Clone();
                MenuButtonClickSimulator buttonSimulator = new MenuButtonClickSimulator(this);
                for (int i = 1; i <= packet.ButtonsCount; i++)
                {
                    bool isSimulated = false;
                    for (int j = 0; j < m_MenuButtonSnapshots.Count; j++)
                    {
                        if (m_MenuButtonSnapshots[j].Titleset == State.CurrentTitleset && m_MenuButtonSnapshots[j].ButtonNumber == i && m_MenuButtonSnapshots[j].PGCNumber == State.CurrentPGCNumber)
                        {
                            isSimulated = true;
                        }
                    }

                    if (!isSimulated)
                    {
                        Console.WriteLine("Click on button - Titleset: " + State.CurrentTitleset + "; PGC#: " + State.CurrentPGCNumber + "; Button#: " + i);
                        m_MenuButtonSnapshots.Add(new MenuButtonSnapshot(State.CurrentTitleset, State.CurrentPGCNumber, i));
                        buttonSimulator.SelectAndActivateButton(packet, i);


                        // Any domain other than a titleset menu is logged as movie playback and
                        // not explored further.
                        if (State.CurrentDomain != DomainType.VTSM_DOMAIN)
                        {
                            Console.WriteLine("    Result: Play Movie\n");
                        }
                        else
                        {
                            Console.WriteLine("    Result: Open PGC\n");
                            SimulateClickOnMenuButtons(State.CurrentTitleset, i);
                        }
                    }
                    // State is restored after every button, including buttons skipped as already
                    // clicked.
                    RestoreState(previousState);
                }

            }
        }

        /// <summary>
        /// Evaluates one command from the given bytes against the current registers. When
        /// evaluation yields a command, it is run through RunPGC; otherwise the method logs and
        /// returns false.
        /// </summary>
        public bool ExecuteCommand(byte[] commandBytes)
        {
            PGCCommand command;
            if (PGCCommand.EvaluateCommand(commandBytes, 1, State.CurrentMemory, out command, 0))
            {
                Console.WriteLine("    Execute command: " + command.ToString() + " ");
                return this.RunPGC(command);
            }
            Console.WriteLine("    Execute command: " + command.ToString() + " ");
            return false;
        }

        // SetDefaultParameters
        void SetDefaultParameters()
        {
            // Fixed start values for the system registers. Register 0 is the menu language code
            // used to pick language units. Register 3 is the angle, and 1 makes angle blocks play
            // their first cell. Register 8 holds the highlighted button shifted left by 10 bits,
            // so 1024 is button 1.
            State.CurrentMemory.SystemRegisters[0] = 0x656E;
            State.CurrentMemory.SystemRegisters[1] = 15;
            State.CurrentMemory.SystemRegisters[2] = 62;
            State.CurrentMemory.SystemRegisters[3] = 1;
            State.CurrentMemory.SystemRegisters[4] = 1;
            State.CurrentMemory.SystemRegisters[5] = 1;
            State.CurrentMemory.SystemRegisters[7] = 1;
            State.CurrentMemory.SystemRegisters[8] = 1024;
            State.CurrentMemory.SystemRegisters[12] = 0x5553;
            State.CurrentMemory.SystemRegisters[13] = 15;
            State.CurrentMemory.SystemRegisters[14] = 256;
            State.CurrentMemory.SystemRegisters[16] = 0x656E;
            State.CurrentMemory.SystemRegisters[18] = 0x656E;
            State.CurrentMemory.SystemRegisters[20] = 1;

            State.CurrentProgramNumber = 0;
            // Titleset -1 means none is selected yet, so the first SetCurrentTitleset call always
            // sees a change and marks its titleset touched.
            State.CurrentTitleset = -1;
            State.CurrentTitle = 0;
            State.CurrentCellNumber = 0;
            State.CellRestart = 0;
            State.CurrentDomain = DomainType.FP_DOMAIN;
            State.ResumeVTSNumber = 0;
            State.ResumeCellNumber = 0;
            State.ResumeBlockNumber = 0;
        }

        /// <summary>
        /// Uses the disc's first-play PGC when there is one. Otherwise it falls back to PGC 1 of
        /// the first-play domain, which GetPGCForDomainAndLanguage resolves in the manager menu's
        /// language unit. Returns false only when that fallback fails.
        /// </summary>
        bool SetFirstPlayPGC()
        {
            State.CurrentDomain = DomainType.FP_DOMAIN;

            if (m_DVDDisc.Menu.IFO.VMG_MAT.FirstPlayPGC == null)
            {
                return SetPGCNumber(1);
            }
            else
            {
                this.CurrentPGC = m_DVDDisc.Menu.IFO.VMG_MAT.FirstPlayPGC;
                State.CurrentPGCNumber = 1;
                State.CurrentProgramNumber = 1;
                return true;
            }
        }




        //
        // Playback functions
        //

        PGCCommand PlayPGC()
        {
            // Starts a PGC at program 1 and cell 0. Its pre-commands are evaluated first; if they
            // yield a command, that command is returned for ProcessCommand to follow, otherwise
            // playback goes to the first program.
            State.CurrentProgramNumber = 1;
            State.CurrentCellNumber = 0;
            State.CurrentLogicalBlockNumber = 0;
            if (CurrentPGC.CommandTable != null && CurrentPGC.CommandTable.PreCommandCount > 0)
            {
                PGCCommand command;
                byte[] bytes = CurrentPGC.CommandTable.CommandTableData;
                int commandByteIndex = 0;

                if (PGCCommand.EvaluateCommand(bytes, CurrentPGC.CommandTable.PreCommandCount, State.CurrentMemory, out command, commandByteIndex))
                {
                    return command;
                }
            }

            return PlayPG();
        }

        /// <summary>
        /// Maps the 1-based program number to its first cell through ProgramMap; with ProgramMap
        /// {1,4,7}, program 2 starts at cell 4. A number outside 1 to ProgramCount means the PGC is
        /// finished, so its post-commands run instead.
        /// </summary>
        PGCCommand PlayPG()
        {
            if (State.CurrentProgramNumber < 1 || State.CurrentProgramNumber > CurrentPGC.ProgramCount)
            {
                return PlayPostCommands();
            }

            State.CurrentCellNumber = CurrentPGC.ProgramMap[State.CurrentProgramNumber - 1];
            return PlayCell();
        }

        /// <summary>
        /// Resolves the PGC in the current domain, language and titleset. On failure CurrentPGC
        /// becomes null while State keeps the old PGC number. In the title domain, register 6
        /// mirrors the PGC number.
        /// </summary>
        bool SetPGCNumber(int pgcNumber)
        {
            CurrentPGC = GetPGCForDomainAndLanguage(pgcNumber);
            if (CurrentPGC == null)
            {
                return false;
            }
            State.CurrentPGCNumber = pgcNumber;
            State.CurrentProgramNumber = 1;
            if (State.CurrentDomain == DomainType.VTS_DOMAIN)
            {
                State.CurrentMemory.SystemRegisters[6] = pgcNumber;
            }
            return true;
        }

        /// <summary>
        /// Setting a new PGC marks the previous one as touched; the setter never marks the PGC that
        /// is still current.
        /// </summary>
        PGC currentPGC;
        PGC CurrentPGC
        {
            get { return currentPGC; }
            set
            { 
                if(currentPGC != null)
                {
                    currentPGC.Touched = true;
                }
                currentPGC = value; 
            }
        }

        // IFO Support functions
        //
        private PGC GetPGCForDomainAndLanguage(int pgcNumber)
        {
            // pgcNumber is 1-based, and anything outside 1 to the table size returns null. Menu
            // domains pick the language unit by register 0, the title domain uses the titleset's
            // PGC table directly, and any other domain returns null.
            PGC ret = null;

            int currentLanguageUnit;
            switch (State.CurrentDomain)
            {
                case DomainType.FP_DOMAIN:
                case DomainType.VMGM_DOMAIN:
                    currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if(pgcNumber < 1 || pgcNumber > m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs.Length)
                    {
                        return null;
                    }
                    ret = m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs[pgcNumber - 1];
                    break;

                case DomainType.VTSM_DOMAIN:
                    if (m_DVDDisc.Titlesets[State.CurrentTitleset].IFO == null)
                    {
                        return null;
                    }
                    currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    if (pgcNumber < 1 || pgcNumber > m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs.Length)
                    {
                        return null;
                    }
                    ret = m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.PGCs[pgcNumber - 1];
                    break;

                case DomainType.VTS_DOMAIN:
                    if (m_DVDDisc.Titlesets[State.CurrentTitleset].IFO == null)
                    {
                        return null;
                    }
                    if (pgcNumber < 1 || pgcNumber > m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTS_PGCITI.PGCCount)
                    {
                        return null;
                    }
                    ret = m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTS_PGCITI.PGCs[pgcNumber - 1];
                    break;
            }
            return ret;
        }
        
        
        /// <summary>
        /// Returns the index of the language unit whose two-byte code matches lang, or -1 when the
        /// table is missing. The register value is byte-swapped so it equals a little-endian Int16
        /// read of the code bytes; 0x1234 becomes 0x3412. When nothing matches, the available codes
        /// are logged and unit 0 is used.
        /// </summary>
        private int GetLanguageUnitNumber(PGCI_UT_DataTable pgciUT, ushort lang)
        {
            if(pgciUT == null || pgciUT.LanguageUnits == null)
            {
                return -1;
            }

            int stit = 0;
            lang = (ushort)(((lang >> 8) | (lang << 8)));
            while (stit < pgciUT.LanguageUnitCount)
            {
                if(System.BitConverter.ToInt16(pgciUT.LanguageUnits[stit].LanguageCode, 0) == lang)
                {
                    break;
                }
                stit++;
            }

            if (stit == pgciUT.LanguageUnitCount)
            {
                Console.WriteLine(string.Format("Language '{1}{0}' not found, using '{2}' instead",
                    (char)(lang >> 8), (char)(lang & 0xff),
                        System.Text.Encoding.ASCII.GetString(pgciUT.LanguageUnits[0].LanguageCode)));

                Console.WriteLine("Menu Languages available: ");
                stit = 0;
                while (stit < pgciUT.LanguageUnitCount)
                {
                    Console.WriteLine(string.Format("{0} ", System.Text.Encoding.ASCII.GetString(pgciUT.LanguageUnits[stit].LanguageCode)));
                    stit++;
                }

                stit = 0;
            }
            return stit;
        }

        //
        // Commands evaluation
        //
        bool ProcessCommand(PGCCommand command)
        {
            // Interpreter loop. A null command returns false, and a set command carrying a link is
            // replaced by its link. Each jump, link or call is turned into the next command by the
            // Play methods until a play-this command remains; its block number is then stored and
            // true returned. Link-no-link, exit and any non-navigation command return false.
            if (command == null)
            {
                return false;
            }
            if (command is PGCSetCommand && (command as PGCSetCommand).LinkCommand != null)
            {
                command = (command as PGCSetCommand).LinkCommand;
            }

            // Direct Pre, Cell, Post, Button Commands Only Jump, Link and Call Commands are allowed.
            while (!(command is PGCPlayThisCommand))
            {
                if (!(command is IPGCCommandJumpLinkCall))
                {
                    return false;
                }

                switch (((IPGCCommandJumpLinkCall)command).JumpLinkCallCommandType)
                {
                    case PGCCommandJumpLinkCallType.LinkNoLink:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            // A link command with a highlight button stores it in register 8
                            // shifted left by 10 bits; button 3 gives 3072.
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        return false;

                    case PGCCommandJumpLinkCallType.LinkTopCell:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        command = PlayCell();
                        break;

                    case PGCCommandJumpLinkCallType.LinkNextCell:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }

                        // Cell and program steps only change the numbers; PlayCell and PlayPG
                        // check the bounds and run post-commands when a number leaves the PGC.
                        State.CurrentCellNumber++;
                        command = PlayCell();
                        break;

                    case PGCCommandJumpLinkCallType.LinkPrevCell:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        State.CurrentCellNumber--;
                        command = PlayCell();
                        break;

                    case PGCCommandJumpLinkCallType.LinkTopPG:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        command = PlayPG();
                        break;

                    case PGCCommandJumpLinkCallType.LinkNextPG:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        State.CurrentProgramNumber++;
                        command = PlayPG();
                        break;

                    case PGCCommandJumpLinkCallType.LinkPrevPG:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        State.CurrentProgramNumber--;
                        command = PlayPG();
                        break;

                    case PGCCommandJumpLinkCallType.LinkTopPGC:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.LinkNextPGC:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }

                        // When the next, previous or go-up PGC number does not resolve, an exit
                        // command built from a fixed template takes its place instead of throwing.
                        if (SetPGCNumber(this.CurrentPGC.NextPGCNumber))
                        {
                            command = PlayPGC();
                        }
                        else 
                        {
                            byte[] commandBytes = { 0x30, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                            SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                            command = new PGCCommandJumpExit(bytes, State.CurrentMemory);
                        }
                        break;

                    case PGCCommandJumpLinkCallType.LinkPrevPGC:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }

                        if (SetPGCNumber(this.CurrentPGC.PreviousPGCNumber))
                        {
                            command = PlayPGC();
                        }
                        else
                        {
                            byte[] commandBytes = { 0x30, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                            SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                            command = new PGCCommandJumpExit(bytes, State.CurrentMemory);
                        }
                        break;

                    case PGCCommandJumpLinkCallType.LinkGoupPGC:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }

                        if (SetPGCNumber(this.CurrentPGC.GoUpPGCNumber))
                        {
                            command = PlayPGC();
                        }
                        else
                        {
                            byte[] commandBytes = { 0x30, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                            SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                            command = new PGCCommandJumpExit(bytes, State.CurrentMemory);
                        }
                        break;

                    case PGCCommandJumpLinkCallType.LinkTailPGC:
                        if (((PGCCommandSubLink)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                        }
                        command = PlayPostCommands();
                        break;

                    // Resume needs resume information saved by an earlier call, and without it the
                    // command becomes an exit. Otherwise the title domain, titleset and PGC are
                    // restored, and registers 4 to 8 are reloaded from the resume registers.
                    // Playback then either restarts at program 1, when the saved cell is out of
                    // range, or continues at the saved cell and block.
                    case PGCCommandJumpLinkCallType.RSM:
                        if (State.ResumeVTSNumber <= 0)
                        {
                            Console.WriteLine("Trying to resume without any resume info set");
                            byte[] commandBytes = { 0x30, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

                            SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                            PGCCommand command2 = new PGCCommandJumpExit(bytes, State.CurrentMemory);
                            command = command2;
                        }
                        else
                        {
                            this.State.CurrentDomain = DomainType.VTS_DOMAIN;
                            SetCurrentTitleset(State.ResumeVTSNumber);
                            SetPGCNumber(State.ResumePGCNumber);

                            for (int i = 0; i < 5; i++)
                            {
                                State.CurrentMemory.SystemRegisters[4 + i] = State.CurrentMemory.ResumeRegisters[i];
                            }

                            if (((PGCCommandSubLink)command).HighlightBtn != 0)
                            {
                                this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandSubLink)command).HighlightBtn << 10;
                            }

                            // A saved cell outside the PGC restarts the PGC at program 1.
                            if (State.ResumeCellNumber < 1 || State.ResumeCellNumber > CurrentPGC.CellCount)
                            {
                                this.State.CurrentProgramNumber = 1;
                                command = PlayPG();
                            }
                            else
                            {
                                this.State.CurrentCellNumber = State.ResumeCellNumber;

                                // The resumed cell is marked touched here because PlayCell is
                                // bypassed.
                                CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1].Touched = true;

                                // The saved block number is split into 16-bit halves, and the end
                                // of the loop joins them again; 0x00012345 gives Data1 0x2345 and
                                // Data2 0x0001.
                                PGCPlayThisCommand newCommand = new PGCPlayThisCommand(null, PGCCommandJumpLinkCallType.PlayThis);
                                newCommand.Data1 = (ushort)(State.ResumeBlockNumber & 0xffff);
                                newCommand.Data2 = (ushort)(State.ResumeBlockNumber >> 16);

                                command = newCommand;

                                if (!SetProgramNumber())
                                {
                                    throw new Exception("Were at the end of the PGC, should not happen for a RSM");
                                }
                            }
                        }
                        break;

                    // LinkPGCN, the titleset jumps and the jumps between domains throw when their
                    // target cannot be set, unlike next, previous and go-up, which fall back to an
                    // exit.
                    case PGCCommandJumpLinkCallType.LinkPGCN:
                        if (!SetPGCNumber((command as PGCCommandLinkPGCN).PGCNumber))
                        {
                            throw new Exception("Trying to set PGCNumber failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.LinkPTTN:
                        if (((PGCCommandLinkPTTN)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandLinkPTTN)command).HighlightBtn << 10;
                        }

                        // The chapter is looked up in the VTS title held in register 5.
                        if (!SetChapterForTitleset(this.State.CurrentTitleset, this.State.CurrentMemory.SystemRegisters[5], ((PGCCommandLinkPTTN)command).PTTNumber))
                        {
                            throw new Exception("Trying to set PTTNumber failed");
                        }
                        command = PlayPG();
                        break;

                    case PGCCommandJumpLinkCallType.LinkPGN:
                        if (((PGCCommandLinkPGN)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandLinkPGN)command).HighlightBtn << 10;
                        }
                        this.State.CurrentProgramNumber = ((PGCCommandLinkPGN)command).PGNumber;
                        command = PlayPG();
                        break;

                    case PGCCommandJumpLinkCallType.LinkCN:
                        if (((PGCCommandLinkCN)command).HighlightBtn != 0)
                        {
                            this.State.CurrentMemory.SystemRegisters[8] = ((PGCCommandLinkCN)command).HighlightBtn << 10;
                        }
                        this.State.CurrentCellNumber = ((PGCCommandLinkCN)command).CellNumber;
                        command = PlayCell();
                        break;

                    case PGCCommandJumpLinkCallType.Exit:
                        return false;

                    case PGCCommandJumpLinkCallType.JumpTT:
                        if (SetTitle(((PGCCommandJumpTT)command).TTNumber))
                        {
                            command = PlayPGC();
                        }
                        else
                        {
                            byte[] commandBytes = { 0x30, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                            SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                            command = new PGCCommandJumpExit(bytes, State.CurrentMemory);
                        }
                        break;

                    case PGCCommandJumpLinkCallType.JumpVTS_TT:
                        if (!SetTitleForTitleset(State.CurrentTitleset, ((PGCCommandJumpVTS_TT)command).TTNumber))
                        {
                            throw new Exception("Trying to set TTNumber failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.JumpVTS_PTT:
                        if (!SetChapterForTitleset(State.CurrentTitleset,
                                ((PGCCommandJumpVTS_PTT)command).TTNumber,
                                ((PGCCommandJumpVTS_PTT)command).PTTNumber))
                        {
                            throw new Exception("Trying to set PTTNumber failed");
                        }
                        // After a chapter jump, PlayProgram runs the PGC's pre-commands again but
                        // keeps the chapter's program number.
                        command = PlayProgram(State.CurrentProgramNumber);
                        break;

                    case PGCCommandJumpLinkCallType.JumpSS_FP:
                        if (!SetFirstPlayPGC())
                        {
                            throw new Exception("Trying to set FP_PGC failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.JumpSS_VMGM_MENU:
                        State.CurrentDomain = DomainType.VMGM_DOMAIN;
                        if (!SetMenu(((PGCCommandJumpSS_VMGM_MENU)command).VMGMenu))
                        {
                            throw new Exception("Trying to set VMGMenu failed");
                        }
                        command = PlayPGC();
                        break;

                    // VTS 0 keeps the current titleset. Registers 5 and 4 then receive the VTS
                    // title number and its global title number, and the menu PGC is found by menu
                    // type.
                    case PGCCommandJumpLinkCallType.JumpSS_VTSM:
                        if (((PGCCommandJumpSS_VTSM)command).VTS != 0)
                        {
                            if (((PGCCommandJumpSS_VTSM)command).VTS != State.CurrentTitleset)
                            {
                                State.CurrentDomain = DomainType.VTSM_DOMAIN;
                                SetCurrentTitleset(((PGCCommandJumpSS_VTSM)command).VTS);
                            }
                            else
                            {
                                State.CurrentDomain = DomainType.VTSM_DOMAIN;
                            }
                        }
                        State.CurrentMemory.SystemRegisters[5] = ((PGCCommandJumpSS_VTSM)command).TTNumber;
                        State.CurrentMemory.SystemRegisters[4] = SearchTitle(State.CurrentTitleset, State.CurrentMemory.SystemRegisters[5]);

                        if (!SetMenu((int)((PGCCommandJumpSS_VTSM)command).MenuType))
                        {
                            throw new Exception("Trying to set Menu failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.JumpSS_VMGM_PGC:
                        State.CurrentDomain = DomainType.VMGM_DOMAIN;
                        if (!SetPGCNumber(((PGCCommandJumpSS_VMGM_PGC)command).PGCNumber))
                        {
                            throw new Exception("Trying to set PGCNumber failed");
                        }
                        command = PlayPGC();
                        break;

                    // Call variants save resume information before switching, with RSMCell 0
                    // meaning the current cell, so a later RSM returns to this point.
                    case PGCCommandJumpLinkCallType.CallSS_FP:
                        SetRSMInfo(((PGCCommandCallSS_FP)command).RSMCell, 0);
                        SetFirstPlayPGC();
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.CallSS_VMGM_MENU:
                        SetRSMInfo(((PGCCommandCallSS_VMGM_MENU)command).RSMCell, 0);
                        State.CurrentDomain = DomainType.VMGM_DOMAIN;
                        if (!SetMenu(((PGCCommandCallSS_VMGM_MENU)command).VMGMenu))
                        {
                            throw new Exception("Trying to set VMGMenu failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.CallSS_VTSM:
                        SetRSMInfo(((PGCCommandCallSS_VTSM)command).RSMCell, 0);
                        State.CurrentDomain = DomainType.VTSM_DOMAIN;
                        if (!SetMenu((int)((PGCCommandCallSS_VTSM)command).MenuType))
                        {
                            throw new Exception("Trying to set VTSMMenu failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.CallSS_VMGM_PGC:
                        SetRSMInfo(((PGCCommandCallSS_VMGM_PGC)command).RSMCell, 0);
                        State.CurrentDomain = DomainType.VMGM_DOMAIN;
                        if (!SetPGCNumber(((PGCCommandCallSS_VMGM_PGC)command).PGCNumber))
                        {
                            throw new Exception("Trying to set PGCNumber failed");
                        }
                        command = PlayPGC();
                        break;

                    case PGCCommandJumpLinkCallType.PlayThis:
                        // just take the play this command without any additional playback.
                        break;
                }

                if (command is PGCSetCommand && (command as PGCSetCommand).LinkCommand != null)
                {
                    command = (command as PGCSetCommand).LinkCommand;
                }
            }

            // Joins the two 16-bit halves into the logical block number; Data1 0x2345 and Data2
            // 0x0001 give 0x12345.
            State.CurrentLogicalBlockNumber = ((PGCPlayThisCommand)command).Data1 | (((PGCPlayThisCommand)command).Data2 << 16);
            return true;
        }

        /// <summary>
        /// Checks the current cell, marks it touched, moves into the selected angle of an angle
        /// block, updates the program number and returns a play-this command. A cell number out of
        /// range means the PGC has ended, and its post-commands run instead.
        /// </summary>
        PGCCommand PlayCell()
        {
            PGCPlayThisCommand command = new PGCPlayThisCommand(null, PGCCommandJumpLinkCallType.PlayThis);

            if (State.CurrentCellNumber < 1 || State.CurrentCellNumber > CurrentPGC.CellCount)
            {
                return PlayPostCommands();

            }

            CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].Touched = true;

            switch (CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].Type)
            {
                case CellType.Normal:
                    break;
                case CellType.FirstOfAngleBlock:
                    switch (CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].BlockType)
                    {
                        case CellBlockType.Normal:
                            break;
                        case CellBlockType.AngleBlock:
                            // Register 3 selects the angle, so angle 2 moves from the first cell
                            // of the block to the next one. If the target is not an angle-block
                            // cell, the move is undone and the first angle plays.
                            State.CurrentCellNumber += (int)State.CurrentMemory.SystemRegisters[3] - 1;

                            if (State.CurrentCellNumber >= 1 &&
                                State.CurrentCellNumber <= CurrentPGC.CellCount &&
                                CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].Type != CellType.Normal &&
                                CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].BlockType == CellBlockType.AngleBlock)
                            {
                                // valid angle cell, nothing to do
                            }
                            else
                            {
                                Console.WriteLine("Invalid angle block");
                                State.CurrentCellNumber -= (int)State.CurrentMemory.SystemRegisters[3] - 1;
                            }
                            break;
                        default:
                            Console.WriteLine(string.Format("Invalid? Cell type {0}, block type {1}", CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].Type, CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].BlockType));
                            break;
                    }
                    break;

                case CellType.MiddleOfAngleBlock:
                case CellType.LastOfAngleBlock:
                default:
                    Console.WriteLine("Cell is in block but did not enter at first cell!");
                    break;
            }

            // Throws when no program number can be derived, which in the title domain includes an
            // out-of-range title in register 4.
            if (!SetProgramNumber())
            {
                throw new Exception("Trying to set PGNumber failed");
            }

            // CellRestart counts cell starts, and the block number goes back to the start of the
            // cell.
            State.CellRestart++;
            State.CurrentLogicalBlockNumber = 0;

            return command;
        }

        /// <summary>
        /// Post-commands follow the pre-commands in the command table, so evaluation starts
        /// PreCommandCount × 8 bytes in; with 3 pre-commands that is byte 24. If no command
        /// results, playback continues with the next PGC.
        /// </summary>
        PGCCommand PlayPostCommands()
        {
            if (CurrentPGC.CommandTable != null && CurrentPGC.CommandTable.PostCommandCount > 0)
            {
                PGCCommand command;
                byte[] bytes = CurrentPGC.CommandTable.CommandTableData;
                int commandByteIndex = CurrentPGC.CommandTable.PreCommandCount * 8;
                if (PGCCommand.EvaluateCommand(bytes, CurrentPGC.CommandTable.PostCommandCount, State.CurrentMemory, out command, commandByteIndex))
                {
                    return command;
                }
            }

            // A next PGC number that does not resolve, such as 0, ends navigation with an exit
            // command.
            if (!SetPGCNumber(CurrentPGC.NextPGCNumber))
            {
                byte[] commandBytes = {0x30, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
                SubArrayHelper bytes = new SubArrayHelper(commandBytes, 0, COMMAND_SIZE);
                return new PGCCommandJumpExit(bytes, State.CurrentMemory);
            }

            return PlayPGC();
        }

        /// <summary>
        /// Finds the first program whose starting cell comes after the current cell; that 0-based
        /// index is the 1-based number of the program holding the cell. With ProgramMap {1,4,7} and
        /// cell 5, the loop stops at index 2, giving program 2. Fails only when the cell is beyond
        /// CellCount and no program starts after it. In the title domain, register 7 gets the
        /// chapter of sequential titles.
        /// </summary>
        bool SetProgramNumber()
        {
            int PGN1 = 0;
            for (; PGN1 < CurrentPGC.ProgramCount; PGN1++)
            {
                if (State.CurrentCellNumber < CurrentPGC.ProgramMap[PGN1])
                {
                    break;
                }
            }

            if (PGN1 == CurrentPGC.ProgramCount && State.CurrentCellNumber > CurrentPGC.CellCount)
            {
                return false;
            }

            State.CurrentProgramNumber = PGN1;

            if (State.CurrentDomain == DomainType.VTS_DOMAIN)
            {
                // Register 4 holds the global title number and must be within the manager's title
                // table.
                if (State.CurrentMemory.SystemRegisters[4] < 1 || State.CurrentMemory.SystemRegisters[4] > m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.TitleCount)
                {
                    return false;
                }
                if (m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.Titles[State.CurrentMemory.SystemRegisters[4] - 1].SequentialPGC)
                {
                    int ttn, part;
                    GetCurrentChapter(out ttn, out part);
                    State.CurrentMemory.SystemRegisters[7] = part;
                }
                else
                {
                    Console.WriteLine("RANDOM or SHUFFLE titles are NOT handled yet.");
                }
            }

            return true;
        }

        /// <summary>
        /// Searches the titleset's chapter table for the entry that points at the current PGC and
        /// program. If the program lies strictly between two chapter starts of that PGC, the
        /// earlier chapter is taken; with chapter programs {1,4,7}, program 5 gives chapter 2.
        /// Counters are 0-based during the search and incremented afterwards. A program after the
        /// last chapter start is not found.
        /// </summary>
        bool GetCurrentChapter(out int titleResult, out int partResult)
        {
            VTS_PTT_SRPT_DataTable srpt;
            int vtsTitle = 0;
            int isOK = 0;
            int title = 0;
            bool fnd;
            short pgn4;

            srpt = this.m_DVDDisc.Titlesets[this.State.CurrentTitleset].IFO.VTS_PTT_SRPT;
            fnd = false;
            pgn4 = (short)this.State.CurrentProgramNumber;
            for (title = 0; title < srpt.TitleCount && !fnd; title++)
            {
                for (isOK = 0; isOK < srpt.Titles[title].ChaptersCount && !fnd; isOK++)
                {
                    if (srpt.Titles[title].Chapters[isOK].PGCNumber == State.CurrentPGCNumber)
                    {
                        if (srpt.Titles[title].Chapters[isOK].PGNumber == pgn4)
                        {
                            fnd = true;
                            break;
                        }
                        else if (isOK > 0 &&
                                    srpt.Titles[title].Chapters[isOK].PGNumber > pgn4 &&
                                    srpt.Titles[title].Chapters[isOK - 1].PGNumber < pgn4)
                        {
                            isOK --;
                            fnd = true;
                            break;
                        }
                    }
                }
                if(fnd)
                {
                    break;
                }
            }
            title++;
            isOK++;

            if (!fnd)
            {
                Console.WriteLine("Chapter NOT FOUND!\n");
                titleResult = 0;
                partResult = 0;
                return false;
            }

            vtsTitle = SearchTitle(State.CurrentTitleset, title);
            titleResult = vtsTitle;
            partResult = isOK;
            return true;
        }

        /// <summary>
        /// Returns the 1-based global title number whose titleset and VTS title match, or 0 when
        /// none does, and also stores it in State.CurrentTitle.
        /// </summary>
        int SearchTitle(int vtsN, int vts_ttn)
        {
            int vtsTitle = 0;
            for (int i = 1; i <= m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.TitleCount; i++)
            {
                if (m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.Titles[i - 1].Titleset == vtsN &&
                    m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.Titles[i - 1].Title == vts_ttn)
                {
                    vtsTitle = i;
                    break;
                }
            }

            State.CurrentTitle = vtsTitle;
            return vtsTitle;
        }

        /// <summary>
        /// Marks a titleset touched only when it differs from the current one.
        /// </summary>
        void SetCurrentTitleset(int vtsN)
        {
            if (this.State.CurrentTitleset != vtsN)
            {
                this.State.CurrentTitleset = vtsN;
                this.m_DVDDisc.Titlesets[vtsN].Touched = true;
            }
        }

        /// <summary>
        /// Switches to the title domain, even when the checks below then fail, and checks the VTS
        /// title and chapter against the titleset's chapter table. It loads the chapter's PGC and
        /// program, and registers 4 to 7 receive the global title, VTS title, PGC and chapter. The
        /// program number is set after SetPGCNumber because that call resets it to 1.
        /// </summary>
        bool SetChapterForTitleset(int vtsN, int vts_ttn, int part)
        {
            int pgcN = 0;
            int pgN = 0;
            bool isSet = false;

            this.State.CurrentDomain = DomainType.VTS_DOMAIN;

            if (vtsN != this.State.CurrentTitleset)
            {
                SetCurrentTitleset(vtsN);
            }

            if (vts_ttn < 1 || vts_ttn > m_DVDDisc.Titlesets[this.State.CurrentTitleset].IFO.VTS_PTT_SRPT.TitleCount ||
                part < 1 || part > m_DVDDisc.Titlesets[this.State.CurrentTitleset].IFO.VTS_PTT_SRPT.Titles[vts_ttn - 1].ChaptersCount)
            {
                return false;
            }

            pgcN = m_DVDDisc.Titlesets[this.State.CurrentTitleset].IFO.VTS_PTT_SRPT.Titles[vts_ttn - 1].Chapters[part - 1].PGCNumber;
            pgN = m_DVDDisc.Titlesets[this.State.CurrentTitleset].IFO.VTS_PTT_SRPT.Titles[vts_ttn - 1].Chapters[part - 1].PGNumber;

            State.CurrentMemory.SystemRegisters[6] = pgcN;
            State.CurrentMemory.SystemRegisters[7] = part;
            State.CurrentMemory.SystemRegisters[4] = SearchTitle(vtsN, vts_ttn);
            State.CurrentMemory.SystemRegisters[5] = vts_ttn;

            isSet = SetPGCNumber(pgcN);
            State.CurrentProgramNumber = pgN;
            
            return isSet;
        }

        /// <summary>
        /// A title jump is a chapter jump to chapter 1.
        /// </summary>
        bool SetTitle(int tt)
        {
            return SetChapter(tt, 1);
        }

        /// <summary>
        /// tt is a 1-based global title number, translated through the manager's title table into a
        /// titleset and a VTS title.
        /// </summary>
        bool SetChapter(int tt, int ptt)
        {
            if (tt < 1 || tt > m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.TitleCount)
            {
                return false;
            }
            return SetChapterForTitleset(m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.Titles[tt - 1].Titleset, m_DVDDisc.Menu.IFO.VMG_PTT_SRPT.Titles[tt - 1].Title, ptt);
        }

        bool SetTitleForTitleset(int vtsN, int vts_ttn)
        {
            return SetChapterForTitleset(vtsN, vts_ttn, 1);
        }

        /// <summary>
        /// A menu type that matches no header gives PGC number 0, which SetPGCNumber rejects.
        /// </summary>
        bool SetMenu(int menu)
        {
            return SetPGCNumber(GetPGCNumberByMenuType(menu));
        }

        /// <summary>
        /// Header list of the PGC table for the current domain; menu domains use the language unit
        /// chosen by register 0.
        /// </summary>
        IFODataSection[] GetIFOData()
        {
            IFODataSection[] ret = null;
            int currentLanguageUnit;

            switch (State.CurrentDomain)
            {
                case DomainType.VTS_DOMAIN:
                    if (m_DVDDisc.Titlesets[State.CurrentTitleset].IFO == null)
                    {
                        return null;
                    }
                    ret = m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTS_PGCITI.PGCHeaders;
                    break;

                case DomainType.VTSM_DOMAIN:
                    if (m_DVDDisc.Titlesets[State.CurrentTitleset].IFO == null)
                    {
                        return null;
                    }
                    currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    ret = m_DVDDisc.Titlesets[State.CurrentTitleset].IFO.VTSM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.MenuHeaders;
                    break;

                case DomainType.FP_DOMAIN:
                case DomainType.VMGM_DOMAIN:
                    currentLanguageUnit = GetLanguageUnitNumber(m_DVDDisc.Menu.IFO.VMGM_PGCI_UT, (ushort)State.CurrentMemory.SystemRegisters[0]);
                    ret = m_DVDDisc.Menu.IFO.VMGM_PGCI_UT.LanguageUnits[currentLanguageUnit].LanguageUnit.MenuHeaders;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns the 1-based position of the first header whose mask equals the menu type with
        /// bit 0x80 set, or 0 if none does. Menu headers are compared by menu mask and others by
        /// category mask; menu type 3 is compared as 0x83.
        /// </summary>
        int GetPGCNumberByMenuType(int menu)
        {
            int ret = 0;
            int i = 0;

            IFODataSection[] forLoopValue = GetIFOData();
            if (forLoopValue == null)
            {
                return 0;
            }

            menu |= 0x80;

            foreach (IFODataSection pgc in forLoopValue)
            {
                i++;
                if(pgc is MenuPGCHeader)
                {
                    if ((pgc as MenuPGCHeader).MenuTypeMask != menu)
                    {
                        continue;
                    }
                    ret = i;
                    break;
                }

                if (((PGCHeader)pgc).CategoryMask == menu)
                {
                    ret = i;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Records where to resume: the given cell, or the current cell when cellN is 0 or less.
        /// The titleset and PGC are kept too, and registers 4 to 8 are copied into the resume
        /// registers, truncated to 16 bits.
        /// </summary>
        void SetRSMInfo(int cellN, int blockN)
        {
            if (cellN > 0)
            {
                this.State.ResumeCellNumber = cellN;
                this.State.ResumeBlockNumber = blockN;
            }
            else
            {
                this.State.ResumeCellNumber = this.State.CurrentCellNumber;
                this.State.ResumeBlockNumber = blockN;
            }

            this.State.ResumeVTSNumber = this.State.CurrentTitleset;
            this.State.ResumePGCNumber = this.State.CurrentPGCNumber;

            for (int key = 0; key < 5; key++)
            {
                State.CurrentMemory.ResumeRegisters[key] = (ushort)State.CurrentMemory.SystemRegisters[4 + key];
            }
        }

        /// <summary>
        /// Like PlayPGC, but it keeps the requested program number, so pre-commands run and PlayPG
        /// then starts at that program's first cell.
        /// </summary>
        PGCCommand PlayProgram(int pgN)
        {
            State.CurrentProgramNumber = pgN;
            State.CurrentCellNumber = 0;
            State.CurrentLogicalBlockNumber = 0;

            if (this.CurrentPGC.CommandTable != null && this.CurrentPGC.CommandTable.PreCommandCount > 0)
            {
                PGCCommand command;
                byte[] bytes = this.CurrentPGC.CommandTable.CommandTableData;
                int commandByteIndex = 0;

                if (PGCCommand.EvaluateCommand(bytes, this.CurrentPGC.CommandTable.PreCommandCount, State.CurrentMemory, out command, commandByteIndex))
                {
                    return command;
                }

            }

            return PlayPG();
        }

        /// <summary>
        /// Advances from the current cell as if it had finished playing, running its cell command
        /// first.
        /// </summary>
        public void GetNextCell()
        {
            this.ProcessCommand(PlayCellPostCommands());
        }

        /// <summary>
        /// Runs the finished cell's command, if it has one, then moves on: a normal cell goes to
        /// the next cell, and an angle block skips its remaining angle cells. The program number is
        /// then worked out again. If that fails, the PGC's post-commands run; otherwise the next
        /// cell plays, and PlayCell itself runs the post-commands for a cell past the end.
        /// </summary>
        PGCCommand PlayCellPostCommands()
        {
            CellPlaybackData cell = null;

            if (this.State.CurrentCellNumber < 1 || this.State.CurrentCellNumber > this.CurrentPGC.CellCount)
            {
                return PlayPostCommands();
            }

            this.CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1].Touched = true;

            cell = this.CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1];

            // Cell commands follow the pre- and post-commands in the table, and CommandIndex is
            // 1-based; with 2 pre- and 1 post-command, cell commands start at byte 24.
            if (cell.CommandIndex != 0 && this.CurrentPGC.CommandTable != null &&
                this.CurrentPGC.CommandTable.CellCommandCount >= cell.CommandIndex)
            {
                byte[] bytes = this.CurrentPGC.CommandTable.CommandTableData;

                int commandByteIndex = this.CurrentPGC.CommandTable.PreCommandCount * 8 +
                                        this.CurrentPGC.CommandTable.PostCommandCount * 8;
                PGCCommand command;
                if (PGCCommand.EvaluateCommand(bytes, cell.CommandIndex, State.CurrentMemory, out command, commandByteIndex, cell.CommandIndex - 1))
                {
                    return command;
                }
            }

            switch (this.CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1].Type)
            {
                case CellType.Normal:
                    this.State.CurrentCellNumber++;
                    break;

                case CellType.FirstOfAngleBlock:
                case CellType.MiddleOfAngleBlock:
                case CellType.LastOfAngleBlock:
                default:
                    switch (this.CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1].BlockType)
                    {
                        case CellBlockType.Normal:
                            // A non-normal cell type whose block is not an angle block throws.
                            throw new Exception("Cell is not part of a block");

                        case CellBlockType.AngleBlock:
                            this.State.CurrentCellNumber++;

                            // Skips middle and last angle cells until another type of cell or the
                            // end of the PGC.
                            for (; (this.State.CurrentCellNumber <= this.CurrentPGC.CellCount &&
                                (this.CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1].Type == CellType.MiddleOfAngleBlock ||
                                 this.CurrentPGC.CellPlayback[this.State.CurrentCellNumber - 1].Type == CellType.LastOfAngleBlock)
                                ); this.State.CurrentCellNumber++)
                            {
                            }

                            break;

                        default:
                            Console.WriteLine(string.Format("Invalid? Cell type {0}, block type {1}", CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].Type, CurrentPGC.CellPlayback[State.CurrentCellNumber - 1].BlockType));
                            break;
                    }
                    break;
            }

            if (!SetProgramNumber())
            {
                return PlayPostCommands();
            }

            return PlayCell();
        }

    }
}
