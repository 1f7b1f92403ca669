using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace SolteLin.Burner {
}
