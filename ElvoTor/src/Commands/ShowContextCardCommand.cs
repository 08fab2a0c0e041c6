/*
 * Opens a type-specific context menu for a selected row and keeps key detection quiet while it
 * does so. The fragment currently in slot 26001 decides the framing: a handout fragment ends the
 * call at once, while a lockchart or key list fragment has its key detector paused before the menu
 * and resumed after it. The argument is stored through ParameterManager, then a series of type
 * checks asks the matching action service from the ServiceLocator to show its menu. Resuming sits
 * in a finally block, so it runs after normal completion and after an exception.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Messages.List;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Messages.Lockchart;

namespace ElvoTor.Commands
{
    /// <summary>
    /// Opens the context menu that matches the argument's type. While the menu is up, the key
    /// detector of the fragment in slot 26001 is paused for lockchart and key list.
    /// </summary>
    public class ShowContextCardCommand : CmdBase
    {
        #region Constructors

        /// <summary>
        /// Only the two delegates of CmdBase are set here; the command holds no state of its own
        /// between calls.
        /// </summary>
        public ShowContextCardCommand()
        {
            // The command is enabled for any argument, null included; a null argument matches none
            // of the type checks and only reaches the pause, parameter and resume steps.
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // The finally block runs even when a ShowContextMenu call throws, so a paused
                // detector is still resumed before the exception leaves the command.
                try
                {
                    //Stop lockchart KeyDetector
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)).CurrentFragment.FragmentType == FragmentType.HandOut)
                    {
                        // Returning here still runs the finally block, but with a handout fragment
                        // neither resume branch fires, matching the fact that nothing was paused,
                        // no parameter was added and no menu opened.
                        return;
                    }


                    // Pause messages are processed before the menu opens, so the detector does not
                    // react while the menu is showing.
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)).CurrentFragment.FragmentType == FragmentType.Lockchart)
                    {
                        MessageManager.Process(new PauseLockchartKeyDetectorRequestMessage());
                    }

                    // Lockchart and key list are separate fragment types, so at most one of these
                    // two pause requests is sent per call.
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)).CurrentFragment.FragmentType == FragmentType.KeyList)
                    {
                        MessageManager.Process(new PauseKeyListKeyDetectorRequestMessage());
                    }

                    // The argument is stored as a parameter before any ShowContextMenu call, and
                    // the action services are called with no argument. The parameter is added even
                    // when no type below matches.
                    ParameterManager.AddParameter(new ShowContextMenuParameter(arg));

                    // Each type check is a separate if rather than an else chain, so an argument
                    // that matched more than one of these types would open every matching menu.
                    if (arg is CKey)
                    {
                        ServiceLocator.Current.GetService<ICKeyActions>().ShowContextMenu();
                    }

                    // Only Employee and Visitor persons get a menu.
                    if (arg is Person)
                    {
                        //Open Employee Specific item
                        if (((Person)arg).Type == PersonType.Employee)
                            ServiceLocator.Current.GetService<IEmployeeActions>().ShowContextMenu();

                        //Open Visitor Specific item
                        if (((Person)arg).Type == PersonType.Visitor)
                            ServiceLocator.Current.GetService<IVisitorActions>().ShowContextMenu();
                    }

                    // Cylinder rows and cylinder group rows use different action services.
                    if (arg is CylinderListItemCylinderAdapter)
                    {
                        ServiceLocator.Current.GetService<ICylinderActions>().ShowContextMenu();
                    }

                    if (arg is CylinderListItemCylinderGroupAdapter)
                    {
                        ServiceLocator.Current.GetService<ICylinderGroupActions>().ShowContextMenu();
                    }

                    // The four key list row kinds, key line, key group, mechanical key and
                    // electronic key, each go to their own action service.
                    if (arg is KeyListItemKeyLineAdapter)
                    {
                        ServiceLocator.Current.GetService<IKeyLineActions>().ShowContextMenu();
                    }

                    if (arg is KeyListItemKeyGroupAdapter)
                    {
                        ServiceLocator.Current.GetService<IKeyGroupActions>().ShowContextMenu();
                    }

                    if (arg is KeyListItemMechanicalKeyAdapter)
                    {
                        ServiceLocator.Current.GetService<IMechanicalKeyActions>().ShowContextMenu();
                    }

                    if (arg is KeyListItemElectronicKeyAdapter)
                    {
                        ServiceLocator.Current.GetService<IElectronicKeyActions>().ShowContextMenu();
                    }

                    // A user's menu opens only when the slot is showing the CKeys user list.
                    if (arg is User)
                    {
                        // For a user in any other fragment no menu opens, though the parameter
                        // above has already been added.
                        if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)).CurrentFragment.FragmentType == FragmentType.CKeysUserList)
                        {
                            ServiceLocator.Current.GetService<IUserActions>().ShowContextMenu();
                        }
                    }



                    // Remote list rows are split into controller and remote PD entries.
                    if (arg is RemoteListItemControllerAdapter)
                    {
                        ServiceLocator.Current.GetService<IControllerActions>().ShowContextMenu();
                    }

                    if (arg is RemoteListItemRemotePDAdapter)
                    {
                        ServiceLocator.Current.GetService<IRemotePDActions>().ShowContextMenu();
                    }


                }
                finally
                {
                    //Resume lockchart KeyDetector
                    if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)) != null)
                    {
                        // The fragment type is read again here, not carried over from the pause
                        // step, so the resume sent matches whatever fragment the slot shows when
                        // the menu returns.
                        if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)).CurrentFragment.FragmentType == FragmentType.Lockchart)
                        {
                            MessageManager.Process(new ResumeLockchartKeyDetectorRequestMessage());
                        }

                        if (ServiceLocator.Current.GetService<IFragmentManager>().GetSlot(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(26001)).CurrentFragment.FragmentType == FragmentType.KeyList)
                        {
                            // Resume requests go through Process, the same call used for the pause
                            // requests.
                            MessageManager.Process(new ResumeKeyListKeyDetectorRequestMessage());
                        }
                    }
                }
            };
        }

        #endregion
    }
}
