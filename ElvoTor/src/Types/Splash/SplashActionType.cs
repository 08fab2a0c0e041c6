/*
 * Steps of the startup splash, numbered 1 to 9. They run from checking the server and database,
 * through creating and applying database updates, to migrating data.
 */
namespace ElvoTor.Types.Splash;

public enum SplashActionType
{
    None                     = 0,
    CheckServerExists        = 1,
    CheckDatabaseExists      = 2,
    CreateDatabase           = 3,
    CheckDBUpdatesTableExists= 4,
    CreateDBUpdatesTable     = 5,
    LoadingDBUpdates         = 6,
    ApplyDBUpdates           = 7,
    CheckCLIQConnect         = 8,
    MigrateData              = 9
}
