// Stand-in for System.Windows.Media.Color of WPF's PresentationCore, used only where the tests run
// under Mono (which has no WPF): it lets the types holding a Color load and be written to XML.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media
{
    /// <summary>
    /// An ARGB colour.
    /// </summary>
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }
    }
}
