/*
 * Steps of a DST key update session, numbered 1 to 3 after None.
 */
namespace ElvoTor.Types.DST;

public enum UpdateDSTAction
{
    None                    = 0,
    InsertKey               = 1,
    UpdatedInsertNextKey    = 2,
    NotUpdatedInsertNextKey = 3
}
