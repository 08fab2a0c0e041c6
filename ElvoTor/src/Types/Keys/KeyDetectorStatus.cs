/*
 * States of key detection, from not detected to checking, numbered 1 to 7.
 */
namespace ElvoTor.Types.Keys;

public enum KeyDetectorStatus
{
    None            = 0,
    KeyNotDetected  = 1,
    KeyRemoved      = 2,
    KeyInserted     = 3,
    KeyNotValid     = 4,
    KeyNotChanged   = 5,
    KeyChanged      = 6,
    Checking        = 7
}
