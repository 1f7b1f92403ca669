using System.Windows.Controls;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The area of a DocumentWindow that shows the current document.
    /// </summary>
    public class BasicDocumentContentBox : ContentControl, IDocumentContentBox
    {
    }
}
