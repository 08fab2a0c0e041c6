/*
 * Which of three email slots a migrated value fills.
 */
namespace ElvoTor.Types.MigrateImportRestore
{
    public enum MigrateEmailType
    {
        None = 0,
        Email1 = 1,
        Email2 = 2,
        Email3 = 3
    }
}
