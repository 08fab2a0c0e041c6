/*
 * Always executable. When run, it opens the ViewAbout dialog through the view manager.
 */
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Views.General;

namespace ElvoTor.Commands
{
    public class ShowAboutCommand : CmdBase
    {
        #region Constructors
        public ShowAboutCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // ShowViewDialog is typed by ViewAbout, and its result is assigned to a ViewAbout
                // variable.
                ViewAbout dialog = ViewManager.ShowViewDialog<ViewAbout>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326896));
            };
        }
        #endregion
    }
}
