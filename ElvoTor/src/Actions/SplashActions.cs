/*
 * Shows the splash screen as a dialog and returns the result that the view leaves in the parameter
 * manager, logging entry and exit. A missing result parameter yields SplashResult.Error instead of
 * a value from the view.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Types.Splash;
using ElvoTor.Views.General;

namespace ElvoTor.Actions
{
    public class SplashActions : ActionsBase, ISplashActions
    {

        #region Methods

        public SplashResult ShowSplashScreen()
        {
            LogManager.LogTechnical("Enter into ShowSplashScreen action");
            ViewSplash view = this.ViewManager.ShowViewDialog<ViewSplash>(nameof(ViewSplash));

            // The splash view is expected to add a SplashResultParameter before it closes. Without
            // one, there is no result to return, so Error is reported.
            if (!this.ParameterManager.ExistsParameter<SplashResultParameter>())
            {
                LogManager.LogTechnical("Exit ShowSplashScreen action and return Error, because splsh result parameter doesn`t exists");

                return SplashResult.Error;
            }

            SplashResultParameter param = this.ParameterManager.GetParameter<SplashResultParameter>();
            LogManager.LogTechnical("Exit ShowSplashScreen action and return " + param.Result.ToString());

            return param.Result;
        }

        #endregion
    }
}
