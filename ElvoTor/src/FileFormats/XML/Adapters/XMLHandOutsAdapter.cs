/*
 * Rebuilds the key hand-out history from the XML data for keys and persons imported earlier,
 * looked up through the context's ImportedElectronicKeys, ImportedMechanicalKeys and
 * ImportedPersons. For each key, consecutive past key holders are paired so that each closed
 * hand-out is stored with a matching hand-in whose date comes from the next holder in the list.
 * The current holder, if present, becomes an open hand-out, and the key itself is marked as handed
 * out to that person. Electronic and mechanical keys follow the same steps with their own lookup,
 * key service, event element type and log identity generator. After all records are written, the
 * key and key list services are reset for the system.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;

namespace ElvoTor.FileFormats.XML.Adapters;

/// <summary>
/// Hand-out and hand-in IDs are assigned locally, starting at 2 and 1, and are not read from the
/// store, so this adapter expects to run on a system without prior hand-outs.
/// </summary>
public class XMLHandOutsAdapter(XMLAdapterContext context) : XMLAdapterBase(context)
{
    #region ADAPTER API
    public void Save()
    {
        var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
        var mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();

        var handOutsTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
        var handInsTransceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>();

        var logManager = ServiceLocator.Current.GetService<ILogManager>();
        var eventActions = ServiceLocator.Current.GetService<IEventActions>();

        var handOutsCount = AdapterContext.Data.KeyHandOuts.Count;
        // Hand-out IDs start at 2 and hand-in IDs at 1, and each advances only when a record of
        // its kind is created. Open hand-outs for current holders take hand-out IDs without taking
        // a hand-in ID, so the two sequences drift apart. A key with two past holders and a
        // current one gives hand-out 2 linked to hand-in 1 and open hand-out 3. The next key's
        // first closed hand-out is then 4, linked to hand-in 2.
        var handOutIndex = 2;
        var handInIndex = 1;

        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, handOutsCount, 0);

        for (var i = 0; i < handOutsCount; i++)
        {
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, handOutsCount, i + 1);

            var xmlKeyHandOut = AdapterContext.Data.KeyHandOuts[i];

            // Hand-outs whose element is neither an electronic nor a mechanical key are not
            // imported.
            if (xmlKeyHandOut.Element == XMLKeyHandOutElement.ElectronicKey)
            {
                // A hand-out whose key was not imported earlier is skipped entirely, including its
                // current holder.
                if (AdapterContext.DataLookups.ImportedElectronicKeys.TryGetValue(xmlKeyHandOut.Ref, out ElectronicKey key))
                {
                    // Holder j is closed by the hand-in date of holder j+1. Holders whose person
                    // was not imported, or who have no hand-out date, produce no record. The last
                    // holder in the list never produces one because there is no later holder to
                    // close it. With holders A, B and C, A gets B's hand-in date, B gets C's, and
                    // C is skipped.
                    for (var j = 0; j < xmlKeyHandOut.KeyHolders.Count; j++)
                    {
                        var handOutKeyHolder = xmlKeyHandOut.KeyHolders[j];

                        if (AdapterContext.DataLookups.ImportedPersons.TryGetValue(handOutKeyHolder.Ref, out Person person))
                        {
                            if (handOutKeyHolder.HandOutDateSpecified)
                            {
                                var handOut = new HandOut();
                                var handIn = new HandIn();

                                var nextHandOutKeyHolder = new XMLHandOutKeyHolder();
                                // This check comes after the objects are built, so skipping the
                                // last holder leaves the counters and the stored data unchanged.
                                if (j + 1 >= xmlKeyHandOut.KeyHolders.Count)
                                    continue;

                                nextHandOutKeyHolder = xmlKeyHandOut.KeyHolders[j + 1]; // NOTE: this is so that we know when the hand out ends and we can set the handInDateTime (if not, we would have to wait until currentKeyHolder...)

                                handOut.IDSystem    = AdapterContext.IDSystem;
                                handIn.IDSystem     = AdapterContext.IDSystem;

                                handOut.ID          = handOutIndex;
                                handIn.ID           = handInIndex;
				
                                // The context counters advance once per ID taken here, so they
                                // track how many IDs this adapter has consumed.
                                AdapterContext.MaxIDHandOutUsed++;
                                AdapterContext.MaxIDHandInUsed++;

                                // The hand-out and hand-in refer to each other by ID, and this
                                // explicit link is the only reliable pairing because the two ID
                                // sequences diverge.
                                handOut.IDHandIn    = handIn.ID;
                                handIn.IDHandOut    = handOutIndex;
            
                                handOut.IDPerson    = person.ID;
                                handOut.PersonType  = person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee ? HandOutPersonType.Employee : HandOutPersonType.Visitor;
                                handOut.KeyType     = HandOutKeyType.ElectronicKey;
                                handOut.IDKey       = key.ID;

                                // Creation time and hand-out time are both the holder's hand-out
                                // date. The return time and the hand-in's creation time both come
                                // from the next holder's hand-in date.
                                handOut.CreationDateTime  = handOutKeyHolder.HandOutDate;
                                handOut.HandOutDateTime   = handOutKeyHolder.HandOutDate;

                                handOut.HandInDateTime    = nextHandOutKeyHolder.HandInDate;
                                
                                handIn.CreationDateTime   = nextHandOutKeyHolder.HandInDate;

                                handOut.IDUser            = 0;
                                handOut.HandOutText       = "";
                                
                                handIn.HandInText         = "";

                                // Each record is followed by a status event at its own date:
                                // handed out at the hand-out date, then in stock at the hand-in
                                // date. Together these replay the key's history as a sequence of
                                // status changes.
                                handOutsTransceiver.CreateHandOut(handOut);
                                eventActions.GenerateStatusChangeEvent(handOut.IDSystem, EventElementType.ElectronicKey, key.ID, handOut.HandOutDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, "");
                                handOutIndex++;

                                handInsTransceiver.CreateHandIn(handIn);
                                eventActions.GenerateStatusChangeEvent(handOut.IDSystem, EventElementType.ElectronicKey, key.ID, handIn.CreationDateTime, 0, (byte)KeyStatus.InStock, person.ID, "");
                                handInIndex++;
                            }
                        }
                    }

                    // The current holder gets a hand-out with no hand-in. Unlike the closed ones,
                    // it takes its return time from the current holder entry itself, and it leaves
                    // CreationDateTime and IDHandIn unset.
                    if (xmlKeyHandOut.CurrentKeyHolder != null)
                    {
                        var handOut = new HandOut();
                        handOut.IDSystem = AdapterContext.IDSystem;
                        
                        var handOutCurrentKeyHolder = xmlKeyHandOut.CurrentKeyHolder;

                        // If the current holder's person was not imported, the open hand-out is
                        // dropped and the key status is left as it was.
                        if (AdapterContext.DataLookups.ImportedPersons.TryGetValue(handOutCurrentKeyHolder.Ref, out Person person))
                        {
                            handOut.ID = handOutIndex;
                            AdapterContext.MaxIDHandOutUsed++;
                            handOut.IDPerson   = person.ID;
                            handOut.PersonType = person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee ? HandOutPersonType.Employee : HandOutPersonType.Visitor;
                            handOut.KeyType    = HandOutKeyType.ElectronicKey;
                            handOut.IDKey      = key.ID;
                            handOut.HandOutDateTime = handOutCurrentKeyHolder.HandOutDate;
                            handOut.HandInDateTime  = handOutCurrentKeyHolder.HandInDate;
                            handOut.IDUser = 0;
                            handOut.HandOutText = "";
                            
                            handOutsTransceiver.CreateHandOut(handOut);
                            eventActions.GenerateStatusChangeEvent(handOut.IDSystem, EventElementType.ElectronicKey, key.ID, handOut.HandOutDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, "");
                            handOutIndex++;

                            // update key
                            key.Status        = KeyStatus.HandedOut;
                            key.IDHandOut     = handOut.ID;
                            key.IDKeyHolder   = person.ID;
                            
                            electronicKeysService.UpdateElectronicKey(key); // HandOut always needs associated key set as HandOut

                            // Only hand-outs to a current holder are written to the business log,
                            // identified by key and person. Closed historical hand-outs are not
                            // logged.
                            logManager.LogBusiness(new LogBusinessSGUFIMigrateEntityMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, SGUFI.Labels.HandOutAdapter, LogBusinessEntityType.HandOut, new LogBusinessCustomEntityIDInformation(new HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(key, person))));
                        }
                    }
                }
            }
            else if (xmlKeyHandOut.Element == XMLKeyHandOutElement.MechanicalKey)
            {
                if (AdapterContext.DataLookups.ImportedMechanicalKeys.TryGetValue(xmlKeyHandOut.Ref, out MechanicalKey key))
                {
                    for (var j = 0; j < xmlKeyHandOut.KeyHolders.Count; j++)
                    {
                        var handOutKeyHolder = xmlKeyHandOut.KeyHolders[j];

                        // As in the electronic branch, each closed record takes its hand-in date
                        // from the following holder, and the last holder is skipped.
                        if (AdapterContext.DataLookups.ImportedPersons.TryGetValue(handOutKeyHolder.Ref, out Person person))
                        {
                            if (handOutKeyHolder.HandOutDateSpecified)
                            {
                                var handOut = new HandOut();
                                var handIn = new HandIn();

                                var nextHandOutKeyHolder = new XMLHandOutKeyHolder();
                                if (j + 1 >= xmlKeyHandOut.KeyHolders.Count)
                                    continue;

                                nextHandOutKeyHolder = xmlKeyHandOut.KeyHolders[j + 1]; // NOTE: this is so that we know when the hand out ends and we can set the handInDateTime (if not, we would have to wait until currentKeyHolder...)

                                handOut.IDSystem    = AdapterContext.IDSystem;
                                handIn.IDSystem     = AdapterContext.IDSystem;

                                handOut.ID          = handOutIndex;
                                handIn.ID           = handInIndex;
				
                                AdapterContext.MaxIDHandOutUsed++;
                                AdapterContext.MaxIDHandInUsed++;

                                handOut.IDHandIn    = handIn.ID;
                                handIn.IDHandOut    = handOutIndex;
            
                                handOut.IDPerson    = person.ID;
                                handOut.PersonType  = person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee ? HandOutPersonType.Employee : HandOutPersonType.Visitor;
                                handOut.KeyType     = HandOutKeyType.MechanicalKey;
                                handOut.IDKey       = key.ID;

                                handOut.CreationDateTime  = handOutKeyHolder.HandOutDate;
                                handOut.HandOutDateTime   = handOutKeyHolder.HandOutDate;

                                handOut.HandInDateTime    = nextHandOutKeyHolder.HandInDate;
                                
                                handIn.CreationDateTime   = nextHandOutKeyHolder.HandInDate;

                                handOut.IDUser            = 0;
                                handOut.HandOutText       = "";
                                
                                handIn.HandInText         = "";

                                handOutsTransceiver.CreateHandOut(handOut);
                                eventActions.GenerateStatusChangeEvent(handOut.IDSystem, EventElementType.MechanicalKey, key.ID, handOut.HandOutDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, "");
                                handOutIndex++;
                                
                                handInsTransceiver.CreateHandIn(handIn);
                                eventActions.GenerateStatusChangeEvent(handOut.IDSystem, EventElementType.MechanicalKey, key.ID, handIn.CreationDateTime, 0, (byte)KeyStatus.InStock, person.ID, "");
                                handInIndex++;
                            }
                        }
                    }

                    // As in the electronic branch, this creates the open hand-out for the current
                    // holder and then marks the key as handed out.
                    if (xmlKeyHandOut.CurrentKeyHolder != null)
                    {
                        var handOut = new HandOut();
                        handOut.IDSystem = AdapterContext.IDSystem;
                        
                        var handOutCurrentKeyHolder = xmlKeyHandOut.CurrentKeyHolder;

                        if (AdapterContext.DataLookups.ImportedPersons.TryGetValue(handOutCurrentKeyHolder.Ref, out Person person))
                        {
                            handOut.ID = handOutIndex;
                            AdapterContext.MaxIDHandOutUsed++;
                            handOut.IDPerson   = person.ID;
                            handOut.PersonType = person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee ? HandOutPersonType.Employee : HandOutPersonType.Visitor;
                            handOut.KeyType    = HandOutKeyType.MechanicalKey;
                            handOut.IDKey      = key.ID;
                            handOut.HandOutDateTime = handOutCurrentKeyHolder.HandOutDate;
                            handOut.HandInDateTime  = handOutCurrentKeyHolder.HandInDate;
                            handOut.IDUser = 0;
                            handOut.HandOutText = "";
                            
                            handOutsTransceiver.CreateHandOut(handOut);
                            eventActions.GenerateStatusChangeEvent(handOut.IDSystem, EventElementType.MechanicalKey, key.ID, handOut.HandOutDateTime, 0, (byte)KeyStatus.HandedOut, person.ID, "");
                            handOutIndex++;

                            // update key
                            key.Status        = KeyStatus.HandedOut;
                            key.IDHandOut     = handOut.ID;
                            key.IDKeyHolder   = person.ID;
                            
                            mechanicalKeysService.UpdateMechanicalKey(key); // HandOut always needs associated key set as HandOut

                            logManager.LogBusiness(new LogBusinessSGUFIMigrateEntityMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, SGUFI.Labels.HandOutAdapter, LogBusinessEntityType.HandOut, new LogBusinessCustomEntityIDInformation(new HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(key, person))));
                        }
                    }
                }
            }
        }

        // The resets run once, after every hand-out and key update has been written. The two key
        // services are passed true, and the two key list services are passed forceReload false.
        electronicKeysService.Reset(AdapterContext.IDSystem, true);
        mechanicalKeysService.Reset(AdapterContext.IDSystem, true);
        ServiceLocator.Current.GetService<IKeyListService>().Reset(AdapterContext.IDSystem, forceReload: false);
        ServiceLocator.Current.GetService<IKeyListLockchartService>().Reset(AdapterContext.IDSystem, forceReload: false);
    }
    #endregion
}
