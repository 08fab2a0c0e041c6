/*
 * Encryption modes of a system, DES or AES; None is 0.
 */
namespace ElvoTor.Types.Systems
{
    public enum SystemEncryptionMode
    {
        None = 0,
        DES = 1,
        AES = 2
    }
}
