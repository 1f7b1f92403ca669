/*
 * Wraps an optical-disc burning engine for the rest of the program: construction initializes and
 * licenses the library, Open starts an engine, EnumerateDevices turns the drives into DeviceInfo
 * records, and SelectDevice keeps one Device that the media queries, speed listing, tray, erase
 * and format operations act on. Open must come before EnumerateDevices, and SelectDevice does
 * nothing without an engine. Most device operations throw BurnerException with NO_DEVICE when
 * nothing is selected, while the media-class properties return false or Unknown. Engine erase and
 * format progress is forwarded through the class's own events, and helpers build data-disc volume
 * labels and file trees from folders.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    /// <summary>
    /// Holds at most one opened engine and one selected device at a time; every public operation
    /// reads or replaces m_engine and m_device, so calls from several threads share that state.
    /// </summary>
    public class Burner
    {
        #region Error codes

        /// <summary>
        /// Specific failure codes; each thrown one is paired with the matching *_TEXT field when a
        /// BurnerException is built.
        /// </summary>
        public const int ENGINE_INITIALIZATION = -1;
        public const int BURNER_NOT_OPEN = -2;
        public const int NO_DEVICES = -3;
        public const int NO_DEVICE = -4;
        public const int DEVICE_ALREADY_SELECTED = -5;
        public const int INVALID_DEVICE_INDEX = -6;
        public const int ERASE_NOT_SUPPORTED = -7;
        public const int FORMAT_NOT_SUPPORTED = -8;
        public const int FILE_NOT_FOUND = -9;
        public const int NO_WRITER_DEVICES = -10;
        public const int DEVICE_NOT_READY = -11;
        public const int MEDIA_TYPE_NOT_SUPPORTED = -12;
        public const int NO_AUDIO_TRACKS = -21;
        public const int LOAD_PLUGINS_ERROR = -22;

        /// <summary>
        /// Category codes spaced by hundreds, kept apart from the specific codes above.
        /// </summary>
        public const int DEVICE_ERROR = -100;
        public const int DATADISC_ERROR = -200;
        public const int VIDEODVD_ERROR = -300;
        public const int AUDIOCD_ERROR = -400;
        public const int DISCCOPY_ERROR = -500;

        #endregion

        #region Management variables

        /// <summary>
        /// True while an EnumerateDevices call is running; it is tested and set under m_enumLock so
        /// only one caller sees it false and proceeds.
        /// </summary>
        private bool m_IsEnumDevices;
        private readonly object m_enumLock = new object();
        #endregion

        #region Engine variables

        /// <summary>
        /// Set to true only after the engine's Initialize succeeds, and cleared by Close.
        /// </summary>
        protected bool m_isOpen = false;
        protected SolteLin.Burner.Engine m_engine = null;
        /// <summary>
        /// The selected device; null both when nothing is selected and when one of the image
        /// pseudo-entries (index 1024 or 2048) was chosen.
        /// </summary>
        protected SolteLin.Burner.Device m_device = null;

        /// <summary>
        /// Refilled on every enumeration; callers receive a new array built from it, not the list
        /// itself.
        /// </summary>
        protected ArrayList m_deviceArray = new ArrayList();
        protected ArrayList m_speedArray = new ArrayList();

        #endregion

        #region Text variables

        /// <summary>
        /// Localized texts are looked up once, when the instance is created, and stay as stored
        /// afterwards.
        /// </summary>
        public string ENGINE_INITIALIZATION_TEXT = Lang.GetText("TEXT_BURNING_ERROR_ENGINEINITILIZATION");
        public string BURNER_NOT_OPEN_TEXT = Lang.GetText("TEXT_BURNING_ERROR_BURNERNOTOPEN");
        public string NO_DEVICES_TEXT = Lang.GetText("TEXT_BURNING_ERROR_NODEVICESAVAILABLE");
        public string NO_DEVICE_TEXT = Lang.GetText("TEXT_BURNING_ERROR_NODEVICESSELECTED");
        public string DEVICE_ALREADY_SELECTED_TEXT = Lang.GetText("TEXT_BURNING_ERROR_NODEVICEALREADYSELECTED");
        public string INVALID_DEVICE_INDEX_TEXT = Lang.GetText("TEXT_BURNING_ERROR_INVALIDDEVICEINDEX");
        public string ERASE_NOT_SUPPORTED_TEXT = Lang.GetText("TEXT_BURNING_ERROR_ERASENOTSUPPORTED");
        public string FORMAT_NOT_SUPPORTED_TEXT = Lang.GetText("TEXT_BURNING_ERROR_FORMATNOTSUPPORTED");
        public string FILE_NOT_FOUND_TEXT = Lang.GetText("TEXT_BURNING_ERROR_FILENOTFOUNDPROCESSINGSOURCEFOLDER");
        public string NO_WRITER_DEVICES_TEXT = Lang.GetText("TEXT_BURNING_ERROR_NOWRITERDEVICES");
        public string DEVICE_NOT_READY_TEXT = Lang.GetText("TEXT_BURNING_ERROR_DEVICENOTREADY");
        public string MEDIA_TYPE_NOT_SUPPORTED_TEXT = Lang.GetText("TEXT_BURNING_ERROR_MEDIATYPENOTSUPPORTED");
        public string NO_AUDIO_TRACKS_TEXT = Lang.GetText("TEXT_BURNING_ERROR_NOAUDIOTRACKS");
        public string LOAD_PLUGINS_ERROR_TEXT = Lang.GetText("TEXT_BURNING_ERROR_LOADPLUGINS");

        #endregion

        #region Enums

        /// <summary>
        /// Chooses which 1x base rate EnumerateWriteSpeeds stores with each speed; it is supplied
        /// by the caller, not read from the media.
        /// </summary>
        public enum WriteDiscTypes
        {
            CD,
            DVD,
            BluRay
        }

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// CanBurnISO defaults to true, so enumeration appends the two image pseudo-entries unless
        /// a caller turns it off before enumerating.
        /// </summary>
        public Burner()
        {
            CanBurnISO = true;

            Library.Initialize();
            String burnerLicense = "<solteLin>\r\n" +
                                      "  <license version='1.0'>\r\n" +
                                      "    <token>YOUR_LICENSE_TOKEN</token>\r\n" +
                                      "    <revision>1</revision>\r\n" +
                                      "    <issueDate>2014-07-01</issueDate>\r\n" +
                                      "    <expireDate>2015-07-02</expireDate>\r\n" +
                                      "    <updateTime>2014-12-22 07:51:56</updateTime>\r\n" +
                                      "    <item id='pb-win'>\r\n" +
                                      "      <product>pb</product>\r\n" +
                                      "    </item>\r\n" +
                                      "    <item id='avb-win'>\r\n" +
                                      "      <product>avb</product>\r\n" +
                                      "      <feature id='aac-dec' />\r\n" +
                                      "      <feature id='aac-enc' />\r\n" +
                                      "      <feature id='mpa-dec' />\r\n" +
                                      "      <feature id='mpa-enc' />\r\n" +
                                      "      <feature id='vorbis-dec' />\r\n" +
                                      "      <feature id='vorbis-enc' />\r\n" +
                                      "      <feature id='wma-dec' />\r\n" +
                                      "      <feature id='wma-enc' />\r\n" +
                                      "      <feature id='pcm' />\r\n" +
                                      "    </item>\r\n" +
                                      "    <signature>YOUR_LICENSE_SIGNATURE</signature>\r\n" +
                                      "  </license>\r\n" +
                                      "</solteLin>";
            // The license is set right after Initialize and before any engine is created in Open.
            Library.SetLicense(burnerLicense);
        }

        /// <summary>
        /// Closes an engine still open and then shuts the library down, undoing both Open and the
        /// constructor.
        /// </summary>
        ~Burner()
        {
            if (m_isOpen)
                Close();
            Library.Shutdown();
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Status and Progress go out through OnStatus and OnProgress; FormatProgress and
        /// EraseProgress are raised from Device_Format and Device_Erase while Format or Erase runs.
        /// </summary>
        public event BurnerCallback.Status Status;

        public event BurnerCallback.Progress Progress;

        public event BurnerCallback.FormatProgress FormatProgress;

        public event BurnerCallback.EraseProgress EraseProgress;

        public event BurnerCallback.Continue Continue;

        protected void OnStatus(string message)
        {
            if (Status == null) return;
            Status(message);
        }

        protected void OnProgress(int percentCompleted)
        {
            if (Progress == null) return;
            Progress(percentCompleted);
        }

        /// <summary>
        /// With no subscriber the answer is true, so an operation that asks goes on by default.
        /// </summary>
        protected bool OnContinue()
        {
            if (Continue == null) return true;
            return Continue();
        }

        #endregion

        #region Gets, Sets

        /// <summary>
        /// The fallback text is a fixed literal, not a Lang lookup, unlike the other user texts.
        /// </summary>
        public string CurrentDeviceName
        {
            get
            {
                return m_device != null ? GetDeviceTitle(m_device) : "No Burner Selected";
            }
        }
        /// <summary>
        /// Written by SelectDevice for physical devices and set to -1 by ReleaseDevice; choosing a
        /// pseudo-entry does not store 1024 or 2048 here.
        /// </summary>
        public int SelectedDeviceIndex { get; set; }
        public bool CanBurnISO { get; set; }
        public bool IsOpen
        {
            get
            {
                return m_isOpen;
            }
        }

        //Get functions
        public bool IsCD
        {
            // Like the other media-class checks, this goes through MediaProfile, which already
            // yields Unknown without a device; the null test just returns false early.
            get
            {
                if (m_device == null) return false;

                switch (MediaProfile)
                {
                    case MediaProfile.CdRom:
                    case MediaProfile.CdR:
                    case MediaProfile.CdRw:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True only for CD-R, CD-RW and the DVD-R/DVD-RW profiles listed; DVD+ and BD media return
        /// false.
        /// </summary>
        public bool CanSimulate
        {
            get
            {
                if (m_device == null) return false;

                switch (MediaProfile)
                {
                    case MediaProfile.CdR:
                    case MediaProfile.CdRw:
                    case MediaProfile.DvdMinusRSeq:
                    case MediaProfile.DvdMinusRwRo:
                    case MediaProfile.DvdMinusRwSeq:
                    case MediaProfile.DvdMinusRDLSeq:
                    case MediaProfile.DvdMinusRDLJump:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Counts DVD-ROM, DVD-RAM and both single- and dual-layer DVD-R and DVD+R/RW profiles as
        /// DVD.
        /// </summary>
        public bool IsDVD
        {
            get
            {
                if (m_device == null) return false;

                switch (MediaProfile)
                {
                    case MediaProfile.DvdRom:
                    case MediaProfile.DvdMinusRSeq:
                    case MediaProfile.DvdMinusRDLSeq:
                    case MediaProfile.DvdMinusRDLJump:
                    case MediaProfile.DvdRamRw:
                    case MediaProfile.DvdMinusRwRo:
                    case MediaProfile.DvdMinusRwSeq:
                    case MediaProfile.DvdPlusRw:
                    case MediaProfile.DvdPlusR:
                    case MediaProfile.DvdPlusRwDL:
                    case MediaProfile.DvdPlusRDL:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Covers read-only, recordable (both recording modes) and rewritable BD profiles.
        /// </summary>
        public bool IsBD
        {
            get
            {
                if (m_device == null) return false;

                switch (MediaProfile)
                {
                    case MediaProfile.BdRom:
                    case MediaProfile.BdRSrm:
                    case MediaProfile.BdRRrm:
                    case MediaProfile.BdRe:
                    case MediaProfile.BdRSrmPow:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns false instead of throwing when no device is selected, unlike MediaIsBlank just
        /// below.
        /// </summary>
        public bool MediaIsPresent
        {
            get
            {
                if (m_device != null)
                {
                    if (m_device.MediaState == MediaReady.Present)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public bool MediaIsBlank
        {
            get
            {
                // Throws rather than answering, so callers must select a device first or catch
                // BurnerException.
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.MediaIsBlank;
            }
        }

        public int DeviceCacheSize
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.InternalCacheCapacity;
            }
        }

        public int DeviceCacheUsedSpace
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.InternalCacheUsedSpace;
            }
        }

        public int WriteTransferKB
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.WriteTransferRate;
            }
        }

        /// <summary>
        /// Returns 0 without a device. For rewritable media it reports the whole MediaCapacity, not
        /// MediaFreeSpace; both counts are multiplied by 2048, e.g. 1000 blocks give 2,048,000.
        /// </summary>
        public long MediaFreeSpace
        {
            get
            {
                if (m_device == null) return 0;
                // CanReWrite is evaluated only after the null test above, so its NO_DEVICE
                // exception cannot fire from here.
                if (CanReWrite) return (m_device.MediaCapacity * 2048);
                else
                    return (m_device.MediaFreeSpace * 2048);
            }
        }

        public SolteLin.Burner.MediaProfile MediaProfile
        {
            get
            {
                if (m_device == null) return (MediaProfile)MediaProfile.Unknown;
                return m_device.MediaProfile;
            }
        }

        /// <summary>
        /// Several engine profiles collapse to one label, e.g. DvdMinusRDLSeq and DvdMinusRDLJump
        /// both give "DVD-R DL"; profiles without a case, such as DvdPlusRwDL, give the localized
        /// unknown text.
        /// </summary>
        public string MediaProfileString
        {
            get
            {
                switch (MediaProfile)
                {
                    case MediaProfile.CdRom:
                        return "CD-ROM";
                    case MediaProfile.CdR:
                        return "CD-R";
                    case MediaProfile.CdRw:
                        return "CD-RW";
                    case MediaProfile.DvdRom:
                        return "DVD-ROM";
                    case MediaProfile.DvdMinusRSeq:
                        return "DVD-R";
                    case MediaProfile.DvdMinusRDLSeq:
                    case MediaProfile.DvdMinusRDLJump:
                        return "DVD-R DL";
                    case MediaProfile.DvdRamRw:
                        return "DVD-RAM";
                    case MediaProfile.DvdMinusRwRo:
                    case MediaProfile.DvdMinusRwSeq:
                        return "DVD-RW";
                    case MediaProfile.DvdPlusRw:
                        return "DVD+RW";
                    case MediaProfile.DvdPlusR:
                        return "DVD+R";
                    case MediaProfile.DvdPlusRDL:
                        return "DVD+R DL";
                    case MediaProfile.BdRom:
                        return "BD-ROM";
                    case MediaProfile.BdRSrmPow:
                    case MediaProfile.BdRSrm:
                    case MediaProfile.BdRRrm:
                        return "BD-R";
                    case MediaProfile.BdRe:
                        return "BD-RE";
                    default:
                        return Lang.GetText("TEXT_BURNING_UNKNOWN");
                }
            }
        }

        public int MaxWriteSpeedKB
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.MaxWriteSpeedKB;
            }
        }


        /// <summary>
        /// Needs both a drive able to write at least one rewritable format and media that reports
        /// itself rewritable; the two are not matched by type, so a drive with only CD-RW writing
        /// and DVD-RW media gives true.
        /// </summary>
        public bool CanReWrite
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return ((m_device.CDFeatures.CanWriteCDRW || m_device.DVDFeatures.CanWriteDVDMinusRW || m_device.DVDFeatures.CanWriteDVDPlusRW || m_device.DVDFeatures.CanWriteDVDRam || m_device.BDFeatures.CanWriteBDRE) && m_device.MediaIsReWritable);
            }
        }

        /// <summary>
        /// Session-at-once and track-at-once support are read from the CD feature set only.
        /// </summary>
        public bool SaoPossible
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.CDFeatures.CanWriteSao;
            }
        }

        public bool TaoPossible
        {
            get
            {
                if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
                return m_device.CDFeatures.CanWriteTao;
            }
        }
        #endregion

        #region Burn functions

        /// <summary>
        /// Repeated calls after success do nothing. Trace logging is turned on before the engine is
        /// created, and Close turns it off again.
        /// </summary>
        public void Open()
        {
            if (m_isOpen) return;

            // The log path is relative, so it resolves against the process's current working
            // directory.
            Library.EnableTraceLog(".\\log\\CyvevioBurner.log");

            m_engine = new SolteLin.Burner.Engine();
            // On failure the engine is disposed and nulled and m_isOpen stays false, so a later
            // Open starts again from scratch.
            if (!m_engine.Initialize())
            {
                m_engine.Dispose();
                m_engine = null;
                throw new BurnerException(ENGINE_INITIALIZATION, ENGINE_INITIALIZATION_TEXT);
            }
            m_isOpen = true;
        }

        /// <summary>
        /// Disposes the device before shutting the engine down, and tolerates a null device or
        /// engine, so it also runs after a failed Open or when nothing was opened.
        /// </summary>
        public void Close()
        {
            if (m_device != null)
                m_device.Dispose();
            m_device = null;

            if (m_engine != null)
            {
                m_engine.Shutdown();
                m_engine.Dispose();
            }
            m_engine = null;

            Library.DisableTraceLog();

            m_isOpen = false;
        }

        public DeviceInfo[] EnumerateDevices()
        {
            // Waits until no other enumeration is running. The finally block resets
            // m_IsEnumDevices on every exit path, so later callers do not wait forever.
            bool acquired = false;
            // A caller that finds the flag already true writes true again and sleeps 100 ms before
            // retrying; the caller that found it false is the one that leaves the loop.
            while (!acquired)
            {
                lock (m_enumLock)
                {
                    acquired = !m_IsEnumDevices;
                    m_IsEnumDevices = true;
                }
                if (!acquired) Thread.Sleep(100);
            }
            try
            {
                return EnumerateDevicesCore();
            }
            finally
            {
                m_IsEnumDevices = false;
            }
        }

        /// <summary>
        /// Throws BURNER_NOT_OPEN before Open has run. The previous list is cleared first, so a
        /// NO_DEVICES failure leaves it empty.
        /// </summary>
        private DeviceInfo[] EnumerateDevicesCore()
        {
            if (!m_isOpen)
            {
                throw new BurnerException(BURNER_NOT_OPEN, BURNER_NOT_OPEN_TEXT);
            }

            m_deviceArray.Clear();
            DeviceEnumerator deviceEnum = m_engine.CreateDeviceEnumerator();
            int numDevices = deviceEnum.Count;

            // No devices found?
            if (0 == numDevices)
            {
                deviceEnum.Dispose();
                throw new BurnerException(NO_DEVICES, NO_DEVICES_TEXT);
            }

            // Each device is opened only to read its capabilities and is disposed again. Index
            // keeps the enumerator position, so if CreateDevice returns null for position 1 the
            // entries carry indices 0 and 2.
            for (int n = 0; n < numDevices; ++n)
            {
                Device device = deviceEnum.CreateDevice(n);
                if (device != null)
                {
                    DeviceInfo deviceInfo = new DeviceInfo();

                    deviceInfo.Index = n;
                    deviceInfo.Title = GetDeviceTitle(device);

                    // The writer flags come from the drive's feature sets, not from any inserted
                    // media.
                    deviceInfo.IsCDWriter = (device.CDFeatures.CanWriteCDR || device.CDFeatures.CanWriteCDRW);
                    deviceInfo.IsDVDWriter = (device.DVDFeatures.CanWriteDVDMinusR || device.DVDFeatures.CanWriteDVDMinusRDL || device.DVDFeatures.CanWriteDVDMinusRW ||
                                              device.DVDFeatures.CanWriteDVDPlusR || device.DVDFeatures.CanWriteDVDPlusRDL || device.DVDFeatures.CanWriteDVDPlusRW ||
                                              device.DVDFeatures.CanWriteDVDRam);
                    deviceInfo.IsBDWriter = (device.BDFeatures.CanWriteBDR || device.BDFeatures.CanWriteBDRE);

                    // IsWriter is true when the drive can write at least one of CD, DVD or BD.
                    deviceInfo.IsWriter = (deviceInfo.IsCDWriter || deviceInfo.IsDVDWriter || deviceInfo.IsBDWriter);
                    deviceInfo.DriveLetter = device.DriveLetter;

                    m_deviceArray.Add(deviceInfo);

                    device.Dispose();
                }
            }

            deviceEnum.Dispose();

            // Add ISO image createion too
            if (CanBurnISO)
            {
                DeviceInfo newDeviceInfo = new DeviceInfo();
                newDeviceInfo.Index = 1024;
                newDeviceInfo.IsWriter = false;
                newDeviceInfo.Title = Lang.GetText("TEXT_BURNING_TITLE_ISOIMAGE");
                newDeviceInfo.DriveLetter = '0';
                m_deviceArray.Add(newDeviceInfo);

                newDeviceInfo = new DeviceInfo();
                newDeviceInfo.Index = 2048;
                newDeviceInfo.IsWriter = false;
                newDeviceInfo.DriveLetter = '0';
                newDeviceInfo.Title = Lang.GetText("TEXT_BURNING_TITLE_IMGBURN");
                m_deviceArray.Add(newDeviceInfo);
            }

            return (DeviceInfo[])m_deviceArray.ToArray(typeof(DeviceInfo));
        }

        /// <summary>
        /// Any previously selected device is released first, so a later failure leaves nothing
        /// selected. When no engine is open the method returns silently with no device.
        /// </summary>
        public void SelectDevice(int deviceIndex, bool exclusive)
        {
            // Did we already select a device, then release it
            if (m_device != null) ReleaseDevice();

            // If we are in IsoxWirite mode, return right away
            if (deviceIndex == 1024 || deviceIndex == 2048)
            {
                // Pseudo-entries select no device, so device-bound operations afterwards throw
                // NO_DEVICE and the media-class properties return false.
                m_device = null;
                return;
            }

            // Let's create the new device
            if (m_engine == null) return;
            DeviceEnumerator deviceEnum = m_engine.CreateDeviceEnumerator();
            // exclusive is passed straight to the engine when it creates the device.
            Device device = deviceEnum.CreateDevice(deviceIndex, exclusive);

            // The enumerator is disposed on both the failure and the success path, while the
            // created device is kept in m_device until ReleaseDevice or Close.
            if (device == null)
            {
                deviceEnum.Dispose();
                throw new BurnerException(INVALID_DEVICE_INDEX, INVALID_DEVICE_INDEX_TEXT);
            }

            m_device = device;
            SelectedDeviceIndex = deviceIndex;

            deviceEnum.Dispose();
        }

        /// <summary>
        /// Can be called with no device; it still resets SelectedDeviceIndex to -1.
        /// </summary>
        public void ReleaseDevice()
        {
            if (m_device != null)
                m_device.Dispose();
            SelectedDeviceIndex = -1;
            m_device = null;
        }

        /// <summary>
        /// Copies each descriptor's TransferRateKB, keeps the first of any equal rates and keeps
        /// the device's order; for example rates 5540, 5540, 2770 give two entries. Null
        /// descriptors are skipped.
        /// </summary>
        public SpeedInfo[] EnumerateWriteSpeeds(WriteDiscTypes discType)
        {
            if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);

            m_speedArray.Clear();
            IList<SpeedDescriptor> speeds = m_device.GetWriteSpeeds();

            // Add the speeds
            for (int n = 0; n < speeds.Count; ++n)
            {
                SpeedDescriptor speedDescryptor = speeds[n];
                if (speedDescryptor != null)
                {
                    SpeedInfo speedInfo = new SpeedInfo();

                    speedInfo.TransferRateKB = speedDescryptor.TransferRateKB;
                    // The 1x base is fixed per requested disc type; any value other than BluRay
                    // and DVD takes the CD base.
                    if (discType == WriteDiscTypes.BluRay)
                        speedInfo.TransferRate1xKB = 4496;
                    else if (discType == WriteDiscTypes.DVD)
                        speedInfo.TransferRate1xKB = 1385;
                    else
                        speedInfo.TransferRate1xKB = 176.4;

                    // Do not allow equal speeds
                    bool bEqual = false;
                    int n1 = 0;

                    // Linear search over the entries kept so far, comparing only TransferRateKB.
                    while (n1 < m_speedArray.Count)
                    {
                        if (((SpeedInfo)m_speedArray[n1]).TransferRateKB == speedInfo.TransferRateKB)
                        {
                            bEqual = true;
                            break;
                        }
                        ++n1;
                    }

                    // Just add it if it does not exist already
                    if (!bEqual) m_speedArray.Add(speedInfo);
                }
            }

            return (SpeedInfo[])m_speedArray.ToArray(typeof(SpeedInfo));
        }

        public void RefreshDevice()
        {
            if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            m_device.Refresh();
        }

        /// <summary>
        /// Eject(true) and Eject(false) go to the same engine call; the flag alone separates
        /// opening from closing the tray.
        /// </summary>
        public void Eject()
        {
            if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            m_device.Eject(true);
        }
        public void CloseTray()
        {
            if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);
            m_device.Eject(false);
        }

        /// <summary>
        /// Refreshes first so the profile reflects the media now in the drive. Only DVD-RW (both
        /// profiles) and CD-RW are accepted; blank media returns without erasing unless
        /// settings.Force is set.
        /// </summary>
        public void Erase(EraseSettings settings)
        {
            if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);

            m_device.Refresh();

            // Check if we can erase
            MediaProfile profileType = m_device.MediaProfile;
            if (MediaProfile.DvdMinusRwSeq != profileType && MediaProfile.DvdMinusRwRo != profileType && MediaProfile.CdRw != profileType)
                throw new BurnerException(ERASE_NOT_SUPPORTED, ERASE_NOT_SUPPORTED_TEXT);

            if (m_device.MediaIsBlank && !settings.Force) return;
            // The handler is attached only for the length of the Erase call, so EraseProgress
            // fires only while this method runs.
            m_device.OnErase += new EventHandler<DeviceEraseEventArgs>(Device_Erase);

            // settings.Quick selects the fast erase, otherwise the complete one.
            bool result = m_device.Erase(settings.Quick ? EraseType.ERASE_TYPE_FAST : EraseType.ERASE_TYPE_COMPLETE);

            // Removing a new delegate works because delegates with the same target and method
            // compare equal. It runs before the result check, so the handler is detached on
            // failure too.
            m_device.OnErase -= new EventHandler<DeviceEraseEventArgs>(Device_Erase);

            // After success the device is refreshed again so blank and profile properties describe
            // the erased media.
            if (!result) throw new BurnerDeviceException(m_device.Error);
            m_device.Refresh();
        }

        /// <summary>
        /// Accepts DVD-RW (both profiles), DVD+RW and BD-RE; CD-RW and other media throw
        /// FORMAT_NOT_SUPPORTED before any handler is attached.
        /// </summary>
        public void Format(FormatSettings settings)
        {
            if (m_device == null) throw new BurnerException(NO_DEVICE, NO_DEVICE_TEXT);

            m_device.Refresh();

            MediaProfile profileType = m_device.MediaProfile;
            if (MediaProfile.DvdMinusRwSeq != profileType && MediaProfile.DvdMinusRwRo != profileType && MediaProfile.DvdPlusRw != profileType && MediaProfile.BdRe != profileType)
                throw new BurnerException(FORMAT_NOT_SUPPORTED, FORMAT_NOT_SUPPORTED_TEXT);

            m_device.OnFormat += new EventHandler<DeviceFormatEventArgs>(Device_Format);

            // Starts as true, so a DVD+RW whose background format is already complete counts as
            // success when Force is off and no format runs.
            bool result = true;

            // Perform the format
            switch (profileType)
            {
                // DVD-RW
                case MediaProfile.DvdMinusRwRo:
                    result = m_device.Format(settings.Quick ? FormatType.FORMAT_TYPE_QUICK : FormatType.FORMAT_TYPE_FULL);
                    break;

                case MediaProfile.DvdMinusRwSeq:
                    result = m_device.Format(settings.Quick ? FormatType.FORMAT_TYPE_QUICK : FormatType.FORMAT_TYPE_FULL);
                    break;

                // DVD+RW
                case MediaProfile.DvdPlusRw:
                    {
                        // The background-format status picks the format type; a status not listed
                        // leaves result true without formatting.
                        BgFormatStatus status = m_device.BgFormatStatus;
                        switch (status)
                        {
                            case BgFormatStatus.BF_STATUS_COMPLETED:
                                if (settings.Force)
                                    result = m_device.Format(FormatType.FORMAT_TYPE_INIT_SRANDOM, 0, !settings.Quick);
                                break;
                            case BgFormatStatus.BF_STATUS_NOT_FORMATTED:
                                result = m_device.Format(FormatType.FORMAT_TYPE_INIT_SRANDOM, 0, !settings.Quick);
                                break;
                            case BgFormatStatus.BF_STATUS_FORMAT_INCOMPLETE:
                                result = m_device.Format(FormatType.FORMAT_TYPE_INIT_FRANDOM, 0, !settings.Quick);
                                break;
                        }

                        // For a full format, 2000 zero blocks of 2048 bytes are written as one
                        // track in a new session starting at address 0, then the tray is opened.
                        // Any exception in this block is swallowed, so only the format result
                        // decides the outcome.
                        if (!settings.Quick)
                        {
                            try
                            {
                                // Writing when formatting DVD+RW to fix "Cannot verify data on this disc" errors
                                m_device.StartDVDSession(false, WriteMethod.WRITEMETHOD_MODE1, false);
                                m_device.NewSessionStartAddress = 0;
                                m_device.StartDVDTrack(2000);
                                WriteSectors(m_device, 2000, 2048);
                                m_device.EndDVDTrack(true);
                                m_device.EndDVDSession(true);

                                m_device.Eject(true);
                            }
                            catch { ; }
                        }
                    }
                    break;

                // BD-RE
                case MediaProfile.BdRe:
                    // BD-RE uses the certification format, with settings.Quick choosing the quick
                    // or full subtype.
                    result = m_device.FormatBD(BDFormatType.BD_FORMAT_TYPE_CERT, settings.Quick ? BDFormatSubType.BD_FORMAT_SUBTYPE_QUICK : BDFormatSubType.BD_FORMAT_SUBTYPE_FULL);

                    // Same follow-up write as the DVD+RW branch, using the BD session and track
                    // calls.
                    if (!settings.Quick)
                    {
                        try
                        {
                            m_device.StartBDSession();
                            m_device.NewSessionStartAddress = 0;
                            m_device.StartBDTrack(2000);
                            WriteSectors(m_device, 2000, 2048);
                            m_device.EndBDTrack(true);
                            m_device.EndBDSession(true, true);

                            m_device.Eject(true);
                        }
                        catch { ; }
                    }
                    break;
            }

            // Detached before the result check, so the handler is also removed when the format
            // failed; exceptions thrown by the format calls themselves skip this line.
            m_device.OnFormat -= new EventHandler<DeviceFormatEventArgs>(Device_Format);

            if (!result) throw new BurnerDeviceException(m_device.Error);
            m_device.Refresh();
        }

        /// <summary>
        /// Passes the engine's progress value straight through when there is a subscriber.
        /// </summary>
        public void Device_Format(object sender, DeviceFormatEventArgs args)
        {
            if (FormatProgress != null)
                FormatProgress(args.Progress);
        }

        /// <summary>
        /// The progress value is cast to int, so any fractional part is dropped before
        /// EraseProgress is raised.
        /// </summary>
        public void Device_Erase(object sender, DeviceEraseEventArgs args)
        {
            if (EraseProgress != null)
                EraseProgress((int)args.Progress);
        }

        /// <summary>
        /// Writes blocksToWrite zero-filled blocks through the device's output buffer, requesting
        /// at most 32 blocks per round. The engine may grant the space as two regions, and each
        /// gets zeros copied from the start of the local buffer. With every request granted in
        /// full, 2000 blocks take 62 rounds of 32 and one of 16.
        /// </summary>
        private void WriteSectors(Device device, int blocksToWrite, int blockSize)
        {
            // Prepare the buffer
            byte[] buffer = new byte[32 * blockSize];
            for (int k = 0; k < buffer.Length; ++k) buffer[k] = 0;

            // Prepare variables
            IntPtr lpBuffer1, lpBuffer2;
            long address1 = 0, address2 = 0;
            int written1 = 0, written2 = 0;

            // Repeat while there are blocks left to write
            int _number;
            // The loop counts only blocks actually granted, so a round that locks fewer than
            // requested leaves the rest for later rounds.
            while ((_number = Math.Min(blocksToWrite, 32)) > 0)
            {
                //Lock the output buffer every time, since cache may be limited
                written1 = 0; written2 = 0;
                // On a lock failure the output buffer is cleared before the device error is
                // thrown, so no partly prepared data stays queued.
                if (!device.LockOutputBuffer(_number, out address1, out written1, out address2, out written2))
                {
                    device.ClearOutputBuffer();
                    throw new BurnerDeviceException(device.Error);
                }

                // Fill the buffer every time, since buffer can contain previously written data
                lpBuffer1 = new IntPtr(address1);
                lpBuffer2 = new IntPtr(address2);

                // Copy the zero padding into the system memory
                if (written1 > 0) System.Runtime.InteropServices.Marshal.Copy(buffer, 0, lpBuffer1, written1 * blockSize);
                if (written2 > 0) System.Runtime.InteropServices.Marshal.Copy(buffer, 0, lpBuffer2, written2 * blockSize);

                // Since this method does not affect global counters in order not to affect file system sizes, just call UnlockOutputBuffer
                // Only the blocks that were locked are committed; the rest go in the next round.
                device.UnlockOutputBuffer(written1 + written2);

                // Decrease number of blocks left to write
                blocksToWrite -= written1 + written2;
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// For drive letter E and description "DVD RW" this yields "(E:) - DVD RW".
        /// </summary>
        protected string GetDeviceTitle(Device device)
        {
            return string.Format("({0}:) - {1}", device.DriveLetter, device.Description);
        }

        /// <summary>
        /// Gives the ISO, Joliet and UDF descriptors the same label; DateTime.Now is read
        /// separately for each, so the three creation times can differ slightly.
        /// </summary>
        protected void SetVolumeProperties(DataDisc data, string volumeLabel)
        {
            // Set ISO volume descriptor properties
            data.IsoVolumeProps.VolumeLabel = volumeLabel;
            data.IsoVolumeProps.CreationTime = DateTime.Now;

            // Set Joliet volume descriptor properties
            data.JolietVolumeProps.VolumeLabel = volumeLabel;
            data.JolietVolumeProps.CreationTime = DateTime.Now;

            // Set UDF upper descriptor properties
            data.UdfVolumeProps.VolumeLabel = volumeLabel;
            data.UdfVolumeProps.CreationTime = DateTime.Now;
        }

        /// <summary>
        /// Recursively mirrors a folder on disk as DataFile children, files first and then
        /// subdirectories, each group in the order the file system returns them. Exceptions from
        /// Directory.GetFiles or GetDirectories, such as a missing folder, reach the caller.
        /// </summary>
        protected void CreateFileTree(DataFile currentDirectory, string currentPath)
        {
            ArrayList dataArray = new ArrayList();
            dataArray.AddRange(Directory.GetFiles(currentPath, "*"));
            dataArray.AddRange(Directory.GetDirectories(currentPath, "*"));
            foreach (string dataName in dataArray)
            {
                // The list mixes file and directory paths, so existence as a directory decides
                // which branch builds the entry.
                if (Directory.Exists(dataName))
                {
                    // Add the directory
                    DirectoryInfo directoryInfo = new DirectoryInfo(dataName);
                    DataFile directoryDataFile = new DataFile();

                    // Set info and add
                    directoryDataFile.IsDirectory = true;
                    directoryDataFile.LongFilename = directoryInfo.Name;
                    // Directory entries store only the name as FilePath, while file entries store
                    // the full source path.
                    directoryDataFile.FilePath = directoryInfo.Name;
                    directoryDataFile.FileTime = directoryInfo.CreationTime;

                    bool m_IsHidden = (0 != (directoryInfo.Attributes & FileAttributes.Hidden)) ? true : false;
                    if (m_IsHidden)
                    {
                        // Hidden directories and files get the same mask value; non-hidden entries
                        // leave HiddenMask as the DataFile default.
                        directoryDataFile.HiddenMask = 7;
                    }

                    // Recursive call to create the whole tree
                    CreateFileTree(directoryDataFile, directoryInfo.FullName);
                    currentDirectory.Children.Add(directoryDataFile);
                }
                else
                {
                    // Add the file
                    FileInfo fileInfo = new FileInfo(dataName);
                    DataFile fileDataFile = new DataFile();

                    // Set info and add
                    fileDataFile.IsDirectory = false;
                    fileDataFile.LongFilename = fileInfo.Name;
                    // FilePath holds the full source path on disk, while LongFilename is only the
                    // name shown inside the disc tree.
                    fileDataFile.FilePath = fileInfo.FullName;                    
                    fileDataFile.FileTime = fileInfo.CreationTime;

                    bool m_IsHidden = (0 != (fileInfo.Attributes & FileAttributes.Hidden)) ? true : false;
                    if (m_IsHidden)
                    {
                        fileDataFile.HiddenMask = 7;
                    }

                    currentDirectory.Children.Add(fileDataFile);
                }
            }
        }

        #endregion
    }
}
