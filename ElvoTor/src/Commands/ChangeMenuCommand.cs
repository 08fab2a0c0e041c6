/*
 * Turns a menu entry's caption into a request to switch the active fragment. The parameter is
 * compared with localized strings from LanguageManager, so it must be the caption text in the
 * current language. Before any comparison, the login mode is reset to the start mode. For guarded
 * pages, CheckUserRightsPage can then lower the mode to User for read-only access, or it can stop
 * the switch. Several pages also pause the key list's key detector. Some do this before requesting
 * the fragment change and some do it after.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Main;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Commands
{
    public class ChangeMenuCommand : CmdBase
    {
        public ChangeMenuCommand()
        {
            _CanExecuteMethod = delegate (object cmdParam)
            {
                return CanExecuteCommand(cmdParam);
            };

            _ExecuteMethod = delegate (object cmdParam)
            {
                ExecuteCommand(cmdParam);
            };
        }

        /// <summary>
        /// Always enabled; a null parameter is handled in ExecuteCommand.
        /// </summary>
        private bool CanExecuteCommand(object cmdParam)
        {
            return true;
        }

        private void ExecuteCommand(object cmdParam)
        {
            if (cmdParam == null)
                return;

            // Runs on every non-null call, even when the caption matches no entry, so a mode that
            // was lowered for an earlier page is cleared.
            Context.ProgramContext.Current.LoginMode = ServiceLocator.Current.GetService<IAuthenticationActions>().GetStartLoginMode();

            // The cast throws for a non-string parameter. The checks are separate ifs, not
            // else-if, so a caption equal to two localized keys would trigger both branches.
            if ((string)cmdParam == LanguageManager["LT23"])
            {
                // Without the view right the method returns and the fragment stays as it was.
                if (CheckUserRightsPage(UserRightItemType.Settings) == false)
                {
                    return;
                }
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.Settings));
            }
            // The general settings, key list, user list and key settings entries switch with no
            // rights check and no detector pause.
            if ((string)cmdParam == LanguageManager["LT626"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.GeneralSettings));
            }
            if ((string)cmdParam == LanguageManager["LT44"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.CKeyList));
            }
            if ((string)cmdParam == LanguageManager["LT34"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.CKeysUserList));
            }
            if ((string)cmdParam == LanguageManager["LT16"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.CKeySettings));
            }
            if ((string)cmdParam == LanguageManager["LT26"])
            {
                if (CheckUserRightsPage(UserRightItemType.CylinderList) == false)
                {
                    return;
                }
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.CylinderList));
            }
            if ((string)cmdParam == LanguageManager["LT11"])
            {
                if (CheckUserRightsPage(UserRightItemType.KeyList) == false)
                {
                    return;
                }
                // Only this entry clears the key being edited before it shows the key list.
                Context.ProgramContext.Current.Lockchart.KeyBeingEdited = null;
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.KeyList));
            }
            if ((string)cmdParam == LanguageManager["LT19"])
            {
                if (CheckUserRightsPage(UserRightItemType.LockChart) == false)
                {
                    return;
                }

                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.Lockchart));
            }
            if ((string)cmdParam == LanguageManager["LT31"])
            {
                if (CheckUserRightsPage(UserRightItemType.PersonsList) == false)
                {
                    return;
                }
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.PersonList));
            }
            if ((string)cmdParam == LanguageManager["LT4"])
            {
                if (CheckUserRightsPage(UserRightItemType.HandInOutUserKey) == false)
                {
                    return;
                }
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.HandOutInSelection));
            }
            // Hand out, hand in and the remote list request the fragment first and pause the
            // detector afterwards.
            if ((string)cmdParam == LanguageManager["LT490"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.HandOut));
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
            }
            if ((string)cmdParam == LanguageManager["LT499"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.HandIn));
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
            }
            if ((string)cmdParam == LanguageManager["LT27"])
            {
                MessageManager.Send(new ActiveFragmentChangedRequestMessage(FragmentType.RemoteList));
                MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
            }
        }

        /// <summary>
        /// Returns false only when the view right is missing. A missing edit right still allows the
        /// page, but it sets LoginMode to User, which makes ProgramContext.IsReadOnlyMode true
        /// until the next menu command resets the mode.
        /// </summary>
        private bool CheckUserRightsPage(UserRightItemType itemType)
        {
            if (ServiceLocator.Current.GetService<IUserRightsActions>().CheckViewUserRight(itemType, true) == false)
            {
                return false;
            }
            if (ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(itemType, false) == false)
            {
                // Read only
                Context.ProgramContext.Current.LoginMode = Types.Login.LoginMode.User;
            }
            return true;
        }
    }
}
