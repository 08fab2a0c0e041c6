/*
 * Phone number kinds carried in migrated data, numbered 1 to 7.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum MigratePhoneType
    {
        None = 0,
        Organization = 1,
        Work = 2,
        Work2 = 3,
        Mobile = 4,
        Particular = 5,
        Extension = 6,
        System = 7
    }
}
