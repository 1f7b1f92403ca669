using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Volume Structure Descriptor of the volume recognition sequence (ECMA-167 2/9.1): a type byte
	/// and a five letter standard identifier such as BEA01, NSR02 or TEA01.
	/// </summary>
	internal class VolumeStructureDescriptor : RawContainer
	{
		internal VolumeStructureDescriptor(byte[] data, int offset)
			: base(data, offset)
		{
		}

		internal VolumeStructureDescriptor(byte[] data)
			: base(data)
		{
		}

		internal VolumeStructureDescriptor()
		{
		}

		internal vrs_type Id
		{
			get
			{
				switch (GetAsciiString(1, 5))
				{
					case "BEA01":
						return vrs_type.eBEA01;
					case "BOOT2":
						return vrs_type.eBOOT2;
					case "CD001":
						return vrs_type.eCD001;
					case "CDW02":
						return vrs_type.eCDW02;
					case "NSR02":
						return vrs_type.eNSR02;
					case "NSR03":
						return vrs_type.eNSR03;
					case "TEA01":
						return vrs_type.eTEA01;
					default:
						return vrs_type.eVRSUnknown;
				}
			}
		}
	}
}
