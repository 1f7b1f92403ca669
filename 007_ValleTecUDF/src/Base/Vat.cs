using System;

namespace ValleTec.UDF.Base
{
	/// <summary>
	/// Virtual Allocation Table (UDF 2.2.11): its header and the entries, one block of the physical
	/// partition for each block of the virtual partition.
	/// </summary>
	internal class Vat
	{
		internal String LogicalVolumeIdentifier;
		internal UInt32 PreviousVatIcb;
		internal UInt32 NumberOfFiles;
		internal UInt32 NumberOfDirectories;
		internal UInt16 MinimumUdfReadRevision;
		internal UInt16 MinimumUdfWriteRevision;
		internal UInt16 MaximumUdfWriteRevision;
		internal Byte[] ImplementationUse;
		internal UInt32[] Entries;
	}
}
