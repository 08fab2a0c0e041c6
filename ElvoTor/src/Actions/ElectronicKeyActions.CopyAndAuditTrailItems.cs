/*
 * Copies one electronic key's accesses and validity onto another key, records access-change events
 * for dynamic keys, and reads a key's audit trail into the database. Access copying walks the
 * cylinders of the original key's system, passes each eligible side's original and current access
 * through a transition object, writes the result into the target key's access set, and saves that
 * set once at the end. Reading the audit trail pulls events from the key through the CLIQ API with
 * a cancel callback, converts them with GetKeyAuditTrailItems and GetKeyAuditTrailItem, and
 * replaces the stored trail inside one transaction. For ordinary keys, validity copying writes the
 * validity to the key through the CLIQ API. For dynamic keys, it updates the object and creates a
 * validity job only when none exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Transactions;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Validity;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Utils.Lockchart;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Acciones sobre llaves electrónicas
    /// </summary>
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
        /// <summary>
        /// Genera un evento de cambio de acceso de una llave dinámica en un cilindro
        /// </summary>
        /// <param name="electronicKey">Llave dinámica</param>
        /// <param name="cylinder">Cilindro</param>
        /// <param name="lockchartAccessSide">Lado de acceso de lock-chart</param>
        /// <param name="accessTypeA">Acceso antiguo de lado A</param>
        /// <param name="accessTypeB">Acceso antiguo de lado B</param>
        /// <param name="newAccessType">Acceso nuevo</param>
        private void AddDynamicKeyChangeEvent(ElectronicKey electronicKey, Cylinder cylinder,
            LockchartAccessSide lockchartAccessSide, AccessType accessTypeA, AccessType accessTypeB, AccessType newAccessType)
        {
            // If the target's current access already equals the new one, nothing changes on this
            // side, so no event is raised.
            if (accessTypeB == newAccessType) return;
            // Events are only generated for dynamic keys; other device types return here.
            if (electronicKey.DeviceType != KeyDeviceType.DynamicKey) return;

            IEventActions eventActions =
                ServiceLocator.Current.GetService<IEventActions>();

            // Only the part of each access name before the underscore decides the event. A new
            // access starting with Plus or Minus matches no case and raises nothing. The same
            // holds when the original and new access start with the same state, for example ON_ON
            // to ON_OFF.
            switch (newAccessType)
            {
                case AccessType.ON_OFF:
                case AccessType.ON_ON:
                case AccessType.ON_Minus:
                case AccessType.ON_Plus:
                    // The new access grants (ON_*), so the event depends on what the original side
                    // had: OFF or Plus means access must now be set, and Minus means a pending
                    // removal is cancelled.
                    switch (accessTypeA)
                    {
                        case AccessType.OFF_OFF:
                        case AccessType.OFF_ON:
                        case AccessType.OFF_Minus:
                        case AccessType.OFF_Plus:
                        case AccessType.Plus_OFF:
                        case AccessType.Plus_ON:
                        case AccessType.Plus_Minus:
                        case AccessType.Plus_Plus:
                            eventActions.GenerateDynamicKeyAccessChangeEvent(
                                electronicKey,
                                DateTime.Now,
                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                cylinder.ID,
                                lockchartAccessSide,
                                EventAccessChangeType.SettingAccessRequired);
                            break;
                        // Example: with accessTypeA Minus_ON, accessTypeB OFF_OFF and
                        // newAccessType ON_OFF, the early returns pass, this branch is taken and
                        // the event type is RemoveAccessCancelled.
                        case AccessType.Minus_OFF:
                        case AccessType.Minus_ON:
                        case AccessType.Minus_Minus:
                        case AccessType.Minus_Plus:
                            eventActions.GenerateDynamicKeyAccessChangeEvent(
                                electronicKey,
                                DateTime.Now,
                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                cylinder.ID,
                                lockchartAccessSide,
                                EventAccessChangeType.RemoveAccessCancelled);
                            break;
                    }
                    break;
                // The new access denies (OFF_*). An original ON or Minus means access must be
                // removed, while an original Plus means a pending grant is cancelled.
                case AccessType.OFF_OFF:
                case AccessType.OFF_ON:
                case AccessType.OFF_Minus:
                case AccessType.OFF_Plus:
                    switch (accessTypeA)
                    {
                        case AccessType.ON_OFF:
                        case AccessType.ON_ON:
                        case AccessType.ON_Minus:
                        case AccessType.ON_Plus:
                        case AccessType.Minus_OFF:
                        case AccessType.Minus_ON:
                        case AccessType.Minus_Minus:
                        case AccessType.Minus_Plus:
                            eventActions.GenerateDynamicKeyAccessChangeEvent(
                                electronicKey,
                                DateTime.Now,
                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                cylinder.ID,
                                lockchartAccessSide,
                                EventAccessChangeType.RemoveAccessRequired);
                            break;
                        case AccessType.Plus_OFF:
                        case AccessType.Plus_ON:
                        case AccessType.Plus_Minus:
                        case AccessType.Plus_Plus:
                            eventActions.GenerateDynamicKeyAccessChangeEvent(
                                electronicKey,
                                DateTime.Now,
                                ProgramContext.Current.Authentication.AuthenticatedCKey,
                                cylinder.ID,
                                lockchartAccessSide,
                                EventAccessChangeType.SettingAccessCancelled);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Copia los accesos de una llave electrónica en otra
        /// </summary>
        /// <param name="electronicKeyOriginal">Llave electrónica original</param>
        /// <param name="electronicKeyNew">Llave activada de la copia</param>
        private void CopySingleElectronicKeyAccessesInElectronicKey(ElectronicKey electronicKeyOriginal, ElectronicKey electronicKeyNew)
        {
            // Para cada cilindro de la llave especificada como original
            CylinderUtils cylinderUtils = new CylinderUtils();
            // All services come from the global ServiceLocator, so this method depends on it being
            // configured before the copy runs.
            ICylindersService cylindersService =
                ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService accessesService =
                ServiceLocator.Current.GetService<IAccessesService>();

            // The cylinders are taken from the original key's system. The target's accesses are
            // loaded with the target's own IDSystem.
            ObservableCollection<Cylinder> cylinders =
                cylindersService.GetCylindersBySystem(electronicKeyOriginal.IDSystem);
            // Both access sets are indexed by each cylinder's AccessesIndex. Only accessesNew is
            // modified and saved, and the original's set is read only.
            Accesses accessesOriginal =
                accessesService.GetAccessesByID(electronicKeyOriginal.IDSystem, AccessesKeyType.ElectronicKey, electronicKeyOriginal.ID);
            Accesses accessesNew =
                accessesService.GetAccessesByID(electronicKeyNew.IDSystem, AccessesKeyType.ElectronicKey, electronicKeyNew.ID);

            // One transition object is shared by every cylinder and side in this loop.
            LockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs
                lockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs =
                    new LockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs();

            int cylindersCount = cylinders.Count;
            // The count is read once before the loop. Adding or removing cylinders in the
            // collection during the loop would not be reflected.
            for (int a = 0; a < cylindersCount; a++)
            {
                Cylinder cylinder = cylinders[a];

                // Obtener el acceso de la copia en el gIndex del cilindro en el diccionario de accesos
                AccessTypes accessesOriginalAccessTypes = accessesOriginal.GetAccess(cylinder.AccessesIndex);
                // The target's value at the same index is the current access that Transition is
                // asked to move away from.
                AccessTypes accessesNewAccessTypes = accessesNew.GetAccess(cylinder.AccessesIndex);

                // These two locals start as side A values and are overwritten with side B values
                // inside the double-cylinder loop.
                AccessType accessTypeA = accessesOriginalAccessTypes.A;
                AccessType accessTypeB = accessesNewAccessTypes.A;

                // A single cylinder has only side A. Its side B values are never read.
                if (cylinderUtils.IsSingle(cylinder))
                {
                    // A side is only updated when it is in Functional programming mode and has
                    // both a non-zero CLIQ group and a non-zero UID. Otherwise the target keeps
                    // its current access for that side.
                    if (cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    {
                        if (cylinder.CLIQGroupA != 0)
                        {
                            if (cylinder.CLIQUIDA != 0)
                            {
                                // Transition gets the original access, the target's current
                                // access, the cylinder, the target key and the side, and returns
                                // the access to store for the target.
                                AccessType newWroteCKeyAccessTypeA =
                                    lockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs.Transition(accessTypeA, accessTypeB, cylinder, electronicKeyNew, LockchartAccessSide.A);

                                accessesNew.SetAccessA(cylinder.AccessesIndex, newWroteCKeyAccessTypeA);
                            }

                        }
                    }
                }
                else
                {
                    // Doble
                    for (int b = 1; b <= 2; b++)
                    {

                        // The loop handles side A on pass 1 and side B on pass 2. A continue skips
                        // only the current side, so side B is still checked when side A is not
                        // eligible.
                        if (b == 1)
                        {
                            if (cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional) continue;
                            if (cylinder.CLIQGroupA == 0) continue;
                            if (cylinder.CLIQUIDA == 0) continue;

                            AccessType newWroteCKeyAccessTypeA =
                                lockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs.Transition(accessTypeA, accessTypeB, cylinder, electronicKeyNew, LockchartAccessSide.A);

                            accessesNew.SetAccessA(cylinder.AccessesIndex, newWroteCKeyAccessTypeA);
                        }
                        else if (b == 2)
                        {
                            // Lado B
                            accessTypeA = accessesOriginalAccessTypes.B;
                            // Side B values are loaded before the eligibility checks. A skipped
                            // side B only leaves these locals changed, and they are not used after
                            // this pass.
                            accessTypeB = accessesNewAccessTypes.B;

                            // Side B uses the same three eligibility rules as side A, but checks
                            // the B fields of the cylinder.
                            if (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional) continue;
                            if (cylinder.CLIQGroupB == 0) continue;
                            if (cylinder.CLIQUIDB == 0) continue;

                            AccessType newWroteCKeyAccessTypeB =
                                lockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs.Transition(accessTypeA, accessTypeB, cylinder, electronicKeyNew, LockchartAccessSide.B);

                            accessesNew.SetAccessB(cylinder.AccessesIndex, newWroteCKeyAccessTypeB);
                        }
                    }
                }

            }

            // All changes are saved in one update after the loop, so an exception during the loop
            // leaves the stored accesses untouched.
            accessesService.UpdateAccesses(accessesNew);
        }

        /// <summary>
        /// Lee la trazabilidad de una llave electrónica
        /// </summary>
        private void ReadAuditTrail(ElectronicKey electronicKey, AuditTrailFilterInformation auditTrailFilter)
        {
            IAuditTrailKeysService auditTrailKeysService =
                ServiceLocator.Current.GetService<IAuditTrailKeysService>();

            IElectronicKeysService electronicKeysService =
                ServiceLocator.Current.GetService<IElectronicKeysService>();

            // StartSavingAuditTrailsMessage is always paired with FinishSavingAuditTrailsMessage
            // in finally, even when the method returns early or fails.
            try
            {
                MessageManager.Process(
                    new StartSavingAuditTrailsMessage()
                    {

                    });

                // Mostrar ventana de progreso
                ProgressViewActions.SetProgressViewBarMode(
                    ViewProgressTaskIDs.ReadKeyAuditTrail, true, true);

                // Leer trazabilidad de llave electrónica
                List<CLIQAPIAuditTrailEventInformation> auditTrailEvents =
                    CLIQAPI.AuditTrails.ReadKeyAuditTrail(CLIQAPIPDPort.Key,
                        auditTrailFilter, () =>
                        {
                            // The API calls this callback during the read. Returning true asks it
                            // to stop when the user has pressed cancel in the progress view.
                            if (ProgressViewActions.IsCancelRequested(ViewProgressTaskIDs.ReadKeyAuditTrail))
                            {
                                return true;
                            }

                            return false;
                        });

                // Si se ha cancelado, salir
                if (auditTrailEvents == null)
                {
                    // A null result is treated as an aborted read. The cancel message is only
                    // shown when a cancel was requested, and otherwise the method returns
                    // silently.
                    if (ProgressViewActions.IsCancelRequested(ViewProgressTaskIDs.ReadKeyAuditTrail))
                    {
                        MessageDialogManager.ShowInformation(
                            LanguageManager[LanguageResourcesIDs.ReadKeyAuditTrailCancelledMessage]);
                    }

                    // Returning here still runs finally, so the finish message is sent and the
                    // progress view closes.
                    return;
                }

                // Converting all events before the transaction keeps lookups for devices outside
                // the write phase.
                List<KeyAuditTrailItem> keyAuditTrailItems =
                    GetKeyAuditTrailItems(electronicKey, auditTrailEvents);

                // The progress bar switches to a determinate range from 1 to the number of items.
                // For example, 5 items give a range of 1 to 5, starting at 0.
                int auditTrailEventsCount = keyAuditTrailItems.Count;
                ProgressViewActions.SetProgressViewBarMode(
                    ViewProgressTaskIDs.ReadKeyAuditTrail, true, false);
                ProgressViewActions.SetProgressViewProgressBarData(
                    ViewProgressTaskIDs.ReadKeyAuditTrail, 1, auditTrailEventsCount, 0);

                string savingAuditTrailEventProgressMessage =
                    LanguageManager[LanguageResourcesIDs.SavingAuditTrailEventProgressMessage];

                // The delete, every insert and the key update share one transaction scope. If
                // anything throws before Complete, the scope is disposed uncompleted and the
                // enlisted work is rolled back.
                using (TransactionScope transactionScope =
                    DatabaseManager.GenerateAsyncTransactionScope())
                {
                    // The key's stored trail is deleted first and then rewritten in full, so every
                    // read replaces the stored history instead of adding to it.
                    auditTrailKeysService.DeleteKeyAuditTrail(electronicKey);

                    for (int a = 0; a < auditTrailEventsCount; a++)
                    {
                        // A cancel between inserts ends the loop with an exception handled by the
                        // OperationCanceledException catch. Complete is then skipped, so the
                        // previous trail remains.
                        ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ReadKeyAuditTrail);

                        // The format gets the one-based position and the total. For example, at a
                        // = 0 with 5 items it gets "1" and "5", and the bar is set to 1.
                        ProgressViewActions.SetProgressViewTextAndProgressBarData(
                            ViewProgressTaskIDs.ReadKeyAuditTrail,
                            string.Format(savingAuditTrailEventProgressMessage, (a + 1).ToString(), auditTrailEventsCount.ToString()),
                            1, auditTrailEventsCount, a + 1);

                        // Items are stored in the order the API returned them.
                        KeyAuditTrailItem auditTrailItem =
                            auditTrailKeysService.CreateAuditTrailItem(keyAuditTrailItems[a]);
                    }

                    // Guardar fecha-hora de última lectura de trazabilidad
                    electronicKey.LastAuditTrailSavingDateTime = DateTime.Now;
                    // The read timestamp is saved in the same transaction, so it only persists if
                    // all items were stored.
                    electronicKeysService.UpdateElectronicKey(electronicKey);

                    // Complete must stay after the last write. Anything placed after it would fall
                    // outside the committed work.
                    transactionScope.Complete();
                }

                MessageDialogManager.ShowInformation(
                    LanguageManager[LanguageResourcesIDs.ReadKeyAuditTrailCompleteSuccessMessage]);

                ParameterManager.AddParameter(
                    new ReadKeyAuditTrailSuccessParameter()
                    {

                    });
            }
            catch (OperationCanceledException)
            {
                // Cancellation that arrives as an exception is reported as a cancel, not as an
                // error, and is not logged.
                MessageDialogManager.ShowInformation(
                    LanguageManager[LanguageResourcesIDs.ReadKeyAuditTrailCancelledMessage]);
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReadKeyAuditTrail);
            }
            catch (Exception Ex)
            {
                LogManager.LogException(Ex);
                MessageDialogManager.ShowError(
                    LanguageManager[LanguageResourcesIDs.ReadKeyAuditTrailErrorMessage]);
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReadKeyAuditTrail);
            }
            finally
            {
                // This runs on success, cancel, error and early return, so listeners always
                // receive the finish message.
                MessageManager.Process(
                    new FinishSavingAuditTrailsMessage()
                    {

                    });

                // Cerrar ventana de progreso
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ReadKeyAuditTrail);
            }
        }

        /// <summary>
        /// Transforma la trazabilidad leida de una llave electrónica en datos para almacenar en base de datos
        /// </summary>
        internal List<KeyAuditTrailItem> GetKeyAuditTrailItems(
            ElectronicKey electronicKey,
            List<CLIQAPIAuditTrailEventInformation> auditTrailEventsList)
        {
            // Items keep the order of the input list, one item per event. An empty input gives an
            // empty list.
            List<KeyAuditTrailItem> keyAuditTrailItems =
                new List<KeyAuditTrailItem>();
            int auditTrailEventsCount = auditTrailEventsList.Count;

            for (int a = 0; a < auditTrailEventsCount; a++)
            {
                KeyAuditTrailItem keyAuditTrailItem =
                    GetKeyAuditTrailItem(electronicKey, auditTrailEventsList[a]);

                keyAuditTrailItems.Add(keyAuditTrailItem);
            }

            return keyAuditTrailItems;
        }

        /// <summary>
        /// Transforma un dato de trazabilidad de llave electrónica en datos para almacenar en la base de datos
        /// </summary>
        private KeyAuditTrailItem GetKeyAuditTrailItem(
            ElectronicKey electronicKey, CLIQAPIAuditTrailEventInformation auditTrailEvent)
        {
            // Each branch below fills only some ID fields. The fields it does not set keep
            // whatever KeyAuditTrailItem assigns on construction.
            KeyAuditTrailItem keyAuditTrailItem = new KeyAuditTrailItem();

            // Every item belongs to the key's system, whatever device produced the event.
            keyAuditTrailItem.IDSystem = electronicKey.IDSystem;

            // Datos de dispositivo que ha realizado la operación
            if (auditTrailEvent.FCode == CLIQAPIFCode.Level3CKey)
            {
                // For a Level3CKey event the device is looked up among C-Keys by the event's group
                // and UID within the key's system.
                keyAuditTrailItem.IDCylinder = 0;

                CKey ckey =
                    CKeysService.GetCKeyByCLIQOIdentity(
                        electronicKey.IDSystem,
                        auditTrailEvent.Group,
                        auditTrailEvent.UID);

                if (ckey != null)
                {
                    keyAuditTrailItem.IDCKey = ckey.ID;
                }
                else
                {
                    // When no C-Key matches, the fixed value 100000 is stored instead of a real
                    // ID.
                    keyAuditTrailItem.IDCKey = 100000;
                }
            }
            else if (
                auditTrailEvent.FCode == CLIQAPIFCode.AAKeyAES ||
                auditTrailEvent.FCode == CLIQAPIFCode.AAKeyDES)
            {
                // AES and DES AA-key events share the fixed IDCKey value 100001, and C-Software
                // events use 100002. Neither does a lookup.
                keyAuditTrailItem.IDCylinder = 0;

                keyAuditTrailItem.IDCKey = 100001;
            }
            else if (auditTrailEvent.FCode == CLIQAPIFCode.CSoftware)
            {
                keyAuditTrailItem.IDCylinder = 0;

                keyAuditTrailItem.IDCKey = 100002;
            }
            else if (auditTrailEvent.FCode == CLIQAPIFCode.WallPD ||
                     auditTrailEvent.FCode == CLIQAPIFCode.MobilePD)
            {
                // For wall or mobile PD events, the C-Key and cylinder IDs are zeroed. IDRemotePD
                // is only set when a matching remote PD is found by group and UID.
                keyAuditTrailItem.IDCKey = 0;
                keyAuditTrailItem.IDCylinder = 0;

                RemotePD remotePD =
                    RemotePDsService.GetRemotePDByGRUID(
                        electronicKey.IDSystem,
                        auditTrailEvent.Group,
                        auditTrailEvent.UID);

                if (remotePD != null)
                {
                    keyAuditTrailItem.IDRemotePD = remotePD.ID;
                }
            }
            else
            {
                // Any other function code is treated as coming from a cylinder, found by the
                // event's group and UID. If none matches, IDCylinder is left unset.
                keyAuditTrailItem.IDCKey = 0;
                keyAuditTrailItem.IDRemotePD = 0;
                Cylinder cylinder =
                    CylindersService.GetCylinderByCLIQIdentity(
                        electronicKey.IDSystem,
                        auditTrailEvent.Group,
                        auditTrailEvent.UID);

                if (cylinder != null)
                {
                    keyAuditTrailItem.IDCylinder = cylinder.ID;
                }
            }

            // These fields are copied from every event unchanged, whatever device branch was
            // taken.
            keyAuditTrailItem.IDElectronicKey = electronicKey.ID;
            keyAuditTrailItem.DateTime = auditTrailEvent.DateTime;
            keyAuditTrailItem.Command = auditTrailEvent.Command;
            keyAuditTrailItem.CommandResult = auditTrailEvent.CommandResult;

            return keyAuditTrailItem;
        }

        /// <summary>
        /// Copiar información de llave electrónica original en la llave activada para copia
        /// </summary>
        private void CopyElectronicKeyInformation(ElectronicKey electronicKeyOriginal,
            ElectronicKey electronicKeyNew)
        {
            // This is the progress text for the electronic-key copy task. The empty second
            // argument leaves the second text blank.
            ProgressViewActions.SetProgressViewText(
                ViewProgressTaskIDs.CopyElectronicKey,
                LanguageManager[LanguageResourcesIDs.WritingElectronicKeyInformation],
                "");

            IAuthenticationActions authenticationActions =
                ServiceLocator.Current.GetService<IAuthenticationActions>();

            // The current C-Key on the system-key port must authenticate first. Any result other
            // than Authenticated stops the copy with an exception carrying the resource ID.
            if (authenticationActions.AuthenticateCurrentCKey(
                CLIQAPIPDPort.SystemKey,
                false) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                // Cancelar
                throw new Exception(LanguageResourcesIDs.ElectronicKeyNotAuthenticatedMessage);
            }

            // Autenticar la llave que va a copiar la información de la llave electrónica original
            if (authenticationActions.AuthenticateIndirect(
                CLIQAPIPDPort.Key,
                true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
            {
                // Indirect authentication of the key on the key port is required before anything
                // is written to it. A failure throws before the firmware check and the validity
                // write.
                throw new Exception(
                    LanguageResourcesIDs.ESNotAuthenticatedGenericMessage);
            }

            // Actualizar la versión del firmware, si es necesario
            IFirmwareActions firmwareActions =
                ServiceLocator.Current.GetService<IFirmwareActions>();
            // The firmware check runs on the target key before its validity is changed.
            firmwareActions.UpdateFirmwareVersionIfNeeded(electronicKeyNew);

            // The target takes the original's validity mode, dates and schedule flag. The rule
            // below may then override the mode and dates.
            electronicKeyNew.ValidityMode = electronicKeyOriginal.ValidityMode;
            electronicKeyNew.ValidityFrom = electronicKeyOriginal.ValidityFrom;
            electronicKeyNew.ValidityTo = electronicKeyOriginal.ValidityTo;
            electronicKeyNew.UseSchedule = electronicKeyOriginal.UseSchedule;

            // Example: an original set to FromTo copied onto a NormalKey target becomes Always
            // with null From and To, and the user is told. Other device types keep FromTo.
            if (electronicKeyOriginal.ValidityMode == KeyValidityMode.FromTo)
            {
                // En CLIQ Local-Manager las llaves mecánicas no pueden tener fecha de caducidad
                // Cuando es fecha de caducidad, en la copia se pondrá en modo siempre
                if (electronicKeyNew.DeviceType == KeyDeviceType.NormalKey)
                {
                    // The override only changes the target object here. The value is written to
                    // the key by the SetKeyValidity call below, and nothing in this method saves
                    // the object.
                    electronicKeyNew.ValidityMode = KeyValidityMode.Always;
                    electronicKeyNew.ValidityFrom = null;
                    electronicKeyNew.ValidityTo = null;

                    MessageDialogManager.ShowInformation(
                        LanguageManager[LanguageResourcesIDs.MechanicalKeyValidityToAlways]);
                }
            }

            // Establecer la caducidad en la llave
            ServiceLocator.Current.GetService<ICLIQAPI>().Time.SetKeyValidity(
                CLIQAPIPDPort.Key,
                electronicKeyNew.ValidityMode,
                electronicKeyNew.ValidityFrom,
                electronicKeyNew.ValidityTo);
        }

        /// <summary>
        /// Copiar información de llave electrónica original en la llave activada para copia
        /// </summary>
        private void CopyDynamicKeyInformation(ElectronicKey electronicKeyOriginal,
            ElectronicKey electronicKeyNew)
        {
            // Only one pending validity job per dynamic key is used. It is looked up with cylinder
            // 0 and no lock-chart side, so it is not tied to any cylinder.
            bool isNew = true;
            Job existingJob =
                ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(
                    electronicKeyNew.IDSystem, electronicKeyNew.ID,
                    JobType.Validity, JobReason.UpdateValidity, 0, LockchartAccessSide.None);

            if (existingJob != null)
            {
                // A job already sent to the controller cannot be changed, so the copy stops with
                // an exception before the key is modified.
                if (existingJob.Status == JobStatus.SentToController)
                {
                    throw new Exception(
                        LanguageResourcesIDs.JobSentToControllerUpdateDynamicKeyValidityErroMessage);
                }

                // An existing job that has not been sent is left in place. The validity fields
                // below are still updated, but no new job is created.
                isNew = false;
            }

            // Obtener y almacenar la caducidad original
            KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();
            IJobActions jobActions =
                ServiceLocator.Current.GetService<IJobActions>();

            // It is built before the validity fields are overwritten, so whatever it takes from
            // the key at construction reflects the key's validity before the copy.
            JobExtraDataOriginalValidity jobExtraData =
                new JobExtraDataOriginalValidity(electronicKeyNew);

            // These assignments change only the in-memory key. Nothing in this method saves the
            // key or writes to it.
            electronicKeyNew.ValidityMode = electronicKeyOriginal.ValidityMode;
            electronicKeyNew.ValidityFrom = electronicKeyOriginal.ValidityFrom;
            electronicKeyNew.ValidityTo = electronicKeyOriginal.ValidityTo;
            electronicKeyNew.UseSchedule = electronicKeyOriginal.UseSchedule;

            // A job is created only when none was found. Its serialized extra data carries the
            // information built from the key's validity before the copy.
            if (isNew)
            {
                jobActions.CreateElectronicKeyUpdateValidityJob(
                    electronicKeyNew,
                    JobType.Validity,
                    JobReason.UpdateValidity,
                    jobExtraData.Serialize());
            }
        }
    }
}
