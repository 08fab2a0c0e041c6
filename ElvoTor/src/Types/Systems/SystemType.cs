/*
 * System kinds, normal or remote; None is 0.
 */
namespace ElvoTor.Types.Systems;

public enum SystemType
{
    None    = 0,
    Normal  = 1,
    Remote  = 2
}
