/*
 * Opens the detail card for the item passed as the command parameter, choosing an actions service
 * from the ServiceLocator by the item's runtime type. Before choosing, it inspects the fragment in
 * the "Main" slot. A hand-out fragment stops the command at once. Lockchart and key list fragments
 * have their key detector paused, and a remote list fragment has its connection status timer
 * paused. The item is then registered with ParameterManager and every type test runs in turn. The
 * finally block sends the matching resume message on every exit path, including when a card
 * throws.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.ViewModels;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Remote;
using ElvoTor.Parameters.Cards;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.User;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Commands
{
    /// <summary>
    /// CanExecute never blocks this command; all the work is in Execute.
    /// </summary>
    public class ShowCardCommand : CmdBase
    {
        // Methods
        public ShowCardCommand()
        {
            this._CanExecuteMethod = new Predicate<object>(this.CanExecute);
            this._ExecuteMethod = new Action<object>(this.Execute);
        }

        #region Methods
        /// <summary>
        /// Returns true for any parameter, null included.
        /// </summary>
        private bool CanExecute(object x)
        {
            return true;
        }

        /// <summary>
        /// If x matches none of the tested types, the pause and resume handling and the added
        /// ShowCardParameter still happen, but no card opens.
        /// </summary>
        private void Execute(object x)
        {
            try
            {
                // Returning here still runs the finally block. A hand-out fragment is none of the
                // three types checked there, so it gets no resume message.
                if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.HandOut)
                {
                    return;
                }
                // Each pause check fetches the "Main" slot and its current fragment again instead
                // of reusing one lookup.
                if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                {
                    MessageManager.Process(new PauseLockchartKeyDetectorRequestMessage());
                }
                if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.KeyList)
                {
                    MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                }
                if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.RemoteList)
                {
                    MessageManager.Process(new PauseConnectionStatusTimerRequestMessage());
                }
                // Registered before any dispatch, so it is added even when x matches no type
                // below.
                ParameterManager.AddParameter(new ShowCardParameter(x));
                // These are separate ifs, not an else-if chain, so every test is evaluated
                // whatever matched before it.
                if (x is CKey)
                {
                    ServiceLocator.Current.GetService<ICKeyActions>().ShowCard();
                }
                if (x is SystemData)
                {
                    ServiceLocator.Current.GetService<ISystemsActions>().ShowCard();
                }
                // Person is split by Type: employees and visitors open different cards, and a
                // person of any other type opens none.
                if (x is Person && ((Person)x).Type == PersonType.Employee)
                {
                    ServiceLocator.Current.GetService<IEmployeeActions>().ShowCard();
                }
                if (x is Person && ((Person)x).Type == PersonType.Visitor)
                {
                    ServiceLocator.Current.GetService<IVisitorActions>().ShowCard();
                }
                if (x is CylinderListItemCylinderAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>().ShowCard();
                }
                if (x is CylinderListItemCylinderGroupAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderGroupActions>().ShowCard();
                }
                if (x is KeyListItemKeyLineAdapter)
                {
                    ServiceLocator.Current.GetService<IKeyLineActions>().ShowCard();
                }
                if (x is KeyListItemKeyGroupAdapter)
                {
                    ServiceLocator.Current.GetService<IKeyGroupActions>().ShowCard();
                }
                if (x is KeyListItemMechanicalKeyAdapter)
                {
                    ServiceLocator.Current.GetService<IMechanicalKeyActions>().ShowCard();
                }
                if (x is KeyListItemElectronicKeyAdapter)
                {
                    ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowCard();
                }
                // A User opens a card only when the current fragment is the user list; a User
                // passed from any other fragment opens nothing.
                if (x is User && ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.CKeysUserList)
                {
                    // Captured before the card opens; if the authenticated user's language differs
                    // once ShowCard returns, ChangeSystem(false) is called.
                    string language = ProgramContext.Current.Authentication.AuthenticatedUser.Language;
                    ServiceLocator.Current.GetService<IUserActions>().ShowCard();
                    if (ProgramContext.Current.Authentication.AuthenticatedUser.Language != language)
                    {
                        ServiceLocator.Current.GetService<ISystemsActions>().ChangeSystem(false);
                    }
                }
                if (x is RemoteListItemControllerAdapter)
                {
                    ServiceLocator.Current.GetService<IControllerActions>().ShowCard();
                }
                if (x is RemoteListItemRemotePDAdapter)
                {
                    ServiceLocator.Current.GetService<IRemotePDActions>().ShowCard();
                }
                // A HandIn template opens the hand-in card. A template of any other TemplateType
                // falls to the else branch and opens the hand-out card. Both receive the template
                // directly.
                if (x is HandOutInTextTemplate && ((HandOutInTextTemplate)x).TemplateType == Types.Configuration.HandOutInTextTemplateType.HandIn)
                {
                    ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>().ShowHandInTextTemplateCard((HandOutInTextTemplate)x);
                }
                else if (x is HandOutInTextTemplate)
                {
                    ServiceLocator.Current.GetService<IHandOutInTextTemplatesActions>().ShowHandOutTextTemplateCard((HandOutInTextTemplate)x);
                }
                if (x is ScheduleTemplate)
                {
                    ServiceLocator.Current.GetService<IScheduleTemplatesActions>().ShowScheduleTemplateCard((ScheduleTemplate)x);
                }
                if (x is CylinderFirmwareUpgradeSession)
                {
                    ServiceLocator.Current.GetService<ICylinderFirmwareUpgradeSessionItemsActions>().ShowCylinderFirmwareUpgradeSessionItems((CylinderFirmwareUpgradeSession)x);
                }
            }
            finally
            {
                // The current fragment is read again after the card has run, so each resume
                // follows the fragment current at that moment rather than the one that was paused.
                if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main") != null)
                {
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.Lockchart)
                    {
                        MessageManager.Process(new ResumeLockchartKeyDetectorRequestMessage());
                    }
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.KeyList)
                    {
                        MessageManager.Process(new ResumeKeyListKeyDetectorRequestMessage());
                    }
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType == FragmentType.RemoteList)
                    {
                        MessageManager.Process(new ResumeConnectionStatusTimerRequestMessage());
                    }
                }
            }
        }
        #endregion
    }
}
