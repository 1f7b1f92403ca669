/*
 * Wraps video DVD layout errors as burner exceptions and maps numeric video DVD error codes to
 * localized messages. The constructor passes the error info straight to the base exception, while
 * the static helper builds its text from a header followed by one per-code message.
 */
using SolteLin.Burner;
using ValleTec.Core;

namespace ValleTec.Burning
{
    public class BurnerVideoDVDException : BurnerException
    {

        public BurnerVideoDVDException(ErrorInfo info) :
            base(info)
        {

        }


        /// <summary>
        /// Static, so a message can be built from a stored code without creating an exception
        /// instance.
        /// </summary>
        public static string GetFriendlyErrorMessage(int videoDVDErrorCode)
        {
            string friendlyMessage = Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_HEADER");

            VideoDVDError err = VideoDVDError.InvalidVtsSearchPointer;

            try
            {
                err = (VideoDVDError)videoDVDErrorCode;
            }
            catch
            {
                Logger.WriteLine("Unable to parse device error code {0} to DataDiscError enum", videoDVDErrorCode);
            }

            // Every case appends one localized string to the header. There is no default branch,
            // so a code that matches none of the cases returns the header text by itself, unlike
            // the audio CD helper, which returns null for unmatched codes.
            switch (err)
            {
                // The no-error value still yields a message: the header followed by the success
                // text.
                case VideoDVDError.None:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_DATADISC_SUCCESS");
                    break;
                case VideoDVDError.InvalidVtsSearchPointer:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_INVALIDVTSSEARCHPOINTER");
                    break;

                // Cases are grouped by the file each key names: the VIDEO_TS IFO and VOB first,
                // then the VTS IFO, then the VTS VOB, each with errors for access, corruption,
                // presence or size.
                case VideoDVDError.VideoTsIfoAccessFailed:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VIDEOTSIFOACCESS");
                    break;
                case VideoDVDError.VideoTsIfoBadSize:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VIDEOTSIFOSIZE");
                    break;
                case VideoDVDError.VideoTsVobAccessFailed:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VIDEOTSVOBACCESS");
                    break;

                case VideoDVDError.VtsIfoAccessFailed:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSIFOACCESS");
                    break;
                case VideoDVDError.VtsIfoCorrupted:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSIFOCORRUPTED");
                    break;
                case VideoDVDError.VtsIfoBadSize:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSIFOSIZE");
                    break;
                case VideoDVDError.VtsVobAccessFailed:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSVOBACCESS");
                    break;

                case VideoDVDError.VtsVobIfoIcorrectSize:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSVOBIFOINCORRECTSIZE");
                    break;
                case VideoDVDError.VtsVobNotExpected:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSVOBNOTEXPECTED");
                    break;
                case VideoDVDError.VtsVobNotFound:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSVOBNOTFOUND");
                    break;
                case VideoDVDError.VtsVobBadSize:
                    friendlyMessage += Lang.GetText("TEXT_BURNING_ERROR_VIDEODVD_VTSVOBSIZE");
                    break;
            }

            return friendlyMessage;


        }


    }
}
