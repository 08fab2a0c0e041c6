/*
 * Reprograms a dynamic electronic key's access list (LOAL) from the lockchart and bulk-edits
 * lockchart access cells, alongside a few dialog launchers. ApplyDynamicKeyAccessesChanges runs
 * applyDynamicKeyAccessesChanges, which first checks that the expected key is inserted and
 * authenticates. It then builds the full, added and removed access lists with
 * GenerateDynamicKeyLOALList and uses CanUseDelta to choose between sending only the changes and
 * rewriting the whole list. After writing, deleteJobsFromKey clears the key's access jobs and
 * turns its pending Plus/Minus accesses into settled ON/OFF ones. AutofillAccesses runs
 * autofillAccesses over a rectangle of lockchart cells taken from a parameter. Parameters in
 * ParameterManager carry results between these steps and the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Views;
using ElvoTor.Views.Jobs;
using ElvoTor.Views.Lockchart;

namespace ElvoTor.Actions {

    /// <summary>
    /// Holds no per-call state apart from the two lazily resolved action services; every operation
    /// reads its input from arguments, services or ParameterManager.
    /// </summary>
    public class LockchartActions : ActionsBase, ILockchartActions {

        #region Constructor

        /// <summary>
        /// Nothing is resolved here; the two private action properties fetch their services on
        /// first use.
        /// </summary>
        public LockchartActions() {
        }

        #endregion

        #region Private services

        /// <summary>
        /// Cache behind _columnsActions; stays null until the property is first read.
        /// </summary>
        private IColumnsActions columnsActions;

        /// <summary>
        /// Resolves IColumnsActions from the service locator on first access and reuses that
        /// instance afterwards.
        /// </summary>
        private IColumnsActions _columnsActions {
            get {
                if (columnsActions == null) {
                    columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }
                return columnsActions;
            }
        }

        #endregion

        #region Private actions

        /// <summary>
        /// Cache behind _progressViewActions; null until first read.
        /// </summary>
        private IProgressViewActions progressViewActions;

        /// <summary>
        /// Lazily resolved progress-view service. It drives the ApplyDKChanges and
        /// AutofillChangingAccesses progress views used throughout this class.
        /// </summary>
        private IProgressViewActions _progressViewActions {
            get {
                if (progressViewActions == null) {
                    progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return progressViewActions;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Lets the user choose cylinders, keys or C-keys in a dialog, then opens the column
        /// settings for that list. The fieldsAffected map is passed on only when the chosen list is
        /// the same section the call came from. For example, a call from LockchartKeys where the
        /// user then picks Cylinder opens the cylinder columns with null.
        /// </summary>
        public void ShowListSettings(ColumnsSection columnsSection, Dictionary<System.Reflection.PropertyInfo, ObservableCollection<string>> fieldsAffected) {
            ViewSelectKeysOrCylinders wind = ViewManager.ShowViewDialog<ViewSelectKeysOrCylinders>(LanguageManager[1369018]); // "Selecionar Chaves ou Cilindros"
            // The dialog result travels as a parameter; with none present, no columns view is
            // opened.
            if (!ParameterManager.ExistsParameter<SelectionKeysOrCylindersParameter>()) {
                return;
            }
            SelectionKeysOrCylindersParameter parametros = ParameterManager.GetParameter<SelectionKeysOrCylindersParameter>();
            // Cylinders
            if (parametros.SelectionKeyCylinderType == SelectionKeyCylinderType.Cylinder) {
                // Passing fieldsAffected to a different section would hand it properties from the
                // wrong list, so null is used instead.
                if (columnsSection == ColumnsSection.LockchartCylinders) {
                    _columnsActions.ShowColumnsView(ColumnsSection.LockchartCylinders, fieldsAffected);
                } else {
                    _columnsActions.ShowColumnsView(ColumnsSection.LockchartCylinders, null);
                }
            }
            // Keys
            if (parametros.SelectionKeyCylinderType == SelectionKeyCylinderType.Key) {
                if (columnsSection == ColumnsSection.LockchartKeys) {
                    _columnsActions.ShowColumnsView(ColumnsSection.LockchartKeys, fieldsAffected);
                } else {
                    _columnsActions.ShowColumnsView(ColumnsSection.LockchartKeys, null);
                }
            }
            // CKey = C-Cylinders
            if (parametros.SelectionKeyCylinderType == SelectionKeyCylinderType.CKey) {
                // Same pattern for the C-key list section.
                if (columnsSection == ColumnsSection.LockchartCKeys) {
                    _columnsActions.ShowColumnsView(ColumnsSection.LockchartCKeys, fieldsAffected);
                } else {
                    _columnsActions.ShowColumnsView(ColumnsSection.LockchartCKeys, null);
                }
            }
        }

        /// <summary>
        /// Opens the job list dialog modally; the returned view is not used further.
        /// </summary>
        public void ShowJobList() {
            ViewJobList wind = ViewManager.ShowViewDialog<ViewJobList>(LanguageManager[1369069]); // "Mostrar Trabalhos"
        }

        /// <summary>
        /// Shows the report settings dialog and produces the lockchart report only when the dialog
        /// left a result parameter.
        /// </summary>
        public void ShowReportSettings() {
            ViewLockchartReportSettings wind = ViewManager.ShowViewDialog<ViewLockchartReportSettings>(LanguageManager[1369092]); // "Mostrar Histórico e Relatórios"
            if (!ParameterManager.ExistsParameter<LockchartReportResultParameter>()) {
                return;
            }
            // The report manager reads its settings from the LockchartReportResultParameter just
            // checked.
            ReportManager.GenerateLockchartReport();
        }

        /// <summary>
        /// Applies the lockchart accesses of a dynamic key to the physical key. It returns true
        /// when the apply step added ChangesAppliedToDynamicKeyParameter, and false otherwise or
        /// when an exception escapes. Interactive mode wraps the work in a progress view;
        /// silentMode runs it directly and keeps it quiet.
        /// </summary>
        public bool ApplyDynamicKeyAccessesChanges(ElectronicKey dynamicKey, bool silentMode) {
            try {
                if (!silentMode) {
                    // The work runs as a lambda inside the progress view, and silentMode is passed
                    // on as the deltaLoal argument, so the inner method also shows its progress
                    // and messages.
                    _progressViewActions.ShowProgressView(ViewProgressTaskIDs.ApplyDKChanges, 
                        LanguageManager[40996], // "Editar Chave", 
                        false, 
                        LanguageManager[1369147], // "A fazer alterações na chave...", 
                        () => this.applyDynamicKeyAccessesChanges(dynamicKey, silentMode),
                        true);
                } else {
                    // Silent path: no progress view, and the inner method skips its dialogs and
                    // progress updates.
                    applyDynamicKeyAccessesChanges(dynamicKey, silentMode);
                }
                // Success is signalled only through this parameter, which the inner method adds
                // after the list has been written and the jobs cleaned up; early returns and
                // failures never add it.
                bool changesApply = ParameterManager.ExistsParameter<ChangesAppliedToDynamicKeyParameter>();
                if (changesApply) {
                    ChangesAppliedToDynamicKeyParameter changesAppliedParameter = ParameterManager.GetParameter<ChangesAppliedToDynamicKeyParameter>();
                    // deleteJobsFromKey adds LockchartPinkAccessCreated when it settles Plus_OFF,
                    // Plus_Plus or Plus_Minus accesses in non-silent mode, so the user is told
                    // those still need programming.
                    if (ParameterManager.ExistsParameter<LockchartPinkAccessCreated>()) {
                        LockchartPinkAccessCreated pinkAccessParameter = ParameterManager.GetParameter<LockchartPinkAccessCreated>();
                        MessageDialogManager.ShowInformation(LanguageManager[1369202]); // "Existem Acessos Cor-de-Rosa, que só serão aplicados ao Lockchart, após serem programados na Chave."
                    }
                }
                return changesApply;
            } catch (Exception ex) {
                // Errors are logged and reported as "not applied" instead of being rethrown.
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the list of cylinder sides the key should open (LOAL), plus the entries to add
        /// and remove for a delta update, from the key's stored accesses. A side counts only if it
        /// is Functional and has a nonzero CLIQ group and UID. ON_* goes to the full list, Plus_*
        /// to both the full list and the add list, and Minus_* only to the remove list. OFF_* and
        /// any other value is left out. The two ref lists are appended to, so callers pass empty
        /// ones.
        /// </summary>
        public ObservableCollection<LOALListItem> GenerateDynamicKeyLOALList(ElectronicKey dynamicKey, 
            ref List<LOALListItem> addDeltaLoalList, ref List<LOALListItem> removeDeltaLoalList) {
            CylinderUtils cylinderSysUtils = new CylinderUtils();
            ObservableCollection<LOALListItem> loalList = new ObservableCollection<LOALListItem>();
            // One Accesses record per key, indexed by each cylinder's AccessesIndex.
            Accesses accesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(dynamicKey.IDSystem, AccessesKeyType.ElectronicKey, dynamicKey.ID);
            ObservableCollection<Cylinder> cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(dynamicKey.IDSystem);
            int cylindersCount = cylinders.Count;
            for (int i = 0; i < cylindersCount; i++) {
                Cylinder cylinder = cylinders[i];
                AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
                // j is 1 for side A and 2 for side B of the same cylinder; each side is judged on
                // its own programming state.
                for (int j = 1; j <= 2; j++) {
                    // Side A's access is the default; it is replaced by B only after side B's
                    // programming checks pass.
                    AccessType accessType = accessTypes.A;
                    if (j == 1) {
                        // A side that is not functionally programmed or has no CLIQ group/UID
                        // cannot be addressed on the key, so it is skipped whatever its access.
                        if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional) continue;
                        if (cylinder.CLIQGroupA == 0) continue;
                        if (cylinder.CLIQUIDA == 0) continue;
                    } else {
                        if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional) continue;
                        if (cylinder.CLIQGroupB == 0) continue;
                        if (cylinder.CLIQUIDB == 0) continue;
                        accessType = accessTypes.B;
                    }
                    // The first half of each access name is the key's state as read here: ON means
                    // already granted, Plus means pending grant, Minus means pending removal.
                    switch(accessType) {
                        case AccessType.ON_OFF:
                        case AccessType.ON_ON:
                        case AccessType.ON_Minus:
                        case AccessType.ON_Plus:
                            if (j == 1) loalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                            if (j == 2) loalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                            break;
                        // Pending grants belong in the final list and also in the add list, so a
                        // delta update can send only them.
                        case AccessType.Plus_OFF:
                        case AccessType.Plus_ON:
                        case AccessType.Plus_Minus:
                        case AccessType.Plus_Plus:
                            if (j == 1) {
                                loalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                                addDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                            }
                            if (j == 2) {
                                loalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                                addDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                            }
                            break;
                        // Pending removals stay out of the final list and go only to the remove
                        // list.
                        case AccessType.Minus_OFF:
                        case AccessType.Minus_ON:
                        case AccessType.Minus_Minus:
                        case AccessType.Minus_Plus:
                            if (j == 1) removeDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.A));
                            if (j == 2) removeDeltaLoalList.Add(new LOALListItem(cylinder, LockchartAccessSide.B));
                            break;
                    }
                }
            }

            // Ordering, first by CLIQ Group, then by CLIQ UID
            List<LOALListItem> loalSortedList;
            // The sort key uses the A group/UID unless it is zero, then B. For example, a cylinder
            // with GroupA 0 and GroupB 2 sorts before one with GroupA 3.
            loalSortedList =  loalList.OrderBy(x => x.Cylinder.CLIQGroupA == 0 ? x.Cylinder.CLIQGroupB : x.Cylinder.CLIQGroupA)
                .ThenBy(x => x.Cylinder.CLIQUIDA == 0 ? x.Cylinder.CLIQUIDB: x.Cylinder.CLIQUIDA).ToList();
            int loalSortedListCount = loalSortedList.Count;
            // The ObservableCollection is cleared and refilled instead of replaced, so the
            // returned object keeps the sorted order.
            loalList.Clear();
            for (int i = 0; i < loalSortedListCount; i++) {
                loalList.Add(loalSortedList[i]);
            }
            // The add list is sorted by group in descending order; the positive delta loop later
            // takes its first item as the next group to write.
            loalSortedList = addDeltaLoalList.OrderByDescending(x => x.Cylinder.CLIQGroupA == 0 ? x.Cylinder.CLIQGroupB: x.Cylinder.CLIQGroupA)
                .ThenBy(x => x.Cylinder.CLIQUIDA == 0 ? x.Cylinder.CLIQUIDB : x.Cylinder.CLIQUIDA).ToList();
            loalSortedListCount = loalSortedList.Count;
            // The same list instances are refilled, so the caller's ref variables keep pointing at
            // the sorted contents.
            addDeltaLoalList.Clear();
            for (int i = 0; i < loalSortedListCount; i++) {
                addDeltaLoalList.Add(loalSortedList[i]);
            }
            // Removals are sorted ascending by group, then UID, like the full list.
            loalSortedList = removeDeltaLoalList.OrderBy(x => x.Cylinder.CLIQGroupA == 0 ? x.Cylinder.CLIQGroupB: x.Cylinder.CLIQGroupA)
                .ThenBy(x => x.Cylinder.CLIQUIDA == 0 ? x.Cylinder.CLIQUIDB : x.Cylinder.CLIQUIDA).ToList();
            loalSortedListCount = loalSortedList.Count;
            removeDeltaLoalList.Clear();
            for (int i = 0; i < loalSortedListCount; i++) {
                removeDeltaLoalList.Add(loalSortedList[i]);
            }
            // Final Return
            return loalList;
        }

        /// <summary>
        /// Runs the cell autofill inside a progress view. The lockchart is asked to refresh once
        /// that call returns, whatever the outcome.
        /// </summary>
        public void AutofillAccesses() {
            ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.AutofillChangingAccesses,
                LanguageManager[40996], // "Editar Chave", 
                false, 
                LanguageManager[1369261], // "A colocar os acessos pretendidos...", 
                () => this.autofillAccesses(),
                true);
            // Fill errors are handled inside autofillAccesses, so this refresh request is still
            // sent after a failed fill.
            ServiceLocator.Current.GetService<IMessageManager>().Process(new RefreshLockchartRequestMessage());
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Maps a cylinder type to the side(s) that carry electronics: EM and E_ give A, ME and _E
        /// give B, MM and EE give Both.
        /// </summary>
        private LockchartAccessSide getCylinderSideForCylinderType(Cylinder cylinder) {
            switch(cylinder.Type) {
                case CylinderType.EM:
                case CylinderType.E_:
                    return LockchartAccessSide.A;
                case CylinderType.ME:
                case CylinderType._E:
                    return LockchartAccessSide.B;
                case CylinderType.MM:
                case CylinderType.EE:
                    return LockchartAccessSide.Both;
            }
            // Any other type gives None, which the callers' side checks then ignore.
            return LockchartAccessSide.None;
        }

        /// <summary>
        /// Returns true only when every requested cylinder side is Functional with a positive CLIQ
        /// group and UID. When canShowWarning is false, the key must also be Functional with a
        /// positive group and UID. With canShowWarning true the key is never read, so the key-group
        /// path passes null. For side None no cylinder side is checked.
        /// </summary>
        private bool checkElectronicProgrammingCylinderElectronicPart(Cylinder cylinder, LockchartAccessSide side,
            ElectronicKey key, bool canShowWarning = false) {
            bool electronicKeyBadProgrammed = false;
            bool electronicCylinderBadProgrammed = false;
            if (side == LockchartAccessSide.A || side == LockchartAccessSide.Both) {
                if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional || 
                    cylinder.CLIQGroupA <= 0 || 
                    cylinder.CLIQUIDA <= 0) {
                    electronicKeyBadProgrammed = true;
                }
            }
            if (side == LockchartAccessSide.B || side == LockchartAccessSide.Both) {
                if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional || 
                    cylinder.CLIQGroupB <= 0 || 
                    cylinder.CLIQUIDB <= 0) {
                    electronicKeyBadProgrammed = true;
                }
            }
            // The key check runs only when canShowWarning is false, so callers that pass true may
            // pass a null key.
            if (!canShowWarning) {
                if (key.ProgrammedMode != CLIQAPIProgrammingMode.Functional || 
                    key.CLIQGroup <= 0 || 
                    key.CLIQUID <= 0) {
                    electronicCylinderBadProgrammed = true;
                }
            }

            // A single failing part, cylinder side or key, makes the whole check false.
            if (electronicKeyBadProgrammed || electronicCylinderBadProgrammed) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether an autofill cell should be changed for one side, based on that side's
        /// current access and the requested simple (single-sided) or double (A/B) access type. It
        /// returns false when the request would change nothing or is None, and true otherwise.
        /// fillMode and the other mode use different groupings of current states. Any state not
        /// listed falls through to false.
        /// </summary>
        private bool autofillCheckSameElectronicAccess(bool fillMode, bool simpleMode, Accesses keyAccesses, LockchartAccessSide side, 
            AccessTypes cylinderAccess, AccessType simpleAccessType, AccessType doubleAccessAType, AccessType doubleAccessBType) {
            AccessType currentAccess;
            // The B value is used only for side B; A and Both read the A value.
            if (fillMode) {
                currentAccess = cylinderAccess.A;
                if (side == LockchartAccessSide.B) {
                    currentAccess = cylinderAccess.B;
                }
                // This group returns false for a Minus or None request and true for a Plus
                // request.
                switch(currentAccess) {
                    case AccessType.OFF_OFF:
                    case AccessType.OFF_ON: 
                    case AccessType.OFF_Minus: 
                    case AccessType.OFF_Plus: 
                    case AccessType.ON_Minus: 
                    case AccessType.Minus_ON: 
                    case AccessType.Minus_OFF: 
                    case AccessType.Minus_Minus:
                        // simpleMode uses the single access type for either side; otherwise the A
                        // or B request is chosen by side.
                        if (simpleMode) {
                            if (simpleAccessType == AccessType.Minus || simpleAccessType == AccessType.None) {
                                return false;
                            }
                        } else {
                            if (side == LockchartAccessSide.A) {
                                if (doubleAccessAType == AccessType.Minus || doubleAccessAType == AccessType.None) {
                                    return false;
                                }
                            }
                            if (side == LockchartAccessSide.B) {
                                if (doubleAccessBType == AccessType.Minus || doubleAccessBType == AccessType.None) {
                                    return false;
                                }
                            }
                        }
                        return true;
                    // In fill mode these states return false for a Plus or None request and true
                    // for a Minus request.
                    case AccessType.ON_Plus: 
                    case AccessType.Minus_Plus:
                    case AccessType.ON_OFF: 
                    case AccessType.ON_ON: 
                    case AccessType.Plus_OFF: 
                    case AccessType.Plus_ON: 
                    case AccessType.Plus_Minus: 
                    case AccessType.Plus_Plus:
                        if (simpleMode) {
                            if (simpleAccessType == AccessType.Plus || simpleAccessType == AccessType.None) {
                                return false;
                            }
                        } else {
                            if (side == LockchartAccessSide.A) {
                                if (doubleAccessAType == AccessType.Plus || doubleAccessAType == AccessType.None) {
                                    return false;
                                }
                            }
                            if (side == LockchartAccessSide.B) {
                                if (doubleAccessBType == AccessType.Plus || doubleAccessBType == AccessType.None) {
                                    return false;
                                }
                            }
                        }
                        return true;
                }
            } else {
                // Outside fill mode the access is again taken from A unless side is B.
                currentAccess = cylinderAccess.A;
                if (side == LockchartAccessSide.B) {
                    currentAccess = cylinderAccess.B;
                }
                // These states, including the C-key ON values, return false for a Plus or None
                // request.
                switch (currentAccess) {
                    case AccessType.ON:
                    case AccessType.Plus:
                    case AccessType.OFF_ON:
                    case AccessType.OFF_Plus:
                    case AccessType.ON_ON:
                    case AccessType.ON_Plus:
                    case AccessType.Minus_ON:
                    case AccessType.Minus_Plus:
                    case AccessType.Plus_ON:
                    case AccessType.Plus_Plus:
                    case AccessType.MasterCKeyON:
                    case AccessType.SubMasterCKeyON:
                    case AccessType.NormalCKeyON:
                    case AccessType.CKeyPlus:
                        if (simpleMode) {
                            if (simpleAccessType == AccessType.Plus || simpleAccessType == AccessType.None) {
                                return false;
                            }
                        } else {
                            if (side == LockchartAccessSide.A) {
                                if (doubleAccessAType == AccessType.Plus || doubleAccessAType == AccessType.None) {
                                    return false;
                                }
                            }
                            if (side == LockchartAccessSide.B) {
                                if (doubleAccessBType == AccessType.Plus || doubleAccessBType == AccessType.None) {
                                    return false;
                                }
                            }
                        }
                        return true;
                    // These states, including CKeyOFF, return false for a Minus or None request.
                    case AccessType.OFF:
                    case AccessType.Minus:
                    case AccessType.OFF_OFF:
                    case AccessType.OFF_Minus:
                    case AccessType.ON_OFF:
                    case AccessType.ON_Minus:
                    case AccessType.Minus_OFF:
                    case AccessType.Minus_Minus:
                    case AccessType.Plus_OFF:
                    case AccessType.Plus_Minus:
                    case AccessType.CKeyOFF:
                        if (simpleMode) {
                            if (simpleAccessType == AccessType.Minus || simpleAccessType == AccessType.None) {
                                return false;
                            }
                        } else {
                            if (side == LockchartAccessSide.A) {
                                if (doubleAccessAType == AccessType.Minus || doubleAccessAType == AccessType.None) {
                                    return false;
                                }
                            }
                            if (side == LockchartAccessSide.B) {
                                if (doubleAccessBType == AccessType.Minus || doubleAccessBType == AccessType.None) {
                                    return false;
                                }
                            }
                        }
                        return true;
                }
            }
            // Any access not listed in the switch, such as an unlisted C-key value, is never
            // changed.
            return false;
        }

        /// <summary>
        /// Applies the manual transition for a manually created key line on a manually created
        /// cylinder; its result is ignored.
        /// </summary>
        private void autofillAccessesDK_ModeManually(KeyLine keyLine, Cylinder cylinder) {
            LockchartAccessesTransitionManagerManuallyElements transitionManager = new LockchartAccessesTransitionManagerManuallyElements();
            bool result = transitionManager.Transition(cylinder, keyLine);
        }

        /// <summary>
        /// Changes one side of a cylinder for an electronic key, using the job-mode transition in
        /// fill mode and the cylinder-edit transition otherwise. After either, canShowWarning
        /// becomes true, and then stays true, if the cylinder side or the key is not fully
        /// programmed.
        /// </summary>
        private void autofillAccessesDK_ModeJobKey(bool fillMode, ElectronicKey key, Cylinder cylinder, LockchartAccessSide side, 
            ref bool canShowWarning) {
            if (fillMode) {
                LockchartAccessesDynamicKeyForKeyJobModeTransition transitionForfillMode = new LockchartAccessesDynamicKeyForKeyJobModeTransition();
                bool canForfillMode = transitionForfillMode.Transition(cylinder, key, side, true);

                // false makes the check include the key's programming as well as the cylinder
                // side.
                bool cannotChangePinkAccess = !checkElectronicProgrammingCylinderElectronicPart(cylinder, side, key, false);
                if (!canShowWarning) {
                    // Only raised, never cleared, so one bad cell keeps the warning for the whole
                    // fill.
                    canShowWarning = cannotChangePinkAccess;
                }
                
            } else {
                // Transition results are not used; the warning flag comes only from the
                // programming check below.
                LockchartAccessesElectronicKeyForCylinderEditModeTransition transitionForRemoveFillMode = new LockchartAccessesElectronicKeyForCylinderEditModeTransition();
                bool result = transitionForRemoveFillMode.Transition(cylinder, key, side, true);

                bool cannotChangePinkAccess = !checkElectronicProgrammingCylinderElectronicPart(cylinder, side, key, false);
                if (!canShowWarning) {
                    canShowWarning = cannotChangePinkAccess;
                }
            }
        }

        /// <summary>
        /// Applies the C-key cylinder-edit transition for one side; no warning flag is involved for
        /// C-keys.
        /// </summary>
        private void autofillAccessesDK_ModeCKeyJob(CKey cKey, Cylinder cylinder, LockchartAccessSide side) {
            LockchartAccessesCKeyForCylinderEditModeTransition transitionForRemoveFillMode = new LockchartAccessesCKeyForCylinderEditModeTransition();
            bool result = transitionForRemoveFillMode.Transition(cylinder, cKey, side);
        }

        /// <summary>
        /// Key-group version: transitions one cylinder side for the group and then checks only the
        /// cylinder side's programming.
        /// </summary>
        private void autofillAccessesDK_ModeKeyGroup(KeyGroup keyGroup, Cylinder cylinder, LockchartAccessSide side, ref bool canShowWarning) {
            LockchartAccessesKeyGroupForCylinderEditModeTransition transitionKeyGroupForCylinderEditMode = new LockchartAccessesKeyGroupForCylinderEditModeTransition();
            bool result = transitionKeyGroupForCylinderEditMode.Transition(cylinder, keyGroup, side, true);

            // true skips the key check, which is why null can be passed as the key here.
            bool cannotChangePinkAccess = !checkElectronicProgrammingCylinderElectronicPart(cylinder, side, null, true);
            if (!canShowWarning) {
                canShowWarning = cannotChangePinkAccess;
            }
        }

        /// <summary>
        /// Writes the key's access list to the key on the programming port. It reuses a delta
        /// update when the key supports it and its current list matches, and otherwise deletes and
        /// rewrites the whole list. deltaLoal is the caller's silentMode: it suppresses progress
        /// updates and the wrong-key dialog. Order matters: identity and authentication checks come
        /// before firmware and any list changes, and job cleanup comes only after the list is
        /// written.
        /// </summary>
        private void applyDynamicKeyAccessesChanges(ElectronicKey dynamicKey, bool deltaLoal) {
            bool canResetJobsElementStatus = false;
            bool loalWritten = false;
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            /// Communicate with KeyDM
            CLIQAPICommunicationTransaction cliqCommunicationTransaction;
            ICLIQAPIActions cliqAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();
            IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
            IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
            // The communication transaction wraps every key call below and is disposed on every
            // exit path, including early returns.
            using(cliqCommunicationTransaction = new CLIQAPICommunicationTransaction()) {
                try {
                    if (deltaLoal) {
                        LogManager.LogTechnical("Start testing DeltaLOAL");
                    }
                    // The inserted key must match the configured AA code, the current system
                    // number and the key's F-code, group and UID; any other result ends the call
                    // without touching the key.
                    if (cliqAPIActions.IsSameElementInserted(CLIQAPIPDPort.Key, (CLIQAPIAACompany)configurationService.Configuration.AACode.Value, 
                        ProgramContext.Current.System.CurrentSystem.SystemNumber, 
                        dynamicKey.CLIQFCode, dynamicKey.CLIQGroup, dynamicKey.CLIQUID) != Types.CLIQ.SameElementInsertedResult.OK) {
                        if (!deltaLoal) {
                            MessageDialogManager.ShowInformation(LanguageManager[1369409]);
                        }
                        return;
                    }
                    // A C-key on the system-key port must authenticate before the key itself is
                    // authenticated indirectly; failing either ends the call quietly.
                    if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated) {
                        return;
                    }
                    if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated) {
                        return;
                    }
                    // Update firmware before writing LOAL, LOT and any other parts of the key that depend on it.
                    var firmwareActions = ServiceLocator.Current.GetService<IFirmwareActions>();
                    firmwareActions.UpdateFirmwareVersionIfNeeded(dynamicKey);

                    if (!deltaLoal) {
                        _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[1369543], "A criar lista de acessos...");
                    }

                    /// Generate List of new accesses and events
                    List<LOALListItem> addDeltaLoalList = new List<LOALListItem>();
                    List<LOALListItem> removeDeltaLoalList = new List<LOALListItem>();
                    // The add and remove lists are filled by the generator and then emptied by the
                    // delta loops below.
                    ObservableCollection<LOALListItem> loalList = GenerateDynamicKeyLOALList(dynamicKey, 
                        ref addDeltaLoalList, ref removeDeltaLoalList);

                    // Checked before anything is written, because it compares the key's current
                    // list CRC against the list rebuilt from before the changes.
                    bool canUseDeltaLoal = CanUseDelta(dynamicKey, loalList, addDeltaLoalList, removeDeltaLoalList);

                    bool newFullLoalSuggested = false;

                    // Cylinder ID 0 with side None records the list reset as a whole; per-cylinder
                    // events are added as entries are written.
                    eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, 
                        ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, 0, LockchartAccessSide.None, 
                        EventAccessChangeType.LOALListDeleted);

                    // Lets send the data to the key
                    LogManager.LogTechnical("Trying DeltaLOAL");

                    string progressViewStr = LanguageManager[1369629]; // "Linha de Acessos {0} de {1}"
                    // Delta path: first remove entries in blocks, then check the CRC, then add
                    // entries group by group, then check the CRC again. A CRC mismatch at either
                    // check falls through to a full rewrite below.
                    if (canUseDeltaLoal) {
                        int plusCount = addDeltaLoalList.Count;
                        int minusCount = removeDeltaLoalList.Count;
                        if (!deltaLoal) {
                            // The progress bar runs over additions plus removals and is set up
                            // only when there is something to send.
                            if (plusCount > 0 || minusCount > 0) {
                                _progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ApplyDKChanges, true, false);
                                _progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ApplyDKChanges, 
                                    string.Format(progressViewStr, 0, plusCount + minusCount), 0, plusCount + minusCount, 0);
                            }
                        }
                        // NEGATIVE
                        List<int> cliquidValues = new List<int>();
                        List<int> cliquidGroups = new List<int>();
                        int lastChecksum = 0;
                        // Each removed entry is reduced to the group/UID of its own side before
                        // sorting.
                        List<CLIQIdentifier> cliqIdCandidates = new List<CLIQIdentifier>();
                        for (int i = 0; i < removeDeltaLoalList.Count; i++) {
                            if (removeDeltaLoalList[i].CylinderSide == LockchartAccessSide.A) {
                                cliqIdCandidates.Add(new CLIQIdentifier {
                                    CLIQGroup = removeDeltaLoalList[i].Cylinder.CLIQGroupA,
                                    CLIQUID = removeDeltaLoalList[i].Cylinder.CLIQUIDA});
                            }
                            if (removeDeltaLoalList[i].CylinderSide == LockchartAccessSide.B) {
                                cliqIdCandidates.Add(new CLIQIdentifier {
                                    CLIQGroup = removeDeltaLoalList[i].Cylinder.CLIQGroupB,
                                    CLIQUID = removeDeltaLoalList[i].Cylinder.CLIQUIDB});
                            }
                        }
                        // Removals are sent in ascending group, then UID order.
                        cliqIdCandidates = cliqIdCandidates.OrderBy(x => x.CLIQGroup).ThenBy(x => x.CLIQUID).ToList();
                        int maxOfBlockSizeForCylsAdd = 9; // max for DeltaLOAL add command is 10, so that the max allowed for delete command is 9
                        int position = 1;
                        // Blocks are drained from the front until no candidates remain. For
                        // example, 20 removals go out as 9, 9 and 2 at positions 1, 10 and 19;
                        // with no removals, no delete command is sent.
                        for (int i = 0; cliqIdCandidates.Count > 0; i += maxOfBlockSizeForCylsAdd) {
                            cliquidValues.Clear();
                            cliquidGroups.Clear();
                            for (int j = 0; j < maxOfBlockSizeForCylsAdd; j++) {
                                if (!deltaLoal) {
                                    _progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ApplyDKChanges, 
                                        string.Format(progressViewStr, (j + 1).ToString(), (plusCount + minusCount)), 0, 
                                        plusCount + minusCount, i + j);
                                }
                                // The last block is usually partly empty, so this guard stops
                                // reading once the candidates are used up.
                                if (cliqIdCandidates.Count > 0) {
                                    cliquidValues.Add(cliqIdCandidates[0].CLIQUID);
                                    cliquidGroups.Add(cliqIdCandidates[0].CLIQGroup);
                                    cliqIdCandidates.Remove(cliqIdCandidates[0]);
                                }
                            }
                            // The position advances by the block size, not by the number actually
                            // sent, so blocks start at 1, 10, 19 and so on.
                            CLIQAPI.Accesses.DeleteCylinderDeltaLOAL(CLIQAPIPDPort.Key, position, cliquidGroups, cliquidValues);
                            lastChecksum += cliquidValues.Count;
                            position += maxOfBlockSizeForCylsAdd;
                        }
                        // The flush carries the total number of removed entries, 20 in the example
                        // above, as its checksum argument.
                        CLIQAPI.Accesses.FlushDeltaLOAL(CLIQAPIPDPort.Key, 0, lastChecksum);
                        // Check CRC after removal
                        List<LOALListItem> loalListAfterPlus = new List<LOALListItem>(loalList);
                        // Builds what the key should hold now: the final list minus the entries
                        // still to be added, matched by cylinder ID only.
                        foreach (LOALListItem item in addDeltaLoalList) {
                            // Find returns only the first match, so one add entry removes at most
                            // one list entry; with no match, Remove(null) just returns false.
                            bool bDel = loalListAfterPlus.Remove(loalListAfterPlus.Find(c2 => (c2.Cylinder.ID == item.Cylinder.ID)));
                        }
                        loalListAfterPlus = loalListAfterPlus.OrderBy(x => x.Cylinder.CLIQGroupA == 0 ? x.Cylinder.CLIQGroupB: x.Cylinder.CLIQGroupA)
                            .ToList();
                        // A result of 1 means the key's list does not match the expected
                        // intermediate list, so a full rewrite is planned; the additions are still
                        // sent first.
                        if (CLIQAPI.Accesses.DeltaLOALCRC(CLIQAPIPDPort.Key, computeLOALChecksum(loalListAfterPlus)) == 1) {
                            newFullLoalSuggested = true;
                        }
                        // POSITIVE
                        int posindex = 0;
                        // Each pass handles one whole group and side, so later passes find the add
                        // list empty and just advance the progress bar.
                        for (int i = 0; i < plusCount; i++) {
                            if (!deltaLoal) {
                                _progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ApplyDKChanges, 
                                    string.Format(progressViewStr, (i + 1).ToString(), (plusCount + minusCount)), 0, 
                                    plusCount + minusCount, minusCount + i + 1);
                            }
                            // Passes left over after all groups are written do nothing more.
                            if (addDeltaLoalList.Count == 0) {
                                continue;
                            }
                            // The add list's descending group order decides which group is written
                            // next.
                            LOALListItem lOALListItem = addDeltaLoalList[0];
                            bool groupSIDWrong = lOALListItem.Cylinder.GroupSIDWrong;
                            // currentGroup is read from the side of the first item.
                            int currentGroup = lOALListItem.CylinderSide == LockchartAccessSide.B ? lOALListItem.Cylinder.CLIQGroupB : lOALListItem.Cylinder.CLIQGroupA;
                            cliquidValues.Clear();
                            if (lOALListItem.CylinderSide == LockchartAccessSide.A) {
                                // Entries are matched by A group and then filtered to side A; one
                                // event is logged for each UID collected.
                                foreach (LOALListItem sameGroupItem in addDeltaLoalList.FindAll(c2 => (c2.Cylinder.CLIQGroupA == lOALListItem.Cylinder.CLIQGroupA))) {
                                    if (sameGroupItem.CylinderSide == LockchartAccessSide.A) {
                                        eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, 
                                            ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, sameGroupItem.Cylinder.ID, 
                                            sameGroupItem.CylinderSide, EventAccessChangeType.SettingAccessProgrammed);
                                        cliquidValues.Add(sameGroupItem.Cylinder.CLIQUIDA);
                                    }
                                }
                            }
                            if (lOALListItem.CylinderSide == LockchartAccessSide.B) {
                                foreach (LOALListItem sameGroupItem in addDeltaLoalList.FindAll(c2 => (c2.Cylinder.CLIQGroupB == lOALListItem.Cylinder.CLIQGroupB))) {
                                    if (sameGroupItem.CylinderSide == LockchartAccessSide.B) {
                                        eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, 
                                            ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, sameGroupItem.Cylinder.ID, 
                                            sameGroupItem.CylinderSide, EventAccessChangeType.SettingAccessProgrammed);
                                        cliquidValues.Add(sameGroupItem.Cylinder.CLIQUIDB);
                                    }
                                }
                            }
                            // This removes every item just collected, same side and same group, so
                            // the next pass starts with another group or side.
                            int posdel = addDeltaLoalList.RemoveAll(c2 => c2.CylinderSide == lOALListItem.CylinderSide && (c2.CylinderSide == LockchartAccessSide.B ? c2.Cylinder.CLIQGroupB : c2.Cylinder.CLIQGroupA) == currentGroup);
                            posindex += cliquidValues.Count;
                            // UIDs within a group are sent in descending order.
                            cliquidValues = cliquidValues.OrderByDescending(x => x).ToList();
                            // Up to 8 UIDs go into each add command.
                            int maxOfBlockForCylsDel = 8;
                            int numberOfParameters = cliquidValues.Count;
                            int index = 0;
                            // For example, 19 UIDs in one group go out as chunks of 8, 8 and 3,
                            // with numberOfParameters 19, 11 and 3 telling the key how many
                            // remain.
                            while (index < cliquidValues.Count) {
                                var sublist = cliquidValues.Skip(index).Take(maxOfBlockForCylsDel).ToList();
                                if (!groupSIDWrong) {
                                    // Cylinders flagged GroupSIDWrong use the short-SID form of
                                    // the add command; both use the group of the first item.
                                    CLIQAPI.Accesses.AddCylinderToDeltaLOAL(CLIQAPIPDPort.Key, numberOfParameters, dynamicKey.IDSystem, 
                                        lOALListItem.Cylinder.CLIQFCode, currentGroup, sublist);
                                } else {
                                    CLIQAPI.Accesses.AddCylinderToDeltaLOAL_ShortSID(CLIQAPIPDPort.Key, numberOfParameters, dynamicKey.IDSystem, 
                                        lOALListItem.Cylinder.CLIQFCode, currentGroup, sublist);
                                }
                                // Each chunk is flushed with its own size and a zero checksum
                                // argument.
                                CLIQAPI.Accesses.FlushDeltaLOAL(CLIQAPIPDPort.Key, sublist.Count, 0);
                                numberOfParameters -= sublist.Count;
                                index += maxOfBlockForCylsDel;
                            }
                        }
                        // Check CRC2
                        List<LOALListItem> loalListAfterAll = new List<LOALListItem>(loalList.OrderBy(x => x.Cylinder.CLIQGroupA == 0 ? x.Cylinder.CLIQGroupB: x.Cylinder.CLIQGroupA));
                        // The final check compares the key against the complete target list sorted
                        // by group; a result of 1 forces a full rewrite.
                        if (CLIQAPI.Accesses.DeltaLOALCRC(CLIQAPIPDPort.Key, computeLOALChecksum(loalListAfterAll)) == 1) {
                            newFullLoalSuggested = true;
                        }
                    }

                    // Full rewrite when the delta path could not be used, or when either CRC check
                    // reported a mismatch after delta writes.
                    if (!canUseDeltaLoal || newFullLoalSuggested) {
                        if (!deltaLoal) {
                            _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[1369704], "A apagar lista de acessos antiga...");
                        }
                        /// Delete LOAL
                        CLIQAPI.Accesses.DeleteFullLOAL(CLIQAPIPDPort.Key);
                        /// Refresh the stored list sizes of the key
                        try {
                            // After the list is deleted, the key's maximum list sizes are read
                            // back and stored when they differ; any failure here is ignored and
                            // the rewrite continues.
                            var keyListSizes = CLIQAPI.Information.ReadKeyListSizes(CLIQAPIPDPort.Key);
                            if (dynamicKey.LOALMaxSize != keyListSizes.LOALMaxSize || dynamicKey.LOTMaxSize != keyListSizes.LOTMaxSize) {
                                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                                dynamicKey.LOALMaxSize = keyListSizes.LOALMaxSize;
                                dynamicKey.LOTMaxSize = keyListSizes.LOTMaxSize;
                                electronicKeysService.UpdateElectronicKey(dynamicKey);
                            }
                        } catch {
                        }
                        /// Write Full LOAL
                        foreach (LOALListItem lOALListItem in loalList) {
                            // Progress uses each entry's position in the final list; IndexOf
                            // searches the collection on every pass.
                            if (!deltaLoal) {
                                _progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ApplyDKChanges, 
                                    string.Format(progressViewStr, loalList.IndexOf(lOALListItem) + 1, loalList.Count), 0, 
                                    loalList.Count, loalList.IndexOf(lOALListItem) + 1);
                            }
                            // Group and UID come from side A unless the entry is for side B.
                            int cliquidToWrite = lOALListItem.Cylinder.CLIQUIDA;
                            int cliqGroupToWrite = lOALListItem.Cylinder.CLIQGroupA;
                            if (lOALListItem.CylinderSide == LockchartAccessSide.B) {
                                cliquidToWrite = lOALListItem.Cylinder.CLIQUIDB;
                                cliqGroupToWrite = lOALListItem.Cylinder.CLIQGroupB;
                            }
                            // The short-SID add command is chosen per cylinder, as in the delta
                            // path.
                            if (!lOALListItem.Cylinder.GroupSIDWrong) {
                                CLIQAPI.Accesses.AddCylinderToLOAL(CLIQAPIPDPort.Key, dynamicKey.IDSystem,
                                    lOALListItem.Cylinder.CLIQFCode, cliqGroupToWrite, cliquidToWrite);
                            } else {
                                CLIQAPI.Accesses.AddCylinderToLOAL_ShortSID(CLIQAPIPDPort.Key, dynamicKey.IDSystem,
                                    lOALListItem.Cylinder.CLIQFCode, cliqGroupToWrite, cliquidToWrite);
                            }
                            /// Create Events for Dynamic Key
                            eventActions.GenerateDynamicKeyAccessChangeEvent(dynamicKey, DateTime.Now, 
                                ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, lOALListItem.Cylinder.ID, 
                                lOALListItem.CylinderSide, EventAccessChangeType.SettingAccessProgrammed);
                        }
                    }
                    // From here on the key holds its new list, so the catch block knows job
                    // cleanup must still run.
                    loalWritten = true;
                    if (!deltaLoal) {
                        _progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ApplyDKChanges, true, true);
                        _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ApplyDKChanges, LanguageManager[1369773], ""); // "A finalizar alterações...");
                    }
                    // Job cleanup and the Plus/Minus to ON/OFF conversion run only after a
                    // successful write; its result guards against running it twice on failure.
                    canResetJobsElementStatus = deleteJobsFromKey(dynamicKey, deltaLoal);
                    /// Add param to notify cliqmgr that the changes were applied
                    ParameterManager.AddParameter(new ChangesAppliedToDynamicKeyParameter());
                    // The key entity is saved after cleanup, including the job status set on it in
                    // memory.
                    ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateEntity(dynamicKey);
                    if (!deltaLoal) {
                        _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ApplyDKChanges);
                    }
                } catch(Exception ex) {
                    // Job cleanup and the conversion of pending accesses also run after a failure
                    // once the key holds its new list, unless they already ran; a failure before
                    // that leaves the accesses pending.
                    if (loalWritten && !canResetJobsElementStatus) {
                        bool result = deleteJobsFromKey(dynamicKey, deltaLoal);
                    }
                    // The error is shown and logged but not rethrown, so the public wrapper sees
                    // no exception and returns false because the success parameter was never
                    // added.
                    MessageDialogManager.ShowError(LanguageManager[1324225]); // "Ocorreu um erro ao processar o pedido na Chave.\n Qualquer alterações aplicadas, serão anuladas. \nTente novamente.");
                    LogManager.LogException(ex);
                    if (!deltaLoal) {
                        _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ApplyDKChanges);
                    }
                } finally {
                    // Runs on every exit, so the progress view is closed even after early returns.
                    if (!deltaLoal) {
                        _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ApplyDKChanges);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a delta update is possible. The key firmware must be above 16.3. The
        /// key's current list CRC must equal the CRC of the list as it was before the changes.
        /// Removals must be fewer than 90% of the key's LOAL count. Despite its name, addLoalList
        /// is the full final list.
        /// </summary>
        public bool CanUseDelta(ElectronicKey dynamicKey, 
            System.Collections.ObjectModel.ObservableCollection<LOALListItem> addLoalList, 
            List<LOALListItem> addDeltaLoalList, List<LOALListItem> removeDeltaLoalList) {
            // For example, 16.4 and 17.0 qualify, while 16.3 and 15.9 always give a full rewrite.
            if (dynamicKey.FirmwareVersion.Major > 16 ||
                (dynamicKey.FirmwareVersion.Major == 16 && dynamicKey.FirmwareVersion.Minor > 3)) {
                // Rebuilds the pre-change list: the final list, minus the pending additions
                // matched by cylinder ID and side, plus the pending removals.
                List<LOALListItem> addLoalSorted = new List<LOALListItem>(addLoalList);
                foreach(LOALListItem item in addDeltaLoalList) {
                    bool bDel = addLoalSorted.Remove(addLoalSorted.ToList().Find(c2 => (c2.Cylinder.ID == item.Cylinder.ID)
                        && c2.CylinderSide == item.CylinderSide));
                }
                foreach(LOALListItem itemRemove in removeDeltaLoalList) {
                    addLoalSorted.Add(itemRemove);
                }
                // Sorted by group only, the same order the key's CRC is compared against elsewhere
                // in this class.
                addLoalSorted = addLoalSorted.OrderBy(x => x.Cylinder.CLIQGroupA == 0 ? x.Cylinder.CLIQGroupB : x.Cylinder.CLIQGroupA).ToList();
                /// Check compute delta with checksum
                if (CLIQAPI.Accesses.DeltaLOALCRC(CLIQAPIPDPort.Key, computeLOALChecksum(addLoalSorted)) != 0) {
                    return false;
                }
                /// Use delta only if the removed accesses are
                /// fewer than 90% of the entries read from the key's LOAL
                ushort residualNumberOfCylinders = ReadLOALCount();
                // For example, with a count of 20 the limit is 18: 17 removals allow a delta, 18
                // do not.
                if (removeDeltaLoalList.Count < residualNumberOfCylinders * 0.9) {
                    return true;
                }
                return false;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Counts entries by reading the key's LOAL from position 1 upward until a read throws. It
        /// returns the first position that failed, so reads succeeding at positions 1 to 5 give 6.
        /// An exception is the only way out of the loop.
        /// </summary>
        public ushort ReadLOALCount() {
            ushort positionLast = 1;
            while (true) {
                try {
                    CLIQAPIListInformation localCliqApiList = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadLOAL(CLIQAPIPDPort.Key, positionLast);
                    positionLast++;
                } catch (Exception) {
                    break;
                }
            }
            return positionLast;
        }

        /// <summary>
        /// Computes the 16-bit CRC the key compares against for a list of entries. Each entry adds
        /// its UID and then its group as 16-bit values in the platform byte order (little-endian on
        /// common .NET hosts). Side A uses the A fields and every other side uses B. Entry order
        /// changes the result, so callers sort the list first.
        /// </summary>
        private static ushort computeLOALChecksum(List<LOALListItem> addLoalSorted) {
            List<byte> checksumData = new List<byte>();
            foreach(LOALListItem localWithAccessItem in addLoalSorted) {
                if (localWithAccessItem.CylinderSide == LockchartAccessSide.A) {
                    // Values are cut to 16 bits by the short cast before their bytes are taken.
                    checksumData.AddRange(BitConverter.GetBytes((short)localWithAccessItem.Cylinder.CLIQUIDA));
                    checksumData.AddRange(BitConverter.GetBytes((short)localWithAccessItem.Cylinder.CLIQGroupA));
                } else {
                    checksumData.AddRange(BitConverter.GetBytes((short)localWithAccessItem.Cylinder.CLIQUIDB));
                    checksumData.AddRange(BitConverter.GetBytes((short)localWithAccessItem.Cylinder.CLIQGroupB));
                }
            }
            // CRC-16 with polynomial 0x1021, initial value 0xFFFF, most significant bit first and
            // no final XOR (the CCITT-FALSE form); an empty list returns 0xFFFF.
            const ushort polynomial = 0x1021;
            ushort crc = 0xFFFF;
            foreach (byte data in checksumData) {
                // Each byte is folded into the high byte, then shifted out bit by bit over eight
                // rounds.
                crc ^= (ushort)(data << 8);
                for (int i = 0; i < 8; i++) {
                    if ((crc & 0x8000) != 0) {
                        crc = (ushort)((crc << 1) ^ polynomial);
                    } else {
                        crc <<= 1;
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Fills a rectangle of lockchart cells, with columns as cylinders and rows as key lines,
        /// electronic keys, key groups or C-keys, using the requested access types. The selection
        /// parameter must already exist. Each cell is filtered by element kind, status, creation
        /// mode, permission and current access before its transition runs. Cells the user lacks
        /// permission for are skipped and raise one warning at the end.
        /// </summary>
        private void autofillAccesses() {
            LockchartAutoFillAccessesResultParameter lockAutofillResult = ParameterManager.GetParameter<LockchartAutoFillAccessesResultParameter>();
            int initialXPoint = lockAutofillResult.InitialXPoint;
            int initialYPoint = lockAutofillResult.InitialYPoint;
            int finalXPoint = lockAutofillResult.FinalXPoint;
            int finalYPoint = lockAutofillResult.FinalYPoint;
            ObservableCollection<object> horizontalItems = lockAutofillResult.HorizontalItems;
            ObservableCollection<object> verticalItems = lockAutofillResult.VerticalItems;
            bool editModeDynamicKeys = lockAutofillResult.IsEditModeDynamicKeys;
            AccessType simpleAccessType = lockAutofillResult.SimpleAccessType;
            AccessType doubleAccessAType = lockAutofillResult.DoubleAccessAType;
            AccessType doubleAccessBType = lockAutofillResult.DoubleAccessBType;
            bool flip = lockAutofillResult.Flipped;
            // When the grid is flipped, items and coordinates swap axes, so horizontal always
            // means cylinders here.
            if (flip) {
                horizontalItems = lockAutofillResult.VerticalItems;
                verticalItems = lockAutofillResult.HorizontalItems;
                initialXPoint = lockAutofillResult.InitialYPoint;
                initialYPoint = lockAutofillResult.InitialXPoint;
                finalXPoint = lockAutofillResult.FinalYPoint;
                finalYPoint = lockAutofillResult.FinalXPoint;
            }

            bool canShowWarning = false;

            // Inclusive bounds: X from 2 to 4 and Y from 0 to 1 give 3 × 2 = 6 operations for the
            // progress bar.
            int maxOperations = (finalXPoint + 1 - initialXPoint) * (finalYPoint + 1 - initialYPoint);
            int currentOperations = 0;
            string intermediateText = "";
            IAccessesService accessService = ServiceLocator.Current.GetService<IAccessesService>();
            try {
                _progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.AutofillChangingAccesses, true, false);
                _progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.AutofillChangingAccesses, 0, maxOperations, 0);
                intermediateText = LanguageManager[1369862]; // "{0} de {1}"
                // The counter and progress advance for every cell, including ones skipped below.
                for (int i = initialXPoint; i <= finalXPoint; i++) {
                    for (int j = initialYPoint; j <= finalYPoint; j++) {
                        /// Next, for each cell, change the desired access on the Dynamic Key
                        currentOperations += 1;
                        string progressText = string.Format(intermediateText, currentOperations, maxOperations);
                        _progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.AutofillChangingAccesses,
                            progressText, 0, maxOperations, currentOperations);
                        // Group header columns are not cylinders and are skipped.
                        if (horizontalItems[i] is CylinderListItemCylinderGroupAdapter) {
                            continue;
                        }
                        Cylinder cylinder = (horizontalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder;
                        // When the rows are C-keys, cylinder status is not checked; otherwise only
                        // InStock or Installed cylinders are edited.
                        if (verticalItems.Count > 0) {
                            if (!(verticalItems[0] is CKey)) {
                                if (cylinder.Status != CylinderStatus.InStock && cylinder.Status != CylinderStatus.Installed) {
                                    continue;
                                }
                            }
                        }
                        // Key lines are handled only outside dynamic-key edit mode.
                        if (verticalItems[j] is KeyListItemKeyLineAdapter) {
                            if (editModeDynamicKeys) {
                                // Here return ends the whole fill, not just this cell; the finally
                                // block still shows any warning and closes the progress view.
                                return;
                            }
                            KeyLine keyLine = (verticalItems[j] as KeyListItemKeyLineAdapter).UnderlyingKeyLine;
                            // Only manually created cylinders and key lines go through the manual
                            // transition.
                            if (cylinder.CreationMode != CylinderCreationMode.Manually) {
                                continue;
                            }
                            if (keyLine.CreationMode != KeyCreationMode.Manually) {
                                continue;
                            }
                            AccessTypes currKeyLineAccess = accessService.GetAccessesByID(keyLine.IDSystem, 
                                AccessesKeyType.KeyLine, keyLine.ID).GetAccess(cylinder.AccessesIndex);
                            CylinderUtils cylUtils = new CylinderUtils();
                            // Plus is applied only to an empty cell and Minus only to a non-empty
                            // one; any other cell is skipped.
                            if (cylUtils.IsSingleElectronic(cylinder)) {
                                if (simpleAccessType == AccessType.Plus) {
                                    if (!currKeyLineAccess.IsEmpty()) continue;
                                }
                                if (simpleAccessType == AccessType.Minus) {
                                    if (currKeyLineAccess.IsEmpty()) continue;
                                }
                            }
                            // For double cylinders all four A/B requests are tested against the
                            // same key-line access value.
                            if (cylUtils.IsDoubleElectronic(cylinder)) {
                                if (doubleAccessAType == AccessType.Plus) {
                                    if (!currKeyLineAccess.IsEmpty()) continue;
                                }
                                if (doubleAccessAType == AccessType.Minus) {
                                    if (currKeyLineAccess.IsEmpty()) continue;
                                }
                                if (doubleAccessBType == AccessType.Plus) {
                                    if (!currKeyLineAccess.IsEmpty()) continue;
                                }
                                if (doubleAccessBType == AccessType.Minus) {
                                    if (currKeyLineAccess.IsEmpty()) continue;
                                }
                            }
                            // Mechanical cylinders are also skipped when no access type is
                            // requested.
                            if (cylUtils.IsMechanical(cylinder)) {
                                if (simpleAccessType == AccessType.Plus) {
                                    if (!currKeyLineAccess.IsEmpty()) continue;
                                }
                                if (simpleAccessType == AccessType.Minus) {
                                    if (currKeyLineAccess.IsEmpty()) continue;
                                }
                                // Nothing can change in a Mechanical Cylinder
                                if (simpleAccessType == AccessType.None) {
                                    continue;
                                }
                            }
                            // Runs the manual transition for every cell that passed these checks.
                            autofillAccessesDK_ModeManually(keyLine, cylinder);
                        }
                        // Electronic key rows: only InStock or HandedOut keys are edited.
                        if (verticalItems[j] is KeyListItemElectronicKeyAdapter) {
                            ElectronicKey dynamicKey = (verticalItems[j] as KeyListItemElectronicKeyAdapter).UnderlyingElectronicKey;
                            if (dynamicKey.Status != KeyStatus.InStock && dynamicKey.Status != KeyStatus.HandedOut) {
                                continue;
                            }

                            // Accesses are looked up under the current system's ID.
                            var DKAccesses = accessService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, 
                                AccessesKeyType.ElectronicKey, dynamicKey.ID);
                            AccessTypes DKAccessType = DKAccesses.GetAccess(cylinder.AccessesIndex);
                            CylinderUtils cylUtils = new CylinderUtils();
                            // SINGLE
                            if (cylUtils.IsSingleElectronic(cylinder)) {
                                // The side comes from the cylinder type; a permission refusal only
                                // flags the warning and the cell stays unchanged.
                                LockchartAccessSide accessSide = getCylinderSideForCylinderType(cylinder);
                                // The C-key permission check runs first; the access check and
                                // transition run only if it passes.
                                if (!autofillCheckHasPermissionSetACylinderPermissions(
                                    ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, 
                                    cylinder, accessSide, true)) {
                                    canShowWarning = true;
                                } else if (autofillCheckSameElectronicAccess(editModeDynamicKeys, true, 
                                    DKAccesses, accessSide, DKAccessType, 
                                    simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeJobKey(editModeDynamicKeys, dynamicKey, cylinder, accessSide, ref canShowWarning);
                                }
                            }
                            // DOUBLE
                            if (cylUtils.IsDoubleElectronic(cylinder)) {
                                // Each side of a double cylinder is checked and changed on its
                                // own, so one side can change while the other is refused.
                                if (!autofillCheckHasPermissionSetACylinderPermissions(
                                    ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, 
                                    cylinder, LockchartAccessSide.A, true)) {
                                    canShowWarning = true;
                                } else if (autofillCheckSameElectronicAccess(editModeDynamicKeys, false,
                                    DKAccesses, LockchartAccessSide.A, DKAccessType, 
                                    simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeJobKey(editModeDynamicKeys, dynamicKey, cylinder, LockchartAccessSide.A, ref canShowWarning);
                                }
                                if (!autofillCheckHasPermissionSetACylinderPermissions(
                                    ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, 
                                    cylinder, LockchartAccessSide.B, true)) {
                                    canShowWarning = true;
                                } else if (autofillCheckSameElectronicAccess(editModeDynamicKeys, false, 
                                    DKAccesses, LockchartAccessSide.B, DKAccessType, 
                                    simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeJobKey(editModeDynamicKeys, dynamicKey, cylinder, LockchartAccessSide.B, ref canShowWarning);
                                }
                            }
                        }
                        // Key group rows follow the same permission and access rules as electronic
                        // keys, using the key-group transition.
                        if (verticalItems[j] is KeyListItemKeyGroupAdapter) {
                            KeyGroup keyGroup = (verticalItems[j] as KeyListItemKeyGroupAdapter).UnderlyingKeyGroup;

                            var keyGroupAccesses = accessService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, 
                                AccessesKeyType.KeyGroup, keyGroup.ID);
                            AccessTypes keyGroupAccessType = keyGroupAccesses.GetAccess(cylinder.AccessesIndex);
                            CylinderUtils cylUtils = new CylinderUtils();
                            // SINGLE
                            if (cylUtils.IsSingleElectronic(cylinder)) {
                                LockchartAccessSide accessSide = getCylinderSideForCylinderType(cylinder);
                                if (!autofillCheckHasPermissionSetACylinderPermissions(
                                    ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, 
                                    cylinder, accessSide, true)) {
                                    canShowWarning = true;
                                } else if (autofillCheckSameElectronicAccess(editModeDynamicKeys, true, keyGroupAccesses, accessSide, 
                                    keyGroupAccessType, simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeKeyGroup(keyGroup, cylinder, accessSide, ref canShowWarning);
                                }
                            }
                            // DOUBLE
                            if (cylUtils.IsDoubleElectronic(cylinder)) {
                                if (!autofillCheckHasPermissionSetACylinderPermissions(
                                    ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, true)) {
                                    canShowWarning = true;
                                } else if (autofillCheckSameElectronicAccess(editModeDynamicKeys, false, keyGroupAccesses, LockchartAccessSide.A, 
                                    keyGroupAccessType, simpleAccessType,  doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeKeyGroup(keyGroup, cylinder, LockchartAccessSide.A, ref canShowWarning);
                                }
                                if (!autofillCheckHasPermissionSetACylinderPermissions(
                                    ElvoTor.Context.ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, true)) {
                                    canShowWarning = true;
                                } else if (autofillCheckSameElectronicAccess(editModeDynamicKeys, false, keyGroupAccesses, LockchartAccessSide.B, 
                                    keyGroupAccessType, simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeKeyGroup(keyGroup, cylinder, LockchartAccessSide.B, ref canShowWarning);
                                }
                            }
                        }
                        // C-key rows skip the permission check and go straight to the access check
                        // and C-key transition.
                        if (verticalItems[j] is CKey) {
                            CKey cKey = verticalItems[j] as CKey;
                            var cKeyAccesses = accessService.GetAccessesByID(ProgramContext.Current.System.CurrentSystem.ID, AccessesKeyType.CKey, cKey.ID);
                            AccessTypes cKeyAccessType = cKeyAccesses.GetAccess(cylinder.AccessesIndex);
                            CylinderUtils cylUtils = new CylinderUtils();
                            // SINGLE
                            if (cylUtils.IsSingleElectronic(cylinder)) {
                                LockchartAccessSide accessSide = getCylinderSideForCylinderType(cylinder);
                                // simpleMode is true for single-electronic cylinders, false for
                                // the A and B sides of double ones.
                                if (autofillCheckSameElectronicAccess(editModeDynamicKeys, true, cKeyAccesses, accessSide, 
                                    cKeyAccessType, simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeCKeyJob(cKey, cylinder, accessSide);
                                }
                            }
                            // DOUBLE
                            if (cylUtils.IsDoubleElectronic(cylinder)) {
                                if (autofillCheckSameElectronicAccess(editModeDynamicKeys, false, cKeyAccesses, LockchartAccessSide.A, 
                                    cKeyAccessType, simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeCKeyJob(cKey, cylinder, LockchartAccessSide.A);
                                }
                                if (autofillCheckSameElectronicAccess(editModeDynamicKeys, false, cKeyAccesses, LockchartAccessSide.B,
                                    cKeyAccessType, simpleAccessType, doubleAccessAType, doubleAccessBType)) {
                                    autofillAccessesDK_ModeCKeyJob(cKey, cylinder, LockchartAccessSide.B);
                                }
                            }
                        }
                    }
                }
            } catch(Exception ex) {
                // Errors are handed to the progress view instead of being rethrown from this task.
                _progressViewActions.ThrowProgressException(ViewProgressTaskIDs.AutofillAddDynamicKeyAccesses, ex);
            } finally {
                // Shown once after the loop, whether the fill finished, returned early or failed.
                if (canShowWarning) {
                    MessageDialogManager.ShowInformation(LanguageManager[1369925]); // "Foram escolhidos acessos sobre cilindros onde não tem permissões para alterar. Só foram alterados os cilindros que tem permissões."
                }
                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.AutofillChangingAccesses);
            }
        }

        /// <summary>
        /// Returns whether the current C-key may change this cylinder side. Support login and
        /// master C-keys always may. Otherwise a side whose C-key access is CKeyOFF is refused.
        /// Unless maybeLater is true, that refusal also shows a message.
        /// </summary>
        private bool autofillCheckHasPermissionSetACylinderPermissions(CKey cKey, Cylinder cylinder, LockchartAccessSide side, bool maybeLater = false) {
            if (ProgramContext.Current.LoginMode == Types.Login.LoginMode.Support) {
                return true;
            }
            if (cKey.Type == CKeyType.Master) {
                return true;
            }
            // Permission is read from the authenticated C-key's own access record at this
            // cylinder's index and side.
            if (ElvoTor.Context.ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == AccessType.CKeyOFF) {
                if (!maybeLater) {
                    // Autofill passes maybeLater true, so it collects one summary warning instead
                    // of a dialog per cell.
                    MessageDialogManager.ShowInformation(LanguageManager[75357]); // "O C-Cilindro atual não tem permissões para alterar o cilindro escolhido, como tal, este não é possível editar."
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// After the key has its new list: collects controller jobs to cancel, deletes the key's
        /// access jobs, resets its job status and turns pending accesses into settled ones. The
        /// database work runs in a single transaction scope. Returns true on success and false on
        /// any exception. When silentMode is false, settling some Plus accesses adds
        /// LockchartPinkAccessCreated for the caller.
        /// </summary>
        private bool deleteJobsFromKey(ElectronicKey dynamicKey, bool silentMode) {
            try {
                IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>(); 
                IElectronicKeysService dynamicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                // Track jobs to delete from controller
                List<int> jobIDsToDeleteFromController = new List<int>();
                // Database changes are grouped in a transaction scope that is completed only after
                // every cylinder has been updated; an exception exits before Complete.
                using (var transactionScope = DatabaseManager.GenerateTransactionScope()) {
                    // Only sent-to-controller Authorizations jobs with reason
                    // SetCylinderPermissions are queued for controller deletion.
                    if (dynamicKeyJobsService.AreThereJobsInControllerForDynamicKey(dynamicKey.IDSystem, dynamicKey.ID, 
                            new JobType[] { JobType.Authorizations })) {
                        var jobs = dynamicKeyJobsService.GetDynamicKeyJobsByDynamicKey(dynamicKey);
                        int jobsCount = jobs.Count();
                        for (int j = 0; j < jobsCount; j++) {
                            Job job = jobs[j];
                            if (job.Status == JobStatus.SentToController) {
                                if (job.Type == JobType.Authorizations) {
                                    if (job.Reason == JobReason.SetCylinderPermissions) {
                                        jobIDsToDeleteFromController.Add(job.ID);
                                    }
                                }
                            }
                        }
                    }
                    // Access jobs are deleted in the database whether or not any were queued for
                    // the controller.
                    dynamicKeyJobsService.DeleteAccessesJobsByDynamicKey(dynamicKey.IDSystem, dynamicKey.ID);
                    // None is stored first; the status set below is placed on the object only
                    // after that save.
                    dynamicKey.JobElementStatus = JobElementStatus.None;
                    dynamicKeysService.UpdateElectronicKey(dynamicKey);
                    // The key currently open in the lockchart editor is marked CurrentKey on the
                    // object.
                    if (ProgramContext.Current.Lockchart.KeyBeingEdited != null) {
                        if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == dynamicKey.ID) {
                            dynamicKey.JobElementStatus = JobElementStatus.CurrentKey;
                        } else {
                            dynamicKey.JobElementStatus = JobElementStatus.None;
                        }
                    } else {
                        dynamicKey.JobElementStatus = JobElementStatus.None;
                    }
                    var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                    var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                    var dynamicKeyAccesses = accessesService.GetAccessesByID(dynamicKey.IDSystem, AccessesKeyType.ElectronicKey, dynamicKey.ID);
                    var cylinders = cylindersService.GetCylindersBySystem(dynamicKey.IDSystem);
                    int cylCount = cylinders.Count;
                    // Both sides of every cylinder in the system are rewritten; states that are
                    // not Plus_* or Minus_* stay unchanged.
                    for (int i = 0; i < cylCount; i++) {
                        Cylinder cylinder = cylinders[i];
                        AccessTypes newAccesses = dynamicKeyAccesses.GetAccess(cylinder.AccessesIndex);
                        for (int j = 1; j <= 2; j++) {
                            AccessType accessType = newAccesses.A;
                            if (j == 2) {
                                accessType = newAccesses.B;
                            }
                            // Pending states settle into their final ones: Plus_X becomes ON_X and
                            // Minus_X becomes OFF_X. For example, Minus_Plus becomes OFF_Plus.
                            switch(accessType) {
                                case AccessType.Plus_ON:
                                    accessType = AccessType.ON_ON;
                                    break;
                                case AccessType.Plus_OFF:
                                    accessType = AccessType.ON_OFF;
                                    // Plus_OFF, Plus_Plus and Plus_Minus also flag
                                    // LockchartPinkAccessCreated unless silent; Plus_ON does not.
                                    if (!silentMode) ParameterManager.AddParameter(new LockchartPinkAccessCreated());
                                    break;
                                case AccessType.Plus_Plus:
                                    accessType = AccessType.ON_Plus;
                                    if (!silentMode) ParameterManager.AddParameter(new LockchartPinkAccessCreated());
                                    break; 
                                case AccessType.Plus_Minus:
                                    accessType = AccessType.ON_Minus;
                                    if (!silentMode) ParameterManager.AddParameter(new LockchartPinkAccessCreated());
                                    break;
                                case AccessType.Minus_ON:
                                    accessType = AccessType.OFF_ON;
                                    break;
                                case AccessType.Minus_OFF:
                                    accessType = AccessType.OFF_OFF;
                                    break;
                                case AccessType.Minus_Plus:
                                    accessType = AccessType.OFF_Plus;
                                    break;
                                case AccessType.Minus_Minus:
                                    accessType = AccessType.OFF_Minus;
                                    break;
                            }

                            // Only the side being processed is replaced before writing back to the
                            // in-memory record.
                            if (j == 1) newAccesses.A = accessType;
                            if (j == 2) newAccesses.B = accessType;
                            dynamicKeyAccesses.SetAccess(cylinder.AccessesIndex, newAccesses);
                        }
                        // Persisted once per cylinder after both sides are set.
                        accessesService.UpdateAccesses(dynamicKeyAccesses);
                    }
                    // Completed only after every cylinder has been updated.
                    transactionScope.Complete();
                }
                // Delete jobs from controller (outside of DB transaction to avoid blocking)
                if (jobIDsToDeleteFromController.Count > 0) {
                    // Controller deletion runs after the database scope and only when jobs were
                    // queued.
                    var controllerActions = ServiceLocator.Current.GetService<IControllerActions>();
                    Task<List<int>> deleteTask = controllerActions.DeleteJobsFromControllerAsync(jobIDsToDeleteFromController);
                    // Don't await - this is fire and forget, but the Task is created and managed properly
                }
                ///Send Message
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));
                // The status change message is sent only on this success path.
                return true;
            } catch {
                // Any failure, including one from the controller call setup or messaging, is
                // reported only as false.
                return false;
            }
        }

        #endregion

    }

}
