/*
 * Migrates persons from an imported SGUFI data set into the application's person model, creating
 * each one through the persons transceiver. Save walks the PersonBySystem list, or the Persons
 * list when PersonBySystem is empty, keeps only records of the imported system and resolves each
 * one to its full Persons record. For each record it fills in a unique person number and maps the
 * status. It reduces the several phones, e-mails and addresses to one of each, asking the user
 * through a dialog when there is more than one candidate and remembering any choice marked to
 * apply to all. Each created person is stored in the old-ID lookup, counted and logged as a
 * business event, while progress and cancellation run through the SaveA2B progress task.
 */
using System.Collections.Generic;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.Types;

using ElvoTor.Parameters.Migration;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;

using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.UIModel.ViewProgressTasks;

using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.Views.Migration;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Adapter built on SGUFIA2BAdapterBase; AdapterContext, GetString, SkipElement,
    /// LanguageManager, LogManager, ParameterManager and ViewManager are not declared here and come
    /// from that base class.
    /// </summary>
    public class SGUFIA2BPersonsAdapter: SGUFIA2BAdapterBase
    {
        /// <summary>
        /// Keeps no state of its own; everything Save reads and writes goes through the context
        /// handed to the base.
        /// </summary>
        public SGUFIA2BPersonsAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Runs the whole person migration in one call. The locals declared before the loop (lid,
        /// numbers and the three remembered selection types) carry state from one record to the
        /// next, so calling Save twice starts that state over while the context's lookups and
        /// counters keep growing.
        /// </summary>
        public void Save()
        {
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            // PersonBySystem drives the loop when it has entries; otherwise Persons is walked
            // directly. The same count is used as the progress bar maximum.
            int count = AdapterContext.ImportedData.PersonBySystem.Count;

            if (count == 0)
            {
                count = AdapterContext.ImportedData.Persons.Count;
            }

            // Resets the progress bar to 0 of count before any record is processed.
            ProgressViewActions.SetProgressViewProgressBarData(
                ViewProgressTaskIDs.SaveA2B, 0, count, 0);

            var logManager = ServiceLocator.Current.GetService<ILogManager>();

            // None means no apply-for-all choice has been made yet. Once a dialog returns
            // ApplyForAll, the chosen type is kept here and later persons with several candidates
            // of that kind get no dialog.
            var phoneType = MigratePhoneType.None;
            var emailType = MigrateEmailType.None;
            var addressType = MigrateAddressType.None;

            // Next target person ID. It is only incremented after CreatePerson, so skipped records
            // use no ID: the first created person gets 2, the second 3, and so on.
            int lid = 2; //1 is always the system person
            // Holds the upper-cased numbers already given out in this run, so the uniqueness check
            // ignores case: "ab1" and "AB1" count as the same number.
            Dictionary<string, int> numbers = new Dictionary<string, int>();

            for (int idx = 0; idx < count; idx++)
            {
                // Source system ID; records that belong to any other system are skipped before any
                // other work is done for them.
                int systemid = AdapterContext.ImportedData.System.IDSystem;

                // Cancellation is checked and progress set to idx + 1 for every index, including
                // records that are skipped further down.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(
                    ViewProgressTaskIDs.SaveA2B, 0, count, idx + 1);

                // Only a placeholder. Both branches below replace it with the lookup result, which
                // is null when no matching Persons record exists.
                SGUFISectionPersons_1_4 ordperson = new SGUFISectionPersons_1_4();

                if (AdapterContext.ImportedData.PersonBySystem.Count != 0)
                {
                    if (AdapterContext.ImportedData.PersonBySystem[idx].IDSystem != systemid)
                    {
                        continue;
                    }

                    int personid = AdapterContext.ImportedData.PersonBySystem[idx].IDPerson;
                    // The list entry gives only IDs. getOriginalPerson finds the full record
                    // matching both person and system ID, and a null result drops the record at
                    // the check below.
                    ordperson = getOriginalPerson(personid, systemid);
                }
                else
                {
                    if (AdapterContext.ImportedData.Persons[idx].IDSystem != systemid)
                    {
                        continue;
                    }

                    int personid = AdapterContext.ImportedData.Persons[idx].IDPerson;
                    ordperson = getOriginalPerson(personid, systemid);
                }

                if (ordperson != null)
                {
                    // A source ID already in the lookup has been migrated earlier in this context.
                    // It is skipped, which also keeps the Add after CreatePerson from meeting a
                    // duplicate key.
                    if (AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.ContainsKey(ordperson.IDPerson))
                    {
                        System.Console.WriteLine("1299777" + idx + "1WW1Z5WhWWXYJlv7XWsBsdV05pN1kP1AG1AXp" + ordperson.IDPerson);
                        continue;
                    }

                    // A record is dropped only when both Name and Surnames are exactly empty;
                    // names that hold only whitespace pass this test.
                    if (ordperson.Name == "")
                    {
                        if (ordperson.Surnames == "")
                        {
                            continue;
                        }
                    }

                    Person persondata = new Person();

                    // The target system ID comes from the context and can differ from the source
                    // IDSystem used for filtering above.
                    persondata.IDSystem = AdapterContext.IDSystem;
                    persondata.ID = lid;
                    // Every person starts as Employee; the Visitor flag is the only thing that
                    // turns it into a visitor.
                    persondata.Type = PersonType.Employee;

                    if (ordperson.Visitor)
                    {
                        persondata.Type = PersonType.Visitor;
                    }

                    // FormOfAddress is copied as is, while the name fields below go through
                    // GetString with their DataModelSizes limit.
                    persondata.Title = ordperson.FormOfAddress;
                    persondata.FirstName = GetString(ordperson.Name, DataModelSizes.Persons.FirstName);
                    persondata.LastName = GetString(ordperson.Surnames, DataModelSizes.Persons.LastName);
                    persondata.Suffix = GetString(ordperson.PostName, DataModelSizes.Persons.Suffix);

                    persondata.Number = GetString(ordperson.EmployeeNumber, DataModelSizes.Persons.Number);

                    // A blank or whitespace-only number is replaced with the constant prefix plus
                    // the next value of the employee or visitor counter, depending on the type.
                    // Each such call draws a new counter value.
                    if (persondata.Number.Trim() == "")
                    {
                        ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();

                        if (persondata.Type == PersonType.Employee)
                        {
                            persondata.Number = getPersonNumberPrefix() +

                                countersService.GetNextEmployeeNumber().ToString();
                        }

                        if (persondata.Type == PersonType.Visitor)
                        {
                            persondata.Number = getPersonNumberPrefix() +

                                countersService.GetNextVisitorNumber().ToString();
                        }
                    }

                    // Makes the number unique within this run. If "A1" is already taken, the
                    // number becomes "A1-1". If that is also taken it becomes "A1-2", and so on,
                    // until a free key is found and registered.
                    bool someMember = true;
                    int unocurrences = 1;
                    string unumber = persondata.Number;

                    while (someMember)
                    {
                        // Only whether the key is present drives the loop. The stored count is
                        // raised on each hit but is never read to build the suffix.
                        if (numbers.TryGetValue(persondata.Number.ToUpperInvariant(), out int v))
                        {
                            numbers[persondata.Number.ToUpperInvariant()] = numbers[persondata.Number.ToUpperInvariant()] + 1;
                            // The suffix is always added to the original number kept in unumber,
                            // so a second clash gives "A1-2" and not "A1-1-1".
                            persondata.Number = unumber + @"-" + unocurrences.ToString();
                            unocurrences = unocurrences + 1;
                        }
                        else
                        {
                            numbers.Add(persondata.Number.ToUpperInvariant(), 1);
                            someMember = false;
                        }
                    }

                    // The number is already registered in numbers, and may have used a counter
                    // value, before the status check. A record skipped here still holds that
                    // number for the rest of the run.
                    persondata.Status = getPersonStatus(ordperson.State);

                    if (persondata.Status == PersonStatus.None)
                    {
                        // Reports the skip using persondata.ID, which is the current lid value;
                        // because the record is skipped, that ID is not used up and goes to the
                        // next created person.
                        SkipElement(
                            FileFormatsImportIssueElementType.Person,
                            @"-",
                            persondata.ID.ToString(),
                            FileFormatsImportIssueReason.WrongValue,
                            LanguageManager[@"Filed status is not supported for migration"],
                            LanguageManager[@"Person status is mandatory"]);
                        continue;
                    }

                    // The dialog is only involved when at least two of the seven phone fields are
                    // non-blank; with zero or one, GetUniquePersonPhone decides without asking.
                    if (hasMoreThanOnePhone(ordperson))
                    {
                        if (phoneType == MigratePhoneType.None)
                        {
                            // The dialog receives the person's complete name, the final unique
                            // number and the candidate phones, so the user can see whose phone is
                            // being chosen.
                            MigrationSelectedPersonPhoneParameter selectedPhoneParameter =
                                showPhoneTypeSelector(new MigrationSelectPersonPhoneParameter(
                                    getPersonCompleteFullName(persondata), persondata.Number,
                                    ordperson.OrganizationPhone, ordperson.WorkPhone,
                                    ordperson.WorkPhone2, ordperson.Mobile, ordperson.ParticularPhone,
                                    ordperson.Extension, ordperson.SystemPhone));

                            // A null result means the dialog closed without storing a selection
                            // parameter. Cancellation of the SaveA2B task is then forced and
                            // checked at once.
                            if (selectedPhoneParameter == null)
                            {
                                LogManager.LogTechnical(@"Action not allowed - NWZW1793Si0inCQPULYTPMbGnz0lb13I1#");
                                ProgressViewActions.ForceCancel(ViewProgressTaskIDs.SaveA2B);
                                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                            }

                            persondata.Phone = GetPersonPhone(ordperson, selectedPhoneParameter.SelectedPhone);

                            // With ApplyForAll set, this selection is remembered and used for
                            // every later person with several phones, without showing the dialog
                            // again.
                            if (selectedPhoneParameter.ApplyForAll)
                            {
                                phoneType = selectedPhoneParameter.SelectedPhone;
                            }
                        }
                        else
                        {
                            // Uses the remembered selection. GetPersonPhone reads that one field
                            // only, even if it is blank for this person while other phone fields
                            // are filled.
                            persondata.Phone = GetPersonPhone(ordperson, phoneType);
                        }
                    }
                    else
                    {
                        persondata.Phone = GetUniquePersonPhone(ordperson);
                    }

                    // E-mail uses the same scheme as phones: a dialog when two or more of the
                    // three addresses are non-blank, the remembered type after an apply-for-all
                    // choice, and otherwise the first non-blank address.
                    if (hasMoreThanOneEmail(ordperson))
                    {
                        if (emailType == MigrateEmailType.None)
                        {
                            MigrationSelectedPersonEmailParameter emailSelectedParameter =
                                showEmailTypeSelector(new MigrationSelectPersonEmailParameter(
                                    getPersonCompleteFullName(persondata), persondata.Number,
                                    ordperson.ElectronicAddress, ordperson.ElectronicAddress2,
                                    ordperson.ElectronicAddress3));

                            if (emailSelectedParameter == null)
                            {
                                LogManager.LogTechnical(@"Action not allowed - ZDmWxvwBzW8utI48YJuPUlwhAXfpCEZg5");
                                ProgressViewActions.ForceCancel(ViewProgressTaskIDs.SaveA2B);
                                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                            }

                            persondata.Email = GetPersonEmail(ordperson, emailSelectedParameter.SelectedEmail);

                            if (emailSelectedParameter.ApplyForAll)
                            {
                                emailType = emailSelectedParameter.SelectedEmail;
                            }
                        }
                        else
                        {
                            persondata.Email = GetPersonEmail(ordperson, emailType);
                        }
                    }
                    else
                    {
                        persondata.Email = GetUniquePersonEmail(ordperson);
                    }

                    // Addresses are handled as whole groups: all five fields come from the same
                    // work or particular group, so street and city are never taken from different
                    // groups.
                    if (hasMoreThanOneAddress(ordperson))
                    {
                        if (addressType == MigrateAddressType.None)
                        {
                            // The dialog gets both complete groups so the user can compare the
                            // work and particular addresses side by side.
                            MigrationSelectedPersonAddressParameter selectedAddressParameter =
                                showAddressTypeSelector(
                                    new MigrationSelectPersonAddressParameter(getPersonCompleteFullName(persondata),
                                    persondata.Number, ordperson.WorkStreet, ordperson.WorkCity,
                                        ordperson.WorkPostalAddress, ordperson.WorkState, ordperson.WorkCountry,
                                        ordperson.ParticularStreet, ordperson.ParticularCity,
                                            ordperson.ParticularPostalAddress, ordperson.ParticularState,
                                                ordperson.ParticularCountry));

                            // As with phone and e-mail, a dialog closed without a selection forces
                            // cancellation of the task.
                            if (selectedAddressParameter == null)
                            {
                                LogManager.LogTechnical(@"Action not allowed - 6TF4#Eyb2Xw#dpHzeQjgUGRzZXPv8WSrn6ad91yNw7");
                                ProgressViewActions.ForceCancel(ViewProgressTaskIDs.SaveA2B);
                                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                            }

                            persondata.AddressStreet = GetPersonAddressStreet(ordperson, selectedAddressParameter.SelectedAddress);

                            persondata.AddressCity = GetPersonAddressCity(ordperson, selectedAddressParameter.SelectedAddress);

                            persondata.AddressZipCode = GetPersonAddressZipCode(ordperson, selectedAddressParameter.SelectedAddress);

                            persondata.AddressState = GetPersonAddressState(ordperson, selectedAddressParameter.SelectedAddress);

                            persondata.AddressCountry = GetPersonAddressCountry(ordperson, selectedAddressParameter.SelectedAddress);

                            if (selectedAddressParameter.ApplyForAll)
                            {
                                addressType = selectedAddressParameter.SelectedAddress;
                            }
                        }
                        else
                        {
                            // The remembered group is applied to all five address fields for this
                            // person without asking.
                            persondata.AddressStreet = GetPersonAddressStreet(ordperson, addressType);

                            persondata.AddressCity = GetPersonAddressCity(ordperson, addressType);

                            persondata.AddressZipCode = GetPersonAddressZipCode(ordperson, addressType);

                            persondata.AddressState = GetPersonAddressState(ordperson, addressType);

                            persondata.AddressCountry = GetPersonAddressCountry(ordperson, addressType);
                        }
                    }
                    else
                    {
                        // With at most one group filled, setUniquePersonAddress picks the group
                        // that has more non-blank fields.
                        persondata = setUniquePersonAddress(ordperson, persondata);
                    }

                    // The remaining text fields are each passed through GetString with their own
                    // DataModelSizes limit.
                    persondata.WorkFax = GetString(ordperson.WorkFax, DataModelSizes.Persons.WorkFax);
                    persondata.Organization = GetString(ordperson.Organization, DataModelSizes.Persons.Organization);
                    persondata.WorkPlace = GetString(ordperson.WorkPlace, DataModelSizes.Persons.WorkPlace);
                    persondata.Department = GetString(ordperson.Department, DataModelSizes.Persons.Department);
                    persondata.Profession = GetString(ordperson.Profession, DataModelSizes.Persons.Profession);
                    persondata.Office = GetString(ordperson.Office, DataModelSizes.Persons.Office);

                    // Notes, CreationDate and Photo are copied without GetString, so no size is
                    // applied to them here.
                    persondata.Notes = ordperson.Notes;
                    persondata.CreationDateTime = ordperson.CreationDate;

                    // Only the date fields that fit the type are kept: employees get FinishDate as
                    // their valid-until date, and visitor in/out times are cleared.
                    if (persondata.Type == PersonType.Employee)
                    {
                        persondata.EmployeeValidDateTime = ordperson.FinishDate;
                        persondata.VisitorInDateTime = null;
                        persondata.VisitorOutDateTime = null;
                    }

                    // Visitors get in and out times from the source, and the employee valid-until
                    // date is cleared.
                    if (persondata.Type == PersonType.Visitor)
                    {
                        persondata.EmployeeValidDateTime = null;
                        persondata.VisitorInDateTime = ordperson.InDateTime;
                        persondata.VisitorOutDateTime = ordperson.OutDateTime;
                    }

                    persondata.Photo = ordperson.Photo;

                    // Save person
                    IPersonsTransceiver transceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
                    // The person is created before it is added to the lookup. If CreatePerson
                    // throws, the Add is never reached and the source ID stays unmarked.
                    transceiver.CreatePerson(persondata);

                    // Maps the source IDPerson to the created Person, which is the check at the
                    // top of the loop, and fills the lookup in the order persons are created.
                    AdapterContext.ImportedData.Lookups.DictionaryOldIDPersons.Add(ordperson.IDPerson, persondata);

                    // Advanced only here, after a successful create, which keeps the target IDs
                    // consecutive.
                    lid = lid + 1;

                    // Count imported person
                    AdapterContext.ImportedPersons++;

                    // Writes one business log entry per created person, with the entity type and
                    // custom ID generator chosen to match the person type.
                    if (persondata.Type == PersonType.Employee)
                    {
                        logManager.LogBusiness(new LogBusinessSGUFIMigratePersonMessage
                            (logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr, @"Employee", LogBusinessEntityType.Employee,
                            new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(persondata))));
                    }

                    if (persondata.Type == PersonType.Visitor)
                    {
                        logManager.LogBusiness(new LogBusinessSGUFIMigratePersonMessage
                            (logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr, @"Employee", LogBusinessEntityType.Visitor,
                            new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(persondata))));
                    }

                    // Both this counter and ImportedPersons go up once per created person, and
                    // never for a skipped one.
                    AdapterContext.Issues.ImportedCount++;
                }
            }
        }

        /// <summary>
        /// Scans Persons from the start and returns the first record whose person and system IDs
        /// both match, or null if none does. Since Save calls it once per record, the migration
        /// takes time quadratic in the list size.
        /// </summary>
        private SGUFISectionPersons_1_4 getOriginalPerson(int personId, int systemId)
        {
            int count = AdapterContext.ImportedData.Persons.Count;

            for (int index = 0; index < count; index++)
            {
                SGUFISectionPersons_1_4 person = AdapterContext.ImportedData.Persons[index];

                if (person.IDPerson == personId)
                {
                    if (person.IDSystem == systemId)
                    {
                        return person;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the source state code: 1 gives Active, 2 gives Inactive and 3 gives None, which
        /// Save skips. Any other value, such as 0 or 7, also gives Active.
        /// </summary>
        private PersonStatus getPersonStatus(int status)
        {
            switch (status)
            {
                case 1:
                    return PersonStatus.Active;

                case 2:
                    return PersonStatus.Inactive;

                case 3:
                    return PersonStatus.None;

                default:
                    return PersonStatus.Active;
            }
        }

        /// <summary>
        /// Counts the seven phone fields that are non-blank after trimming and returns true at two
        /// or more. For example, Work and Mobile filled gives 2, so true; Mobile alone gives 1, so
        /// false.
        /// </summary>
        private bool hasMoreThanOnePhone(SGUFISectionPersons_1_4 sgufiperson)
        {
            int found = 0;

            if (sgufiperson.OrganizationPhone.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.WorkPhone.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.WorkPhone2.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.Mobile.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.ParticularPhone.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.ExtPhone.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.SystemPhone.Trim() != "")
            {
                found = found + 1;
            }

            return found > 1;
        }

        /// <summary>
        /// Counts address groups, not fields. A group counts once if any of its five fields is
        /// non-blank, so the result is true only when both the work and particular groups hold
        /// something. Work street and city with nothing particular gives 1, so false.
        /// </summary>
        private bool hasMoreThanOneAddress(SGUFISectionPersons_1_4 sgufiperson)
        {
            int found = 0;

            var addressFound = false;

            if (sgufiperson.WorkStreet.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.WorkCity.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.WorkPostalAddress.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.WorkState.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.WorkCountry.Trim() != "")
            {
                addressFound = true;
            }

            if (addressFound)
            {
                found = found + 1;
            }

            addressFound = false;

            if (sgufiperson.ParticularStreet.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.ParticularCity.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.ParticularPostalAddress.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.ParticularState.Trim() != "")
            {
                addressFound = true;
            }

            if (sgufiperson.ParticularCountry.Trim() != "")
            {
                addressFound = true;
            }

            if (addressFound)
            {
                found = found + 1;
            }

            return found > 1;
        }

        /// <summary>
        /// Returns true when at least two of the three e-mail fields are non-blank after trimming.
        /// </summary>
        private bool hasMoreThanOneEmail(SGUFISectionPersons_1_4 sgufiperson)
        {
            int found = 0;

            if (sgufiperson.ElectronicAddress.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.ElectronicAddress2.Trim() != "")
            {
                found = found + 1;
            }

            if (sgufiperson.ElectronicAddress3.Trim() != "")
            {
                found = found + 1;
            }

            return found > 1;
        }

        /// <summary>
        /// Passes the candidates to the phone dialog as a parameter and reads the selection back as
        /// another parameter type right after ShowViewDialog returns. The returned view object is
        /// not used; if no selection parameter exists, the result is null.
        /// </summary>
        private MigrationSelectedPersonPhoneParameter showPhoneTypeSelector(MigrationSelectPersonPhoneParameter phoneParameter)
        {
            ParameterManager.AddParameter(phoneParameter);
            ViewMigrationSelectPhone view = ViewManager.ShowViewDialog<ViewMigrationSelectPhone>(@"#F##yP1MrVxvQCJfaBLhH4HnYbtGCV2HoTl");

            if (!ParameterManager.ExistsParameter<MigrationSelectedPersonPhoneParameter>())
            {
                return null;
            }

            return ParameterManager.GetParameter<MigrationSelectedPersonPhoneParameter>();
        }

        /// <summary>
        /// Same parameter exchange as the phone selector, using the e-mail parameter types and
        /// view.
        /// </summary>
        private MigrationSelectedPersonEmailParameter showEmailTypeSelector(MigrationSelectPersonEmailParameter emailParameter)
        {
            ParameterManager.AddParameter(emailParameter);

            ViewMigrationSelectEmail view = ViewManager.ShowViewDialog<ViewMigrationSelectEmail>(@"ROjXqp91T#oUVEjpu5W08Im9ZXM4Eo08a");

            if (!ParameterManager.ExistsParameter<MigrationSelectedPersonEmailParameter>())
            {
                return null;
            }

            return ParameterManager.GetParameter<MigrationSelectedPersonEmailParameter>();
        }

        /// <summary>
        /// Same parameter exchange as the phone selector, using the address parameter types and
        /// view.
        /// </summary>
        private MigrationSelectedPersonAddressParameter showAddressTypeSelector(MigrationSelectPersonAddressParameter addressParameter)
        {
            ParameterManager.AddParameter(addressParameter);
            ViewMigrationSelectAddress view = ViewManager.ShowViewDialog<ViewMigrationSelectAddress>(@"7nfTNcCVQU1lbHvGDuSimCJBoLAX4bDWR");

            if (!ParameterManager.ExistsParameter<MigrationSelectedPersonAddressParameter>())
            {
                return null;
            }

            return ParameterManager.GetParameter<MigrationSelectedPersonAddressParameter>();
        }

        /// <summary>
        /// Maps a phone type to its source field, sized to the phone limit. None, or any value not
        /// listed, gives an empty string.
        /// </summary>
        private string GetPersonPhone(SGUFISectionPersons_1_4 personToMigrate, MigratePhoneType selectedPhone)
        {
            switch (selectedPhone)
            {
                // Organization, Work, Work2, Mobile, Particular, Extension and System each map to
                // one field.
                case MigratePhoneType.Organization:
                    return GetString(personToMigrate.OrganizationPhone, DataModelSizes.Persons.Phone);

                case MigratePhoneType.Work:
                    return GetString(personToMigrate.WorkPhone, DataModelSizes.Persons.Phone);

                case MigratePhoneType.Work2:
                    return GetString(personToMigrate.WorkPhone2, DataModelSizes.Persons.Phone);

                case MigratePhoneType.Mobile:
                    return GetString(personToMigrate.Mobile, DataModelSizes.Persons.Phone);

                case MigratePhoneType.Particular:
                    return GetString(personToMigrate.ParticularPhone, DataModelSizes.Persons.Phone);

                case MigratePhoneType.Extension:
                    return GetString(personToMigrate.ExtPhone, DataModelSizes.Persons.Phone);

                case MigratePhoneType.System:
                    return GetString(personToMigrate.SystemPhone, DataModelSizes.Persons.Phone);

                default:
                    return @"";
            }
        }

        /// <summary>
        /// Maps Email1 to Email3 onto the three electronic address fields. None gives an empty
        /// string.
        /// </summary>
        private string GetPersonEmail(SGUFISectionPersons_1_4 personToMigrate, MigrateEmailType selectedEmail)
        {
            switch (selectedEmail)
            {
                case MigrateEmailType.Email1:
                    return GetString(personToMigrate.ElectronicAddress, DataModelSizes.Persons.Email);
                case MigrateEmailType.Email2:
                    return GetString(personToMigrate.ElectronicAddress2, DataModelSizes.Persons.Email);
                case MigrateEmailType.Email3:
                    return GetString(personToMigrate.ElectronicAddress3, DataModelSizes.Persons.Email);
                default:
                    return @"";
            }
        }

        /// <summary>
        /// Each of the five address getters maps Work or Particular to that group's field with its
        /// own size limit, and returns an empty string for any other type.
        /// </summary>
        private string GetPersonAddressStreet(SGUFISectionPersons_1_4 personToMigrate, MigrateAddressType selectedAddress)
        {
            switch (selectedAddress)
            {
                case MigrateAddressType.Work:
                    return GetString(personToMigrate.WorkStreet, DataModelSizes.Persons.AddressStreet);

                case MigrateAddressType.Particular:
                    return GetString(personToMigrate.ParticularStreet, DataModelSizes.Persons.AddressStreet);

                default:
                    return @"";
            }
        }

        /// <summary>
        /// City field of the chosen group, with the same mapping as the street getter.
        /// </summary>
        private string GetPersonAddressCity(SGUFISectionPersons_1_4 personToMigrate, MigrateAddressType selectedAddress)
        {
            switch (selectedAddress)
            {
                case MigrateAddressType.Work:
                    return GetString(personToMigrate.WorkCity, DataModelSizes.Persons.AddressCity);

                case MigrateAddressType.Particular:
                    return GetString(personToMigrate.ParticularCity, DataModelSizes.Persons.AddressCity);

                default:
                    return @"";
            }
        }

        /// <summary>
        /// The postal address fields are stored as the zip code.
        /// </summary>
        private string GetPersonAddressZipCode(SGUFISectionPersons_1_4 personToMigrate, MigrateAddressType selectedAddress)
        {
            switch (selectedAddress)
            {
                case MigrateAddressType.Work:
                    return GetString(personToMigrate.WorkPostalAddress, DataModelSizes.Persons.AddressZipCode);
                case MigrateAddressType.Particular:
                    return GetString(personToMigrate.ParticularPostalAddress, DataModelSizes.Persons.AddressZipCode);

                default:
                    return @"";
            }
        }

        /// <summary>
        /// State field of the chosen group, with the same mapping as the street getter.
        /// </summary>
        private string GetPersonAddressState(SGUFISectionPersons_1_4 personToMigrate, MigrateAddressType selectedAddress)
        {
            switch (selectedAddress)
            {
                case MigrateAddressType.Work:
                    return GetString(personToMigrate.WorkState, DataModelSizes.Persons.AddressState);

                case MigrateAddressType.Particular:
                    return GetString(personToMigrate.ParticularState, DataModelSizes.Persons.AddressState);

                default:
                    return @"";
            }
        }

        /// <summary>
        /// Country field of the chosen group, with the same mapping as the street getter.
        /// </summary>
        private string GetPersonAddressCountry(SGUFISectionPersons_1_4 personToMigrate, MigrateAddressType selectedAddress)
        {
            switch (selectedAddress)
            {
                case MigrateAddressType.Work:
                    return GetString(personToMigrate.WorkCountry, DataModelSizes.Persons.AddressCountry);

                case MigrateAddressType.Particular:
                    return GetString(personToMigrate.ParticularCountry, DataModelSizes.Persons.AddressCountry);

                default:
                    return @"";
            }
        }

        /// <summary>
        /// Returns the first non-blank phone in a fixed order: Organization, Work, Work2, Mobile,
        /// Particular, Ext, System. If all are blank it returns an empty string. For example, only
        /// Mobile and System filled gives Mobile.
        /// </summary>
        private string GetUniquePersonPhone(SGUFISectionPersons_1_4 personToMigrate)
        {
            if (personToMigrate.OrganizationPhone.Trim() != "")
            {
                return GetString(personToMigrate.OrganizationPhone, DataModelSizes.Persons.Phone);
            }
            else
            {
                if (personToMigrate.WorkPhone.Trim() != "")
                {
                    return GetString(personToMigrate.WorkPhone, DataModelSizes.Persons.Phone);
                }
                else
                {
                    if (personToMigrate.WorkPhone2.Trim() != "")
                    {
                        return GetString(personToMigrate.WorkPhone2, DataModelSizes.Persons.Phone);
                    }
                    else
                    {
                        if (personToMigrate.Mobile.Trim() != "")
                        {
                            return GetString(personToMigrate.Mobile, DataModelSizes.Persons.Phone);
                        }
                        else
                        {
                            if (personToMigrate.ParticularPhone.Trim() != "")
                            {
                                return GetString(personToMigrate.ParticularPhone, DataModelSizes.Persons.Phone);
                            }
                            else
                            {
                                if (personToMigrate.ExtPhone.Trim() != "")
                                {
                                    return GetString(personToMigrate.ExtPhone, DataModelSizes.Persons.Phone);
                                }
                                else
                                {
                                    if (personToMigrate.SystemPhone.Trim() != "")
                                    {
                                        return GetString(personToMigrate.SystemPhone, DataModelSizes.Persons.Phone);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the first non-blank of ElectronicAddress, ElectronicAddress2 and
        /// ElectronicAddress3, or an empty string when all three are blank.
        /// </summary>
        private string GetUniquePersonEmail(SGUFISectionPersons_1_4 personToMigrate)
        {
            if (personToMigrate.ElectronicAddress.Trim() != "")
            {
                return GetString(personToMigrate.ElectronicAddress, DataModelSizes.Persons.Email);
            }
            else
            {
                if (personToMigrate.ElectronicAddress2.Trim() != "")
                {
                    return GetString(personToMigrate.ElectronicAddress2, DataModelSizes.Persons.Email);
                }
                else
                {
                    if (personToMigrate.ElectronicAddress3.Trim() != "")
                    {
                        return GetString(personToMigrate.ElectronicAddress3, DataModelSizes.Persons.Email);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Counts the non-blank fields of each group and takes the work address only when it has
        /// strictly more. Work 3 and particular 1 gives work; a tie such as 2 and 2, or 0 and 0,
        /// gives particular. The passed Person is changed in place and returned.
        /// </summary>
        private Person setUniquePersonAddress(SGUFISectionPersons_1_4 personToMigrate, Person persondata)
        {
            int workaddresssize = 0;

            if (personToMigrate.WorkStreet.Trim() != "")
            {
                workaddresssize = workaddresssize + 1;
            }

            if (personToMigrate.WorkCity.Trim() != "")
            {
                workaddresssize = workaddresssize + 1;
            }

            if (personToMigrate.WorkPostalAddress.Trim() != "")
            {
                workaddresssize = workaddresssize + 1;
            }

            if (personToMigrate.WorkState.Trim() != "")
            {
                workaddresssize = workaddresssize + 1;
            }

            if (personToMigrate.WorkCountry.Trim() != "")
            {
                workaddresssize = workaddresssize + 1;
            }

            int particularaddresssize = 0;

            if (personToMigrate.ParticularStreet.Trim() != "")
            {
                particularaddresssize = particularaddresssize + 1;
            }

            if (personToMigrate.ParticularCity.Trim() != "")
            {
                particularaddresssize = particularaddresssize + 1;
            }

            if (personToMigrate.ParticularPostalAddress.Trim() != "")
            {
                particularaddresssize = particularaddresssize + 1;
            }

            if (personToMigrate.ParticularState.Trim() != "")
            {
                particularaddresssize = particularaddresssize + 1;
            }

            if (personToMigrate.ParticularCountry.Trim() != "")
            {
                particularaddresssize = particularaddresssize + 1;
            }

            if (workaddresssize > particularaddresssize)
            {
                persondata.AddressStreet = GetPersonAddressStreet(personToMigrate, MigrateAddressType.Work);
                persondata.AddressCity = GetPersonAddressCity(personToMigrate, MigrateAddressType.Work);
                persondata.AddressZipCode = GetPersonAddressZipCode(personToMigrate, MigrateAddressType.Work);
                persondata.AddressState = GetPersonAddressState(personToMigrate, MigrateAddressType.Work);
                persondata.AddressCountry = GetPersonAddressCountry(personToMigrate, MigrateAddressType.Work);
            }
            else
            {
                persondata.AddressStreet = GetPersonAddressStreet(personToMigrate, MigrateAddressType.Particular);
                persondata.AddressCity = GetPersonAddressCity(personToMigrate, MigrateAddressType.Particular);
                persondata.AddressZipCode = GetPersonAddressZipCode(personToMigrate, MigrateAddressType.Particular);
                persondata.AddressState = GetPersonAddressState(personToMigrate, MigrateAddressType.Particular);
                persondata.AddressCountry = GetPersonAddressCountry(personToMigrate, MigrateAddressType.Particular);
            }

            return persondata;
        }

        /// <summary>
        /// Constant prefix placed in front of counter-generated employee and visitor numbers.
        /// </summary>
        private string getPersonNumberPrefix()
        {
            return @"B29YtpVgOsDInsHIFKqye";
        }

        /// <summary>
        /// Builds the complete display name used to label the selection dialogs. It is called after
        /// the number is set, so the dialogs show the final unique number next to it.
        /// </summary>
        private string getPersonCompleteFullName(Person personData)
        {
            PersonUtils personUtils = new PersonUtils();
            return personUtils.GetPersonCompleteName(personData);
        }
    }
}
