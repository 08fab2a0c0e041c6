/*
 * Builds task commands for a CLIQ electronic key and sends them through a programming-device port.
 * Each Write method chooses a session key by port, reserves a task mark with GetTaskMark, builds a
 * command carrying that mark and key, sends it, and returns a result holding the mark or
 * LOTFull/Error with mark 0. The mark must be reserved before the command is built because every
 * Write command embeds it. Later calls read or delete a task by that mark, and the Delete methods
 * can clear the whole LOT. Settings and groups services are resolved lazily from ServiceLocator
 * and cached in two fields shared by all methods.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Normal Task Tasks (!)
    /// </summary>
    public class CLIQAPICKeyTasks : CLIQAPIBase, ICLIQAPICKeyTasks
    {
        /// <summary>
        /// Cache for the settings service. It is filled on the first read of the settings property
        /// and reused after that.
        /// </summary>
        private ICLIQAPISettings _settings;

        /// <summary>
        /// Cache for the groups service. It is filled on the first read of the groups property;
        /// only the AddKeyToLOAK and AddKeyGroupToLOAK methods read it.
        /// </summary>
        private ICLIQAPIGroups _groups;

        /// <summary>
        /// Lazy accessor. The service is fetched from ServiceLocator on the first read, not in the
        /// constructor. If GetService returns null, the field stays null and every later read asks
        /// the locator again.
        /// </summary>
        private ICLIQAPISettings settings
        {
            get
            {
                // The locator is only consulted while nothing is cached, so repeated reads cost
                // one null check.
                if (this._settings == null)
                {
                    this._settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                }

                return _settings;
            }
        }


        /// <summary>
        /// Lazy accessor for the groups service, with the same cache-on-first-read rule as
        /// settings.
        /// </summary>
        private ICLIQAPIGroups groups
        {
            get
            {
                if (this._groups == null)
                {
                    this._groups = ServiceLocator.Current.GetService<ICLIQAPIGroups>();
                }

                return _groups;
            }
        }



        /// <summary>
        /// Takes no dependencies. Both services are resolved on first use, so creating an instance
        /// never touches ServiceLocator.
        /// </summary>
        public CLIQAPICKeyTasks()
        {
        }


        /// <summary>
        /// Write Add an Electronic Key to LOAK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID
            )
        {
            // Every step is inside the try, so a failure in key lookup, mark reservation or
            // sending is logged and returned as a result instead of escaping.
            try
            {
                // Session key A2 is the default for every port except Key, which replaces it
                // below.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;


                // The authenticated system key ID from settings is used unless the port is Key. It
                // is the ID later given to GetGroupSID.
                int idAuthenticatedSystemKey = this.settings.IDAuthenticatedSystemKey;
                // Get Id System Key of Port Key for Add Key to LOAK Task created by LPKM (AddKeyToLock Task created by LPKM)
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    // Tasks sent on the Key port are protected with A2PortKey instead of A2.
                    sessionKey = this.settings.SessionKeyA2PortKey;


                    // Reads the identity of the element on the port. Its Group and UID select
                    // which system key within idSystem is used.
                    var elementIdentityKey = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(pdPort);
                    // Replaces the settings ID with the system key ID of the element on the port,
                    // so the group SID below is derived for that element.
                    idAuthenticatedSystemKey = ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().GetSystemKey(idSystem, elementIdentityKey.Group, elementIdentityKey.UID).IDSystemKey;
                }

                // Reserves a free mark on the key. This must come before the command is built
                // because the command carries the mark.
                short taskMark = this.GetTaskMark(pdPort);

                // -1 means the key's task list has no free slot. It is returned as LOTFull with
                // mark 0, and nothing is sent.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2 means any other failure while asking for a mark. It is returned as Error with
                // mark 0.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }



                // The SID is looked up by the electronic key's FCode and group. The UID is not
                // part of this lookup, so keys in one group share the SID passed here.
                ProtectedBytes groupSIDElectronicKey = groups.GetGroupSID(idSystem, electronicKeyFCode, electronicKeyGroup, idAuthenticatedSystemKey, pdPort);


                // The command bundles the cylinder identity, the electronic key identity, the
                // group SID, the reserved mark and the chosen session key.
                CLIQAPIWriteTaskAddKeyToLOAKCommand taskAddKeyToLOAK = new
                    CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID, groupSIDElectronicKey, taskMark, sessionKey);

                

                // If Send throws, control jumps to a catch. The mark reserved above is then not
                // reported to the caller, because both catches return mark 0.
                taskAddKeyToLOAK.Send(pdPort);
                // The returned mark is the handle the caller later passes to ReadCKeyTask,
                // ReadCKeyTaskDataBlock or DeleteCKeyTask.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // An out-of-memory acknowledgement from the key during Send is reported as
                // LOTFull, the same as a -1 mark. This catch must stay above the general one,
                // because C# rejects a specific catch after a catch of Exception.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Any other failure, including a failed system key or SID lookup, is logged and
                // reported as Error with mark 0.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Add an Electronic Key to LOAK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOAK_ShortSID(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID
            )
        {
            // Same flow as WriteCKeyTaskAddKeyToLOAK. The only difference is that the group SID is
            // converted before it goes into the command.
            try
            {
                // A2 is the default session key, replaced by A2PortKey on the Key port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;

                

                // Settings ID by default, overridden below for the Key port.
                int idAuthenticatedSystemKey = this.settings.IDAuthenticatedSystemKey;
                // Get Id System Key of Port Key for Add Key to LOAK Task created by LPKM (AddKeyToLock Task created by LPKM)
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    // Key port switches to the port-key session key.
                    sessionKey = this.settings.SessionKeyA2PortKey;


                    // Reads the identity of the element on the Key port to find its system key.
                    var elementIdentityKey = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(pdPort);
                    // The system key of that element, found by idSystem, group and UID, provides
                    // the ID used in the SID lookup.
                    idAuthenticatedSystemKey = ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().GetSystemKey(idSystem, elementIdentityKey.Group, elementIdentityKey.UID).IDSystemKey;

                }


                // The mark is reserved before the command is built, for the same reason as in the
                // full-SID variant.
                short taskMark = this.GetTaskMark(pdPort);

                // No free slot on the key: LOTFull, mark 0, no command sent.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // Mark request failed for another reason: Error, mark 0.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }



                // Looked up exactly as in WriteCKeyTaskAddKeyToLOAK; the conversion happens in the
                // next step.
                ProtectedBytes groupSIDElectronicKeyShort = groups.GetGroupSID(idSystem, electronicKeyFCode, electronicKeyGroup, idAuthenticatedSystemKey, pdPort);

                ProtectedBytes groupSIDElectronicKey;

                // The value from GetGroupSID goes through CLIQAPIUtils.MakeSIDShortSID, and only
                // its output reaches the command.
                groupSIDElectronicKey = new CLIQAPIUtils().MakeSIDShortSID(groupSIDElectronicKeyShort);


                // Same command type and arguments as the full-SID variant, except for the
                // converted SID.
                CLIQAPIWriteTaskAddKeyToLOAKCommand taskAddKeyToLOAK = new
                    CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID, groupSIDElectronicKey, taskMark, sessionKey);


                // A throw here leaves the reserved mark unreported, since the catches return mark
                // 0.
                taskAddKeyToLOAK.Send(pdPort);
                // OK together with the mark, which the caller needs to read or delete the task
                // later.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Other failures, including an exception from the SID conversion, map to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Add an  Key Group to LOAK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode keyGroupFCode, int keyGroupGroup
            )
        {
            // Adds a whole key group to a cylinder's LOAK. It uses the same command as a single
            // key, with UID 0.
            try
            {
                // A2 is the default; A2PortKey is used on the Key port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;


                // Settings ID by default. On the Key port it is replaced by the system key of the
                // element on that port.
                int idAuthenticatedSystemKey = this.settings.IDAuthenticatedSystemKey;
                // Get Id System Key of Port Key for Add Key to LOAK Task created by LPKM (AddKeyToLock Task created by LPKM)
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;


                    // The group and UID of the element on the port select its system key.
                    var elementIdentityKey = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(pdPort);
                    // This ID feeds the SID lookup for the key group below.
                    idAuthenticatedSystemKey = ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().GetSystemKey(idSystem, elementIdentityKey.Group, elementIdentityKey.UID).IDSystemKey;
                }

                // Reserve the mark before building the command.
                short taskMark = this.GetTaskMark(pdPort);

                // -1 from GetTaskMark: the task list is full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2 from GetTaskMark: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }



                // The SID is for the key group's FCode and group, the same pair that goes into the
                // command.
                ProtectedBytes groupSIDKeyGroup = groups.GetGroupSID(idSystem, keyGroupFCode, keyGroupGroup, idAuthenticatedSystemKey, pdPort);


                // Uses CLIQAPIWriteTaskAddKeyToLOAKCommand with 0 in the UID slot. The group form
                // differs from the single-key form only in that zero and in the group SID.
                CLIQAPIWriteTaskAddKeyToLOAKCommand taskAddKeyToLOAK = new
                    CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode, cylinderGroup, cylinderUID, keyGroupFCode, keyGroupGroup, 0, groupSIDKeyGroup, taskMark, sessionKey);


                // On any exception here the catches return mark 0.
                taskAddKeyToLOAK.Send(pdPort);
                // OK plus the mark for later reading or deleting.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement from the key becomes LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Any other exception becomes Error after logging.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Add an  Key Group to LOAK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyGroupToLOAK_ShortSID(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode keyGroupFCode, int keyGroupGroup
            )
        {
            // Group form of the short-SID path: the UID is 0 and the SID is converted before
            // sending.
            try
            {
                // A2 by default, A2PortKey on the Key port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;



                // Settings ID, overridden for the Key port by the element's own system key.
                int idAuthenticatedSystemKey = this.settings.IDAuthenticatedSystemKey;
                // Get Id System Key of Port Key for Add Key to LOAK Task created by LPKM (AddKeyToLock Task created by LPKM)
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    // Port-key session key for the Key port.
                    sessionKey = this.settings.SessionKeyA2PortKey;


                    // Reads the identity of the element on the port.
                    var elementIdentityKey = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(pdPort);
                    // Its system key ID is used for the SID lookup.
                    idAuthenticatedSystemKey = ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().GetSystemKey(idSystem, elementIdentityKey.Group, elementIdentityKey.UID).IDSystemKey;

                }


                // Mark first, because the command embeds it.
                short taskMark = this.GetTaskMark(pdPort);

                // Full task list: LOTFull, nothing sent.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // Failed mark request: Error, nothing sent.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }



                // SID for the key group, looked up the same way as in the full-SID group method.
                ProtectedBytes groupSIDKeyGroupShort = groups.GetGroupSID(idSystem, keyGroupFCode, keyGroupGroup, idAuthenticatedSystemKey, pdPort);


                ProtectedBytes groupSIDKeyGroup;

                // Converted through MakeSIDShortSID; the command receives only the converted
                // value.
                groupSIDKeyGroup = new CLIQAPIUtils().MakeSIDShortSID(groupSIDKeyGroupShort);


                // Same command as the single-key add, with UID 0 and the converted group SID.
                CLIQAPIWriteTaskAddKeyToLOAKCommand taskAddKeyToLOAK = new
                    CLIQAPIWriteTaskAddKeyToLOAKCommand(cylinderFCode, cylinderGroup, cylinderUID, keyGroupFCode, keyGroupGroup, 0, groupSIDKeyGroup, taskMark, sessionKey);


                // Send failures fall to the catches, which return mark 0.
                taskAddKeyToLOAK.Send(pdPort);
                // OK with the reserved mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Everything else maps to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Delete an  Electronic Key from LOAK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOAK(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID,
            bool nkLotTask = false
            )
        {
            // Removing a key needs no SID, so neither the groups service nor a system key lookup
            // is used here.
            try
            {
                // A2 stays in use for every port except Key.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {
                    
                    // On the Key port, nkLotTask picks A3 instead of A2PortKey. On other ports the
                    // flag has no effect, and it defaults to false.
                    if (nkLotTask)
                    {
                        sessionKey = this.settings.SessionKeyA3;
                    }
                    else
                    {
                        sessionKey = this.settings.SessionKeyA2PortKey;
                    }
                }

                // Mark reserved before the delete command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // No free task slot: LOTFull, mark 0.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // Mark request failed: Error, mark 0.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // The command carries the cylinder and key identities, the mark and the chosen
                // session key, but no SID.
                CLIQAPIWriteTaskDeleteKeyFromLOAKCommand taskDeleteKeyFromLOAK = new
                    CLIQAPIWriteTaskDeleteKeyFromLOAKCommand(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID, taskMark, sessionKey);


                // Exceptions from Send go to the catches below.
                taskDeleteKeyFromLOAK.Send(pdPort);

                // OK with the mark, which identifies this delete task when its result is read.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);

            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Any other exception is logged and reported as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Delete an Key Group from LOAK  Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyGroupFromLOAK(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode keyGroupFCode, int keyGroupGroup
            )
        {
            // Removes a key group from a cylinder's LOAK using the single-key delete command with
            // UID 0.
            try
            {
                // A2 by default; A2PortKey when sending on the Key port. Unlike the single-key
                // delete, there is no A3 option.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // The group's FCode and group go into the key slots, and 0 takes the place of the
                // UID.
                CLIQAPIWriteTaskDeleteKeyFromLOAKCommand taskDeleteKeyFromLOAK = new
                    CLIQAPIWriteTaskDeleteKeyFromLOAKCommand(cylinderFCode, cylinderGroup, cylinderUID, keyGroupFCode, keyGroupGroup, 0, taskMark, sessionKey);


                // Send errors are handled by the catches.
                taskDeleteKeyFromLOAK.Send(pdPort);

                // OK with the reserved mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Other exceptions map to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Add an Electronic Key to LOUK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskAddKeyToLOUK(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID,
            bool nkLotTask = false
            )
        {
            // Adding to LOUK needs no group SID, so only the session key and mark are prepared.
            try
            {
                // A2 is the default session key.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {
                    
                    // On the Key port, nkLotTask selects A3 instead of A2PortKey. This is the same
                    // rule as in WriteCKeyTaskDeleteKeyFromLOAK.
                    if (nkLotTask)
                    {
                        sessionKey = this.settings.SessionKeyA3;
                    }
                    else
                    {
                        sessionKey = this.settings.SessionKeyA2PortKey;
                    }
                }

                // Reserve the mark before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // Full task list: LOTFull.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // Mark error: Error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }



                // The command carries the cylinder and key identities, the mark and the session
                // key.
                CLIQAPIWriteTaskAddKeyToLOUKCommand taskAddKeyToLOUK = new
                    CLIQAPIWriteTaskAddKeyToLOUKCommand(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID, taskMark, sessionKey);


                // Failures during Send are mapped by the catches.
                taskAddKeyToLOUK.Send(pdPort);
                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Other exceptions map to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Delete an  Electronic Key from LOUK Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDeleteKeyFromLOUK(CLIQAPIPDPort pdPort,
            int idSystem,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID
            )
        {
            // Removes a single electronic key from a cylinder's LOUK. There is no nkLotTask flag,
            // so the Key port always uses A2PortKey.
            try
            {
                // A2 for ports other than Key.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // No SID: the command carries only the identities, the mark and the session key.
                CLIQAPIWriteTaskDeleteKeyFromLOUKCommand taskDeleteKeyFromLOUK = new
                    CLIQAPIWriteTaskDeleteKeyFromLOUKCommand(cylinderFCode, cylinderGroup, cylinderUID, electronicKeyFCode, electronicKeyGroup, electronicKeyUID, taskMark, sessionKey);


                // Exceptions go to the catches below.
                taskDeleteKeyFromLOUK.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);

            }
            catch (CLIQAPIACKCKeyOutOfMemoryException)
            {
                // Both catches here return their result without calling LogManager. The
                // out-of-memory acknowledgement still maps to LOTFull.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception)
            {
                // Any other exception maps to Error, also without logging.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Delete a CLIQ Task.
        /// </summary>
        public CLIQAPIDeleteTaskFromCKeyResult DeleteCKeyTask(CLIQAPIPDPort pdPort, short taskMark)

        {
            // No mark is reserved here; the caller's taskMark names the task to remove.
            try
            {
                // A2 by default, A2PortKey on the Key port, matching the key used when Write tasks
                // are sent on the same port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }


                // The command needs only the mark and the session key.
                var task = new CLIQAPIDeleteTaskFromCKeyCommand(taskMark, sessionKey);

                // A normal return from Send is the only success signal used.
                task.Send(pdPort);

                // OK means Send did not throw.
                return CLIQAPIDeleteTaskFromCKeyResult.OK;
            }
            catch
            {
                // The bare catch takes every exception, logs nothing, and returns Error.
                return CLIQAPIDeleteTaskFromCKeyResult.Error;
            }
        }


        /// <summary>
        /// Read the results of a CLIQ Task.
        /// </summary>
        public CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTask(CLIQAPIPDPort pdPort, short taskMark)
        {
            // Reads a task's result by the mark returned from a Write method.
            try
            {
                // Session key chosen by port, the same way as when the task was written.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // The command is created by one of the two encryption branches below.
                CLIQAPIReadTaskFromCKeyCommand task = null;

                // With AES, the command receives the session key.
                if (this.settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    task = new CLIQAPIReadTaskFromCKeyCommand(taskMark, sessionKey);
                }

                // With no encryption, the command receives null instead of a key. If the setting
                // is any other value, task stays null, the Send call below throws, and the catch
                // returns Error.
                if (this.settings.EncryptionMethod == CLIQAPIEncryptionMethod.None)
                {
                    task = new CLIQAPIReadTaskFromCKeyCommand(taskMark, null);
                }

                // The command's own result object is returned unchanged on success.
                return task.Send(pdPort);
            }
            catch (Exception error)
            {
                // Failures are logged and reported as Error with false and null for the other two
                // fields.
                LogManager.LogException(error);
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null); ;
            }
        }



        /// <summary>
        /// Read the results of a replacement Key CLIQ Task.
        /// </summary>
        public CLIQAPIReadTaskFromCKeyResultInformation ReadReplacementKeyTask(short taskMark)
        {
            // Reads a task's result from the Key port only, protected with A3. It has no port
            // parameter.
            try
            {
                // A3 is the only session key used here, whatever the port key settings are.
                ProtectedBytes sessionKey = this.settings.SessionKeyA3;

                CLIQAPIReadTaskFromCKeyCommand task = null;

                // AES passes A3 into the command.
                if (this.settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {

                    task = new CLIQAPIReadTaskFromCKeyCommand(taskMark, sessionKey);
                }

                // No encryption passes null. Any other setting leaves task null, and the Send
                // below then throws into the catch.
                if (this.settings.EncryptionMethod == CLIQAPIEncryptionMethod.None)
                {
                    task = new CLIQAPIReadTaskFromCKeyCommand(taskMark, null);
                }

                // Always sent to the Key port.
                return task.Send(CLIQAPIPDPort.Key);
            }
            catch (Exception error)
            {
                // Failures are logged and returned as Error, false, null.
                LogManager.LogException(error);
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null); ;
            }
        }


        /// <summary>
        /// Read 1 Data Block the results of a CLIQ Task.
        /// </summary>
        public CLIQAPIReadTaskFromCKeyResultInformation ReadCKeyTaskDataBlock(CLIQAPIPDPort pdPort, short taskMark, short dataBlock)
        {
            // Reads one data block of a task's result, chosen by dataBlock, for the task named by
            // taskMark.
            try
            {
                // A2 by default, A2PortKey on the Key port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Filled by one of the two encryption branches.
                CLIQAPIReadTaskDataBlockFromCKeyCommand task = null;

                // AES: the session key goes into the command along with the mark and block number.
                if (this.settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    task = new CLIQAPIReadTaskDataBlockFromCKeyCommand(taskMark, dataBlock, sessionKey);
                }

                if (this.settings.EncryptionMethod == CLIQAPIEncryptionMethod.None)
                {
                    // No encryption: null key. Any other setting leaves task null, so Send throws
                    // and the catch returns Error.
                    task = new CLIQAPIReadTaskDataBlockFromCKeyCommand(taskMark, dataBlock, null);
                }

                // The command's result is returned as is.
                return task.Send(pdPort);
            }
            catch (Exception error)
            {
                // Failures are logged and turned into an Error result with false and null.
                LogManager.LogException(error);
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null); ;
            }
        }


        /// <summary>
        /// Write Write Cylinder List Sizes Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCylinderListSizes(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIWriteCylinderListSizes cylinderListSizes, int cylinderAsicVersion
            )
        {
            // Sends the cylinder list sizes given in cylinderListSizes to the cylinder, as a task.
            try
            {
                // Port-dependent session key, A2 or A2PortKey.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // cylinderAsicVersion is passed to the command together with the sizes. The mark
                // comes before the session key in this constructor.
                CLIQAPIWriteTaskWriteCylinderListSizesCommand taskWriteCylinderListSizes = new
                    CLIQAPIWriteTaskWriteCylinderListSizesCommand(cylinderFCode, cylinderGroup, cylinderUID, cylinderListSizes, taskMark, sessionKey, cylinderAsicVersion);


                // Send failures are handled below.
                taskWriteCylinderListSizes.Send(pdPort);

                // OK with the mark, used later to read the task's result.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Other exceptions map to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Write Read Cylinder List Sizes Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderListSizes(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Queues a task that reads a cylinder's list sizes. The values themselves come back
            // later through ReadCKeyTask with the returned mark.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved first.
                short taskMark = this.GetTaskMark(pdPort);

                // Full task list: LOTFull.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // Mark error: Error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // Only the cylinder identity, mark and session key are needed.
                CLIQAPIWriteTaskReadCylinderListSizesCommand taskReadCylinderListSizes = new
                    CLIQAPIWriteTaskReadCylinderListSizesCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, sessionKey);


                // Exceptions go to the catches.
                taskReadCylinderListSizes.Send(pdPort);

                // OK plus the mark to read the result with.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Other exceptions map to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Read Cylinder Audit Trail Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCylinderAuditTrail(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, int numberAudits
            )
        {
            // Queues a task that reads up to numberAudits audit entries from a cylinder.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }


                // numberAudits goes into the command without any range check in this method.
                CLIQAPIWriteTaskReadCylinderAuditTrailCommand taskReadCylinderAuditTrail = new
                    CLIQAPIWriteTaskReadCylinderAuditTrailCommand(cylinderFCode, cylinderGroup, cylinderUID, numberAudits, taskMark, sessionKey);

                // Errors during sending go to the catches.
                taskReadCylinderAuditTrail.Send(pdPort);

                // OK plus the mark; the audit data is read later with that mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // Out-of-memory acknowledgement maps to LOTFull.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
            }
            catch (Exception error)
            {
                // Other exceptions map to Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Cylinder Option Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskWriteCOptions(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, byte[] cOptions
            )
        {
            // Sends the option bytes in cOptions to a cylinder as a task.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved first.
                short taskMark = this.GetTaskMark(pdPort);

                // A full list reported by GetTaskMark still returns LOTFull here.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2 from GetTaskMark returns Error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // The cOptions array is handed to the command as given.
                CLIQAPIWriteTaskWriteCOptionsCommand taskWriteCOptions = new
                    CLIQAPIWriteTaskWriteCOptionsCommand(cylinderFCode, cylinderGroup, cylinderUID, cOptions, taskMark, sessionKey);


                // This method has only a general catch, so an out-of-memory acknowledgement during
                // Send is reported as Error, not LOTFull.
                taskWriteCOptions.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // Every exception from building or sending ends here as Error with mark 0.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Read Cylinder Option Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadCOptions(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Queues a task that reads a cylinder's options. The options come back later through
            // the task result.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // Cylinder identity, mark and session key are all the command takes.
                CLIQAPIWriteTaskReadCOptionsCommand taskReadCOptions = new
                    CLIQAPIWriteTaskReadCOptionsCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, sessionKey);


                // Without a specific catch, an out-of-memory acknowledgement here becomes Error.
                taskReadCOptions.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // All exceptions are logged and returned as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Read Firmware Version Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskReadFirmwareVersion(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Queues a task that reads a cylinder's firmware version.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved first.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: LOTFull.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: Error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // Only the cylinder identity, mark and session key go into the command.
                CLIQAPIWriteTaskReadFirmwareVersionCommand taskReadRirmwareVersion = new
                    CLIQAPIWriteTaskReadFirmwareVersionCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, sessionKey);


                // Any Send exception, including out-of-memory, becomes Error.
                taskReadRirmwareVersion.Send(pdPort);

                // OK with the mark; the version is read later through it.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // Logged and returned as Error with mark 0.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Send Firmware Version and Image Type Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskSendFirmwareVersionAndImageType(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
            int majorVersion, int minorVersion, int buildVersion, int imageType
            )
        {
            // Sends version numbers and an image type to a cylinder, using
            // CLIQAPIWriteTaskCheckVerifyImageCommand.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // In this constructor the mark comes before the major, minor and build numbers and
                // the image type; the session key comes last.
                CLIQAPIWriteTaskCheckVerifyImageCommand taskCheckVerifyImage = new
                    CLIQAPIWriteTaskCheckVerifyImageCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, majorVersion, minorVersion, buildVersion, imageType, sessionKey);

                // A failure here is reported as Error; there is no LOTFull catch.
                taskCheckVerifyImage.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // All exceptions are logged and returned as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }



        /// <summary>
        /// Write Download Page Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDownloadPage(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Uses the same download-page command as WriteCKeyTaskDownloadPageActivateApp, with
            // mode 0 here and 1 there.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved first.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: LOTFull.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: Error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // Mode 0 is labelled Set Mode in the inline note. Changing this value turns the
                // call into the activate variant.
                CLIQAPIWriteTaskDownloadPageCommand taskDownloadPage = new
                    CLIQAPIWriteTaskDownloadPageCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, 0 /* Set Mode */, sessionKey);

                // Out-of-memory during Send is reported as Error here.
                taskDownloadPage.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // Logged and returned as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Verify Firmware Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskVerifyFirmware(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Queues a firmware-verify task for a cylinder.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // Cylinder identity, mark and session key only.
                CLIQAPIWriteTaskVerifyFirmwareCommand taskVerifyFirmware = new
                   CLIQAPIWriteTaskVerifyFirmwareCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, sessionKey);

                // All Send exceptions fall to the single general catch.
                taskVerifyFirmware.Send(pdPort);

                // OK with the mark for reading the verify result.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // Logged and returned as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Set Line Mode Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskSetLineMode(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Queues a set-line-mode task for a cylinder.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved first.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: LOTFull.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: Error.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // Takes the same arguments as the verify-firmware command.
                CLIQAPIWriteTaskSetLineModeCommand taskSetLineMode = new
                   CLIQAPIWriteTaskSetLineModeCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, sessionKey);

                // Any exception, including out-of-memory, maps to Error.
                taskSetLineMode.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // Logged and returned as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }


        /// <summary>
        /// Write Download Page Activate App Task.
        /// </summary>
        public CLIQAPIWriteTaskToCKeyResultInformation WriteCKeyTaskDownloadPageActivateApp(CLIQAPIPDPort pdPort,
            CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID
            )
        {
            // Activate counterpart of WriteCKeyTaskDownloadPage, with the same command and mode 1.
            try
            {
                // A2 or A2PortKey, depending on the port.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    sessionKey = this.settings.SessionKeyA2PortKey;
                }

                // Mark reserved before the command is built.
                short taskMark = this.GetTaskMark(pdPort);

                // -1: task list full.
                if (taskMark == -1)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.LOTFull, 0);
                }

                // -2: mark request failed.
                if (taskMark == -2)
                {
                    return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
                }

                // Mode 1 is labelled Activate Mode in the inline note; otherwise the arguments
                // match the mode-0 call.
                CLIQAPIWriteTaskDownloadPageCommand taskDownloadPageActivateApp = new
                    CLIQAPIWriteTaskDownloadPageCommand(cylinderFCode, cylinderGroup, cylinderUID, taskMark, 1 /* Activate Mode */, sessionKey);

                // Send failures become Error.
                taskDownloadPageActivateApp.Send(pdPort);

                // OK with the mark.
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.OK, taskMark);
            }
            catch (Exception error)
            {
                // Logged and returned as Error.
                LogManager.LogException(error);
                return new CLIQAPIWriteTaskToCKeyResultInformation(CLIQAPISendCKeyTaskResult.Error, 0);
            }
        }

        /// <summary>
        /// Delete the CLIQ Electronic Key LOT (Task List).
        /// </summary>
        public void DeleteCKeyLOT(CLIQAPIPDPort pdPort)
        {
            // Unlike the Write methods, this returns nothing and reports failure by throwing.
            try
            {
                // A2 is used for every port except Key.
                ProtectedBytes sessionKey = this.settings.SessionKeyA2;
                if (pdPort == CLIQAPIPDPort.Key)
                {

                    // On the Key port, the key is authenticated first. A2PortKey is read only
                    // after this call returns.
                    ServiceLocator.Current.GetService<IAuthenticationActions>()
                        .AuthenticateCKey(pdPort, false, false, false);
                    // Port-key session key for clearing the list on the Key port.
                    sessionKey = this.settings.SessionKeyA2PortKey;
                }


                // No mark is involved; the command targets the whole task list.
                var task = new CLIQAPIDeleteLOTCommand(sessionKey);

                // A throw here propagates to the caller after logging.
                task.Send(pdPort);
            }
            catch (Exception error)
            {
                // The exception is logged and then thrown again, so callers must handle it.
                LogManager.LogException(error);
                // Rethrows the same exception object.
                throw error;
            }
        }

        /// <summary>
        /// Delete the CLIQ Electronic Key LOT (Task List).
        /// </summary>
        public void DeleteKeyLOT()
        {
            // Clears the LOT on the Key port with A3 and no authentication call. It throws on
            // failure, like DeleteCKeyLOT.
            try
            {


                // A3 is the only session key used here.
                var task = new CLIQAPIDeleteLOTCommand(this.settings.SessionKeyA3);

                // Always sent to the Key port.
                task.Send(CLIQAPIPDPort.Key);
            }
            catch (Exception error)
            {
                // Logged, then rethrown to the caller.
                LogManager.LogException(error);
                throw error;
            }
        }

        /// <summary>
        /// Get Free Task Mark from Card CPU.
        /// </summary>
        /// <returns>-1 (Task List Full) -2 (Error) Other (Task Mark)</returns>
        private short GetTaskMark(CLIQAPIPDPort pdPort)
        {
            // Converts failures into the sentinels -1 and -2 so the Write methods can branch
            // without their own try.
            try
            {
                // A new command is created on each call; nothing is cached between reservations.
                var taskMarkCommand = new CLIQAPIGetNewTaskMarkCommand();

                // The value comes from the key. Callers check only -1 and -2, so any other short,
                // including 0, is treated as a usable mark.
                return taskMarkCommand.Send(pdPort);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException error)
            {
                // An out-of-memory acknowledgement from the key means no free slot. It is returned
                // as -1, which the callers report as LOTFull.
                LogManager.LogException(error);
                return -1;
            }
            catch (Exception error)
            {
                // Any other failure returns -2, which the callers report as Error.
                LogManager.LogException(error);
                return -2;
            }
        }


    }
}
