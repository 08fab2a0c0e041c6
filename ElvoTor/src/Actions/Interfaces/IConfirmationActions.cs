/*
 * Declares a prompt that asks the user to confirm using a given word.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Types.Confirmation;

namespace ElvoTor.Actions.Interfaces
{
    public interface IConfirmationActions : IActionsBase
    {
        ConfirmationResultType ShowConfirmationWord(string word);
    }
}
