/*
 * Declares local PD communication setup, which returns a bool and has an optional silent mode.
 */
namespace ElvoTor.Actions.Interfaces
{
    public interface ILocalPDActions
    {
        bool SetupLocalPDComunication(bool silentMode = false);
    }
}
