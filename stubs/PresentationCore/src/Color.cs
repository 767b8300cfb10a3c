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

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return FromArgb(255, r, g, b);
        }

        /// <summary>
        /// "#AARRGGBB", as WPF writes a colour.
        /// </summary>
        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    /// <summary>
    /// The named colours the code uses.
    /// </summary>
    public static class Colors
    {
        public static Color Black { get { return Color.FromRgb(0, 0, 0); } }
    }
}
