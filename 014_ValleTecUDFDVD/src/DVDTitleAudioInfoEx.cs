/*
 * Audio-stream entry type for DVD titles, adding nothing to TitleAudioInfo.
 */
using ValleTec.Core;
using ValleTec.UDF.DVD.IFO;
namespace ValleTec.UDF.DVD
{
	public class DVDTitleAudioInfoEx:TitleAudioInfo
	{

		public DVDTitleAudioInfoEx()
		{
		}
	}
}
