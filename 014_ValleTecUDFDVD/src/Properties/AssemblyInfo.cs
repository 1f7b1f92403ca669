using System.Runtime.CompilerServices;

// The validator, demux item and command classes are internal; the tests reach them.
[assembly: InternalsVisibleTo("ValleTec.Tests")]
