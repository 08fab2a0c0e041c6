/*
 * Outcome of a splash step; 4 means database creation was cancelled.
 */
namespace ElvoTor.Types.Splash
{
    public enum SplashResult
    {
        None = 0,
        OK = 1,
        Error = 2,
        Completed = 3,
        DatabaseCreationCancelled = 4
    }
}
