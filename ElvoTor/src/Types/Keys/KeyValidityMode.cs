/*
 * How a key's validity is bounded: never, always, a range or revalidation.
 */
namespace ElvoTor.Types.Keys
{
    public enum KeyValidityMode
    {
        None            = 0,
        Never           = 1,
        Always          = 2,
        FromTo          = 3,
        Revalidation    = 4
    }
}
