/*
 * Status values of a DST key update, from inserting a key to fixing data.
 */
namespace ElvoTor.Types.DST;

public enum UpdateDSTStatus
{
    None            = 0,
    InsertKey       = 1,
    Updating        = 2,
    RemoveKey       = 3,
    RemoveWrongKey  = 4,
    FixData         = 5
}
