/*
 * Schedules a cylinder for reprogramming. It first checks that the signed-in CKey is a Master or
 * SubMaster and authenticates it on the system key port. It then works out which electronic side
 * to reprogram (A, B or both) and stops with a message if that side is not in Functional mode or
 * the key lacks access. Inside one transaction scope it replaces reprogram jobs, turns ON-type
 * grants for this cylinder into their PPlus forms for every key group and for qualifying
 * electronic keys, and marks the cylinder as planned. Afterwards it refreshes the lockchart,
 * informs the user and writes a business log entry.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Parameters;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Managers.Views;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Systems;
using System;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Systems;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Views.Cylinders;
using Microsoft.CSharp.RuntimeBinder;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.Rtf;
using ElvoTor;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.CKeys;
using ElvoTor.Views.Lockchart;
using System.Security.Policy;
namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Returns true only when the jobs and access changes were saved; every refusal, cancel or
        /// exception returns false. This method writes no job, access or cylinder before the
        /// transaction scope opens, so the early returns leave those untouched.
        /// </summary>
        public bool ReprogramCylinder(Cylinder cylinder)
        {
            try
            {
                // Starts at Both, and any path below that picks no side leaves it there. For
                // example, a single-electronic cylinder whose type is none of ME, _E, EM or E_
                // keeps Both.
                LockchartAccessSide _lockchartAccessSide = LockchartAccessSide.Both;

                // Only Master and SubMaster CKeys get past this point. Any other type gets an
                // information message and false, before the key is re-authenticated.
                if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != ElvoTor.Types.CKeys.CKeyType.Master)
                {
                    if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != ElvoTor.Types.CKeys.CKeyType.SubMaster)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387293)]);

                        return false;
                    }
                }

                // The result must be exactly Authenticated; any other result returns false, and
                // this method shows no message of its own for it.
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                {
                    return false;
                }

                CylinderUtils _cylinderUtils = new CylinderUtils();
                // For a single-electronic cylinder the side follows from its type: ME and _E map
                // to B, while EM and E_ map to A.
                if (_cylinderUtils.IsSingleElectronic(cylinder))
                {
                    switch (cylinder.Type)
                    {
                        case CylinderType.ME:
                        case CylinderType._E:
                            _lockchartAccessSide = LockchartAccessSide.B;
                            break;
                        case CylinderType.EM:
                        case CylinderType.E_:
                            _lockchartAccessSide = LockchartAccessSide.A;
                            break;
                    }

                    // Side A's mode is the default and side B's replaces it only when B was
                    // chosen. So when the side stayed Both because of an unmatched type, side A's
                    // mode decides.
                    CLIQAPIProgrammingMode _currentProgrammingMode = cylinder.ProgrammedModeA;
                    if (_lockchartAccessSide == LockchartAccessSide.B)
                    {
                        _currentProgrammingMode = cylinder.ProgrammedModeB;
                    }

                    // Reprogramming is refused with an information message unless the chosen side
                    // is in Functional mode.
                    if (_currentProgrammingMode != CLIQAPIProgrammingMode.Functional)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387447)]);

                        return false;
                    }
                }
                else
                {
                    //if dual electronic
                    if (_cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.Both))
                    {
                        if (ParameterManager.ExistsParameter<CylinderToReprogramParameter>())
                        {
                            var p = ParameterManager.GetParameter<CylinderToReprogramParameter>();
                        }

                        // The cylinder is handed to the side-selection dialog through
                        // ParameterManager before the dialog opens. The answer comes back as a
                        // CylinderSideSelectedParameter, and if none exists after the dialog
                        // closes, that is treated as a cancel and returns false.
                        ParameterManager.AddParameter(new CylinderToReprogramParameter(cylinder));
                        ViewManager.ShowViewDialog<ViewSelectCylinderSide>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387402));
                        if (!ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
                        {
                            return false;
                        }

                        var sideSelection = ParameterManager.GetParameter<CylinderSideSelectedParameter>();
                        // The three checks run in this order. A alone gives A, B alone gives B,
                        // both flags give Both, and neither flag leaves the starting value Both.
                        if (sideSelection.ASide)
                        {
                            _lockchartAccessSide = LockchartAccessSide.A;
                        }

                        if (sideSelection.BSide)
                        {
                            _lockchartAccessSide = LockchartAccessSide.B;
                        }

                        if ((sideSelection.ASide) && (sideSelection.BSide))
                        {
                            _lockchartAccessSide = LockchartAccessSide.Both;
                        }
                    }
                    else
                    {
                        // A cylinder that reports electronics on only one side gets that side. If
                        // neither check holds, the side stays Both.
                        if (_cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.A))
                        {
                            _lockchartAccessSide = LockchartAccessSide.A;
                        }

                        if (_cylinderUtils.IsElectronic(cylinder, LockchartAccessSide.B))
                        {
                            _lockchartAccessSide = LockchartAccessSide.B;
                        }
                    }
                    //END if dual electronic

                    CLIQAPIProgrammingMode _currentProgrammingMode = cylinder.ProgrammedModeA;
                    int _currentCLIQGroup = cylinder.CLIQGroupA;
                    int _currentCLIQUID = cylinder.CLIQUIDA;
                    // This follows the same rule as the single-electronic branch: side B's values
                    // are read only when B was chosen, otherwise side A's.
                    if (_lockchartAccessSide == LockchartAccessSide.B)
                    {
                        _currentProgrammingMode = cylinder.ProgrammedModeB;
                        _currentCLIQGroup = cylinder.CLIQGroupB;
                        _currentCLIQUID = cylinder.CLIQUIDB;
                    }

                    // The check is the same as for single-electronic cylinders: any mode other
                    // than Functional on the resolved side shows a message and returns false.
                    if (_currentProgrammingMode != CLIQAPIProgrammingMode.Functional)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387447)]);

                        return false;
                    }
                }

                // A failed access check for the resolved side ends the call before anything is
                // written.
                if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, _lockchartAccessSide, false))
                {
                    return false;
                }

                ICylinderJobsService _cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                // Any existing reprogram job for this side is looked up before the scope and
                // deleted inside it. The jobs created below therefore replace it rather than sit
                // beside it.
                var _currentCylinderJob = _cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, _lockchartAccessSide);

                // All deletes, job creation, access updates and the cylinder update run inside
                // this scope. Complete is reached only if every step succeeds; an exception skips
                // it and goes to the catch.
                using (var _transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    if (_currentCylinderJob != null)
                    {
                        _cylinderJobsService.DeleteJob(_currentCylinderJob);
                    }

                    //Detects if the cylinder has two electronics, one of programming job may have been cancelled - then force a reprogram for both sides to make it simpler
                    if (cylinder.Type == CylinderType.EE)
                    {
                        // For an EE cylinder, a leftover job on the other side widens the request
                        // to Both. For example, if side A is chosen while a B reprogram job
                        // exists, the B job is deleted, the side becomes Both, and jobs for both A
                        // and B are created below.
                        if (_lockchartAccessSide == LockchartAccessSide.A || _lockchartAccessSide == LockchartAccessSide.Both)
                        {
                            var _currentCylinderBJob = _cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.B);
                            if (_currentCylinderBJob != null)
                            {
                                _cylinderJobsService.DeleteJob(_currentCylinderBJob);
                                _lockchartAccessSide = LockchartAccessSide.Both;
                            }
                        }

                        // This runs after the check above, so a side just widened to Both there
                        // also looks for a leftover A job.
                        if (_lockchartAccessSide == LockchartAccessSide.B || _lockchartAccessSide == LockchartAccessSide.Both)
                        {
                            var _currentCylinderAJob = _cylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.A);
                            if (_currentCylinderAJob != null)
                            {
                                _cylinderJobsService.DeleteJob(_currentCylinderAJob);
                                _lockchartAccessSide = LockchartAccessSide.Both;
                            }
                        }
                    }
                    //END Detects if the cylinder has two electronics, one of programming job may have been cancelled - then force a reprogram for both sides to make it simpler

                    if (_lockchartAccessSide == LockchartAccessSide.A || _lockchartAccessSide == LockchartAccessSide.Both)
                    {
                        // Jobs are created per side: one for A when the side is A or Both, one for
                        // B when it is B or Both. Both therefore yields two jobs.
                        ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.A);
                    }

                    if (_lockchartAccessSide == LockchartAccessSide.B || _lockchartAccessSide == LockchartAccessSide.Both)
                    {
                        ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(cylinder, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.B);
                    }

                    //Edit accesses for all the keygroups
                    ObservableCollection<KeyGroup> _keyGroups = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsBySystem(cylinder.IDSystem);
                    var _accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                    // For every key group in the system, the grant at the cylinder's access index
                    // is read. On each side being reprogrammed ON becomes PPlus, and any other
                    // value is kept.
                    foreach (KeyGroup _keyGroup in _keyGroups)
                    {
                        Accesses _accesses = _accessesService.GetAccessesByID(cylinder.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.KeyGroup, _keyGroup.ID);
                        AccessTypes _cylinderAccess = _accesses.GetAccess(cylinder.AccessesIndex);
                        if (_lockchartAccessSide == LockchartAccessSide.A || _lockchartAccessSide == LockchartAccessSide.Both)
                        {
                            if (_cylinderAccess.A == ElvoTor.Types.Accesses.AccessType.ON)
                            {
                                _cylinderAccess.A = ElvoTor.Types.Accesses.AccessType.PPlus;
                            }
                        }

                        if (_lockchartAccessSide == LockchartAccessSide.B || _lockchartAccessSide == LockchartAccessSide.Both)
                        {
                            if (_cylinderAccess.B == ElvoTor.Types.Accesses.AccessType.ON)
                            {
                                _cylinderAccess.B = ElvoTor.Types.Accesses.AccessType.PPlus;
                            }
                        }

                        // SetAccess puts the edited pair back at the cylinder's index before
                        // UpdateAccesses saves the record. This happens for every key group,
                        // changed or not.
                        _accesses.SetAccess(cylinder.AccessesIndex, _cylinderAccess);
                        _accessesService.UpdateAccesses(_accesses);
                    }
                    //END Edit accesses for all the keygroups

                    //Edit accesses for all the cks
                    IElectronicKeysService _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                    ObservableCollection<ElectronicKey> _electronicKeys = _electronicKeysService.GetElectronicKeysBySystem(cylinder.IDSystem);
                    foreach (ElectronicKey _electronicKey in _electronicKeys)
                    {
                        // Only keys in Functional mode whose CLIQ group and UID are both above
                        // zero are edited. All other keys keep their grants and are not saved
                        // here.
                        if (_electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                        {
                            if (_electronicKey.CLIQGroup > 0)
                            {
                                if (_electronicKey.CLIQUID > 0)
                                {
                                    Accesses _accesses = _accessesService.GetAccessesByID(cylinder.IDSystem, ElvoTor.Types.Accesses.AccessesKeyType.ElectronicKey, _electronicKey.ID);
                                    AccessTypes _cylinderAccess = _accesses.GetAccess(cylinder.AccessesIndex);
                                    // Each of the five ON-ending values on this side becomes its
                                    // PPlus counterpart. No result matches a later check, so at
                                    // most one rule applies per side. For example, Plus_ON on side
                                    // A with side Both becomes Plus_PPlus, while values not listed
                                    // stay as they are.
                                    if (_lockchartAccessSide == LockchartAccessSide.A || _lockchartAccessSide == LockchartAccessSide.Both)
                                    {
                                        //Plus only key
                                        if (_cylinderAccess.A == ElvoTor.Types.Accesses.AccessType.ON)
                                        {
                                            _cylinderAccess.A = ElvoTor.Types.Accesses.AccessType.PPlus;
                                        }

                                        //Plus key with another type of access
                                        if (_cylinderAccess.A == ElvoTor.Types.Accesses.AccessType.ON_ON)
                                        {
                                            _cylinderAccess.A = ElvoTor.Types.Accesses.AccessType.ON_PPlus;
                                        }

                                        if (_cylinderAccess.A == ElvoTor.Types.Accesses.AccessType.OFF_ON)
                                        {
                                            _cylinderAccess.A = ElvoTor.Types.Accesses.AccessType.OFF_PPlus;
                                        }

                                        if (_cylinderAccess.A == ElvoTor.Types.Accesses.AccessType.Plus_ON)
                                        {
                                            _cylinderAccess.A = ElvoTor.Types.Accesses.AccessType.Plus_PPlus;
                                        }

                                        if (_cylinderAccess.A == ElvoTor.Types.Accesses.AccessType.Minus_ON)
                                        {
                                            _cylinderAccess.A = ElvoTor.Types.Accesses.AccessType.Minus_PPlus;
                                        }
                                    }

                                    //Plus only key, now side B
                                    if (_lockchartAccessSide == LockchartAccessSide.B || _lockchartAccessSide == LockchartAccessSide.Both)
                                    {
                                        // Side B uses the same five mappings as side A and is
                                        // edited only when the side is B or Both.
                                        if (_cylinderAccess.B == ElvoTor.Types.Accesses.AccessType.ON)
                                        {
                                            _cylinderAccess.B = ElvoTor.Types.Accesses.AccessType.PPlus;
                                        }

                                        if (_cylinderAccess.B == ElvoTor.Types.Accesses.AccessType.ON_ON)
                                        {
                                            _cylinderAccess.B = ElvoTor.Types.Accesses.AccessType.ON_PPlus;
                                        }

                                        if (_cylinderAccess.B == ElvoTor.Types.Accesses.AccessType.OFF_ON)
                                        {
                                            _cylinderAccess.B = ElvoTor.Types.Accesses.AccessType.OFF_PPlus;
                                        }

                                        if (_cylinderAccess.B == ElvoTor.Types.Accesses.AccessType.Plus_ON)
                                        {
                                            _cylinderAccess.B = ElvoTor.Types.Accesses.AccessType.Plus_PPlus;
                                        }

                                        if (_cylinderAccess.B == ElvoTor.Types.Accesses.AccessType.Minus_ON)
                                        {
                                            _cylinderAccess.B = ElvoTor.Types.Accesses.AccessType.Minus_PPlus;
                                        }
                                    }

                                    // The pair is written back and saved once per qualifying key,
                                    // even when no mapping changed it.
                                    _accesses.SetAccess(cylinder.AccessesIndex, _cylinderAccess);
                                    _accessesService.UpdateAccesses(_accesses);
                                }
                            }
                        }
                    }
                    //END Edit accesses for all the cks

                    cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                    // The planned status is saved inside the same scope as the cylinder's jobs and
                    // access changes.
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);

                    _transactionScope.Complete();
                }

                // These steps run only after the scope has been completed and disposed. An
                // exception inside the scope skips the refresh, the success message and the log
                // entry.
                MessageManager.Send(new RefreshLockchartRequestMessage());
                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387572)]);
                // The log entry carries the system number, the configured AA code, the cylinder's
                // FCode, and the CLIQ group and UID of both sides, whichever side was
                // reprogrammed.
                LogManager.LogBusiness(new LogBusinessRequestCylinderReprogramming(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387651), LogBusinessEntityType.Cylinder, new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(), ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(), cylinder.CLIQGroupA, cylinder.CLIQGroupB, cylinder.CLIQUIDA, cylinder.CLIQUIDB)));

                return true;
            }
            catch (Exception _exc)
            {
                // Any exception from the checks, the dialog or the scope is logged and shown as an
                // error, and the method returns false.
                LogManager.LogException(_exc);
                MessageDialogManager.ShowError(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1387718)]);

                return false;
            }
        }
    }
}
