/*
 * Recreates each imported hand-out record in the target system. For every record, Save finds the
 * person and the key through the context's old-ID lookups and reloads both through the services.
 * It then builds a HandOut with the next hand-out ID, inserts it through the hand-outs
 * transceiver, and only then saves the key as handed out to that person and writes a business log
 * entry. A record whose person or key cannot be found is reported through SkipElement and skipped,
 * while a key type code that GetHandOutKeyType maps to None ends the save with an exception.
 * Before each record the loop checks for cancel and moves the progress bar.
 */
using System;
using Newtonsoft.Json;
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.HandOutIn;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Recreates key hand-outs to people and marks the keys as handed out to them.
    /// </summary>
    public class SGUFIA2BHandOutsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BHandOutsAdapter(SGUFIAdapterContext context) : base(context) { }

        /// <summary>
        /// Insert data in destination database
        /// </summary>
        public new void Save()
        {
            // services
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            // The services are resolved once before the loop and shared by every record.
            IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            IPersonsService personsService = ServiceLocator.Current.GetService<IPersonsService>();

            // counter
            var handOutsCount = this.AdapterContext.ImportedData.HandOuts.Count;
            // The bar starts at 0 of the record count; with no records the loop never runs and the
            // bar stays at 0.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, handOutsCount, 0);

            // Hand-out IDs start at 2, rising only after each insert.
            int handOuts = 2;

            // tmp entities
            ElectronicKey electronicKey = null;
            // These are reused across iterations, and each TryGetValue overwrites them, so a later
            // branch never sees a key from an earlier record.
            MechanicalKey mechanicalKey = null;
            ElvoTor.DataModel.Person person = null;

            for (int i = 0; i < handOutsCount; i++)
            {
                // A cancel stops between records, so hand-outs and key updates already saved stay
                // in place.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                // The bar shows the record being worked on; the third record shows 3 of the total.
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, handOutsCount, i + 1);

                var handOut = this.AdapterContext.ImportedData.HandOuts[i];

                // create handout object
                ElvoTor.DataModel.HandOut cliqHandOut = new ElvoTor.DataModel.HandOut();
                cliqHandOut.IDSystem = this.AdapterContext.IDSystem;
                // The counter moves only after an insert. If the first record is skipped, the
                // second record still gets ID 2.
                cliqHandOut.ID = handOuts;

                // person
                if (!this.AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.TryGetValue(handOut.IDPerson, out person))
                {
                    // A missing person skips the hand-out and returns a handed-out key to stock.
                    this.SkipElement(
                        FileFormatsImportIssueElementType.HandOut, 
                        handOut.IDHandOut.ToString(), 
                        FileFormatsImportIssueReason.CannotFindPerson, 
                        this.LanguageManager["Global:SGUFIToA2BMigration.Elements.Reference.Person.NotFound"], 
                        handOut.IDPerson.ToString());

                    // The key type is read here only to undo a handed-out status; no hand-out is
                    // created on this path.
                    if (this.GetHandOutKeyType(handOut) == HandOutKeyType.ElectronicKey)
                    {
                        if (this.AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(handOut.PIDKey, out electronicKey))
                        {
                            // Reloaded so the status check uses the saved state rather than the
                            // lookup's copy.
                            electronicKey = electronicKeysService.GetElectronicKeyByID(electronicKey.IDSystem, electronicKey.ID);
                            // Only a key marked HandedOut with no hand-out ID (IDHandOut 0) goes
                            // back to stock. A key already linked to a saved hand-out keeps its
                            // status.
                            if (electronicKey.Status == KeyStatus.HandedOut && electronicKey.IDHandOut == 0)
                            {
                                electronicKey.Status = KeyStatus.InStock;
                                electronicKeysService.UpdateElectronicKey(electronicKey);
                            }
                        }
                    }
                    else if (this.GetHandOutKeyType(handOut) == HandOutKeyType.MechanicalKey)
                    {
                        if (this.AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(handOut.PIDKey, out mechanicalKey))
                        {
                            // Same reload as for electronic keys, so the check reads the saved
                            // status.
                            mechanicalKey = mechanicalKeysService.GetMechanicalKeyByID(mechanicalKey.IDSystem, mechanicalKey.ID);
                            // Same rule as for electronic keys: only a HandedOut key with
                            // IDHandOut 0 is returned to stock.
                            if (mechanicalKey.Status == KeyStatus.HandedOut && mechanicalKey.IDHandOut == 0)
                            {
                                mechanicalKey.Status = KeyStatus.InStock;
                                mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);
                            }
                        }
                    }

                    // Skipped records neither take a hand-out ID nor count in the import
                    // statistics.
                    continue;
                }

                // The person is reloaded from the database, so its saved fields are used.
                person = personsService.GetPersonByID(person.IDSystem, person.ID);
                // Both person types are checked separately; any other type leaves PersonType at
                // its default.
                cliqHandOut.IDPerson = person.ID;
                if (person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Employee) { cliqHandOut.PersonType = HandOutPersonType.Employee; }
                if (person.Type == ElvoTor.DataModel.SubModel.Person.PersonType.Visitor) { cliqHandOut.PersonType = HandOutPersonType.Visitor; }

                // key type
                var keyType = this.GetHandOutKeyType(handOut);
                // The key type is set on the hand-out before the check, but nothing is saved when
                // it is None.
                cliqHandOut.KeyType = keyType;
                // An unsupported key type is logged and then stops the whole save.
                if (keyType == HandOutKeyType.None)
                {
                    this.LogManager.LogException(new ElvoTor.CustomExceptions.HandOuts.HandOutsImportingInvalidDataException(handOut.TypeKey.ToString(), handOut.PIDKey.ToString(), handOut.IDPerson.ToString(), "Global:SGUFIToA2BMigration.Elements.Key.NotSupported", handOut.TypeKey.ToString()));
                    throw new ElvoTor.CustomExceptions.HandOuts.HandOutsImportingInvalidDataException(handOut.TypeKey.ToString(), handOut.PIDKey.ToString(), handOut.IDPerson.ToString(), "Global:SGUFIToA2BMigration.Elements.Key.NotSupported", handOut.TypeKey.ToString());
                }

                // key
                if (cliqHandOut.KeyType == HandOutKeyType.ElectronicKey)
                {
                    // A missing key skips the entry without using up a hand-out ID.
                    if (!this.AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue(handOut.PIDKey, out electronicKey)) 
                    {
                        // The issue records the hand-out's own ID and the missing key's PID, so
                        // the report points to both.
                        this.SkipElement(
                            FileFormatsImportIssueElementType.HandOut, 
                            handOut.IDHandOut.ToString(), 
                            FileFormatsImportIssueReason.CannotFindElectronicKey, 
                            this.LanguageManager["Global:SGUFIToA2BMigration.Elements.Reference.Key.NotFound"], 
                            handOut.PIDKey.ToString());
                        // The person lookup has already succeeded here, but the person is not
                        // changed, so skipping leaves no partial data.
                        continue;
                    }

                    // The key is reloaded before changing it, so the update works on the saved
                    // copy.
                    electronicKey = electronicKeysService.GetElectronicKeyByID(electronicKey.IDSystem, electronicKey.ID);
                    // The hand-out refers to the key's ID in the target system, not to the
                    // imported PID.
                    cliqHandOut.IDKey = electronicKey.ID;

                    // update key
                    electronicKey.IDHandOut = cliqHandOut.ID;
                    // These changes stay in memory until the key update after the insert.
                    electronicKey.Status = KeyStatus.HandedOut;
                    electronicKey.IDKeyHolder = cliqHandOut.IDPerson;
                }

                // This is a separate if rather than an else, but only one branch can match,
                // because KeyType holds a single value.
                if (cliqHandOut.KeyType == HandOutKeyType.MechanicalKey)
                {
                    if (!this.AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.TryGetValue(handOut.PIDKey, out mechanicalKey)) 
                    {
                        this.SkipElement(
                            FileFormatsImportIssueElementType.HandOut, 
                            handOut.IDHandOut.ToString(), 
                            FileFormatsImportIssueReason.CannotFindMechanicalKey, 
                            this.LanguageManager["Global:SGUFIToA2BMigration.Elements.Reference.Key.NotFound"], 
                            handOut.PIDKey.ToString());
                        continue;
                    }

                    // Reloaded for the same reason as electronic keys: the update is built on the
                    // saved copy.
                    mechanicalKey = mechanicalKeysService.GetMechanicalKeyByID(mechanicalKey.IDSystem, mechanicalKey.ID);
                    cliqHandOut.IDKey = mechanicalKey.ID;

                    // update key
                    mechanicalKey.IDHandOut = cliqHandOut.ID;
                    // As with electronic keys, these changes are saved only after the hand-out
                    // insert.
                    mechanicalKey.Status = KeyStatus.HandedOut;
                    mechanicalKey.IDKeyHolder = cliqHandOut.IDPerson;
                }

                // required props
                cliqHandOut.IDHandIn = 0;
                // Imported hand-outs are stored with no hand-in record and no user, which these
                // zero IDs express.
                cliqHandOut.IDUser = 0;
                cliqHandOut.HandOutText = "";
                // The creation time is the original hand-out time, not the time of the import.
                cliqHandOut.CreationDateTime = handOut.OutDateTime;
                cliqHandOut.HandOutDateTime = handOut.OutDateTime;
                // The return date comes straight from the import and is adjusted only for the 9999
                // case below.
                cliqHandOut.HandInDateTime = handOut.InDateTime;
                // A year of 9999 means no return date, so it is stored as DateTime.MinValue.
                if (cliqHandOut.HandInDateTime.Year == 9999) { cliqHandOut.HandInDateTime = DateTime.MinValue; }

                // final insert
                ServiceLocator.Current.GetService<Transceivers.Interfaces.IHandOutsTransceiver>().CreateHandOut(cliqHandOut);
                // Counting up only here keeps the IDs consecutive over the inserted hand-outs,
                // whatever was skipped.
                ++handOuts;

                //statistics
                ++this.AdapterContext.ImportedHandOuts;

                //log event + message
                var logManager = ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>();

                // update key
                if (cliqHandOut.KeyType == HandOutKeyType.ElectronicKey)
                {
                    // The key is updated after the hand-out row exists, so IDHandOut refers to a
                    // saved hand-out.
                    electronicKeysService.UpdateElectronicKey(electronicKey);
                    // The log entry identifies the hand-out by an ID made from the key and the
                    // person, along with the imported system number.
                    logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIMigrateEntityMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.ImportedData.System.SystemNr, "Global:SGUFIToA2BMigration.HandOuts.From", Managers.Logs.Types.LogBusinessEntityType.HandOut, new LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, person))));
                }
                if (cliqHandOut.KeyType == HandOutKeyType.MechanicalKey)
                {
                    // Saves the key's new HandedOut status, holder and hand-out ID set earlier in
                    // this iteration.
                    mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);
                    // Same log entry as for electronic keys, with the ID made from the mechanical
                    // key and the person.
                    logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIMigrateEntityMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.ImportedData.System.SystemNr, "Global:SGUFIToA2BMigration.HandOuts.From", Managers.Logs.Types.LogBusinessEntityType.HandOut, new LogBusinessCustomEntityIDInformation(new Managers.Logs.Generators.CustomIdentity.HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, person))));
                }
            }
        }

        /// <summary>
        /// Get CLIQ Manager key type
        /// </summary>
        /// <param name="handOut">SGUFI type key</param>
        /// <returns>CLIQ Manager key type</returns>
        private HandOutKeyType GetHandOutKeyType(SGUFISectionHandOuts_1_1 handOut)
        {
            // Maps the import's key type code to a hand-out key type; Save uses it both on the
            // missing-person path and on the main path.
            switch (handOut.TypeKey)
            {
                // Code 1 is a mechanical key and code 3 an electronic key; each is found in its
                // own lookup by PIDKey.
                case 1: return HandOutKeyType.MechanicalKey;
                case 3: return HandOutKeyType.ElectronicKey;
                // CKey hand-outs get a type here, but are then neither linked to a key nor
                // skipped.
                case 5: return HandOutKeyType.CKey;
                // Any other code gives None, which Save logs and then throws on, ending the
                // import.
                default: return HandOutKeyType.None;
            }
        }
    }
}
