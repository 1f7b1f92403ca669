using System.Windows.Controls;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The area of a DocumentWindow that shows the current modal control over the document.
    /// </summary>
    public class BorderHost : Border, IModalControlHost
    {
    }
}
