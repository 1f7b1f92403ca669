/*
 * Managed mirrors of native disc structures: table of contents entries, raw table of contents
 * entries, session info, track buffers, extended track info, MSF and LBA times, and disk info.
 * Most classes pair a Set, which copies a native struct or byte block into public fields, with a
 * Get, which writes those fields back into native memory. Nibble-packed bytes are split on read
 * and merged on write. Fixed tables of 170 entries are walked by pointer arithmetic with a fixed
 * stride. Derived flags come from native helper functions. Every caller must pass a pointer to
 * memory large enough for the layout being read or written.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace SolteLin.Burner
{
	/// <summary>
	/// One table of contents entry, with ADR and CTL kept as separate nibble values and a
	/// big-endian address decoded once by Set.
	/// </summary>
	public class TocTrack
	{
		public byte		Reserved;
		public byte		CTL;
		public byte		ADR;
		public byte		TrackNumber;
		public byte		Reserved2;
		/// <summary>
		/// Holds the four raw address bytes exactly as read, so Get writes back the same bytes
		/// without re-encoding Address; the constructor sizes it to 4 for indices 0 to 3.
		/// </summary>
		private byte[]	m_pAddr;
		private int		m_nAddress;
		private bool	m_fIsData;
		private bool	m_fIsAudio;
		private bool	m_fIsLeadOut;
		public int Address
		{
			get { return this.m_nAddress; }
		}
		public bool IsData
		{
			get { return this.m_fIsData; }
		}
		public bool IsAudio
		{
			get { return this.m_fIsAudio; }
		}
		public bool IsLeadOut
		{
			get { return this.m_fIsLeadOut; }
		}

		public TocTrack()
		{
			this.m_pAddr = new byte[4];
		}

        /// <summary>
        /// Writes this entry's fields into the native TOCTRACK; a null pointer is ignored.
        /// </summary>
        unsafe internal void Get(void* pUnmanaged)
        {
            SolteLin.Burner.NativeMethods.TOCTRACK* pTrack_ = (NativeMethods.TOCTRACK*)pUnmanaged;

            if (pTrack_ == null)
            {
                return;
            }

            // The high nibble comes from ADR and the low nibble is kept from the existing native
            // ADRCTL byte, e.g. ADR 1 with existing low nibble 4 gives 0x14.
            byte nADRCTL = (byte)((ADR << 4) | (pTrack_->ADRCTL & 0x0F));
            pTrack_->ADRCTL = nADRCTL;
            // The expression ((a ^ b) & 0xF) ^ b takes the low nibble from a and the high nibble
            // from b; with CTL 6 and nADRCTL 0x14 the result is 0x16.
            pTrack_->CTL = (sbyte)((((CTL ^ nADRCTL) & 0xF) ^ nADRCTL));
            pTrack_->Reserved = Reserved;
            pTrack_->Reserved2 = Reserved2;
            pTrack_->TrackNumber = TrackNumber;
            pTrack_->Lba1 = m_pAddr[0];
            pTrack_->Lba2 = m_pAddr[1];
            pTrack_->Lba3 = m_pAddr[2];
            pTrack_->Lba4 = m_pAddr[3];
        }

        /// <summary>
        /// Reads a native TOCTRACK into this object, splitting ADRCTL into its high nibble (ADR)
        /// and low nibble (CTL); a null pointer leaves every field unchanged.
        /// </summary>
        unsafe internal void Set(void* pUnmanaged)
		{
            NativeMethods.TOCTRACK* pTrack_ = (NativeMethods.TOCTRACK*)pUnmanaged;

            if (pTrack_ == null)
            {
                return;
            }

            this.ADR = (byte)(pTrack_->ADRCTL >> 4);
            this.CTL = (byte)(pTrack_->ADRCTL & 0x0F);
            this.Reserved = pTrack_->Reserved;
            this.Reserved2 = pTrack_->Reserved2;
            this.TrackNumber = pTrack_->TrackNumber;
            this.m_pAddr[0] = pTrack_->Lba1;
            this.m_pAddr[1] = pTrack_->Lba2;
            this.m_pAddr[2] = pTrack_->Lba3;
            this.m_pAddr[3] = pTrack_->Lba4;
            // Big-endian combination of the four bytes; bytes 00 00 01 2C give 256 + 44 = 300.
            this.m_nAddress = (
                (pTrack_->Lba1 * 256 + pTrack_->Lba2) * 256 + pTrack_->Lba3) * 256 + pTrack_->Lba4;
            // Each flag is true when the native helper returns nonzero for this entry.
            this.m_fIsData = (NativeMethods.IsDataTP(pTrack_)) != 0 ? true : false;
            this.m_fIsAudio = (NativeMethods.IsAudioTP(pTrack_)) != 0 ? true : false;
            this.m_fIsLeadOut = (NativeMethods.IsLeadOutTP(pTrack_)) != 0 ? true : false;
        }
    }

	public partial class Toc
	{
		public short		TocLength;
		public byte			FirstTrack;
		public byte			LastTrack;
		public TocTrack[]	Tracks;
		private unsafe NativeMethods.TOC* m_pToc;

        /// <summary>
        /// Fills the Toc passed as pDst from a raw block at pSrc, and does nothing if pDst is not a
        /// Toc or pSrc is null.
        /// </summary>
        unsafe internal void Set(void* pSrc, object pDst)
        {
            Toc toc_ = pDst as Toc;
            byte* pTrack_;

            if (toc_ == null || pSrc == null)
            {
                return;
            }

            toc_.FirstTrack = *((byte*)pSrc + 2);
            toc_.LastTrack = *((byte*)pSrc + 3);
            // Bytes 0 and 1 form a big-endian length; bytes 00 12 give 18.
            toc_.TocLength = (short)(((*((byte*)pSrc) << 8) & 0xFF00) | *((byte*)pSrc + 1));

            pTrack_ = (byte*)pSrc + 4;
            // Reads 170 entries of 8 bytes each starting at offset 4, so the block must span 4 +
            // 1360 = 1364 bytes, and toc_.Tracks must hold 170 non-null entries or an exception is
            // thrown.
            for (int i = 0; i < 0xAA; i++, pTrack_ += 8)
            {
                toc_.Tracks[i].Set(pTrack_);
            }
        }

        /// <summary>
        /// Calls Get with this object and m_pToc before returning m_pToc, so the caller receives
        /// the pointer only after that call.
        /// </summary>
        unsafe internal void* GetPointer()
        {
            Get(this, m_pToc);
            return m_pToc;
        }
	}

	public class RawTocTrack
	{
		public byte		SessionNumber;
		public byte		CTL;
		public byte		ADR;
		public byte		TNO;
		public byte		POINT;
		public byte		MIN;
		public byte		SEC;
		public byte		FRAME;
		public byte		HOURS_PHOUR;
		public byte		HOURS_HOUR;
		public byte		PMIN;
		public byte		PSEC;
		public byte		PFRAME;
		private bool	m_fIsData;
		private bool	m_fIsAudio;
		public bool IsData
		{
			get { return this.m_fIsData; }
		}
		public bool IsAudio
		{
			get { return this.m_fIsAudio; }
		}
        /// <summary>
        /// Writes this entry into a native RAWTOCTRACK. CTL must be written before ADR, because the
        /// ADR byte takes its low nibble from the CTL byte just written; a null pointer is ignored.
        /// </summary>
        unsafe internal void Get(void* pUnmanaged)
        {
            NativeMethods.RAWTOCTRACK* pTrack_ = (NativeMethods.RAWTOCTRACK*)pUnmanaged;

            if (pTrack_ == null)
            {
                return;
            }

            pTrack_->SessionNumber = SessionNumber;
            // Replaces only the low nibble of the native CTL with this CTL and keeps its high
            // nibble.
            pTrack_->CTL = (sbyte)((((CTL ^ pTrack_->CTL) & 0xF) ^ pTrack_->CTL));
            pTrack_->ADR = (sbyte)(ADR << 4 | (pTrack_->CTL & 0xF));
            pTrack_->TNO = TNO;
            pTrack_->POINT = POINT;
            pTrack_->MIN = MIN;
            pTrack_->SEC = SEC;
            pTrack_->FRAME = FRAME;
            // Same order as CTL and ADR: the low nibble of HOURS_PHOUR is merged first, then
            // HOURS_HOUR is shifted into the high nibble over that low nibble, e.g. HOURS_HOUR 2
            // and PHOUR 5 give 0x25.
            pTrack_->HOURS_PHOUR = (sbyte)((((HOURS_PHOUR ^ pTrack_->HOURS_PHOUR) & 0xF) ^ pTrack_->HOURS_PHOUR));
            pTrack_->HOURS_HOUR = (sbyte)(HOURS_HOUR << 4 | (pTrack_->HOURS_PHOUR & 0xF));
            pTrack_->PMIN = PMIN;
            pTrack_->PSEC = PSEC;
            pTrack_->PFRAME = PFRAME;
        }
        /// <summary>
        /// Reads a native RAWTOCTRACK, keeping the low nibble of CTL and HOURS_PHOUR and the high
        /// nibble of ADR and HOURS_HOUR; a null pointer leaves the fields unchanged.
        /// </summary>
        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.RAWTOCTRACK* pTrack_ = (NativeMethods.RAWTOCTRACK*)pUnmanaged;

            if (pTrack_ == null)
            {
                return;
            }

            this.SessionNumber = pTrack_->SessionNumber;
            this.CTL = (byte)(pTrack_->CTL & 0x0F);
            this.ADR = (byte)(pTrack_->ADR >> 4);
            this.TNO = pTrack_->TNO;
            this.POINT = pTrack_->POINT;
            this.MIN = pTrack_->MIN;
            this.SEC = pTrack_->SEC;
            this.FRAME = pTrack_->FRAME;
            this.HOURS_PHOUR = (byte)(pTrack_->HOURS_PHOUR & 0x0F);
            this.HOURS_HOUR = (byte)(pTrack_->HOURS_HOUR >> 4);
            this.PMIN = pTrack_->PMIN;
            this.PSEC = pTrack_->PSEC;
            this.PFRAME = pTrack_->PFRAME;
            this.m_fIsData = (NativeMethods.IsDataRTP(pTrack_)) != 0 ? true : false;
            this.m_fIsAudio = (NativeMethods.IsAudioRTP(pTrack_)) != 0 ? true : false;
        }
    }

	public class RawToc
	{
		public short			TocLength;
		public byte				FirstSession;
		public byte				LastSession;
		public RawTocTrack[]	Tracks;
		/// <summary>
		/// Fills all 170 slots up front so Set can call Set on each entry without a null check.
		/// </summary>
		public RawToc()
		{
			this.Tracks = new RawTocTrack[0xAA];
			int nCount_ = 0;
			do
			{
				this.Tracks[nCount_] = new RawTocTrack();
				nCount_ = nCount_ + 1;
			}
			while (nCount_ < 0xAA);
		}

        /// <summary>
        /// Reads the header, then 170 raw entries starting 4 bytes past the header start.
        /// </summary>
        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.RAWTOC* pRawToc_ = (NativeMethods.RAWTOC*)pUnmanaged;

            if (pRawToc_ == null)
            {
                return;
            }

            this.FirstSession = pRawToc_->FirstSession;
            this.LastSession = pRawToc_->LastSession;
            this.TocLength = (short)(((pRawToc_->Length << 8) & 0xFF00) | (pRawToc_->Length2));

            int i = 0;
            byte* pRawTrack_ = (byte*)pRawToc_ + 4;

            do
            {
                this.Tracks[i].Set(pRawTrack_);
                i++;
                // Entries are 11 bytes apart, so the native block must cover 4 + 170 × 11 = 1874
                // bytes.
                pRawTrack_ = pRawTrack_ + (11);
            }
            while (i < 0xAA);
        }
    }

	public class SessionInfo
	{
		public short		TocLength;
		public byte			FirstSession;
		public byte			LastSession;
		public TocTrack		Track;
		public SessionInfo()
		{
			this.Track = new TocTrack();
		}

        /// <summary>
        /// Reads the big-endian length and the session numbers, then decodes a single TocTrack at
        /// offset 4; the constructor guarantees Track is non-null for this call.
        /// </summary>
        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.SESSIONINFO* pSession_ = (NativeMethods.SESSIONINFO*)pUnmanaged;

            if (pSession_ == null)
            {
                return;
            }

            this.FirstSession = pSession_->FirstSession;
            this.LastSession = pSession_->LastSession;
            this.TocLength = (short)(((pSession_->Length << 8) & 0xFF00) | (pSession_->Length2));
            this.Track.Set((byte*)pSession_ + 4);
        }
    }

	public partial class TrackBuffer
	{
		public int	StartFrame;
		public int	NumFrames;
		public int	MaxLength;
		public int	DataLength;
		public int	Status;
		public int	DataOffset;
		public byte[] Buffer;
		public int	FrameSize;
		private unsafe NativeMethods.TRACKBUFFER* m_pTrackBuffer;

        /// <summary>
        /// Writes the scalar fields into the native TRACKBUFFER, then copies the payload 28 bytes
        /// past the struct start; the native memory must have room for the clamped length there,
        /// and Buffer must be non-null.
        /// </summary>
        unsafe internal void Get(NativeMethods.TRACKBUFFER* pUnmanaged)
        {
            if (pUnmanaged == null)
            {
                return;
            }

            pUnmanaged->StartFrame = this.StartFrame;
            pUnmanaged->NumFrames = this.NumFrames;
            pUnmanaged->MaxLength = this.MaxLength;

            // Clamping as unsigned also turns a negative DataLength into a huge value, so
            // Buffer.Length wins. With a 2352-byte buffer, DataLength 4000 gives 2352 and
            // DataLength -1 also gives 2352.
            pUnmanaged->DataLength = (int)Math.Min((uint)this.Buffer.Length, (uint)this.DataLength);
            pUnmanaged->Status = this.Status;
            pUnmanaged->DataOffset = this.DataOffset;
            pUnmanaged->FrameSize = this.FrameSize;
            IntPtr pTemp_ = new IntPtr((byte*)pUnmanaged + 28);
            Marshal.Copy(this.Buffer, 0, pTemp_, (int)pUnmanaged->DataLength);
        }

        /// <summary>
        /// Pushes the current field values into the native buffer this object was built from, then
        /// returns that pointer.
        /// </summary>
        unsafe internal NativeMethods.TRACKBUFFER* GetPointer()
        {
            Get(m_pTrackBuffer);
            return m_pTrackBuffer;
        }

        /// <summary>
        /// pTrackBuffer is dereferenced before anything else, so it must be non-null. The managed
        /// Buffer is sized from the native DataLength before Set runs on the same pointer.
        /// </summary>
        unsafe internal TrackBuffer(NativeMethods.TRACKBUFFER* pTrackBuffer)
        {
            this.Buffer = new byte[pTrackBuffer->DataLength];
            m_pTrackBuffer = pTrackBuffer;
            this.Set(pTrackBuffer);
        }
    }

	public class TrackInfoEx
	{
		public short	SessionNumber;
		public short	TrackNumber;
		[Obsolete("Replaced by the IsFixedPacket field", false)]
		public bool		FixedPacket;
		[Obsolete("Replaced by the IsPacket field", false)]
		public bool		Packet;
		public bool		IsFixedPacket;
		public bool		IsPacket;
		public int		PacketSize;
		public int		RecordedSize;
		public int		TrackSize;
		[Obsolete("Replaced by the IsBlank field", false)]
		public bool		Blank;
		[Obsolete("Replaced by the IsReserved field", false)]
		public bool		ReservedTrack;
		public bool		IsBlank;
		public bool		IsReserved;
		[Obsolete("Replaced by the TrackMode field", false)]
		public byte		CTL;
		public byte		TrackMode;
		[Obsolete(null)]
		public byte		Reserved1;
		[Obsolete(null)]
		public byte		Reserved2;
		private int		m_nAddress;
		private bool	m_fIsData;
		private bool	m_fIsAudio;
		public int FreeBlocks;
		public int NextLayerJumpAddress;
		public int LastLayerJumpAddress;
		private LayerJumpRecordingStatus	m_nLayerJumpRecordingStatus;
		public bool		IsNWAValid;
		public int NextWritableAddress;
		public bool		IsLRAValid;
		public int LastRecordedAddress;
		public int Address
		{
			get { return this.m_nAddress; }
		}
		public bool IsData
		{
			get { return this.m_fIsData; }
		}
		public bool IsAudio
		{
			get { return this.m_fIsAudio; }
		}
		public LayerJumpRecordingStatus LayerJumpRecordingStatus
		{
			get { return this.m_nLayerJumpRecordingStatus; }
		}

        /// <summary>
        /// Writes every current field into a native TRACKINFOEX, turning booleans into 1 or 0; a
        /// null pointer is ignored. The obsolete fields are never read here, so changes to them are
        /// not written.
        /// </summary>
        unsafe internal void Get(void* pUnmanaged)
        {
            NativeMethods.TRACKINFOEX* pTrackInfo_ = (NativeMethods.TRACKINFOEX*)pUnmanaged;

            if (pTrackInfo_ == null)
            {
                return;
            }

            // Negative shorts wrap when cast to ushort, e.g. -1 becomes 65535.
            pTrackInfo_->SessionNumber = (ushort)(this.SessionNumber);
            pTrackInfo_->TrackNumber = (ushort)(this.TrackNumber);
            pTrackInfo_->IsFixedPacket = this.IsFixedPacket ? 1 : 0;
            pTrackInfo_->IsPacket = this.IsPacket ? 1 : 0;
            pTrackInfo_->PacketSize = this.PacketSize;
            pTrackInfo_->RecordedSize = this.RecordedSize;
            pTrackInfo_->TrackSize = this.TrackSize;
            pTrackInfo_->IsBlank = this.IsBlank ? 1 : 0;
            pTrackInfo_->IsReserved = this.IsReserved ? 1 : 0;
            // Only the low nibble of TrackMode replaces the native byte's low nibble; the native
            // high nibble is kept.
            pTrackInfo_->TrackMode = (sbyte)((((this.TrackMode ^ pTrackInfo_->TrackMode) & 0xF) ^ pTrackInfo_->TrackMode));
            // Address, IsData, IsAudio and the layer jump status have no public setters, so they
            // write back whatever the last Set read.
            pTrackInfo_->Address = this.m_nAddress;
            pTrackInfo_->IsData = this.m_fIsData ? 1 : 0;
            pTrackInfo_->IsAudio = this.m_fIsAudio ? 1 : 0;
            pTrackInfo_->FreeBlocks = this.FreeBlocks;
            pTrackInfo_->NextLayerJumpAddress = this.NextLayerJumpAddress;
            pTrackInfo_->LastLayerJumpAddress = this.LastLayerJumpAddress;
            pTrackInfo_->LayerJumpRecordingStatus = (int)this.m_nLayerJumpRecordingStatus;
            pTrackInfo_->IsNWAValid = this.IsNWAValid ? 1 : 0;
            pTrackInfo_->NextWritableAddress = this.NextWritableAddress;
            pTrackInfo_->IsLRAValid = this.IsLRAValid ? 1 : 0;
            pTrackInfo_->LastRecordedAddress = this.LastRecordedAddress;
        }

        /// <summary>
        /// Reads a native TRACKINFOEX, mapping nonzero ints to true and keeping only the low nibble
        /// of TrackMode.
        /// </summary>
        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.TRACKINFOEX* pTrackInfo_ = (NativeMethods.TRACKINFOEX*)pUnmanaged;

            if (pTrackInfo_ == null)
            {
                return;
            }

            this.SessionNumber = (short)(pTrackInfo_->SessionNumber);
            this.TrackNumber = (short)(pTrackInfo_->TrackNumber);
            this.IsFixedPacket = pTrackInfo_->IsFixedPacket != 0 ? true : false;
            this.IsPacket = pTrackInfo_->IsPacket != 0 ? true : false;
            this.PacketSize = pTrackInfo_->PacketSize;
            this.RecordedSize = pTrackInfo_->RecordedSize;
            this.TrackSize = pTrackInfo_->TrackSize;
            this.IsBlank = pTrackInfo_->IsBlank != 0 ? true : false;
            this.IsReserved = pTrackInfo_->IsReserved != 0 ? true : false;
            this.TrackMode = (byte)(pTrackInfo_->TrackMode & 0x0F);
            this.m_nAddress = pTrackInfo_->Address;
            this.m_fIsData = pTrackInfo_->IsData != 0 ? true : false;
            this.m_fIsAudio = pTrackInfo_->IsAudio != 0 ? true : false;
            this.FreeBlocks = pTrackInfo_->FreeBlocks;
            this.NextLayerJumpAddress = pTrackInfo_->NextLayerJumpAddress;
            this.LastLayerJumpAddress = pTrackInfo_->LastLayerJumpAddress;
            this.m_nLayerJumpRecordingStatus = (LayerJumpRecordingStatus)pTrackInfo_->LayerJumpRecordingStatus;
            this.IsNWAValid = pTrackInfo_->IsNWAValid != 0 ? true : false;
            this.NextWritableAddress = pTrackInfo_->NextWritableAddress;
            this.IsLRAValid = pTrackInfo_->IsLRAValid != 0 ? true : false;
            this.LastRecordedAddress = pTrackInfo_->LastRecordedAddress;

            // Clears the obsolete reserved bytes and copies each replacement value into its
            // obsolete counterpart, so code reading the old fields sees the same data.
            this.Reserved1 = 0;
            this.Reserved2 = 0;

            this.FixedPacket = this.IsFixedPacket;
            this.Packet = this.IsPacket;
            this.Blank = this.IsBlank;
            this.ReservedTrack = this.IsReserved;
            this.CTL = this.TrackMode;
        }
    }

    public class Msf
	{
		public int Min;
		public int Sec;
		public int Frame;

        /// <summary>
        /// Delegates to the native MSFToBlocks, so the conversion rule lives in native code.
        /// </summary>
        public static int ToBlocks(int Min, int Sec, int Frame)
        {
            return NativeMethods.MSFToBlocks(Min, Sec, Frame);
        }

        /// <summary>
        /// Get and Set here do no null check, so the pointer must be valid.
        /// </summary>
        unsafe internal void Get(void* pUnmanaged)
        {
            NativeMethods.MSF* pMsf_ = (NativeMethods.MSF*)pUnmanaged;

            pMsf_->Frame = Frame;
            pMsf_->Min = Min;
            pMsf_->Sec = Sec;
        }

        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.MSF* pMsf_ = (NativeMethods.MSF*)pUnmanaged;

            this.Frame = pMsf_->Frame;
            this.Min = pMsf_->Min;
            this.Sec = pMsf_->Sec;
        }
    }

	public class Lba
	{
		public int Min;
		public int Sec;
		public int Frame;

        unsafe internal void Get(void* pUnmanaged)
        {
            NativeMethods.LBA* pLba = (NativeMethods.LBA*)pUnmanaged;

            pLba->Frame = Frame;
            pLba->Min = Min;
            pLba->Sec = Sec;
        }

        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.LBA* pLba = (NativeMethods.LBA*)pUnmanaged;

            this.Frame = pLba->Frame;
            this.Min = pLba->Min;
            this.Sec = pLba->Sec;
        }

        /// <summary>
        /// Delegates to the native LBAToBlocks; like Msf, the Get and Set above dereference the
        /// pointer without a null check.
        /// </summary>
        public static int ToLba(int nMin, int nSec, int nFrame)
        {
            return NativeMethods.LBAToBlocks(nMin, nSec, nFrame);
        }
    }

	public class DiskInfo
	{
		public DiskStatus StatusOfDisk;
		public SessionState StateOfSession;
		public bool Erasable;
		public short Sessions;
		public short FirstTrack;
		public short LastTrack;

        /// <summary>
        /// Writes the enums as their int values and the shorts as ushort, so negative counts wrap;
        /// no null check is made.
        /// </summary>
        unsafe internal void Get(void* pUnmanaged)
        {
            NativeMethods.READDISKINFO* pRdi = (NativeMethods.READDISKINFO*)pUnmanaged;

            pRdi->DST = (int)StatusOfDisk;
            pRdi->SST = (int)StateOfSession;
            pRdi->Erasable = Erasable ? 1 : 0;
            pRdi->Sessions = (ushort)Sessions;
            pRdi->FirstTrack = (ushort)FirstTrack;
            pRdi->LastTrack = (ushort)LastTrack;
        }

        /// <summary>
        /// Casts the native status codes to the enums unchecked, so a code with no named member is
        /// still stored.
        /// </summary>
        unsafe internal void Set(void* pUnmanaged)
        {
            NativeMethods.READDISKINFO* pRdi = (NativeMethods.READDISKINFO*)pUnmanaged;

            this.StatusOfDisk = (DiskStatus)pRdi->DST;
            this.StateOfSession = (SessionState)pRdi->SST;
            this.Erasable = pRdi->Erasable != 0 ? true : false;
            this.Sessions = (short)pRdi->Sessions;
            this.FirstTrack = (short)pRdi->FirstTrack;
            this.LastTrack = (short)pRdi->LastTrack;
        }
    }
}
