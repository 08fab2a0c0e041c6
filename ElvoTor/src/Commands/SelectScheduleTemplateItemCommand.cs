/*
 * Handles a schedule template pick. It stores a ScheduleTemplateSelectedParameter for the chosen
 * ScheduleTemplate, then closes the picker view.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Parameters.ScheduleTemplates;

namespace ElvoTor.Commands
{
    public class SelectScheduleTemplateItemCommand : CmdBase
    {
        #region Constructors
        public SelectScheduleTemplateItemCommand()
        {
            this._CanExecuteMethod = (arg) => { return true; };
            this._ExecuteMethod = (arg) =>
            {
                // Anything other than a ScheduleTemplate, including null, is ignored without
                // closing the view.
                if (arg is ScheduleTemplate)
                {
                    // The parameter is added before CloseView runs, so it is already stored when
                    // the view closes.
                    ParameterManager.AddParameter(new ScheduleTemplateSelectedParameter((ScheduleTemplate)arg));
                    ViewManager.CloseView(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326727));
                }

            };
        }
        #endregion
    }
}
