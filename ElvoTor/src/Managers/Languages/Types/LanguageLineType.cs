/*
 * Classifies lines for language handling; None is member 0, so it is the default value.
 */
namespace ElvoTor.Managers.Languages.Types
{
    public enum LanguageLineType
    {
        None,
        Unknown,
        Comments,
        DataHeader,
        DataInfo,
        Group,
        Text
    }
}
