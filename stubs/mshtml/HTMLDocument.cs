// Stand-in for the Windows COM interop assembly Microsoft.mshtml (the IE document object model),
// which no package registry serves. Only what InternetDownloaderDocument reads of the shop page is
// declared: the document's root element and its HTML. They are the IDispatch interfaces of the
// IE document and element, so a WebBrowser.Document on Windows casts to them and is read through
// their dispatch ids.
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// The dispatch interface of an IE HTML document (DispHTMLDocument).
    /// </summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface HTMLDocument
    {
        /// <summary>
        /// The root (html) element of the document.
        /// </summary>
        IHTMLElement documentElement { [DispId(1075)] get; }
    }

    /// <summary>
    /// The dispatch interface of an IE HTML element.
    /// </summary>
    [ComImport, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        /// <summary>
        /// The HTML inside the element.
        /// </summary>
        string innerHTML { [DispId(1026)] get; }
    }
}
