/*
 * Preview information types; Unknown is zero, so it is the default value.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFIPreviewInformationType
    {
        Unknown,
        Standard
    }
}
