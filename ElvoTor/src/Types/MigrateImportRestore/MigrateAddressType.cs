/*
 * Address kinds carried in migrated data; None is 0.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum MigrateAddressType
    {
        None = 0,
        Work = 1,
        Particular = 2
    }
}
