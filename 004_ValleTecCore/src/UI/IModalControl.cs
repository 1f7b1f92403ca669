using System.Windows;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// The interface that a modal control has to use
    /// This is used to distinct between a normal control and a control that also shows a modal overlay to occur attention.
    /// </summary>
    public interface IModalControlHost
    {
        /// <summary>
        /// Child is the element shown inside the modal host; the two alignments place it within the
        /// host area.
        /// </summary>
        UIElement Child { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }
        HorizontalAlignment HorizontalAlignment { get; set; }
    }

    public delegate void DisplayModalControlEventHandler(object sender, DisplayModalControlEventArgs e);
    public delegate void DisplaySubDocumentControlEventHandler(object sender, DisplaySubDocumentControlEventArgs e);
}
