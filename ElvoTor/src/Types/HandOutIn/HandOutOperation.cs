/*
 * Whether a hand-out form creates a new entry or edits one.
 */
namespace ElvoTor.Types.HandOutIn;

public enum HandOutOperation
{
    None    = 0,
    New     = 1,
    Edit    = 2
}
