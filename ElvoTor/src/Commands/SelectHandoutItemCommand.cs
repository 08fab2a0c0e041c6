/*
 * Turns a selected list item into a hand-out or hand-in message and then closes the view that
 * offered it. The argument type decides which message is sent and which view is closed. Keys,
 * key-list adapters, persons, users and text templates are handled. Nothing is returned; all
 * results go through MessageManager.Send.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Types.HandOutIn;
using System.Security;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Messages.HandIns;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Configuration;

namespace ElvoTor.Commands
{
    public class SelectHandoutItemCommand : CmdBase
    {
        #region Constructors
        public SelectHandoutItemCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // The type checks are separate ifs, not else-ifs. A value that matched several
                // checks would send several messages and close several views.
                if (arg is CKey)
                {
                    MessageManager.Send(new HandOutKeySelectedMessage((CKey)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326915));
                }

                // Person and User both close the view given by the same lookup argument.
                if (arg is Person)
                {
                    // The person's Type picks the HandOutPersonType. Only Employee and Visitor
                    // produce a message.
                    if (((Person)arg).Type == PersonType.Employee)
                        MessageManager.Send(new HandOutPersonSelectedMessage((Person)arg, HandOutPersonType.Employee));

                    if (((Person)arg).Type == PersonType.Visitor)
                        MessageManager.Send(new HandOutPersonSelectedMessage((Person)arg, HandOutPersonType.Visitor));

                    // The view is closed even when the person's type is neither Employee nor
                    // Visitor, so that selection ends with no message.
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(13018));
                }

                // Mechanical and electronic key adapters both become a HandOutKeySelectedMessage
                // and close the same view. Only the adapter type differs.
                if (arg is KeyListItemMechanicalKeyAdapter)
                {
                    MessageManager.Send(new HandOutKeySelectedMessage((KeyListItemMechanicalKeyAdapter)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326966));
                }

                if (arg is KeyListItemElectronicKeyAdapter)
                {
                    MessageManager.Send(new HandOutKeySelectedMessage((KeyListItemElectronicKeyAdapter)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326966));
                }

                // Users are always sent with HandOutPersonType.User, whatever else they hold.
                if (arg is User)
                {
                    MessageManager.Send(new HandOutPersonSelectedMessage((User)arg, HandOutPersonType.User));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(13018));
                }

                // One template class serves both directions. Its TemplateType chooses between the
                // hand-out and hand-in message.
                if (arg is HandOutInTextTemplate)
                {
                    HandOutInTextTemplate template = (HandOutInTextTemplate)arg;

                    if (template.TemplateType == HandOutInTextTemplateType.HandOut)
                        MessageManager.Send(new HandOutTextTemplateSelectedMessage(template));

                    if (template.TemplateType == HandOutInTextTemplateType.HandIn)
                        MessageManager.Send(new HandInTextTemplateSelectedMessage(template));

                    // As with persons, the view closes even if the template type matched neither
                    // branch.
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1327015));
                }
            };

        }

        #endregion
    }
}
