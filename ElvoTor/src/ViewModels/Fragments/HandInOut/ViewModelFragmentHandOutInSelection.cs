/*
 * Backs a selection fragment with two commands, each of which opens either the hand-out or the
 * hand-in setup page. The commands are created in DeferredConstructor, not in the constructor.
 * Each command checks edit rights first, then read-only mode. Only then does it queue a setup
 * parameter with ParameterManager and switch the menu. Dispose flushes memory after the base
 * disposal.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.UserRights;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.MemoryManagement;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Utils.DependencyInjection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    public class ViewModelFragmentHandOutInSelection : ViewModelFragment
    {
        public ViewModelFragmentHandOutInSelection()
        {
        }

        /// <summary>
        /// The commands are built here, so bindings see null commands until this has run.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitParams();
        }

        public override void Dispose()
        {
            base.Dispose();
            // This runs after base.Dispose, so the flush comes after the fragment's own cleanup.
            new MemoryManagement().FlushMemory();
        }


        private ICommand _showHandOutCommand;

        public ICommand ShowHandOutCommand
        {
            get { return _showHandOutCommand; }
            set { _showHandOutCommand = value; }
        }

        private ICommand _showHandInCommand;

        public ICommand ShowHandInCommand
        {
            get { return _showHandInCommand; }
            set { _showHandInCommand = value; }
        }

        private void InitParams()
        {
            ShowHandOutCommand = new RelayCommand(InnerShowHandOutCommand);
            ShowHandInCommand = new RelayCommand(InnerShowHandInCommand);

        }

        private void InnerShowHandOutCommand(object obj)
        {
            // Access is refused only when both checks fail, so either right is enough. Rights are
            // tested before read-only mode, so a user without rights gets the authorisation
            // message even in read-only mode.
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, false))
            {
                if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CKeyHandInOutListLostBroken, false))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["MESSAGE_AUTHORISAION_IS_NOT_ALLOWED_FOR_MOD"]);
                    return;
                }
            }

            // Read-only mode blocks the action even for users who hold the rights.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // The parameter is queued before ChangeMenuCommand executes, so it is already stored
            // when the menu switch happens.
            ParameterManager.AddParameter(new SetupHandOutParameter(HandOutOperation.New, HandOutUISource.HandOutInPage, null));
            // The page is chosen by its translated menu caption, so this key must match the one
            // ChangeMenuCommand compares with.
            new ChangeMenuCommand().Execute(LanguageManager["LT490"]);
        }

        private void InnerShowHandInCommand(object obj)
        {
            // This uses the same either-right rule and the same check order as the hand-out
            // command; only the parameter and the caption key differ.
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, false))
            {
                if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CKeyHandInOutListLostBroken, false))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["MESSAGE_AUTHORISAION_IS_NOT_ALLOWED_FOR_MOD"]);
                    return;
                }
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // Unlike the hand-out parameter, the hand-in parameter takes no operation value; it is
            // still queued before the menu change.
            ParameterManager.AddParameter(new SetupHandInParameter(HandInUISource.HandInInPage, null));
            new ChangeMenuCommand().Execute(LanguageManager["LT499"]);
        }
    }
}
