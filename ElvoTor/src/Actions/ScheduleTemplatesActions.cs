/*
 * Drives the schedule template feature from the UI side: it opens the card and selection dialogs
 * through the view manager, and it creates, updates and deletes templates through a service that
 * is fetched on first use. Each data change follows the same order: call the service, broadcast a
 * matching message so other listeners can react, then write a business log entry keyed by a custom
 * identity generated from the template. An exception thrown anywhere in that sequence is logged
 * and shown to the user as the invalid-save text rather than rethrown. Create and delete also show
 * a done message; update does not.
 */
using ElvoTor.Actions.Interfaces;
using System;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.ScheduleTemplates;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Messages.ScheduleTemplates;
using ElvoTor.Parameters.Cards;
using ElvoTor.DataModel;
using ElvoTor.Context;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Languages;
using ElvoTor.Types.Views;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.ScheduleTemplates;
using ElvoTor.Actions.Base;

namespace ElvoTor.Actions
{
	/// <summary>
	/// The actions used to manage the schedule template feature
	/// </summary>
	public class ScheduleTemplatesActions : ActionsBase, IScheduleTemplatesActions
	{
		#region Fields

		/// <summary>
		/// The schedule template service
		/// </summary>
		private IScheduleTemplatesService scheduleTemplateService;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the schedule template service.
		/// </summary>
		/// <value>
		/// The schedule template service.
		/// </value>
		private IScheduleTemplatesService ScheduleTemplateService
		{
			get
			{
				// The service is looked up on first access and cached in the field; if the locator
				// returns null, the lookup is simply repeated on the next access.
				if (scheduleTemplateService == null)
				{
					scheduleTemplateService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IScheduleTemplatesService>();
				}
				return scheduleTemplateService;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the schedule template card.
		/// </summary>
		/// <param name="scheduleTemplate">The schedule template.</param>
		public void ShowScheduleTemplateCard(ScheduleTemplate scheduleTemplate)
		{
			// The template is queued as a parameter before the dialog opens so the card view has
			// an existing template to display; ShowNewScheduleTemplateCard skips this step, so the
			// card opens with no template given.
			ParameterManager.AddParameter(new ShowCardParameter(scheduleTemplate));
			ViewManager.ShowViewDialog<ViewScheduleTemplateCard>(ViewName.SCHEDULETEMPLATES_CARD);
		}

		/// <summary>
		/// Shows the new schedule template card.
		/// </summary>
		public void ShowNewScheduleTemplateCard()
		{
			ViewManager.ShowViewDialog<ViewScheduleTemplateCard>(ViewName.SCHEDULETEMPLATES_CARD);
		}

		/// <summary>
		/// Shows the schedule template selection list, under the id its select command closes it by.
		/// </summary>
		public void ShowScheduleTemplateSelectionList()
		{
			ViewManager.ShowViewDialog<ViewSelectScheduleTemplateList>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326727));
		}

		/// <summary>
		/// Deletes the schedule template.
		/// </summary>
		/// <param name="scheduleTemplate">The schedule template.</param>
		public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
		{
			try
			{
				// Any answer other than Yes, including closing the dialog, returns before the
				// service is called, so nothing is deleted, broadcast or logged.
				if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LangID.C_STR_CONFIRMMESSAGE]) != MessageDialogButtonType.Yes)
				{
					return;
				}

				ScheduleTemplateService.DeleteScheduleTemplate(scheduleTemplate);

				// The message, done dialog and log only follow a successful service call; if the
				// delete throws, control jumps to the catch and none of them happen.
				MessageManager.Send<ScheduleTemplateDeletedMessage>(new ScheduleTemplateDeletedMessage(scheduleTemplate));
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_DONE]);

				// The custom identity is built from the in-memory object that was just deleted, so
				// the log entry still names it.
				LogManager.LogBusiness(new LogBusinessScheduleTemplateMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new ScheduleTemplateCustomIDGenerator().GenerateCustomIdentity(scheduleTemplate)), "ScheduleTemplate deleted", LogBusinessAction.Delete));
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_INVALIDSAVE]);
			}
		}

		/// <summary>
		/// Creates the schedule template.
		/// </summary>
		/// <param name="scheduleTemplate">The schedule template.</param>
		public void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
		{
			try
			{
				ISystemCountersService systemCounters = ServiceLocator.Current.GetService<ISystemCountersService>();
				// The ID comes from the counter of the current system, and the counters are saved
				// before the template itself, so the ID stays consumed even if the later create
				// throws.
				scheduleTemplate.ID = systemCounters.GetNextIDScheduleTemplate(ProgramContext.Current.System.CurrentSystem.ID);
				systemCounters.UpdateSystemCounters();
				// The template is tied to the current system before being stored, matching the
				// system whose counter supplied its ID.
				scheduleTemplate.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
				this.ScheduleTemplateService.CreateScheduleTemplate(scheduleTemplate);

				MessageManager.Send<ScheduleTemplateCreatedMessage>(new ScheduleTemplateCreatedMessage(scheduleTemplate));
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_DONE]);

				LogManager.LogBusiness(new LogBusinessScheduleTemplateMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new ScheduleTemplateCustomIDGenerator().GenerateCustomIdentity(scheduleTemplate)), "ScheduleTemplate created", LogBusinessAction.Create));
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex);
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_INVALIDSAVE]);
			}
		}

		/// <summary>
		/// Updates the schedule template.
		/// </summary>
		/// <param name="scheduleTemplate">The schedule template.</param>
		public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
		{
			try
			{
				// Unlike create and delete, a successful update shows no dialog; only the message
				// and the log entry follow.
				ScheduleTemplateService.UpdateScheduleTemplate(scheduleTemplate);
				MessageManager.Send<ScheduleTemplateChangedMessage>(new ScheduleTemplateChangedMessage(scheduleTemplate));
				LogManager.LogBusiness(new LogBusinessScheduleTemplateMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new ScheduleTemplateCustomIDGenerator().GenerateCustomIdentity(scheduleTemplate)), "ScheduleTemplate updated", LogBusinessAction.Update));
			}
			catch (Exception ex)
			{
				// Failures are reported with the same invalid-save text used by create and delete.
				LogManager.LogException(ex);
				MessageDialogManager.ShowInformation(LanguageManager[LangID.C_STR_INVALIDSAVE]);
			}
		}
		#endregion

	}
}
