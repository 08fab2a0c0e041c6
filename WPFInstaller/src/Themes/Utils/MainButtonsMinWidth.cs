/*
 * Holds three shared static readonly integers: a normal width, a minimum width and a resolution
 * value.
 */
namespace WPFInstaller.Themes.Utils
{
    public static class MainButtonsMinWidth
    {
        public static readonly int NormalWidth = 180;
        public static readonly int MinWidth = 150;
        public static readonly int MinResolution = 1200;
    }
}
