/*
 * Hands in CKeys, mechanical keys and electronic keys, and each follows the same path. It checks
 * the edit right first. Then, inside one transaction scope, it allocates the next hand-in ID,
 * creates the hand-in record, marks the key in stock with no holder, stamps the matching hand-out
 * with the hand-in time and ID, and checks overdue notifications. After the scope, it writes a
 * business log entry and broadcasts an update message, and for mechanical and electronic keys it
 * also refreshes the key-list services. An electronic hand-in can also wipe validity, schedule and
 * dynamic lockchart accesses through CleanDynamicAccesses. The Show methods open selection dialogs
 * whose choices are passed through ParameterManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Transactions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers;
using ElvoTor.Messages;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Views.HandIn;
using ElvoTor.Views.HandOutInTextTemplates;

namespace ElvoTor.Actions;

public class HandInActions : ActionsBase, IHandInActions
{
	/// <summary>
	/// Returns true only when every step inside the scope succeeded. If the right is missing it
	/// returns false without any dialog from this method, and any exception is logged, shown as an
	/// error and returns false. The silent flag only suppresses the success dialog.
	/// </summary>
	public bool HandInCKey(HandIn handIn, bool silent)
	{
		if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CKeyHandInOutListLostBroken, true))
		{
			return false;
		}
		LogManager.LogTechnical("[IN] HandInCKey IDSystem: " + handIn.IDSystem);
		LogManager.LogTechnical("[IN] HandInCKey IDKey: " + handIn.HandOut.IDKey);
		try
		{
			IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
			CKey cKey = null;
			User user = null;
			// If an exception escapes before Complete, disposing the scope rolls back the work
			// done inside it, so the counter bump, hand-in row and key, hand-out and user updates
			// succeed or fail together.
			using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
			{
				ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
				// The hand-in ID comes from the per-system counter and is stored back on handIn.
				// It must be assigned before CreateHandIn and before cKey.IDHandIn and the
				// hand-out's IDHandIn are set. For example, a counter yielding 42 makes 42 the ID
				// in all three records.
				int nextIDHandIn = systemCountersService.GetNextIDHandIn(handIn.IDSystem);
				handIn.ID = nextIDHandIn;
				systemCountersService.UpdateSystemCounters();
				ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);
				// The key is looked up through handIn.HandOut.IDKey, but the hand-out record is
				// fetched by handIn.IDHandOut, so both fields must be filled in by the caller.
				cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(handIn.IDSystem, handIn.HandOut.IDKey);
				cKey.Status = CKeyStatus.InStock;
				cKey.IDUser = 0;
				cKey.IDHandIn = handIn.ID;
				ServiceLocator.Current.GetService<ICKeysService>().UpdateCKey(cKey);
				HandOut handOutByID = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(handIn.IDSystem, handIn.IDHandOut);
				handOutByID.HandInDateTime = DateTime.Now;
				handOutByID.IDHandIn = handIn.ID;
				ServiceLocator.Current.GetService<IHandOutsService>().UpdateHandOut(handOutByID);
				// The user's IDCKey is cleared, which unlinks the user from the returned CKey on
				// the user side as well as on the key side.
				user = usersService.GetUserByID(handIn.IDSystem, handIn.HandOut.IDUser);
				user.IDCKey = 0;
				usersService.UpdateUser(user);
				bool overdueNotificationDeleted = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandedIn(handIn.IDSystem, handIn.HandOut.KeyType, handIn.HandOut.IDKey);
				if (!silent)
				{
					MessageDialogManager.ShowInformation(LanguageManager["KeyHandinSuccessfullyHandedIn"]);
				}
				transactionScope.Complete();
				// The overdue-deleted message is processed only after Complete has been called, so
				// it is not sent for a hand-in that was rolled back.
				if (overdueNotificationDeleted)
				{
					MessageManager.Process(new OverdueKeyNotificationDeletedMessage());
				}
			}
			// The user is fetched again after Reset so that the log identity is built from the
			// reloaded record rather than the copy updated inside the scope.
			usersService.Reset(handIn.IDSystem);
			user = usersService.GetUserByID(handIn.IDSystem, handIn.HandOut.IDUser);
			LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.HandIn.LogBusinessHandInCKeyMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.HandInCKeyCustomIDGenerator().GenerateCustomIdentity(cKey, user)), "In"));
			MessageManager.Send(new CKeyUpdatedMessage(cKey));
			Person employeeByID = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(user.IDSystem, user.IDEmployee);
			return true;
		}
		catch (Exception ex)
		{
			LogManager.LogException(ex);
			MessageDialogManager.ShowError(LanguageManager["KeyHandinHandInFailed"]);
			return false;
		}
	}

	/// <summary>
	/// Mirrors HandInCKey for mechanical keys but checks the HandInOutUserKey right and clears
	/// IDKeyHolder instead of a user link. It also records a status-change event attributed to the
	/// authenticated CKey.
	/// </summary>
	public bool HandInMechanicalKey(HandIn handIn, bool silent)
	{
		if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true))
		{
			return false;
		}
		LogManager.LogTechnical("[IN] HandInMechanicalKey IDSystem: " + handIn.IDSystem);
		LogManager.LogTechnical("[IN] HandInMechanicalKey IDKey: " + handIn.HandOut.IDKey);
		try
		{
			MechanicalKey mechanicalKey = null;
			using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
			{
				ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
				int nextIDHandIn = systemCountersService.GetNextIDHandIn(handIn.IDSystem);
				handIn.ID = nextIDHandIn;
				systemCountersService.UpdateSystemCounters();
				ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);
				mechanicalKey = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(handIn.IDSystem, handIn.HandOut.IDKey);
				mechanicalKey.Status = KeyStatus.InStock;
				mechanicalKey.IDKeyHolder = 0;
				mechanicalKey.IDHandIn = handIn.ID;
				ServiceLocator.Current.GetService<IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);
				HandOut handOutByID = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(handIn.IDSystem, handIn.IDHandOut);
				handOutByID.HandInDateTime = DateTime.Now;
				handOutByID.IDHandIn = handIn.ID;
				ServiceLocator.Current.GetService<IHandOutsService>().UpdateHandOut(handOutByID);
				bool overdueNotificationDeleted = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandedIn(handIn.IDSystem, handIn.HandOut.KeyType, handIn.HandOut.IDKey);
				// The status-change event is generated inside the scope, so it is part of the same
				// transaction as the key update.
				ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");
				if (!silent)
				{
					MessageDialogManager.ShowInformation(LanguageManager["MechanicalKeyExchangeHandInSuccess"]);
				}
				transactionScope.Complete();
				if (overdueNotificationDeleted)
				{
					MessageManager.Process(new OverdueKeyNotificationDeletedMessage());
				}
			}
			// The holder is resolved as an employee or a visitor from the hand-out's PersonType.
			// KeyMarking is blanked on this fetched object only and is not saved here; it just
			// shapes the logged identity.
			Person person = null;
			if (handIn.HandOut.PersonType == HandOutPersonType.Employee)
			{
				person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handIn.IDSystem, handIn.HandOut.IDPerson);
			}
			if (handIn.HandOut.PersonType == HandOutPersonType.Visitor)
			{
				person = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handIn.IDSystem, handIn.HandOut.IDPerson);
			}
			person.KeyMarking = "";
			LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.HandIn.LogBusinessHandInMechanicalKeyMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.HandInMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, person)), "In"));
			MessageManager.Send(new MechanicalKeyUpdatedMessage(mechanicalKey));
			// The lockchart key list is reset for the system, and the single key element is then
			// updated in the key list so that views show the in-stock status.
			ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handIn.HandOut.IDSystem, true);
			ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(mechanicalKey);
			return true;
		}
		catch (Exception ex)
		{
			LogManager.LogException(ex);
			MessageDialogManager.ShowError(LanguageManager["MechanicalKeyExchangeHandInFailed"]);
			return false;
		}
	}

	/// <summary>
	/// accessesCleaned comes from the caller, for example from ShowSelectHandInCleanOption. When it
	/// is true, the key also loses its validity window, schedule and dynamic accesses as part of
	/// the hand-in.
	/// </summary>
	public bool HandInElectronicKey(HandIn handIn, bool accessesCleaned, bool silent)
	{
		if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.HandInOutUserKey, true))
		{
			return false;
		}
		LogManager.LogTechnical("[IN] HandInElectronicKey IDSystem: " + handIn.IDSystem);
		LogManager.LogTechnical("[IN] HandInElectronicKey IDKey: " + handIn.HandOut.IDKey);
		try
		{
			ElectronicKey electronicKey = null;
			using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
			{
				ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
				int nextIDHandIn = systemCountersService.GetNextIDHandIn(handIn.IDSystem);
				handIn.ID = nextIDHandIn;
				systemCountersService.UpdateSystemCounters();
				ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);
				electronicKey = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(handIn.IDSystem, handIn.HandOut.IDKey);
				ElectronicKey electronicKeyBeforeHandIn = electronicKey.CloneEntity();
				electronicKey.Status = KeyStatus.InStock;
				electronicKey.IDKeyHolder = 0;
				electronicKey.IDHandIn = handIn.ID;
				// Cleaning sets validity mode to Never with both dates null, clears the existing
				// schedule data before switching the mode to Standard, and sets LOTCurrentSize to
				// 0.
				if (accessesCleaned)
				{
					electronicKey.ValidityMode = KeyValidityMode.Never;
					electronicKey.ValidityFrom = null;
					electronicKey.ValidityTo = null;
					new KeyScheduleUtils().CleanScheduleData(electronicKey.ScheduleMode, electronicKey.ScheduleData);
					electronicKey.ScheduleMode = KeyScheduleMode.Standard;
					electronicKey.LOTCurrentSize = 0;
				}
				ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);
				HandOut handOutByID = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutByID(handIn.IDSystem, handIn.IDHandOut);
				handOutByID.HandInDateTime = DateTime.Now;
				handOutByID.IDHandIn = handIn.ID;
				ServiceLocator.Current.GetService<IHandOutsService>().UpdateHandOut(handOutByID);
				// CleanDynamicAccesses runs only when accessesCleaned is true. If it returns
				// false, the user is informed but the hand-in continues and is still committed.
				if (accessesCleaned && !CleanDynamicAccesses(electronicKey))
				{
					MessageDialogManager.ShowInformation(LanguageManager["ErrorWhenRemovingAccessesWhileHandingInElectronicKey"]);
				}
				// The status-change event follows the key update and any access cleanup, so it
				// reflects the key's in-stock state.
				ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyStatusChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");
				bool overdueNotificationDeleted = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForKeyHandedIn(handIn.IDSystem, handIn.HandOut.KeyType, handIn.HandOut.IDKey);
				if (!silent)
				{
					MessageDialogManager.ShowInformation(LanguageManager["ElectronicKeyExchangeHandInSuccess"]);
				}
				transactionScope.Complete();
				if (overdueNotificationDeleted)
				{
					MessageManager.Process(new OverdueKeyNotificationDeletedMessage());
				}
			}
			Person person = null;
			if (handIn.HandOut.PersonType == HandOutPersonType.Employee)
			{
				person = ServiceLocator.Current.GetService<IEmployeesService>().GetEmployeeByID(handIn.IDSystem, handIn.HandOut.IDPerson);
			}
			if (handIn.HandOut.PersonType == HandOutPersonType.Visitor)
			{
				person = ServiceLocator.Current.GetService<IVisitorsService>().GetVisitorByID(handIn.IDSystem, handIn.HandOut.IDPerson);
			}
			person.KeyMarking = "";
			LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.HandIn.LogBusinessHandInElectronicKeyMessage(LogManager.GetCurrentUserInformation(), new Managers.Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.HandInElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, person)), "In"));
			MessageManager.Send(new ElectronicKeyUpdatedMessage(electronicKey));
			ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(handIn.HandOut.IDSystem, true);
			ServiceLocator.Current.GetService<IKeyListService>().UpdateElement(electronicKey);
			return true;
		}
		catch (Exception ex)
		{
			LogManager.LogException(ex);
			MessageDialogManager.ShowError(LanguageManager["ElectronicKeyExchangeHandInFailed"]);
			return false;
		}
	}

	public void ShowSelectHandInCKeyList()
	{
		ViewSelectHandInCKeyList viewSelectHandInCKeyList = ViewManager.ShowViewDialog<ViewSelectHandInCKeyList>("CKeyHandInNumbersTitle");
	}

	public void ShowSelectHandInKeyList()
	{
		ViewSelectHandInKeyList viewSelectHandInKeyList = ViewManager.ShowViewDialog<ViewSelectHandInKeyList>("HandInNumbersTitle");
	}

	/// <summary>
	/// Returns true only if the dialog left a SelectHandInCleanOptionParameter with CleanAccesses
	/// set. If the dialog is closed without storing the parameter, the result is false.
	/// </summary>
	public bool ShowSelectHandInCleanOption()
	{
		ViewSelectHandInCleanOption viewSelectHandInCleanOption = ViewManager.ShowViewDialog<ViewSelectHandInCleanOption>("HandInCleanOptionTitle");
		return ParameterManager.ExistsParameter<SelectHandInCleanOptionParameter>() && ParameterManager.GetParameter<SelectHandInCleanOptionParameter>().CleanAccesses;
	}

	public void ShowSelectHandInTextTemplateList()
	{
		// The parameter is added before the dialog opens so that the template list can read which
		// template type, here HandIn, to offer.
		ParameterManager.AddParameter(new ShowSelectHandOutInTextTemplateParameter(HandOutInTextTemplateType.HandIn));
		ViewSelectHandOutInTextTemplateList viewSelectHandOutInTextTemplateList = ViewManager.ShowViewDialog<ViewSelectHandOutInTextTemplateList>("HandOutInTextTemplateTitle");
	}

	/// <summary>
	/// Returns false when the key's accesses cannot be read or an exception occurs, and true
	/// otherwise, even when no access changed. Each failure path shows its own message.
	/// </summary>
	public bool CleanDynamicAccesses(ElectronicKey electronicKey)
	{
		ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
		IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
		IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
		bool accessesChanged = false;
		List<int> changedAccessIndexes = new List<int>();
		List<AccessTypes> previousAccessTypes = new List<AccessTypes>();
		Accesses accesses = null;
		try
		{
			accesses = accessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
			if (accesses == null)
			{
				MessageDialogManager.ShowError(LanguageManager["KeyAccessReadingError"]);
				return false;
			}
			ObservableCollection<Cylinder> cylindersBySystem = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(electronicKey.IDSystem);
			LockchartAccessesTransitionManagerRemoveDynamic lockchartAccessesTransitionManagerRemoveDynamic = new LockchartAccessesTransitionManagerRemoveDynamic();
			// Each cylinder's AccessesIndex selects the slot in the key's access row. The
			// remove-dynamic transition gives the new value, and unchanged slots are skipped
			// without an event.
			int count = cylindersBySystem.Count;
			for (int i = 0; i < count; i++)
			{
				int accessesIndex = cylindersBySystem[i].AccessesIndex;
				AccessTypes access = accesses.GetAccess(accessesIndex);
				AccessTypes accessTypes = lockchartAccessesTransitionManagerRemoveDynamic.Transition(access);
				if (access == accessTypes)
				{
					continue;
				}
				accessesChanged = true;
				changedAccessIndexes.Add(accessesIndex);
				previousAccessTypes.Add(access);
				accesses.SetAccess(accessesIndex, accessTypes);
				// The side for the event follows the cylinder type: EM maps to A, ME maps to B,
				// and every other type keeps Both.
				LockchartAccessSide side = LockchartAccessSide.Both;
				switch (cylindersBySystem[i].Type)
				{
				case CylinderType.EM:
					side = LockchartAccessSide.A;
					break;
				case CylinderType.ME:
					side = LockchartAccessSide.B;
					break;
				}
				// One RemoveAccessRequired event is generated for each cylinder whose access
				// actually changed, attributed to the authenticated CKey.
				eventActions.GenerateDynamicKeyAccessChangeEvent(electronicKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, cylindersBySystem[i].ID, side, EventAccessChangeType.RemoveAccessRequired);
			}
			// Accesses are written back only if at least one slot changed, but a lockchart refresh
			// is requested in either case.
			if (accessesChanged)
			{
				accessesService.UpdateAccesses(accesses);
			}
			MessageManager.Send(new RefreshLockchartRequestMessage());
			return true;
		}
		catch (Exception ex)
		{
			LogManager.LogException(ex);
			MessageDialogManager.ShowInformation(LanguageManager["ErrorDuringCleanDynamicAccesses"]);
			return false;
		}
	}
}
