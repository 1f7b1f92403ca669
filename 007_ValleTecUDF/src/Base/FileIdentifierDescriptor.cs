/*
 * Parses file identifier descriptors, the variable-length records that list a directory's
 * contents. ExtractList walks a byte segment, builds a descriptor at each position, rejects any
 * whose tag fails IsValid and steps forward by ObjectSize, which is the record length rounded up
 * to four bytes. Each record keeps the parent address it was given and exposes its name, its
 * characteristics and the long_ad of the entry it names.
 */
using System;
using System.Collections.Generic;

namespace ValleTec.UDF.Base
{
    public class FileIdentifierDescriptor : Descriptor
    {
        private lb_addr parentIcb;
        internal long_ad icb = new long_ad();

		internal FileIdentifierDescriptor(lb_addr parent, byte[] data, int offset)
			: base(data, offset)
		{
			expectedTagId = eTagId.TAGID_FILE_ID_DESCRIPTOR;
            ParentIcb = parent;
		}

        internal FileIdentifierDescriptor(lb_addr parent, byte[] data)
            : this(parent, data, 0)
		{
		}

        internal FileIdentifierDescriptor(lb_addr parent)
			: this(parent, null, 0)
		{
		}

		internal override void SetRawData(byte[] data, int offset)
		{
			base.SetRawData(data, offset);
			if (data != null)
			{
				icb.SetRawData(data, offset + 20);
			}
			else
			{
				icb.SetRawData(null);
			}
		}

		internal static List<FileIdentifierDescriptor> ExtractList(lb_addr parent, ArraySegment<byte> data)
		{
			List<FileIdentifierDescriptor> fileIdentifier = new List<FileIdentifierDescriptor>();
			int start = data.Offset;
			int end = data.Offset + data.Count;
			byte[] raw = data.Array;
			FileIdentifierDescriptor candidateFID = null;
			// Each step advances at least 40 bytes, since ObjectSize is 38 plus two lengths
			// rounded up, so the loop always ends. One invalid tag aborts the whole list.
			while (start < end)
			{
				candidateFID = new FileIdentifierDescriptor(parent, raw, start);
				if (candidateFID.IsValid == false)
				{
					throw new System.IO.InvalidDataException("Invalid FileIdentifierDescriptor Tag");
				}
				fileIdentifier.Add(candidateFID);
				start += (int)candidateFID.ObjectSize;
			}

			return fileIdentifier;
		}

		public UInt16 FileVersionNumber
		{
			get
			{
				return GetUInt16(16);
			}
		}

		public eFileCharacteristcs FileCharacteristics
		{
			get
			{
				return (eFileCharacteristcs)GetByte(18);
			}
		}

		public Byte LengthOfFileIdentifier
		{
			get
			{
				return GetByte(19);
			}
		}

		internal long_ad Icb
		{
			get
			{
				return icb;
			}
		}

		public UInt16 LengthOfImplementationUse
		{
			get
			{
				return GetUInt16(36);
			}
		}

		internal ArraySegment<byte> ImplementationUse
		{
			get
			{
				return GetArraySegment(38, LengthOfImplementationUse);
			}
		}

		public String FileIdentifier
		{
			get
			{
				// A record flagged as the parent entry reports ".." whatever its identifier bytes
				// hold.
				if ((FileCharacteristics & eFileCharacteristcs.UDF_FILE_PARENT) == eFileCharacteristcs.UDF_FILE_PARENT)
				{
					return "..";
				}
				else
				{
					// The name follows the 38-byte fixed part and the implementation use area.
					return GetString(LengthOfImplementationUse + 38, LengthOfFileIdentifier);
				}
			}
		}

        public UInt32 ObjectSize
        {
            get
            {
                // Example: no implementation use and a 9-byte name give 47, so padding is 44 and
                // modulo is 4, which returns 48. A length of 48 stays 48.
                uint length = LengthOfImplementationUse + 38u + LengthOfFileIdentifier;
                UInt64 padding = 4 * (length / 4);
                int modulo;
                if ((length % 4) == 0)
                {
                    modulo = 0;
                }
                else
                {
                    modulo = 4;
                }
                length = (uint)((long)padding + modulo);
                return length;
            }
        }

        internal lb_addr ParentIcb
        {
            get
            {
                return parentIcb;
            }

            set
            {
                parentIcb = value;
            }
        }
    }
}
