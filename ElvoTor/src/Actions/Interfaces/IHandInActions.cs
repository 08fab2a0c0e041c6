using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Hand-in of keys by staff; silent suppresses prompts.
    /// </summary>
    public interface IHandInActions
    {
        bool HandInCKey(HandIn handIn, bool silent);
        bool HandInMechanicalKey(HandIn handIn, bool silent);
        /// <summary>
        /// accessesCleaned states whether the key's accesses were already removed.
        /// </summary>
        bool HandInElectronicKey(HandIn handIn,bool accessesCleaned, bool silent);
        void ShowSelectHandInCKeyList();
        void ShowSelectHandInKeyList();
        /// <summary>
        /// Opens the clean-option dialog; true when it was saved with the accesses to be cleaned.
        /// </summary>
        bool ShowSelectHandInCleanOption();
        void ShowSelectHandInTextTemplateList();
    }
}
