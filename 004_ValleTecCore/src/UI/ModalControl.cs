using System.Windows.Controls;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// A control shown over the current document as a modal layer (DocumentControl.ShowModalControl);
    /// its alignments place it inside the window's modal host.
    /// </summary>
    public class ModalControl : UserControl
    {
    }
}
