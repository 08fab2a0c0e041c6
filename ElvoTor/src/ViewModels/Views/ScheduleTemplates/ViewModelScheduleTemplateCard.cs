using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.ScheduleTemplates;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.ScheduleTemplates
{
    /// <summary>
    /// Schedule template card: edits the template given in a ShowCardParameter, or a new one when
    /// none is given, holding the schedule a key's schedule card saves as a template. Saving
    /// updates or creates it and closes the card.
    /// </summary>
    public class ViewModelScheduleTemplateCard : ViewModelBase
    {
        public ScheduleTemplate ScheduleTemplate { get; private set; }

        public bool IsNew { get; private set; }

        public ICommand SaveScheduleTemplateCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowCardParameter>())
            {
                ScheduleTemplate = ((ScheduleTemplate)ParameterManager.GetParameter<ShowCardParameter>().Element).CloneEntity();
            }
            else
            {
                ScheduleTemplate = new ScheduleTemplate();
                ScheduleTemplate.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                IsNew = true;
                if (ParameterManager.ExistsParameter<ShowNewScheduleTemplateCardParameter>())
                {
                    ShowNewScheduleTemplateCardParameter newTemplate = ParameterManager.GetParameter<ShowNewScheduleTemplateCardParameter>();
                    ScheduleTemplate.ScheduleMode = newTemplate.KeyScheduleMode;
                    ScheduleTemplate.ScheduleData = newTemplate.ScheduleData;
                }
            }
            SaveScheduleTemplateCommand = new RelayCommand(ExecuteSaveScheduleTemplateCommand, null);
            CloseVisible = true;
        }

        private void ExecuteSaveScheduleTemplateCommand(object parameter)
        {
            IScheduleTemplatesActions scheduleTemplatesActions = ServiceLocator.Current.GetService<IScheduleTemplatesActions>();
            if (IsNew)
            {
                scheduleTemplatesActions.CreateScheduleTemplate(ScheduleTemplate);
            }
            else
            {
                scheduleTemplatesActions.UpdateScheduleTemplate(ScheduleTemplate);
            }
            ViewManager.CloseView(ViewID);
        }
    }
}
