/*
 * Plans audit-trail reads for a cylinder, opens the audit-trail list and its CSV export, and
 * builds the list of keys that can open a cylinder for the access report. ReadAuditTrail passes a
 * chain of gates (no pending read job, system C-Key authenticated, optional approver C-Key, side
 * choice, key access, audit trail enabled, Functional mode) and then replaces and creates
 * ReadAuditTrail jobs in one transaction scope. Dialogs and these methods exchange data through
 * ParameterManager: a parameter present after a dialog closes carries the user's choice, and a
 * missing one ends the method as a cancel. The private GetKeyAccesses overload filters the public
 * list by side and key kind for the report.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using KeyList = ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CLIQ;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LockchartAccesses;
using ElvoTor.Utils.Persons;
using ElvoTor.Views.AuditTrail;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.Reports;
using CsvHelper;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Transactions;

namespace ElvoTor.Actions;

public partial class CylinderActions : Base.ActionsBase, Interfaces.ICylinderActions
{
    /// <summary>
    /// Every early return below happens before the transaction scope opens, so a cancelled or
    /// refused request leaves no job and no status change behind.
    /// </summary>
    public void ReadAuditTrail(Cylinder cylinder)
    {
        // All jobs of the system are loaded and filtered in memory. A pending ReadAuditTrail job
        // for this cylinder, on any side, stops the request before any authentication is tried.
        var existingJobs = CylinderJobsService.GetCylinderJobsBySystem(cylinder.IDSystem).ToList().FindAll(job => job.IDElement == cylinder.ID && job.ElementType == JobElement.Cylinder && job.Reason == JobReason.ReadAuditTrail);
        if (existingJobs.Count > 0)
        {
            MessageDialogManager.ShowInformation(LanguageManager[384615]);
            return;
        }

        // Any result other than Authenticated ends the method without a message from this method.
        if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
        {
            return;
        }

        var config = ServiceLocator.Current.GetService<IConfigurationService>();

        // The approver step runs only when the licence allows approver C-Keys and the current
        // system has EnableApproverCKey set; either one false skips it.
        var useApprover = false;
        if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsApproverCKeyLicensed())
        {
            if (ProgramContext.Current.System.CurrentSystem.EnableApproverCKey)
            {
                useApprover = true;
            }
        }

        if (useApprover)
        {
            var ktm10CKey = ServiceLocator.Current.GetService<IUserActions>().GetApproverCKey();
            if (ktm10CKey is null)
            {
                return;
            }

            // The user must confirm with OK before the approver key is checked; any other button
            // ends the request.
            if (MessageDialogManager.ShowInformation_Cancel_OK(LanguageManager[37946]) != Managers.MessageDialogs.Types.MessageDialogButtonType.OK)
            {
                return;
            }

            var cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            var ktm10Inserted = false;
            MessageDialogButtonType ktm10Button;
            // Checks that the element on the Key port matches the approver C-Key (company code
            // from configuration, system number, Level3CKey function code, its CLIQ group and
            // UID). Retry repeats the check; any other button leaves ktm10Inserted false, which
            // ends the method below.
            do
            {
                if (cliqAPIActions.IsSameElementInserted(CLIQAPIPDPort.Key, (CLIQAPIAACompany)config.Configuration.AACode.Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQAPIFCode.Level3CKey, ktm10CKey.CLIQGroup, ktm10CKey.CLIQUID) == SameElementInsertedResult.OK)
                {
                    ktm10Inserted = true;
                    break;
                }

                ktm10Button = MessageDialogManager.ShowInformation_Cancel_Retry(LanguageManager[38023]);
            } while (ktm10Button == MessageDialogButtonType.Retry);

            if (!ktm10Inserted)
            {
                return;
            }

            // The approver key is authenticated on the Key port only after the insertion check has
            // passed.
            if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateApproverCKey(CLIQAPIPDPort.Key) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return;
            }
        }

        // Both is the starting value and also what stays when no later step narrows the side.
        var lockchartAccessSide = LockchartAccessSide.Both;
        var cylinderUtils = new CylinderUtils();
        if (!cylinderUtils.IsSingleElectronic(cylinder))
        {
            if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.Both))
            {
                // Any CylinderToReprogramParameter already present is fetched before a fresh one
                // for this cylinder is added for the side dialog.
                if (ParameterManager.ExistsParameter<CylinderToReprogramParameter>()) { var discard = ParameterManager.GetParameter<CylinderToReprogramParameter>(); }
                ParameterManager.AddParameter(new CylinderToReprogramParameter(cylinder));

                var cylinderSelectSideViewResult = ViewManager.ShowViewDialog<ViewSelectCylinderSide>("ViewSelectCylinderSide");

                // A missing CylinderSideSelectedParameter after the dialog closes is treated as a
                // cancel.
                if (!ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
                {
                    return;
                }

                var cylinderSelectSideParameter = ParameterManager.GetParameter<CylinderSideSelectedParameter>();

                // A only gives A and B only gives B. With both ticked, the value passes through A
                // and B and ends as Both. With neither ticked, the starting Both stays.
                if (cylinderSelectSideParameter.ASide)
                {
                    lockchartAccessSide = LockchartAccessSide.A;
                }
                if (cylinderSelectSideParameter.BSide)
                {
                    lockchartAccessSide = LockchartAccessSide.B;
                }

                if (cylinderSelectSideParameter.ASide && cylinderSelectSideParameter.BSide)
                {
                    lockchartAccessSide = LockchartAccessSide.Both;
                }
            }
            else
            {
                // The cylinder is not electronic on both sides, so the electronic side is taken.
                // If both checks were true, B would win because it is assigned last; if neither is
                // true, Both stays.
                if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.A))
                {
                    lockchartAccessSide = LockchartAccessSide.A;
                }
                if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.B))
                {
                    lockchartAccessSide = LockchartAccessSide.B;
                }
            }

            // For Both it is enough for the authenticated C-Key to pass on side A, called with
            // true. Only if that fails is side B tried, called with false, and failing both ends
            // the request.
            if (lockchartAccessSide == LockchartAccessSide.Both)
            {
                if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, true))
                {
                    if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, false)) { return; }
                }
            }
            else
            {
                if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, lockchartAccessSide, false)) { return; }
            }

            // Starts from side A's programmed mode. With Both, no AuditTrailEnabled flag is
            // checked here and side A's mode alone decides the Functional test.
            CLIQAPIProgrammingMode programmedMode = cylinder.ProgrammedModeA;
            var cliqGroup = cylinder.CLIQGroupA;
            var cliqUid = cylinder.CLIQUIDA;
            if (lockchartAccessSide == LockchartAccessSide.B)
            {
                // Side B has audit trail disabled: a technical log entry is written besides the
                // user message.
                if (!cylinder.COptionsB.AuditTrailEnabled)
                {
                    LogManager.LogTechnical("Cylinder audit trail not enabled on lock-side B.");
                    MessageDialogManager.ShowInformation(LanguageManager[38059]);
                    return;
                }

                programmedMode = cylinder.ProgrammedModeB;
                var cliqGroupB = cylinder.CLIQGroupB;
                var cliqUidB = cylinder.CLIQUIDB;
            }
            else if (lockchartAccessSide == LockchartAccessSide.A)
            {
                if (!cylinder.COptionsA.AuditTrailEnabled)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[38059]);
                    return;
                }
            }

            // Only cylinders in Functional programming mode continue; any other mode ends the
            // request.
            if (programmedMode != CLIQAPIProgrammingMode.Functional)
            {
                MessageDialogManager.ShowInformation(LanguageManager[38199]);
                return;
            }
        }
        else
        {
            // For single-electronic cylinders the side comes from the type: ME and _E map to B, EM
            // and E_ to A. Any other type keeps Both, which later makes the mode test use side A.
            switch (cylinder.Type)
            {
                case CylinderType.ME:
                case CylinderType._E:
                    lockchartAccessSide = LockchartAccessSide.B;
                    break;
                case CylinderType.EM:
                case CylinderType.E_:
                    lockchartAccessSide = LockchartAccessSide.A;
                    break;
            }

            // Unlike the other branch, a failed access check here shows its own message before
            // returning.
            if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, lockchartAccessSide, true))
            {
                MessageDialogManager.ShowInformation(LanguageManager[38332]);
                return;
            }

            // Same audit-trail and Functional mode checks as in the branch above, for the side
            // chosen by type.
            CLIQAPIProgrammingMode programmdMode = cylinder.ProgrammedModeA;
            if (lockchartAccessSide == LockchartAccessSide.B)
            {
                if (!cylinder.COptionsB.AuditTrailEnabled)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[38059]);
                    return;
                }
                programmdMode = cylinder.ProgrammedModeB;
            }
            else if (lockchartAccessSide == LockchartAccessSide.A)
            {
                if (!cylinder.COptionsA.AuditTrailEnabled)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[38059]);
                    return;
                }
            }

            if (programmdMode != CLIQAPIProgrammingMode.Functional)
            {
                MessageDialogManager.ShowInformation(LanguageManager[38199]);
                return;
            }
        }

        // A missing AuditTrailOptionsParameter after this dialog closes means the options were
        // cancelled.
        var auditTrailOptionViewResult = ViewManager.ShowViewDialog<ViewSelectAuditTrailOptions>("ViewSelectAuditTrailOptions");

        if (!ParameterManager.ExistsParameter<AuditTrailOptionsParameter>())
        {
            return;
        }

        var service = ServiceLocator.Current.GetService<ICylinderJobsService>();

        // With Both, one job per side is written, each with the same serialized filter. Any older
        // job with the same system, cylinder, type, reason, 0 and side is deleted first, so each
        // side holds one such job.
        if (lockchartAccessSide == LockchartAccessSide.Both)
        {

            // Deletes, creates and the status update share one scope. Without ts.Complete the
            // scope does not commit, so an exception drops all of them together.
            using (var ts = DatabaseManager.GenerateTransactionScope())
            {
                var parameter = ParameterManager.GetParameter<AuditTrailOptionsParameter>();
                var filter = GetAuditTrailDataFilter(parameter);

                var job = service.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.A);
                if (job != null)
                {
                    service.DeleteJob(job);
                }

                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.A, filter.Serialize());

                job = service.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.B);
                if (job != null)
                {
                    service.DeleteJob(job);
                }

                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, LockchartAccessSide.B, filter.Serialize());

                // The status moves to CylinderPlanned only from None; a cylinder already in
                // another job status keeps it and is not updated.
                if (cylinder.JobElementStatus == JobElementStatus.None)
                {
                    cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                }

                ts.Complete();
            }
        }
        else
        {
            // In the single-side case the old job and the filter are fetched before the scope
            // opens; only the writes run inside it.
            var existingJob = service.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, lockchartAccessSide);
            var parameter = ParameterManager.GetParameter<AuditTrailOptionsParameter>();
            var filter = GetAuditTrailDataFilter(parameter);

            using (var ts = DatabaseManager.GenerateTransactionScope())
            {
                if (existingJob != null)
                {
                    service.DeleteJob(existingJob);
                }

                ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.AuditTrail, JobReason.ReadAuditTrail, 0, lockchartAccessSide, filter.Serialize());

                if (cylinder.JobElementStatus == JobElementStatus.None)
                {
                    cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                }

                ts.Complete();
            }
        }

        // The lockchart refresh is requested after the transaction scope has been disposed,
        // followed by the confirmation message.
        MessageManager.Send(new RefreshLockchartRequestMessage());

        MessageDialogManager.ShowInformation(LanguageManager[38291]);
    }
    /// <summary>
    /// Opens the audit-trail list for a cylinder, first asking for the side when a
    /// non-single-electronic cylinder is electronic on both sides.
    /// </summary>
    public void ViewAuditTrail(Cylinder cylinder)
    {
        var cylinderUtils = new CylinderUtils();
        if (!cylinderUtils.IsSingleElectronic(cylinder))
        {
            if (cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.Both))
            {
                // While the side dialog is open, Support login mode is switched to CKey; the
                // earlier mode is restored right after the dialog returns.
                var lastLoginMode = ProgramContext.Current.LoginMode;
                if (ProgramContext.Current.LoginMode == Types.Login.LoginMode.Support)
                {
                    ProgramContext.Current.LoginMode = Types.Login.LoginMode.CKey;
                }

                var cylinderSelectSideViewResult = ViewManager.ShowViewDialog<ViewSelectAuditTrailCylinderSide>("ViewSelectAuditTrailCylinderSide");

                ProgramContext.Current.LoginMode = lastLoginMode;
            }

            // This check covers every non-single-electronic cylinder, including those for which no
            // side dialog was shown in this call. Single-electronic cylinders skip it.
            if (!ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
            {
                return;
            }
        }

        // The list view gets the cylinder through this parameter.
        ParameterManager.AddParameter(new CylinderAuditTrailCylinderParameter(cylinder));

        var auditTrailCylinderListViewResult = ViewManager.ShowViewDialog<ViewCylinderAuditTrailList>("ViewCylinderAuditTrailList");
    }
    /// <summary>
    /// Writes the shown audit-trail rows to a CSV file the user picks in a save dialog.
    /// </summary>
    public void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailCylinderItem> items, Cylinder cylinder)
    {
        var dtNow = DateTime.Now;
        // Name parts: a localized text with spaces turned into underscores, a second localized
        // text, the cylinder marking and the system number. The local time follows as zero-padded
        // year-month-day_hour-minute-second, so 9:05:03 gives 09-05-03.
        var suggestedFilename = $"{LanguageManager[34300].Replace(' ', '_')}_{LanguageManager[30266]}_{cylinder.Marking}_{ProgramContext.Current.System.CurrentSystem.SystemNumber}_{dtNow.Year:0000}-{dtNow.Month:00}-{dtNow.Day:00}_{dtNow.Hour:00}-{dtNow.Minute:00}-{dtNow.Second:00}.csv";
        var location = FileDialogManager.SaveCSVDialog(Path.Combine(LocationManager.GetMyDocumentsLocation(), suggestedFilename));

        // A null or empty path means the save dialog was cancelled, and nothing is written.
        if (string.IsNullOrEmpty(location))
        {
            return;
        }

        using (var writer = new StreamWriter(location))
        using (var csvWriter = new CsvWriter(writer, CultureInfo.CurrentCulture, false))
        {
            csvWriter.WriteRecords(items);
        }

        MessageDialogManager.ShowInformation(LanguageManager[38359]);
    }

    /// <summary>
    /// Returns a list of person who can open the provided cylinder.
    /// </summary>
    /// <returns>Person accesses</returns>
    public ObservableCollection<KeyPersonAccessItem> GetKeyAccesses(Cylinder cylinder)
    {
        // The result collection is created before the try, so on an error the keys gathered up to
        // that point are still returned.
        var accessService = ServiceLocator.Current.GetService<IAccessesService>();
        var accessUtils = new LockchartAccessesUtils();
        var personUtils = new PersonUtils();
        var result = new ObservableCollection<KeyPersonAccessItem>();

        try
        {
            var keys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(cylinder.IDSystem);
            for (var i = 0; i < keys.Count; i++)
            {
                var ekey = keys[i];
                // Electronic keys are looked up by their own key ID. Keys with no access record,
                // or an empty entry at the cylinder's AccessesIndex, are skipped.
                var ekeyAccesses = accessService.GetAccessesByID(ekey.IDSystem, AccessesKeyType.ElectronicKey, ekey.ID);
                if (ekeyAccesses is null) { continue; }

                var ekeyin = ekeyAccesses.GetAccess(cylinder.AccessesIndex);
                if (ekeyin.IsEmpty()) { continue; }

                var canOpen = accessUtils.CanElectronicKeyOpenCylinder(cylinder, ekeyin);
                var keySide = CylinderSide.None;
                // Yes maps to CylinderSide.None, meaning no particular side. No is not mapped and
                // leads to the key being left out below.
                switch (canOpen)
                {
                    case CanKeyOpenCylinderType.Yes: keySide = CylinderSide.None; break;
                    case CanKeyOpenCylinderType.Both: keySide = CylinderSide.Both; break;
                    case CanKeyOpenCylinderType.ASide: keySide = CylinderSide.ASide; break;
                    case CanKeyOpenCylinderType.BSide: keySide = CylinderSide.BSide; break;
                }

                if (canOpen != CanKeyOpenCylinderType.No)
                {
                    var item = new KeyPersonAccessItem();
                    item.IDKey = ekey.ID;
                    item.KeyMark = ekey.Marking;
                    item.KeyName = ekey.Name;
                    item.Status = ekey.Status;
                    item.ItemType = KeyList.KeyListItemType.ElectronicKey;
                    // With a holder whose status is not Active, the full name is replaced by a
                    // localized text. Without a holder, KeyHolderName is not set.
                    if (ekey.KeyHolder is not null)
                    {
                        item.KeyHolderName = personUtils.GetPersonCompleteName(ekey.KeyHolder);
                        if (ekey.KeyHolder.Status != PersonStatus.Active)
                        {
                            item.KeyHolderName = LanguageManager[24823];
                        }
                    }
                    item.Side = keySide;
                    result.Add(item);
                }
            }

            var mkeys = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysBySystem(cylinder.IDSystem);
            for (var i = 0; i < mkeys.Count; i++)
            {
                var mkey = mkeys[i];
                // Mechanical keys are looked up by their key line, not their own ID, so all keys
                // of one line share the same access entry and result.
                var mkeysGroupAccesses = accessService.GetAccessesByID(mkey.IDSystem, AccessesKeyType.KeyLine, mkey.IDKeyLine);
                if (mkeysGroupAccesses is null) { continue; }

                var mkeyin = mkeysGroupAccesses.GetAccess(cylinder.AccessesIndex);
                if (mkeyin.IsEmpty()) { continue; }

                var canOpen = accessUtils.CanMechanicalKeyOpenCylinder(cylinder, mkeyin);
                var keySide = CylinderSide.None;
                switch (canOpen)
                {
                    case CanKeyOpenCylinderType.Yes: keySide = CylinderSide.None; break;
                    case CanKeyOpenCylinderType.Both: keySide = CylinderSide.Both; break;
                    case CanKeyOpenCylinderType.ASide: keySide = CylinderSide.ASide; break;
                    case CanKeyOpenCylinderType.BSide: keySide = CylinderSide.BSide; break;
                }

                if (canOpen != CanKeyOpenCylinderType.No)
                {
                    var item = new KeyPersonAccessItem();
                    item.IDKey = mkey.ID;
                    item.KeyMark = mkey.Marking;
                    item.KeyName = mkey.Name;
                    item.Status = mkey.Status;
                    item.ItemType = KeyList.KeyListItemType.MechanicalKey;
                    if (mkey.KeyHolder is not null)
                    {
                        item.KeyHolderName = personUtils.GetPersonCompleteName(mkey.KeyHolder);
                        if (mkey.KeyHolder.Status != PersonStatus.Active)
                        {
                            item.KeyHolderName = LanguageManager[24823];
                        }
                    }
                    item.Side = keySide;
                    result.Add(item);
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            // Any exception shows an error dialog, is logged, and the partial list is returned
            // instead of being rethrown.
            MessageDialogManager.ShowError(LanguageManager[38506]);
            LogManager.LogException(ex);
            return result;
        }
    }
    /// <summary>
    /// Returns the accesses of the provided cylinder, keeping only the sides and key kinds asked for.
    /// </summary>
    private ObservableCollection<KeyPersonAccessItem> GetKeyAccesses(Cylinder cylinder, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical)
    {
        var result = new ObservableCollection<KeyPersonAccessItem>();
        foreach (var item in GetKeyAccesses(cylinder))
        {
            // Any item type other than ElectronicKey counts as mechanical and uses the mechanical
            // pair of flags.
            var mechanical = item.ItemType != KeyList.KeyListItemType.ElectronicKey;
            var a = mechanical ? aSideMechanical : aSide;
            var b = mechanical ? bSideMechanical : bSide;
            // An item passes if its A flag is set and it is not B-only, or its B flag is set and
            // it is not A-only. None and Both items pass when either flag is set. For example, a
            // mechanical ASide key with aSideMechanical false and bSideMechanical true gives a
            // false, and b true but Side ASide, so it is dropped.
            if ((a && item.Side != CylinderSide.BSide) || (b && item.Side != CylinderSide.ASide)) { result.Add(item); }
        }
        return result;
    }
    /// <summary>
    /// Builds the report of keys that can open the cylinder, asking for sides and key kinds only
    /// when the cylinder is not single.
    /// </summary>
    public void ShowCylinderAccessKeyListReport(Cylinder cylinder)
    {
        var cylinderUtils = new CylinderUtils();

        if (!cylinderUtils.IsSingle(cylinder))
        {
            // The options dialog receives the cylinder; a missing ReportOptionsParameter
            // afterwards means it was cancelled and no report is built.
            ParameterManager.AddParameter(new SetupReportOptionsParameter(cylinder));

            var reportSelectOptionsViewResult = ViewManager.ShowViewDialog<ViewSelectReportOptions>("ViewSelectReportOptions");

            if (!ParameterManager.ExistsParameter<ReportOptionsParameter>())
            {
                return;
            }

            var reportOptionsParameter = ParameterManager.GetParameter<ReportOptionsParameter>();
            var items = GetKeyAccesses(cylinder, reportOptionsParameter.ASideChecked, reportOptionsParameter.ASideMechanicalChecked, reportOptionsParameter.BSideChecked, reportOptionsParameter.BSideMechanicalChecked);

            ReportManager.GenerateCylinderAccessKeyListReport(items, cylinder);

            return;
        }

        // Single cylinders pass all four flags as true, which keeps every item whatever its side,
        // so the report lists the full GetKeyAccesses result.
        ReportManager.GenerateCylinderAccessKeyListReport(GetKeyAccesses(cylinder, true, true, true, true), cylinder);
    }
}
