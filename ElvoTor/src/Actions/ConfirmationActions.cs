using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.General;
using ElvoTor.Types.Confirmation;
using ElvoTor.Views.General;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Asks the user to type a confirmation word through the confirmation dialog, with the result
    /// passed back through the parameter manager.
    /// </summary>
    public class ConfirmationActions : ActionsBase, IConfirmationActions
    {
        /// <summary>
        /// A dialog closed without a result parameter counts as Canceled.
        /// </summary>
        public ConfirmationResultType ShowConfirmationWord(string word)
        {
            ParameterManager.AddParameter(new ConfirmationWordParameter(word));

            ViewManager.ShowViewDialog<ViewConfirmationWord>(nameof(ViewConfirmationWord));

            if (!ParameterManager.ExistsParameter<ConfirmationWordResultParameter>())
            {
                return ConfirmationResultType.Canceled;
            }

            return ParameterManager.GetParameter<ConfirmationWordResultParameter>().ConfirmationResultType;
        }
    }
}
