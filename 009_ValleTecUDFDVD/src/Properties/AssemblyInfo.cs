using System.Runtime.CompilerServices;

// SpuMuxProgressItem is internal; the tests reach it.
[assembly: InternalsVisibleTo("ValleTec.Tests")]
