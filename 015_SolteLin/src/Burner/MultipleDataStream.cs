using System.Diagnostics.CodeAnalysis;

namespace SolteLin.Burner {
}
