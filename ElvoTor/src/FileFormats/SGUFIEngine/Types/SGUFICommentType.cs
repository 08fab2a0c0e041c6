/*
 * Comment kinds, warning, info or question, with None as the default zero.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.Types
{
    public enum SGUFICommentType
    {
        None,
        
        Warning,

        Info,

        Question
    }
}
