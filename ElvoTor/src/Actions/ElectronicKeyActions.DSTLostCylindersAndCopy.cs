/*
 * Programs daylight-saving and clock data into the key in the programming device, handles
 * cylinders affected by a lost key, and copies authorizations from one key to another.
 * UpdateElectronicKeyDST checks the key in the device, writes time and DST, saves the key record
 * and logs the change, then publishes its outcome through SetParameterUpdateDSTResult.
 * SetCylindersLost and SetCylindersLostLOT go through a caller-supplied list of affected cylinder
 * sides and advance the SetElectronicKeyAsLost progress bar. The LOT variant first clears the
 * replacement key's LOT and then writes one C-key task for each side whose key-group access
 * matches the lost key's access. CopyElectronicKeyAuthorizations and CopyDynamicKeyAuthorizations
 * go through every cylinder of the source system; the dynamic variant then rebuilds the target
 * key's LOAL in the device.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Validations;
using System.Windows.Threading;
using ElvoTor.Utils.UI;
using Telerik.Windows.Controls;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.Messages;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Parameters;
using ElvoTor.Parameters.DST;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Lockchart;
using Newtonsoft.Json.Linq;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Messages;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Implementação das ações do gerenciamento de chaves eletrônicas.
    /// 
    /// Implementa as ações para visualizar, criar, editar, excluir, transgredir, cortar, recortar, substituir, recodificar e reportar chaves eletrônicas assim como a visualização de log de eventos
    /// da chave eletrônica.
    /// </summary>
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
        #region Private Methods

        /// <summary>
        /// Runs a series of checks on the key in the device's Key port: device communication, a
        /// readable identity, a NormalKey or DynamicKey F-code, the current system's MKS, an
        /// existing database record, and a DynamicKey or QuartzKey device type. Each failed check
        /// publishes a false result and returns. Every return still runs the finally block, which
        /// closes the UpdateDST progress view and shows the error text while success is false.
        /// </summary>
        private void UpdateElectronicKeyDST(DateTime? dstSummer, DateTime? dstWinter)
        {
            // Set to true only after the key record is saved and the update message is sent; the
            // finally block reads it to decide whether to show the error dialog.
            bool success = false;

            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            ILocalPDActions localPDActions = ServiceLocator.Current.GetService<ILocalPDActions>();
            ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

            // Both dates null means DST is being switched off, and that case selects the
            // deactivation error text. For example, summer null and winter set gives false, so the
            // update error text is used.
            bool deactivateDST = (!dstSummer.HasValue && !dstWinter.HasValue);

            try
            {
                #region Verificações Iniciais

                // Nothing is read from the key until device communication is set up; if setup
                // fails, the method stops here with a false result.
                if (!localPDActions.SetupLocalPDComunication(false))
                {
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                // Reads the identity of the element on the Key port; null means no usable key was
                // read, which is reported with the same generic text as a wrong key type.
                CLIQAPIElementIdentity pdIdentity = cliqApiActions.GetElementIdentity(CLIQAPIPDPort.Key);

                if (pdIdentity == null)
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKey_Info_InvalidReadedPDKeyType_GenericText]);
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                // Only keys reporting the NormalKey or DynamicKey F-code go on to the next checks.
                if (pdIdentity.FCode != CLIQAPIFCode.NormalKey && pdIdentity.FCode != CLIQAPIFCode.DynamicKey)
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKey_Info_InvalidReadedPDKeyType_GenericText]);
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                // A key from another system is rejected here, before any database lookup, by
                // comparing its MKS with the current system number.
                if (pdIdentity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKey_Info_InvalidReadedPDKeyType_WrongMKSText]);
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                // The database record is found by current system ID plus the group and UID read
                // from the device. The checks after this work on that record, not on the device
                // identity.
                ElectronicKey electronicKey = electronicKeysService.GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, pdIdentity.Group, pdIdentity.UID);

                if (electronicKey == null)
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKey_Info_InvalidReadedPDKeyType_ElectronicKeyNotExistText]);
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                // This checks the stored device type rather than the F-code. A key that passed the
                // F-code check can still be rejected if its record is neither DynamicKey nor
                // QuartzKey.
                if (electronicKey.DeviceType != KeyDeviceType.DynamicKey && electronicKey.DeviceType != KeyDeviceType.QuartzKey)
                {
                    MessageDialogManager.ShowInformation(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeyDST_Info_InvalidReadedPDKeyType_InvalidTypeText]);
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                #endregion

                IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

                // Application autentica senha indireta na PD para autorizar a programação do Time/DST.
                if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                {
                    // A failed indirect authentication stops the method before anything is written
                    // to the key.
                    SetParameterUpdateDSTResult(false);
                    return;
                }

                // Aplica o horária local da máquina na chave eletrônica (não atualiza o LastTimeUpdated, atualiza apenas o TimeOffset).
                cliqApi.Time.SetTime(CLIQAPIPDPort.Key, DateTime.Now);

                // Aplica as datas de DST na chave eletrônica.
                cliqApi.Time.SetDST(CLIQAPIPDPort.Key, dstSummer, dstWinter);

                // Atualiza o DST no DM da chave eletrônica em questão.
                electronicKey.DSTSummer = dstSummer;
                // Null dates are stored as they are, so a deactivation clears both DST fields in
                // the record.
                electronicKey.DSTWinter = dstWinter;
                // LastDSTUpdate is set from the machine clock for both updates and deactivations.
                electronicKey.LastDSTUpdate = DateTime.Now;

                // The record is saved first, then an ElectronicKeyUpdatedMessage goes out with the
                // updated object, and UpdateEntity is called last with the same instance.
                electronicKeysService.UpdateElectronicKey(electronicKey);
                MessageManager.Process(new ElectronicKeyUpdatedMessage(electronicKey));
                electronicKeysService.UpdateEntity(electronicKey);

                // Set before logging, so an exception from the log call still reaches the catch
                // block, but the finally block no longer shows its error dialog.
                success = true;

                #region Log

                // The business log entry identifies the key by the configured AA code, the current
                // system number, the key's F-code, group and UID, with the UpdateDST action.
                LogManager.LogBusiness(new LogBusinessUpdateElectronicKeyMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCLIQEntityIDInformation(
                                                                                     ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                     ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                     FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(),
                                                                                     electronicKey.CLIQGroup,
                                                                                     electronicKey.CLIQUID), CLIQAPITooltipLangKeys.Log_UpdateElectronicKey_DST_Description, LogBusinessAction.UpdateDST));

                #endregion

                // The true result is published before the progress view is closed.
                SetParameterUpdateDSTResult(true);
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateDST);
            }
            catch (Exception)
            {
                // Any exception from the device calls or the services lands here and publishes a
                // false result. The dialog text again depends on whether DST was being switched
                // off.
                SetParameterUpdateDSTResult(false);

                if (deactivateDST)
                    MessageDialogManager.ShowError(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeyDeactivate_Error_GenericText]);
                else
                    MessageDialogManager.ShowError(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeyUpdateDST_Error_GenericText]);

                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateDST);
            }
            finally
            {
                if (!success)
                {
                    if (deactivateDST)
                        MessageDialogManager.ShowError(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeyDeactivate_Error_GenericText]);
                    else
                        MessageDialogManager.ShowError(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeyUpdateDST_Error_GenericText]);
                }

                // Runs on every path, including the early returns inside the try block, so the
                // UpdateDST progress view is always asked to close.
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateDST);
            }
        }

        /// <summary>
        /// Define o IParameter referente ao resultado da tarefa de atualização do DST/Horário.
        /// </summary>
        /// <param name="success">true - Tarefa executada com sucesso</param>
        private void SetParameterUpdateDSTResult(bool success)
        {
            // Reads the existing parameter when one is present. A new parameter with the given
            // result is added in either case, and consumers read the result through
            // ParameterManager.
            if (ParameterManager.ExistsParameter<UpdateDSTResultParameter>())
            {
                UpdateDSTResultParameter param = ParameterManager.GetParameter<UpdateDSTResultParameter>();
            }

            ParameterManager.AddParameter(new UpdateDSTResultParameter(success));
        }

        /// <summary>
        /// Builds a hand-in record for the key's system and hand-out, stamped with the current time
        /// and a localized text. It is only returned here, not saved.
        /// </summary>
        private HandIn CreateHandInForChangeElectronicKey(ElectronicKey electronicKey)
        {
            return new HandIn()
            {
                IDSystem = electronicKey.IDSystem,
                CreationDateTime = DateTime.Now,
                IDHandOut = electronicKey.IDHandOut,
                HandInText = LanguageManager[CLIQAPITooltipLangKeys.HandInForChangeElectronicKey_GenericText],
            };
        }

        /// <summary>
        /// Applies the cylinder edit-mode transition for the lost key to each affected cylinder
        /// side in list order, with no device writes. The progress text is formatted with the
        /// current count and the total.
        /// </summary>
        private void SetCylindersLost(ElectronicKey electronicKey, ObservableCollection<KeyLostAffectedCylinderItem> affectedCylindersItems)
        {
            ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SetElectronicKeyAsLost, true, false);

            string progressText = LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeysSetAsLost_ProcessCylinders_Progress_Text];
            // With 3 items the bar shows 0 of 3 first, then 1, 2 and 3 as each item is processed.
            // An empty list leaves only the initial 0 of 0.
            int totalItems = affectedCylindersItems.Count;

            var lockchartAccessesElectronicKeyForCylinderEditModeTransition =
                new LockchartAccessesElectronicKeyForCylinderEditModeTransition();

            ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SetElectronicKeyAsLost,
                string.Format(progressText, 0, totalItems), "");
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SetElectronicKeyAsLost, 0, totalItems, 0);

            for (int i = 0; i < totalItems; i++)
            {
                KeyLostAffectedCylinderItem item = affectedCylindersItems[i];

                ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SetElectronicKeyAsLost,
                    string.Format(progressText, i + 1, totalItems), 0, totalItems, i + 1);

                // Each item carries its own cylinder side, so a double cylinder can appear twice,
                // once for A and once for B.
                bool success = lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(item.Cylinder, electronicKey, item.CylinderSide, false);
            }
        }

        /// <summary>
        /// Moves the lost key's authorizations onto the replacement key. A side whose lost-key
        /// access differs from the key-group access only gets a LOT replacement transition in the
        /// lockchart. A side with matching access gets a C-key task written to the device, and a
        /// lockchart transition if the write succeeds. If the write fails, the side falls back to
        /// the edit-mode transition used by SetCylindersLost.
        /// </summary>
        private void SetCylindersLostLOT(ElectronicKey electronicKey, ref ElectronicKey replacementKey,
            ObservableCollection<KeyLostAffectedCylinderItem> affectedCylindersItems)
        {
            ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SetElectronicKeyAsLost, true, false);

            IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();

            string progressText = LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeysSetAsLost_ProcessCylinders_Progress_Text];

            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();

            var lockchartAccessesElectronicKeyForLOTReplacementTransition =
                new LockchartAccessesElectronicKeyForLOTReplacementTransition();

            var lockchartAccessesElectronicKeyForCylinderEditModeTransition =
                new LockchartAccessesElectronicKeyForCylinderEditModeTransition();

            CLIQAPIWriteTaskToCKeyResultInformation commandResult = null;

            // The expected total is every affected item; the final comparison counts both the
            // lockchart-only sides and the sides with a successful device write.
            int totalCylindersNewLOT = affectedCylindersItems.Count;
            int totalLotKeysAdded = 0;

            // Primeiro deleta o LOT da nova chave eletrônica. Assim, garante que há espaço para os cilindros afetados pela chave perdida.
            // Ao deletar o LOT também tem que atualizar o parâmetro de tamanho do LOT na chave eletrônica em questão.
            CLIQAPI.CKeyTasks.DeleteKeyLOT();
            // Matches the LOT that was just deleted; each task written below adds one.
            replacementKey.LOTCurrentSize = 0;

            ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SetElectronicKeyAsLost,
                string.Format(progressText, 0, totalCylindersNewLOT), "");
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SetElectronicKeyAsLost, 0, totalCylindersNewLOT, 0);

            // Both access sets are loaded once before the loop and compared for each cylinder side
            // through the cylinder's AccessesIndex.
            Accesses keyGroupAccesses = accessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.KeyGroup, electronicKey.IDKeyGroup);
            Accesses electronicKeyLostAccesses = accessesService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

            for (int i = 0; i < affectedCylindersItems.Count; i++)
            {
                ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.SetElectronicKeyAsLost,
                    string.Format(progressText, i + 1, totalCylindersNewLOT), 0, totalCylindersNewLOT, i + 1);

                AccessType keyGroupAccess = keyGroupAccesses.GetAccess(affectedCylindersItems[i].Cylinder.AccessesIndex, affectedCylindersItems[i].CylinderSide);
                AccessType lostKeyAccess = electronicKeyLostAccesses.GetAccess(affectedCylindersItems[i].Cylinder.AccessesIndex, affectedCylindersItems[i].CylinderSide);

                // Se o acesso da chave perdida difere do acesso do grupo de chaves, não precisa escrever LOT.
                if (keyGroupAccess != lostKeyAccess)
                {
                    int idKeyLine = lockchartAccessesElectronicKeyForLOTReplacementTransition.Transition(affectedCylindersItems[i].Cylinder, electronicKey,
                                        affectedCylindersItems[i].CylinderSide, replacementKey.ID, false);
                    // A lockchart-only side counts as handled even though no task is written, and
                    // LOTCurrentSize is not increased for it.
                    totalLotKeysAdded++;
                    continue;
                }

                // Anything other than side A, including Both, uses the B group and UID below.
                bool cylinderSideA = affectedCylindersItems[i].CylinderSide == LockchartAccessSide.A;

                // O CLIQGroup e CLIQUID são definidos de acordo com o lado do cilindro:
                int cylinderCLIQGroup = cylinderSideA
                    ? affectedCylindersItems[i].Cylinder.CLIQGroupA
                    : affectedCylindersItems[i].Cylinder.CLIQGroupB;

                int cylinderCLIQUID = cylinderSideA
                    ? affectedCylindersItems[i].Cylinder.CLIQUIDA
                    : affectedCylindersItems[i].Cylinder.CLIQUIDB;

                // Se o lado que está sendo auditado na chave perdida está autorizado, então a transição precisa ser feita por meio de Writing task via LOT na nova chave eletrônica a ser validada.
                if (keyGroupAccess == AccessType.ON)
                {
                    // When the key group grants ON access, the task adds the lost key to the
                    // cylinder's list through the replacement key. The cylinder is addressed by
                    // its F-code and the group and UID of the side being processed.
                    commandResult = CLIQAPI.CKeyTasks.WriteCKeyTaskAddKeyToLOUK(
                        CLIQAPIPDPort.Key,
                        replacementKey.IDSystem,
                        affectedCylindersItems[i].Cylinder.CLIQFCode,
                        cylinderCLIQGroup,
                        cylinderCLIQUID,
                        electronicKey.CLIQFCode,
                        electronicKey.CLIQGroup,
                        electronicKey.CLIQUID,
                        true);
                }
                // Se não está autorizado o lado que está sendo auditado na chave perdida, então a transição precisa ser feita por meio de Writing task via LOT para Deletar o Add da chave eletrônica a ser validada.
                else
                {
                    // Any access other than ON, including a non-matching value, writes a task that
                    // deletes the lost key from the cylinder's list.
                    commandResult = CLIQAPI.CKeyTasks.WriteCKeyTaskDeleteKeyFromLOAK(
                        CLIQAPIPDPort.Key,
                        replacementKey.IDSystem,
                        affectedCylindersItems[i].Cylinder.CLIQFCode,
                        cylinderCLIQGroup,
                        cylinderCLIQUID,
                        electronicKey.CLIQFCode,
                        electronicKey.CLIQGroup,
                        electronicKey.CLIQUID,
                        true);
                }

                // Aplica os dados das transições de chave perdida no lockchart na nova chave eletrônica.
                if (commandResult.Result == CLIQAPISendCKeyTaskResult.OK)
                {
                    // Only a successful write reaches this transition. The returned key line ID
                    // ties the new CKeyTask record to the device task mark; an ID of zero or less
                    // means no task record is created.
                    int idKeyLine = lockchartAccessesElectronicKeyForLOTReplacementTransition.Transition(affectedCylindersItems[i].Cylinder, electronicKey,
                        affectedCylindersItems[i].CylinderSide, replacementKey.ID, false);
                    if (idKeyLine > 0)
                        cKeyTasksService.CreateCKeyTask(new CKeyTask(replacementKey.IDSystem, idKeyLine, commandResult.TaskMark));

                    totalLotKeysAdded++;
                    // LOTCurrentSize is increased only for tasks actually written, so it counts
                    // the tasks in the LOT that was cleared at the start.
                    replacementKey.LOTCurrentSize++;
                }
                else
                {
                    // A failed write still updates the lockchart through the edit-mode transition,
                    // but the side is not counted as added.
                    bool success = lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(
                                        affectedCylindersItems[i].Cylinder,
                                        electronicKey,
                                        affectedCylindersItems[i].CylinderSide,
                                        false);
                }
            }

            // For example, 5 items where 2 differ, 2 are written and 1 write fails give 4 counted
            // against 5 expected, so the information dialog appears and LOTCurrentSize ends at 2.
            if (totalLotKeysAdded != totalCylindersNewLOT)
            {
                MessageDialogManager.ShowInformation(LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeysReplacement_ProcessCylinders_LOT_Information_Text]);
            }
        }

        /// <summary>
        /// Copies authorizations side by side from the source key to the target key over every
        /// cylinder of the source key's system. Both access sets are loaded once and passed to each
        /// transition call.
        /// </summary>
        private void CopyElectronicKeyAuthorizations(ElectronicKey electronicKeySource, ElectronicKey electronicKeyTarget)
        {
            var cylinderUtils = new CylinderUtils();

            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // Cylinders are taken from the source key's system; the target key's accesses are
            // loaded by the target's own system ID.
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(electronicKeySource.IDSystem);

            Accesses electronicKeySourceAccesses = accessesService.GetAccessesByID(electronicKeySource.IDSystem, AccessesKeyType.ElectronicKey, electronicKeySource.ID);
            Accesses electronicKeyTargetAccesses = accessesService.GetAccessesByID(electronicKeyTarget.IDSystem, AccessesKeyType.ElectronicKey, electronicKeyTarget.ID);

            var lockchartAccessesElectronicKeyForCopyAuthorizationsTransition = new LockchartAccessesElectronicKeyForCopyAuthorizationsTransition();

            int totalItems = cylinders.Count;

            for (int i = 0; i < totalItems; i++)
            {
                Cylinder cylinder = cylinders[i];

                // Only cylinders in stock or installed are processed; any other status is skipped
                // entirely.
                if (cylinder.Status != CylinderStatus.InStock && cylinder.Status != CylinderStatus.Installed)
                    continue;

                // A single cylinder gets one transition with side Both. Any other cylinder gets
                // two, side A then side B.
                if (cylinderUtils.IsSingle(cylinder))
                {
                    bool success = lockchartAccessesElectronicKeyForCopyAuthorizationsTransition.Transition(
                            cylinder, LockchartAccessSide.Both,
                            electronicKeySource, electronicKeyTarget,
                            electronicKeySourceAccesses, electronicKeyTargetAccesses);
                }
                else
                {
                    for (int j = 1; j <= 2; j++)
                    {
                        // j = 1 maps to side A and j = 2 to side B.
                        LockchartAccessSide lockchartAccessSide = LockchartAccessSide.A;
                        if (j == 2)
                            lockchartAccessSide = LockchartAccessSide.B;

                        bool success = lockchartAccessesElectronicKeyForCopyAuthorizationsTransition.Transition(cylinder, lockchartAccessSide,
                            electronicKeySource, electronicKeyTarget,
                            electronicKeySourceAccesses, electronicKeyTargetAccesses);
                    }
                }
            }
        }

        /// <summary>
        /// Copia as autorizações dinâmicas da chave física de origem para a chave física de destino e programa o LOAL da chave física de destino.
        /// 
        /// Para os acessos
        /// + Apenas os lados dos cilindros com programação Functional e com CLIQGroup e CLIQUID definidos são transicionados.
        /// 
        /// Para "Program LOAL"
        /// + Serão escritos os cilindros que forem autorizados no LOAL da chave física de destino.
        /// </summary>
        /// <param name="electronicKeySource">Chave física de origem</param>
        /// <param name="electronicKeyTarget">Chave física que receberá as autorizações</param>
        /// <param name="progressTaskID">ID da barra de progresso</param>
        private void CopyDynamicKeyAuthorizations(ElectronicKey electronicKeySource, ElectronicKey electronicKeyTarget, string progressTaskID)
        {
            // Any exception in the body, including the authentication failures thrown below, is
            // caught here. It shows one error dialog and is replaced by
            // ProgramDynamicKeyAccessesForReplacementKeyException, so the original exception does
            // not reach the caller.
            try
            {
                // Utilitários de cilindros.
                var cylinderUtils = new CylinderUtils();

                // Serviços de cilindros e accesses.
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                // Lista de cilindros a serem testados.
                ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(electronicKeySource.IDSystem);

                // Acessos das chaves eletrônicas (físicas).
                Accesses electronicKeySourceAccesses = accessesService.GetAccessesByID(
                    electronicKeySource.IDSystem,
                    AccessesKeyType.ElectronicKey,
                    electronicKeySource.ID);
                Accesses electronicKeyTargetAccesses = accessesService.GetAccessesByID(
                    electronicKeyTarget.IDSystem,
                    AccessesKeyType.ElectronicKey,
                    electronicKeyTarget.ID);

                // Transição de acesso programado -> acesso transicionado.
                var KCTransition =
                    new LockchartAccessesElectronicKeyForCopyDynamicKeyAuthorizationsTransition();

                // Número de cilindros totais no sistema.
                int totalItems = cylinders.Count;

                // Each cylinder's access pair for both keys is read by AccessesIndex. New values
                // are written into the target's in-memory access set and saved only at the end of
                // the try block.
                for (int i = 0; i < totalItems; i++)
                {
                    Cylinder cylinder = cylinders[i];

                    DataModel.SubModel.Accesses.AccessTypes sourceAccesses = electronicKeySourceAccesses.GetAccess(cylinder.AccessesIndex);
                    DataModel.SubModel.Accesses.AccessTypes targetAccesses = electronicKeyTargetAccesses.GetAccess(cylinder.AccessesIndex);

                    // Start with the side A values; for a double cylinder the same locals are
                    // reassigned to side B values on the second pass.
                    AccessType sourceAccessSideA = sourceAccesses.A;
                    AccessType targetAccessSideA = targetAccesses.A;

                    // A single cylinder is updated only when side A is in Functional mode and has
                    // a nonzero CLIQGroupA and CLIQUIDA. Its value is stored in slot A, but the
                    // event is recorded with side Both.
                    if (cylinderUtils.IsSingle(cylinder))
                    {
                        switch (cylinder.ProgrammedModeA)
                        {
                            case CLIQAPIProgrammingMode.Functional:
                                if (cylinder.CLIQGroupA != 0)
                                {
                                    if (cylinder.CLIQUIDA != 0)
                                    {
                                        // The new access is derived from the pair of source and
                                        // target access for that side.
                                        AccessType newAccess = KCTransition.Transition(sourceAccessSideA, targetAccessSideA);

                                        electronicKeyTargetAccesses.SetAccessA(cylinder.AccessesIndex, newAccess);

                                        AddDynamicKeyChangeEvent(electronicKeyTarget, cylinder,
                                            LockchartAccessSide.Both,
                                            sourceAccessSideA, targetAccessSideA, newAccess);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // For a double cylinder, j = 1 handles side A and j = 2 handles side B.
                        // The new access is computed before the mode check, so it is discarded
                        // when that side is not Functional or its group or UID is zero.
                        for (int j = 1; j <= 2; j++)
                        {
                            if (j == 2)
                            {
                                sourceAccessSideA = sourceAccesses.B;
                                targetAccessSideA = targetAccesses.B;
                            }

                            AccessType newAccess = KCTransition.Transition(sourceAccessSideA, targetAccessSideA);

                            if (j == 1)
                            {
                                switch (cylinder.ProgrammedModeA)
                                {
                                    case CLIQAPIProgrammingMode.Functional:
                                        if (cylinder.CLIQGroupA != 0)
                                        {
                                            if (cylinder.CLIQUIDA != 0)
                                            {
                                                electronicKeyTargetAccesses.SetAccessA(cylinder.AccessesIndex, newAccess);

                                                AddDynamicKeyChangeEvent(electronicKeyTarget, cylinder,
                                                    LockchartAccessSide.A,
                                                    sourceAccessSideA, targetAccessSideA, newAccess);
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Side B is gated by its own ProgrammedModeB, CLIQGroupB and
                                // CLIQUIDB, regardless of side A's outcome.
                                switch (cylinder.ProgrammedModeB)
                                {
                                    case CLIQAPIProgrammingMode.Functional:
                                        if (cylinder.CLIQGroupB != 0)
                                        {
                                            if (cylinder.CLIQUIDB != 0)
                                            {
                                                electronicKeyTargetAccesses.SetAccessB(cylinder.AccessesIndex, newAccess);

                                                // On this pass the locals named for side A hold the
                                                // side B values, so the event records the B pair.
                                                AddDynamicKeyChangeEvent(electronicKeyTarget, cylinder,
                                                    LockchartAccessSide.B,
                                                    sourceAccessSideA, targetAccessSideA, newAccess);
                                            }
                                        }
                                        break;
                                }
                            }

                        }
                    }
                }

                ILockchartActions lockchartActions = ServiceLocator.Current.GetService<ILockchartActions>();

                // Lista de acessos a serem programados na PD a partir do acesso dos cilindros do sistema.
                List<LOALListItem> cylinderPositionUsados = new List<LOALListItem>();
                List<LOALListItem> cylinderPositionNovos = new List<LOALListItem>();

                // Builds the list of cylinder sides to program into the target key's LOAL; the two
                // lists passed by ref are filled by the call.
                ObservableCollection<LOALListItem> accessedCylinders = lockchartActions.GenerateDynamicKeyLOALList(
                 electronicKeyTarget, ref cylinderPositionUsados, ref cylinderPositionNovos);

                // Authenticate in CKey
                IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                // The current C-key must authenticate on the SystemKey port before indirect
                // authentication on the Key port. Either failure throws with a language key as its
                // message, which the catch block handles.
                if (authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
                    throw new Exception(CLIQAPITooltipLangKeys.ElectronicKeysDynamicKeyReplacement_Update_CKeyCantAuthenticateMessage_Error);

                if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                    throw new Exception(CLIQAPITooltipLangKeys.ElectronicKeysDynamicKeyReplacement_Update_DirectKeyCantAuthenticateMessage_Error);

                // Limpa o LOAL
                CLIQAPI.Accesses.DeleteFullLOAL(CLIQAPIPDPort.Key);

                // Definição de barra de progresso:
                int additionalTasks = accessedCylinders.Count;
                string cylinderAddedText = LanguageManager[CLIQAPITooltipLangKeys.ElectronicKeysCreateDynamicLOALAccessesProgressbarInformation];

                // Faz o add de cada cilindro no LOAL da chave física
                if (additionalTasks > 0)
                {
                    ProgressViewActions.SetProgressViewBarMode(progressTaskID, true, false);
                    ProgressViewActions.SetProgressViewTextAndProgressBarData(progressTaskID, string.Format(cylinderAddedText, 0, additionalTasks), 0, additionalTasks, 0);
                }

                for (int i = 0; i < additionalTasks; i++)
                {
                    // For 4 cylinders the text and bar show 1 to 4 as each add is sent.
                    ProgressViewActions.SetProgressViewTextAndProgressBarData(progressTaskID, string.Format(cylinderAddedText, (i + 1).ToString(), additionalTasks), 0, additionalTasks, i + 1);

                    LOALListItem subItem = accessedCylinders[i];

                    // Side A values are the default; only an item marked side B switches to the B
                    // group and UID.
                    int cylinderCLIQGroup = subItem.Cylinder.CLIQGroupA;
                    int cylinderCLIQUID = subItem.Cylinder.CLIQUIDA;

                    if (subItem.CylinderSide == LockchartAccessSide.B)
                    {
                        cylinderCLIQGroup = subItem.Cylinder.CLIQGroupB;
                        cylinderCLIQUID = subItem.Cylinder.CLIQUIDB;
                    }

                    // Cylinders flagged with GroupSIDWrong are added with the ShortSID variant;
                    // all others use the standard add.
                    if (!subItem.Cylinder.GroupSIDWrong)
                    {
                        CLIQAPI.Accesses.AddCylinderToLOAL(
                            CLIQAPIPDPort.Key,
                            electronicKeyTarget.IDSystem,
                            subItem.Cylinder.CLIQFCode,
                            cylinderCLIQGroup,
                            cylinderCLIQUID);
                    }
                    else
                    {
                        CLIQAPI.Accesses.AddCylinderToLOAL_ShortSID(
                            CLIQAPIPDPort.Key,
                            electronicKeyTarget.IDSystem,
                            subItem.Cylinder.CLIQFCode,
                            cylinderCLIQGroup,
                            cylinderCLIQUID);
                    }
                }

                // The target accesses are saved only after every device write has returned without
                // an exception; an earlier failure skips this save.
                accessesService.UpdateAccesses(electronicKeyTargetAccesses);
            }
            catch
            {
                // The error dialog is shown here, before the exception is thrown, so callers
                // should not show a second one for the same failure.
                MessageDialogManager.ShowError(this.LanguageManager[CLIQAPITooltipLangKeys.ElectronicKey_Error_ProgramDynamicKeyAccessesForReplacementKey]);
                throw new ProgramDynamicKeyAccessesForReplacementKeyException();
            }

        }

        #endregion
    }
}
