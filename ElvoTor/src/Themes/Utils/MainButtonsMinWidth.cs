/*
 * Holds static read-only widths (normal 180, minimum 150) and a 1200 resolution threshold.
 */
namespace ElvoTor.Themes.Utils
{
    public static class MainButtonsMinWidth
    {
        public static readonly int NormalWidth = 180;
        public static readonly int MinWidth = 150;

        public static readonly int MinResolution = 1200;
    }
}
