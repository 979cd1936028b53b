// Stand-in for Telerik UI for WPF: only the palette call that MainWindow makes. It keeps the
// preset it is given and themes nothing.
namespace Telerik.Windows.Controls
{
    public class VisualStudio2013Palette
    {
        public enum ColorVariation
        {
            Dark
        }

        internal static ColorVariation Preset { get; private set; }

        public static void LoadPreset(ColorVariation preset)
        {
            Preset = preset;
        }
    }
}
