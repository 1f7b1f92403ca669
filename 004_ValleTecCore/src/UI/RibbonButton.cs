using System.Windows.Controls;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// A flat command button as used in lists and tool rows; its Tag carries the item it acts on.
    /// </summary>
    public class RibbonButton : Button
    {
    }
}
