/*
 * Turns the key groups read from an imported ELS file into stored KeyGroup records. Save creates a
 * new record for each usable group. Update first looks for a matching group in the system, by
 * external ID and then by CLIQ group. It then creates or updates the record, keeping some values
 * that are already stored. Both loops report progress and check for cancellation for every group.
 * Both throw on a non-positive PID or an unknown key line, skip groups whose device type is not a
 * normal or dynamic key, and recount electronic keys from the imported key list.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.KeyGroups;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    public class SGUFIELSKeyGroupsAdapter : SGUFIELSAdapterBase
    {
        #region Public Constructors

        public SGUFIELSKeyGroupsAdapter(SGUFIAdapterContext context) : base(context)
        {

        }

        #endregion

        #region Public Methods 

        public void Save()
        {
            var converters = new SGUFIAdapterConverters();

            int totalData = AdapterContext.ImportedData.Groups.Count;

            // The bar runs from 0 to totalData. Each pass sets it to i + 1 before the group is
            // processed, so with three groups it shows 1, 2 and 3, and reaches the end as the last
            // group starts.
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, totalData, 0);

            //Recorremos todos los grupos del ELS
            for (int i = 0; i < totalData; i++)
            {
                //Si se ha solicitado cancelar, lanzamos una excepción
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, totalData, i + 1);

                SGUFISectionGroups_1_10 group = AdapterContext.ImportedData.Groups[i];
                KeyGroup keyGroup = new KeyGroup()
                {
                    IDSystem = AdapterContext.IDSystem
                };
                // The PID becomes both the ID and the external ID, so a zero or negative PID stops
                // the whole save instead of skipping the group. The exception is logged, and then
                // a second instance with the same data is thrown.
                if (group.PID <= 0)
                {
                    LogManager.LogException(new KeyGroupsImportingInvalidDataException(group.PID.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyGroupId, group.PID.ToString()));
                    throw new KeyGroupsImportingInvalidDataException(group.PID.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyGroupId, group.PID.ToString());
                }
                keyGroup.ID = group.PID;
                keyGroup.IDExternal = group.PID.ToString();

                //Se obtiene el id de línea
                if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(group.PIDMechPos, out int idKeyLine))
                {
                    // Every group's PIDMechPos must already be in the IDKeyLines lookup in the
                    // context. A group whose key line is not there stops the import.
                    LogManager.LogException(new KeyGroupsImportingInvalidDataException(group.PIDMechPos.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyLine, group.PIDMechPos.ToString()));
                    throw new KeyGroupsImportingInvalidDataException(group.PIDMechPos.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyLine, group.PIDMechPos.ToString());
                }
                keyGroup.IDKeyLine = idKeyLine;

                // GetString is given the name size from the data model; the notes get no size
                // argument.
                keyGroup.Name = GetString(group.GroupName, DataModelSizes.KeyGroups.Name);
                keyGroup.Notes = GetString(group.AddInfo);
                keyGroup.CLIQGroup = group.HWGRID;
                // The status comes only from the file: Planned when FuturePlanned is set,
                // otherwise None.
                keyGroup.Status = KeyStatus.None;

                if (group.FuturePlanned)
                {
                    keyGroup.Status = KeyStatus.Planned;
                }

                //Validamos el fcode también
                keyGroup.CLIQFCode = ConvertToCLIQAPIFCode(group.GroupDeviceType);
                // Only device types 1 and 3 pass this check. Type 2 becomes IndustrialKey and
                // unknown types become None, so those groups are recorded as a WrongValue issue
                // under their name and ID and are left out of ImportedCount.
                if ((keyGroup.CLIQFCode != CLIQAPIFCode.NormalKey) && (keyGroup.CLIQFCode != CLIQAPIFCode.DynamicKey))
                {
                    //El deviceType es incorrecto
                    SkipElement(FileFormatsImportIssueElementType.KeyGroup, keyGroup.Name, keyGroup.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Language.Keys_Groups_Import_Messages_InvalidKeyGroupFCode], keyGroup.CLIQFCode.ToString());
                    continue;
                }

                // Here keyGroup.ID equals group.PID, so keys are matched against the file's group
                // PID.
                CalculateElectronicKeyQty(ref keyGroup, keyGroup.ID);

                keyGroup.GroupSIDWrong = group.GroupSIDWrong;
                keyGroup.GroupPosition = group.GroupPosition;

                //Creamos el grupo
                var transceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();
                
                transceiver.CreateKeyGroup(keyGroup);

                var logManager = ServiceLocator.Current.GetService<ILogManager>();
                // Records a business Import entry built from the AA company code, the system
                // number, the group's FCode and CLIQ group, with 0 in the last identifier slot.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, SGUFIElementType.Group, LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(), keyGroup.CLIQGroup, 0), LogBusinessAction.Import));

                // Only groups that were actually created are counted; skipped groups return
                // through continue before this line.
                AdapterContext.Issues.ImportedCount++;
            }
        }

        public void Update()
        {
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            //Obtenemos los grupos que existen actualmente
            var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            var transceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();
            // Takes a copy of the system's groups before the loop starts. Groups created during
            // this import are not in it, so the position check further down always sees the state
            // from before the update.
            List<KeyGroup> existingKeyGroups = new List<KeyGroup>(transceiver.GetKeyGroupsBySystem(AdapterContext.IDSystem));

            int totalData = AdapterContext.ImportedData.Groups.Count;

            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, totalData, 0);

            for (int i = 0; i < totalData; i++)
            {
                //Si se ha solicitado cancelar, lanzamos una excepción
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, totalData, i + 1);

                SGUFISectionGroups_1_10 group = AdapterContext.ImportedData.Groups[i];
                bool isNew = false;
                bool isPlanned = false;

                //Buscamos el grupo en el sistema activo
                KeyGroup keyGroup = keyGroupsService.GetKeyGroupByExternalID(AdapterContext.IDSystem, group.PID.ToString());
                if (keyGroup == null)
                {
                    // A CLIQ group of 0 is never searched for, so such a group is matched only by
                    // its external ID.
                    if (group.HWGRID != 0)
                    {
                        //Hay grupo pero no tiene asignado el id externo, por lo que lo buscamos por el CLIQGroup
                        keyGroup = keyGroupsService.GetKeyGroupByCLIQGroup(AdapterContext.IDSystem, group.HWGRID);
                    }
                    if (keyGroup == null)
                    {
                        //No hay grupo
                        isNew = true;
                        keyGroup = new KeyGroup();
                    }
                }
                else
                {
                    // isPlanned can only be true for groups found by external ID. A group found by
                    // its CLIQ group keeps isPlanned false, so it is handled like an existing
                    // unplanned group.
                    isPlanned = keyGroup.Status == KeyStatus.Planned;
                }

                // Only new groups get the system, ID and external ID. A matched group keeps its
                // stored ID, and a group found by CLIQ group still has no external ID after the
                // update.
                if (isNew)
                {
                    keyGroup.IDSystem = AdapterContext.IDSystem;
                }
                if (isNew)
                {
                    if (group.PID <= 0)
                    {
                        LogManager.LogException(new KeyGroupsImportingInvalidDataException(group.PID.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyGroupId, group.PID.ToString()));
                        throw new KeyGroupsImportingInvalidDataException(group.PID.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyGroupId, group.PID.ToString());
                    }
                    keyGroup.ID = group.PID;
                }
                if (isNew)
                {
                    keyGroup.IDExternal = group.PID.ToString();
                }

                //Se obtiene el id de línea
                if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(group.PIDMechPos, out int idKeyLine))
                {
                    LogManager.LogException(new KeyGroupsImportingInvalidDataException(group.PIDMechPos.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyLine, group.PIDMechPos.ToString()));
                    throw new KeyGroupsImportingInvalidDataException(group.PIDMechPos.ToString(), Language.Keys_Groups_ImportIssues_InvalidKeyLine, group.PIDMechPos.ToString());
                }
                // The key line is set again on every group, new or existing, from the file's
                // lookup.
                keyGroup.IDKeyLine = idKeyLine;

                // New or planned groups take the name from the file. Other existing groups keep
                // their stored name, and only an empty one is filled in.
                if (!isNew && !isPlanned)
                {
                    //Si el grupo es existente y no está planificado no sobreescribe el nombre
                    if (IsEmptyField(keyGroup.Name))
                    {
                        keyGroup.Name = GetString(group.GroupName, DataModelSizes.KeyGroups.Name);
                    }
                }
                else
                {
                    keyGroup.Name = GetString(group.GroupName, DataModelSizes.KeyGroups.Name);
                }
                // The notes follow the same rule as the name.
                if (!isNew && !isPlanned)
                {
                    //Si el grupo es existente y no está planificado no sobreescribe las notas
                    if (IsEmptyField(keyGroup.Notes))
                    {
                        keyGroup.Notes = GetString(group.AddInfo);
                    }
                }
                else
                {
                    keyGroup.Notes = GetString(group.AddInfo);
                }
                //Para los grupos actualizados se respeta el FCode y el CLIQGroup
                if (keyGroup.CLIQGroup == 0)
                {
                    keyGroup.CLIQGroup = group.HWGRID;
                }
                // The device type is converted and checked only when no FCode is stored. An
                // existing group that has an FCode is never skipped here, whatever device type the
                // file gives.
                if (keyGroup.CLIQFCode == CLIQAPIFCode.None)
                {
                    keyGroup.CLIQFCode = ConvertToCLIQAPIFCode(group.GroupDeviceType);
                    if ((keyGroup.CLIQFCode != CLIQAPIFCode.NormalKey) && (keyGroup.CLIQFCode != CLIQAPIFCode.DynamicKey))
                    {
                        //El deviceType es incorrecto
                        SkipElement(FileFormatsImportIssueElementType.KeyGroup, keyGroup.Name, keyGroup.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Language.Keys_Groups_Import_Messages_InvalidKeyGroupFCode], keyGroup.CLIQFCode.ToString());
                        continue;
                    }
                }

                // This uses the file PID, not keyGroup.ID, because a group matched by CLIQ group
                // may have a different stored ID while its keys in the file point to the PID.
                CalculateElectronicKeyQty(ref keyGroup, group.PID);

                // New groups take their status from the file. A planned group loses Planned only
                // when the file no longer marks it. Other existing groups keep their status, even
                // when the file sets FuturePlanned.
                if (isNew)
                {
                    //Si el grupo es nuevo, el valor se obtiene del ELS
                    keyGroup.Status = KeyStatus.None;
                    if (group.FuturePlanned)
                    {
                        keyGroup.Status = KeyStatus.Planned;
                    }
                }
                else if (isPlanned)
                {
                    //Para el caso de grupos planificados se respeta la marca
                    if (!group.FuturePlanned)
                    {
                        keyGroup.Status = KeyStatus.None;
                    }
                }

                keyGroup.GroupSIDWrong = group.GroupSIDWrong;

                // Positions are copied only when at least one group that existed before the import
                // has a non-zero position. If the system had no groups, or all of them had
                // position 0, no group gets its position from the file.
                if (existingKeyGroups.FindAll(x => x.GroupPosition != 0).Count > 0)
                {
                    keyGroup.GroupPosition = group.GroupPosition;
                }

                //Creamos o actualizamos el grupo
                var logManager = ServiceLocator.Current.GetService<ILogManager>();
                // New groups are created, added to KeyGroupsAdded and counted in ImportedCount.
                // Matched groups are updated and logged as UpdateExtension without being counted.
                if (isNew)
                {
                    keyGroupsService.CreateKeyGroup(keyGroup);

                    //Se añade a la lista de grupos añadidos en el import
                    this.AdapterContext.ImportedData.Lookups.KeyGroupsAdded.Add(keyGroup);

                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, SGUFIElementType.Group, LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(), keyGroup.CLIQGroup, 0), LogBusinessAction.ImportExtension));

                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    keyGroupsService.UpdateKeyGroup(keyGroup);

                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, SGUFIElementType.Group, LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(), keyGroup.CLIQGroup, 0), LogBusinessAction.UpdateExtension));
                }

                //Se añade a la lista de grupos a actualizar los datos de acceso
                this.AdapterContext.ImportedData.Lookups.KeyGroupsToUpdateAccesses.Add(group.PID, keyGroup);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Counts the imported electronic keys whose PIDGroup equals groupID and writes that number
        /// over the quantity read from the file. For example, keys with PIDGroup 5, 5 and 7 give
        /// group 5 a count of 2, and a group with no keys gets 0. The whole key list is scanned
        /// once for each group.
        /// </summary>
        private void CalculateElectronicKeyQty(ref KeyGroup keyGroup, int groupID)
        {
            //Obtenemos todas las llaves para poder hallar el número de llaves de este grupo
            int electronicKeysTotal = AdapterContext.ImportedData.ElectronicKeys.Count;
            int electronicKeysCount = 0;
            for (int keys = 0; keys < electronicKeysTotal; keys++)
            {
                //Obtenemos los datos de la llave
                if (AdapterContext.ImportedData.ElectronicKeys[keys].PIDGroup == groupID)
                {
                    electronicKeysCount++;
                }
            }

            //Establecemos el número de llaves actualizado y correcto en el grupo (se sobreescribe el valor que se importa del ELS)
            keyGroup.ElectronicKeyQty = electronicKeysCount;
        }

        /// <summary>
        /// Maps the file's device type code to a CLIQ FCode. Both callers reject IndustrialKey and
        /// None, so only codes 1 and 3 lead to a stored group.
        /// </summary>
        private CLIQAPIFCode ConvertToCLIQAPIFCode(short deviceType) =>
            deviceType switch
            {
                1 => CLIQAPIFCode.NormalKey,
                2 => CLIQAPIFCode.IndustrialKey,
                3 => CLIQAPIFCode.DynamicKey,
                _ => CLIQAPIFCode.None,
            };

        #endregion
    }
}
