/*
 * How a key record was created: imported or entered manually.
 */
namespace ElvoTor.Types.Keys
{
    public enum KeyCreationMode
    {
        None = 0,
        Imported = 1,
        Manually = 2
    }
}
