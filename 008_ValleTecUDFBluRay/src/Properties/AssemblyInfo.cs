using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ValleTec.Tests")]
