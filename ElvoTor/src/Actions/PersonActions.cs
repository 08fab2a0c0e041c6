/*
 * Carries out person-related user actions: exporting a CSV import template, importing persons from
 * a semicolon-separated file, showing a person's key and cylinder access report or event logs, and
 * marking a key the person holds as lost. Services are resolved through ServiceLocator. Views
 * exchange data with this class through ParameterManager: a setup parameter is added before a view
 * is shown, and a result parameter is read back after the view closes. ImportPersons starts a
 * progress task that runs ImportPersonsProgress, which sorts every row into collections for
 * creation, overwrite, skip or error, and creates or updates persons only after the whole file has
 * been read. GetKeyCylinderAccessBySystem gathers a person's keys and the distinct cylinders they
 * open; the report action also uses it to check whether there is anything to report.
 */
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.DataModel.Validators;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.LogBusinessMessages.Visitors;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Parameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Events;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.UIModel;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Views.Events;
using ElvoTor.Views.KeyBrokenLost;
using ElvoTor.Views.Persons;
using ElvoTor.Views.Pickers;
using ElvoTor.Views.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using PersonType = ElvoTor.DataModel.SubModel.Person.PersonType;
using PersonStatus = ElvoTor.DataModel.SubModel.Person.PersonStatus;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Stateless apart from the two constants: each public action opens its own dialogs and
    /// resolves its services on every call.
    /// </summary>
    public class PersonActions : ActionsBase, IPersonActions
    {
        #region "STATIC ATTRIBUTES"


        private const string PersonImportingTemplate = "PersonImportingTemplate";
        private const string CSVExtension = ".CSV";


        #endregion

        #region "CLASS OPERATORS"


        /// <summary>
        /// Does no setup; all collaborators are resolved on demand inside each method.
        /// </summary>
        public PersonActions()
        {

        }


        #endregion

        #region "PUBLIC METHODS"


        /// <summary>
        /// Copies a language-specific CSV template to a place the user picks. If the user cancels
        /// the save dialog, an empty path is returned and nothing happens. The template name is
        /// built from a fixed prefix plus LanguageManager.IDLanguage. If no file for that language
        /// exists in the person templates folder, a fixed fallback file name in the same folder is
        /// used instead.
        /// </summary>
        public void ExportTemplate()
        {
            // The save dialog starts in the user's My Documents folder with a preset file name.
            string exportingPath = FileDialogManager.SaveCSVDialog(Path.Combine(LocationManager.GetMyDocumentsLocation(), A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362283)));
            if (string.IsNullOrEmpty(exportingPath)) { return; }
            string templateFileName = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362338) + LanguageManager.IDLanguage;
            string templateFilePath = Path.Combine(LocationManager.GetPersonTemplatesLocation(), templateFileName + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362387));
            // A missing language-specific template is not an error; the fallback is tried, and
            // only a failing copy reports a problem.
            if (!File.Exists(templateFilePath))
            {
                templateFileName = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362396);
                templateFilePath = Path.Combine(LocationManager.GetPersonTemplatesLocation(), templateFileName + A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362387));
            }
            try
            {
                // The overwrite flag is true, so an existing file at the chosen path is replaced
                // without a further question.
                File.Copy(templateFilePath, exportingPath, true);
                // File.Copy keeps the template's own modification time, so the copy is stamped
                // with the current time to look freshly exported.
                File.SetLastWriteTime(exportingPath, DateTime.Now);
                MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362449)]);
            }
            catch (Exception ex)
            {
                // Any failure during the copy or the time stamp, such as a missing fallback
                // template or a locked target, is logged and reported in an error dialog instead
                // of being thrown.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362528)]);
            }
        }

        /// <summary>
        /// Asks for a CSV file and runs the import as a progress-view task. Cancelling the open
        /// dialog returns an empty path and ends the action before any progress view appears. The
        /// import itself happens in ImportPersonsProgress, which the delegate calls with the chosen
        /// path.
        /// </summary>
        public void ImportPersons()
        {
            try
            {
                string openingPath = FileDialogManager.ShowCSVOpenDialog();
                if (string.IsNullOrEmpty(openingPath)) { return; }
                // The task ID ImportPersons passed here must match the ID that
                // ImportPersonsProgress uses to update and close this same progress view.
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(
                    ViewProgressTaskIDs.ImportPersons,
                    LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(40996)],
                    false,
                    LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362593)],
                    delegate ()
                    {
                        ImportPersonsProgress(openingPath);
                    },
                    true);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                // Only the inner exception is checked: an IOException there gets its own message,
                // and every other exception gets the general import error message.
                if (ex.InnerException is IOException)
                {
                    MessageDialogManager.ShowError(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362640)]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362697)]);
                }
            }
        }

        /// <summary>
        /// Generates the person key list report for a single person after the user picks report
        /// options. The access lookup asks for all four side flags, and it is used here only to
        /// count keys. With no electronic or mechanical keys in possession, an information text
        /// chosen by person type is shown instead. For a type that is neither Employee nor Visitor,
        /// that text stays empty.
        /// </summary>
        public void ShowKeyCylinderAccessReport(int idSystem, int idPerson, Person person)
        {
            PersonKeyCylinderItem acceses = GetKeyCylinderAccessBySystem(idSystem, idPerson, true, true, true, true);
            if (acceses.Keys.Count <= 0)
            {
                string typeName = string.Empty;
                if (person.Type == PersonType.Employee)
                {
                    typeName = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362758)];
                }
                if (person.Type == PersonType.Visitor)
                {
                    typeName = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362819)];
                }
                MessageDialogManager.ShowInformation(typeName);
                return;
            }
            // The options dialog is expected to leave a ReportOptionsParameter behind when the
            // user confirms; the report is generated only if that parameter exists.
            ViewSelectReportOptions viewSelectReportOptions = ViewManager.ShowViewDialog<ViewSelectReportOptions>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(53583));
            if (!ParameterManager.ExistsParameter<ReportOptionsParameter>())
            {
                return;
            }
            // The report generator takes a list, so the single person is wrapped in a one-element
            // list.
            List<Person> persons = new List<Person>();
            persons.Add(person);
            ReportManager.GeneratePersonKeyListReport(persons);
        }

        public void ShowEventLogsCard(Person person)
        {
            // The parameter must be added before the dialog is shown so the event log view can
            // read which person to display.
            ParameterManager.AddParameter(new ShowEventLogsParameter(person));            
            LogManager.LogTechnical(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362878));
            ViewPersonEventLogs viewPersonEventLogs = ViewManager.ShowViewDialog<ViewPersonEventLogs>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362933));
        }

        /// <summary>
        /// Marks one key held by the person as lost. With no candidate keys it returns silently.
        /// With several, the user chooses one in a selection dialog. With exactly one, that key is
        /// taken without asking. The chosen list item's type decides which service loads the full
        /// key and which actions class marks it.
        /// </summary>
        public void MarkKeyAsLost(int idSystem, int idPerson, int idUser)
        {
            KeysInPossessionListItemAdapter keyInPossessionToMarkAsLost = null;
            // Only the count is used here; the list is queried again in the single-key branch.
            int quantity = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(idSystem, idPerson, idUser).Count;
            if (quantity <= 0)
            {
                return;
            }
            else if (quantity > 1)
            {
                // The setup parameter is added before the selection view opens so the view can
                // find it; the user's choice is read back from SelectedKeyToMarkAsLostParameter.
                ParameterManager.AddParameter(new SetupSelectKeyToMarkAsLostParameter());
                ViewSelectKeyToMarkAsLostCard viewSelectKeyToMarkAsLostCard = ViewManager.ShowViewDialog<ViewSelectKeyToMarkAsLostCard>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(84020));
                SetupSelectKeyToMarkAsLostParameter setupSelectKeyToMarkAsLostParameter = ParameterManager.GetParameter<SetupSelectKeyToMarkAsLostParameter>();
                // If the selection parameter is absent, no key was chosen, and nothing is marked.
                if (!ParameterManager.ExistsParameter<SelectedKeyToMarkAsLostParameter>())
                {
                    return;
                }
                keyInPossessionToMarkAsLost = ParameterManager.GetParameter<SelectedKeyToMarkAsLostParameter>().Item;
            }
            else
            {
                // Index 0 is valid here because the count above was exactly one.
                keyInPossessionToMarkAsLost = ServiceLocator.Current.GetService<IKeysInPossessionListService>().GetKeysInPossessionToMarkAsLostBySystem(idSystem, idPerson, idUser)[0];
            }
            if (keyInPossessionToMarkAsLost == null)
            {
                return;
            }
            // Electronic keys get an extra check on whether the key is inserted in the programming
            // device key port. The result only selects which localized message template is passed
            // along with the key. Both templates are formatted with the item type name and the key
            // marking.
            if (keyInPossessionToMarkAsLost.ID.ItemType == KeysInPossessionListItemType.ElectronicKey)
            {
                ElectronicKey electronicKeyInPossessionToMarkAsLost = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(idSystem, keyInPossessionToMarkAsLost.ID.ID);
                if (ServiceLocator.Current.GetService<ICLIQAPIActions>().CheckIfElectronicKeyInserted(CLIQApi.Types.CLIQAPIPDPort.Key, electronicKeyInPossessionToMarkAsLost, true))
                {
                    ServiceLocator.Current.GetService<IElectronicKeyActions>().MarkKeyAsLost(electronicKeyInPossessionToMarkAsLost,
                        string.Format(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1362972)],
                        KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keyInPossessionToMarkAsLost.ID.ItemType),
                        electronicKeyInPossessionToMarkAsLost.Marking)
                    );
                }
                else
                {
                    ServiceLocator.Current.GetService<IElectronicKeyActions>().MarkKeyAsLost(electronicKeyInPossessionToMarkAsLost,
                        string.Format(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363057)],
                        KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keyInPossessionToMarkAsLost.ID.ItemType),
                        electronicKeyInPossessionToMarkAsLost.Marking)
                    );
                }                
                return;
            }
            // Mechanical keys always use the same message template as the not-inserted electronic
            // case.
            if (keyInPossessionToMarkAsLost.ID.ItemType == KeysInPossessionListItemType.MechanicalKey)
            {
                MechanicalKey mechanicalKeyInPossessionToMarkAsLost = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeyByID(idSystem, keyInPossessionToMarkAsLost.ID.ID);
                ServiceLocator.Current.GetService<IMechanicalKeyActions>().MarkKeyAsLost(mechanicalKeyInPossessionToMarkAsLost,
                    string.Format(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363057)],
                    KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keyInPossessionToMarkAsLost.ID.ItemType),
                    mechanicalKeyInPossessionToMarkAsLost.Marking)
                );
                return;
            }
            // Any item type other than electronic or mechanical falls through to here and is
            // handled as a CKey.
            CKey CKeyInPossessionToMarkAsLost = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(idSystem, keyInPossessionToMarkAsLost.ID.ID);
            ServiceLocator.Current.GetService<ICKeyActions>().MarkCKeyAsLost(CKeyInPossessionToMarkAsLost,
                string.Format(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363057)],
                KeysInPossessionConversions.KeysInPossessionListItemTypeToString(keyInPossessionToMarkAsLost.ID.ItemType),
                CKeyInPossessionToMarkAsLost.Marking)
            );
        }


        #endregion

        #region "PRIVATE METHODS"


        /// <summary>
        /// Runs the import on the progress task. The first line is treated as a header. Each later
        /// line must split into exactly 25 fields, and each is parsed, has its dates adjusted and
        /// is validated. Valid rows are checked for a number already stored in the system, and for
        /// those the user decides whether to skip, overwrite or renumber. After reading, rows that
        /// share a number within the file are moved to the error list, the remaining new rows are
        /// created, the overwrites are applied, and a result dialog shows the counts. Every exit
        /// path, including the early returns, goes through finally, which closes the reader and the
        /// progress view.
        /// </summary>
        private void ImportPersonsProgress(string path)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            StreamReader csv = null;
            try
            {
                // Encoding.Default reads the file with the system's default code page rather than
                // assuming UTF-8.
                csv = new StreamReader(File.OpenRead(path), Encoding.Default);
                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363126)], string.Empty);
                // The collections classify rows: personsWithNumberEdit holds rows to create (new
                // numbers and renumbered duplicates), personsWithNoErrorOverwritten holds rows
                // that replace stored persons, personsWithNoErrorSkipped holds duplicates left
                // alone, and personsWithError holds invalid or in-file duplicate rows.
                ObservableCollection<Person> personsWithNoError = new ObservableCollection<Person>();
                ObservableCollection<Person> personsWithNumberEdit = new ObservableCollection<Person>();
                ObservableCollection<Person> personsWithError = new ObservableCollection<Person>();
                ObservableCollection<Person> personsWithNoErrorSkipped = new ObservableCollection<Person>();
                ObservableCollection<Person> personsWithNoErrorOverwritten = new ObservableCollection<Person>();
                // The user confirms before any row is read; any answer other than OK ends the
                // import with nothing written.
                if (MessageDialogManager.ShowQuestion_Cancel_OK(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363185)]) != MessageDialogButtonType.OK)
                {
                    return;
                }
                int index = 0;
                SelectedOptionsDuplicateRecordParameter selectedOptionsDuplicateRecordParameter;
                // Once the user ticks apply-to-all, skipToAll bypasses the duplicate dialog for
                // later duplicates. The other two flags record whether those duplicates are
                // skipped or overwritten.
                bool skipToAll = false, skipOverwriteToAll = false, skipCustomReasonToAll = false;
                while (!csv.EndOfStream)
                {
                    // Fields are split on every semicolon with no quoting, so a value containing a
                    // semicolon changes the field count and fails the 25-field check.
                    string[] fileLines = csv.ReadLine().Split(new char[] { ';' });
                    // Index 0 is the header row and is never parsed.
                    if (index != 0)
                    {
                        Person person = new Person();
                        // A row with a wrong field count stops the whole import. Nothing has been
                        // created or updated yet, because all writes happen after the loop.
                        if (fileLines.Length != 25)
                        {
                            MessageDialogManager.ShowError(string.Format(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363254)], index));
                            return;
                        }
                        person = GetPersonFromLine(fileLines);
                        // GetDateFromString returns DateTime.MinValue for an unparsable or empty
                        // date, so a missing creation date becomes the import time.
                        if (person.CreationDateTime == DateTime.MinValue)
                        {
                            person.CreationDateTime = DateTime.Now;
                        }
                        // A visitor entry time earlier than the creation time is replaced with the
                        // current time. An unparsable entry date is MinValue, so it is always
                        // replaced this way.
                        if (person.CreationDateTime > person.VisitorInDateTime)
                        {
                            person.VisitorInDateTime = DateTime.Now;
                        }
                        // An exit time before creation, or before the entry time, is replaced by
                        // entry plus eight hours. For example, entry 09:00 gives exit 17:00. An
                        // exit left at DateTime.MinValue is kept as it is.
                        if (person.CreationDateTime > person.VisitorOutDateTime || person.VisitorInDateTime > person.VisitorOutDateTime)
                        {
                            if (person.VisitorOutDateTime != DateTime.MinValue)
                            {
                                person.VisitorOutDateTime = person.VisitorInDateTime.Value.AddHours(8);
                            }
                        }
                        progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363329)], string.Empty);
                        // Validation runs in create mode for the person's type; a failed row goes
                        // to the error list and is not checked for duplicates.
                        if (ValidatePerson(person))
                        {
                            progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363380)], string.Empty);
                            // The check is against persons already stored in the current system,
                            // not against earlier rows of this file; duplicates inside the file
                            // are handled after the loop.
                            if (ExistsPersonWithSameNumber(person))
                            {
                                if(skipToAll)
                                {
                                    if (skipCustomReasonToAll)
                                    {
                                        personsWithNoErrorSkipped.Add(person);
                                    }
                                    if (skipOverwriteToAll)
                                    {
                                        personsWithNoErrorOverwritten.Add(person);
                                    }
                                } else
                                {
                                    // The setup parameter gives the dialog the conflicting person.
                                    // The dialog leaves a SelectedOptionsDuplicateRecordParameter
                                    // with the user's choice.
                                    ParameterManager.AddParameter(new SetupDuplicateRecordParameter(person));
                                    ViewDuplicateRecordOptions viewDuplicateRecordOptions = ViewManager.ShowViewDialog<ViewDuplicateRecordOptions>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363439));
                                    selectedOptionsDuplicateRecordParameter = ParameterManager.GetParameter<SelectedOptionsDuplicateRecordParameter>();
                                    // On cancel the user is asked whether to stop. Any answer
                                    // other than No ends the import with nothing written. No
                                    // continues with whatever Skip, Overwrite or Edit flags the
                                    // parameter holds.
                                    if (selectedOptionsDuplicateRecordParameter.Canceled)
                                    {
                                        if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363492)]) != MessageDialogButtonType.No)
                                        {
                                            return;
                                        }
                                    }
                                    if (selectedOptionsDuplicateRecordParameter.Skip)
                                    {
                                        if (selectedOptionsDuplicateRecordParameter.ApplyToAll)
                                        {
                                            skipToAll = true;
                                            skipCustomReasonToAll = true;
                                        }
                                        personsWithNoErrorSkipped.Add(person);
                                    }
                                    if (selectedOptionsDuplicateRecordParameter.Overwrite)
                                    {
                                        // The stored person with the same number is loaded to
                                        // check IDUser. A stored person whose IDUser is 1 is not
                                        // overwritten: a message is shown and the loop moves on to
                                        // the next line without classifying this row.
                                        Person currentPerson = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByNumber(person.IDSystem, person.Number);
                                        if (currentPerson.IDUser == 1)
                                        {
                                            MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363555)]);
                                            continue;
                                        }
                                        // Apply-to-all is recorded only after the IDUser check
                                        // passes, so a refused overwrite does not switch on bulk
                                        // overwriting.
                                        if (selectedOptionsDuplicateRecordParameter.ApplyToAll)
                                        {
                                            skipToAll = true;
                                            skipOverwriteToAll = true;
                                        }
                                        personsWithNoErrorOverwritten.Add(person);
                                    }
                                    if (selectedOptionsDuplicateRecordParameter.Edit)
                                    {
                                        // With Edit, the row takes the number typed in the dialog
                                        // and is then treated as a new person to create.
                                        person.Number = selectedOptionsDuplicateRecordParameter.NewNumber;
                                        personsWithNumberEdit.Add(person);
                                    }
                                }
                            }
                            else
                            {
                                // A valid row whose number is not in use is queued for creation.
                                personsWithNumberEdit.Add(person);
                            }
                        }
                        else
                        {
                            personsWithError.Add(person);
                        }
                        personsWithNoError.Add(person);
                    }
                    index++;
                }
                
                progressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportPersons, LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363628)], string.Empty);
                // doublePersons is a separate copy because rows are removed from
                // personsWithNumberEdit inside the loop, and removing items from a collection
                // while enumerating that same collection throws.
                List<Person> doublePersons = new List<Person>();
                List<Person> completedPersons = new List<Person>();
                foreach (Person person in personsWithNumberEdit)
                {
                    doublePersons.Add(person);
                }
                foreach (Person person in doublePersons)
                {
                    // Numbers are compared case-insensitively. For example, rows numbered "E1",
                    // "e1" and "E2" move both "E1" rows to the error list, and only "E2" is
                    // created.
                    if (doublePersons.FindAll(p => p.Number.ToUpperInvariant() == person.Number.ToUpperInvariant()).Count > 1)
                    {
                        // completedPersons keeps each row of a duplicate group from being moved
                        // twice when the outer loop later reaches the group's other members.
                        if (!completedPersons.Contains(person))
                        {
                            List<Person> doublesPerson = doublePersons.FindAll(p => p.Number.ToUpperInvariant() == person.Number.ToUpperInvariant());
                            foreach (Person doublePerson in doublesPerson)
                            {
                                if (!completedPersons.Contains(doublePerson))
                                {
                                    completedPersons.Add(doublePerson);
                                    personsWithNumberEdit.Remove(doublePerson);
                                    personsWithError.Add(doublePerson);
                                }
                            }
                        }
                    }
                }
                // The counts differ only if at least one in-file duplicate was moved, and then the
                // user is told once.
                if (personsWithNumberEdit.Count != doublePersons.Count)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363671)]);
                }
                // ADDING
                foreach (Person person in personsWithNumberEdit)
                {
                    // A new ID is taken from the system counters and the counters are updated
                    // before the person is created. Each created person therefore consumes its own
                    // ID.
                    person.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDPerson(person.IDSystem);
                    ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();
                    // A type other than Employee or Visitor is neither created nor logged, but
                    // UpdateCounters is still called.
                    if (person.Type == PersonType.Employee)
                    {
                        ServiceLocator.Current.GetService<IEmployeesService>().CreateEmployee(person);
                        LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(person)), A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363770)));
                    }
                    if (person.Type == PersonType.Visitor)
                    {
                        ServiceLocator.Current.GetService<IVisitorsService>().CreateVisitor(person);
                        LogManager.LogBusiness(new LogBusinessCreateVisitorMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(person)), A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363770)));
                    }
                    ServiceLocator.Current.GetService<ICountersService>().UpdateCounters();
                }

                // UPDATE
                foreach (Person person in personsWithNoErrorOverwritten)
                {
                    Person personInDB = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByNumber(person.IDSystem, person.Number);
                    if (personInDB.IDUser == 1)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363555)]);
                        continue;
                    }
                    // The stored ID is put on the imported person before its values are assigned
                    // to the stored entity, so the update targets the existing record.
                    person.ID = personInDB.ID;
                    personInDB.AssignEntity(person);
                    if (person.Type == PersonType.Employee)
                    {                        
                        ServiceLocator.Current.GetService<IEmployeesService>().UpdateEmployee(personInDB);
                        LogManager.LogBusiness(new LogBusinessUpdateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(personInDB)), A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363770)));

                    }
                    if (person.Type == PersonType.Visitor)
                    {                        
                        ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(personInDB);
                        LogManager.LogBusiness(new LogBusinessUpdateVisitorMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(personInDB)), A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363770)));
                    }
                }                

                // The four counts go to the result view: skipped, error, created and overwritten
                // rows. Rows skipped by the IDUser check are in none of them.
                ParameterManager.AddParameter(new ImportPersonsResultParameter(personsWithNoErrorSkipped.Count, personsWithError.Count, personsWithNumberEdit.Count, personsWithNoErrorOverwritten.Count));
                ViewImportPersonsResult viewImportPersonsResult = ViewManager.ShowViewDialog<ViewImportPersonsResult>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363835));
            }
            catch (Exception ex)
            {
                // The exception is passed to the progress view instead of being rethrown here;
                // ImportPersons then checks whether its inner exception is an IOException.
                progressViewActions.ThrowProgressException(ViewProgressTaskIDs.ImportPersons, ex);
            }
            finally
            {
                if (csv != null)
                {
                    csv.Close();
                }
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportPersons);
            }
        }

        /// <summary>
        /// Maps the 25 CSV fields by fixed position, from 0 for type through 24 for country. The
        /// system ID always comes from the current program context, not from the file. An empty
        /// number field gets a generated number through GetNumber, and the four date fields go
        /// through GetDateFromString.
        /// </summary>
        private Person GetPersonFromLine(string[] tokens)
        {
            Person returningPerson = new Person();
            returningPerson.IDSystem = Context.ProgramContext.Current.System.CurrentSystem.ID;
            returningPerson.Type = GetPersonTypeFromString(tokens[0]);
            returningPerson.Title = tokens[1];
            returningPerson.FirstName = tokens[2];
            returningPerson.MiddleName = tokens[3];
            returningPerson.LastName = tokens[4];
            returningPerson.Suffix = tokens[5];
            returningPerson.Number = GetNumber(tokens[6], returningPerson.Type);
            returningPerson.Status = GetStatusFromString(tokens[7]);
            returningPerson.Phone = tokens[8];
            returningPerson.WorkFax = tokens[9];
            returningPerson.Email = tokens[10];
            returningPerson.Organization = tokens[11];
            returningPerson.WorkPlace = tokens[12];
            returningPerson.Profession = tokens[13];
            returningPerson.Department = tokens[14];
            returningPerson.Office = tokens[15];
            returningPerson.CreationDateTime = GetDateFromString(tokens[16]);
            returningPerson.EmployeeValidDateTime = GetDateFromString(tokens[17]);
            returningPerson.VisitorInDateTime = GetDateFromString(tokens[18]);
            returningPerson.VisitorOutDateTime = GetDateFromString(tokens[19]);
            returningPerson.AddressStreet = tokens[20];
            returningPerson.AddressCity = tokens[21];
            returningPerson.AddressZipCode = tokens[22];
            returningPerson.AddressState = tokens[23];
            returningPerson.AddressCountry = tokens[24];
            return returningPerson;
        }

        /// <summary>
        /// Returns false for a person whose type is neither Employee nor Visitor, because neither
        /// validator runs and the initial value is kept.
        /// </summary>
        private bool ValidatePerson(Person person)
        {
            bool validated = false;
            if (person.Type == PersonType.Employee)
            {
                EmployeeValidator personValidator = new EmployeeValidator();
                validated = personValidator.ValidateCard(person, InformationCardMode.Create, true).Validated;
            }
            if (person.Type == PersonType.Visitor)
            {
                VisitorValidator personValidator = new VisitorValidator();
                validated = personValidator.ValidateCard(person, InformationCardMode.Create, true).Validated;
            }
            return validated;
        }

        /// <summary>
        /// Looks only in the person's own system, the same scope that GetNumber uses when it
        /// generates numbers.
        /// </summary>
        private bool ExistsPersonWithSameNumber(Person person)
        {
            return ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(person.IDSystem, person.Number);
        }

        /// <summary>
        /// Accepts two fixed codes and two localized type names. Each check can overwrite the
        /// previous result, so the last matching comparison wins, and text that matches none yields
        /// Employee. Comparisons are exact and case-sensitive.
        /// </summary>
        private PersonType GetPersonTypeFromString(string textToConvert)
        {
            PersonType personType = PersonType.Employee;
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(32482)))
            {
                personType = PersonType.Employee;
            }
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(32485)))
            {
                personType = PersonType.Visitor;
            }
            if (textToConvert.Equals(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(164875)]))
            {
                personType = PersonType.Employee;
            }
            if (textToConvert.Equals(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(164918)]))
            {
                personType = PersonType.Visitor;
            }
            return personType;
        }

        /// <summary>
        /// Maps five fixed codes to localized strings and returns an empty string for any other
        /// input; later matches overwrite earlier ones.
        /// </summary>
        private string GetStringFromPersonType(string textToConvert)
        {
            string personTypeString = string.Empty;
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(32482)))
            {
                personTypeString = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(54876)];
            }
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(32485)))
            {
                personTypeString = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(54909)];
            }
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363882)))
            {
                personTypeString = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(54942)];
            }
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363885)))
            {
                personTypeString = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(54979)];
            }
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363888)))
            {
                personTypeString = LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(55014)];
            }
            return personTypeString;
        }

        /// <summary>
        /// Same pattern as the type parsing: fixed codes or localized names, case-sensitive, and
        /// unmatched text defaults to Active.
        /// </summary>
        private PersonStatus GetStatusFromString(string textToConvert)
        {
            PersonStatus personStatus = PersonStatus.Active;
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(32482)))
            {
                personStatus = PersonStatus.Active;
            }
            if (textToConvert.Equals(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(32485)))
            {
                personStatus = PersonStatus.Inactive;
            }
            if (textToConvert.Equals(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(84248)]))
            {
                personStatus = PersonStatus.Active;
            }
            if (textToConvert.Equals(LanguageManager[A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(24823)]))
            {
                personStatus = PersonStatus.Inactive;
            }
            return personStatus;
        }

        /// <summary>
        /// Parses with the current culture. On failure, TryParse sets its out value to
        /// DateTime.MinValue, replacing the DateTime.Now start value, so callers detect a bad or
        /// empty date by comparing with MinValue.
        /// </summary>
        private DateTime GetDateFromString(string text)
        {
            DateTime returningDateTime = DateTime.Now;
            bool convertedDate = DateTime.TryParse(text, out returningDateTime);
            return returningDateTime;
        }

        /// <summary>
        /// A non-empty value from the file is returned unchanged, even if that number is already
        /// stored. An empty value gets a type-specific prefix plus the next counter value. The
        /// counter is advanced until the resulting number is free in the current system. For any
        /// other type the empty value is returned as it is.
        /// </summary>
        private string GetNumber(string value, PersonType type)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
            if (type == PersonType.Employee)
            {
                value = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(53947) + countersService.GetNextEmployeeNumber().ToString();
                // Each loop pass asks the counter for a new value, so a run of numbers already in
                // use is skipped one at a time until a free one is found.
                while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(Context.ProgramContext.Current.System.CurrentSystem.ID, value))
                {
                    value = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(53947) + countersService.GetNextEmployeeNumber().ToString();
                }
            }
            if (type == PersonType.Visitor)
            {
                value = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(53958) + countersService.GetNextVisitorNumber().ToString();
                while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(Context.ProgramContext.Current.System.CurrentSystem.ID, value))
                {
                    value = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(53958) + countersService.GetNextVisitorNumber().ToString();
                }
            }
            return value;
        }
        
        /// <summary>
        /// Builds the person's key list and the distinct cylinders those keys open. Only electronic
        /// and mechanical keys in possession are gathered. Electronic accesses are filtered by all
        /// four side flags, while mechanical accesses receive only aSide and bSide. Keys are added
        /// without de-duplication.
        /// </summary>
        public PersonKeyCylinderItem GetKeyCylinderAccessBySystem(int idSystem, int idPerson, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical)
        {
            PersonKeyCylinderItem returningAccess = new PersonKeyCylinderItem();
            ObservableCollection<PersonKeyItem> keys = new ObservableCollection<PersonKeyItem>();
            ObservableCollection<PersonCylinderItem> cylinders = new ObservableCollection<PersonCylinderItem>();
            ObservableCollection<ElectronicKey> getKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysInPossessionBySystem(idSystem, idPerson);
            ObservableCollection<MechanicalKey> getMKeys = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysInPossessionBySystem(idSystem, idPerson);
            foreach (ElectronicKey key in getKeys)
            {
                PersonKeyItem keyItem = new PersonKeyItem();
                keyItem.IDKey = key.ID;
                keyItem.ItemType = KeyListItemType.ElectronicKey;
                keyItem.KeyAltMarking = key.AltMarking;
                keyItem.KeyMarking = key.Marking;
                keyItem.KeyName = key.Name;
                keys.Add(keyItem);
                foreach (CylinderAccessItem access in ServiceLocator.Current.GetService<IElectronicKeyActions>().GetCylinderAccessesForReports(key, aSide, aSideMechanical, bSide, bSideMechanical))
                {
                    PersonCylinderItem cylinderItem = new PersonCylinderItem();                    
                    cylinderItem.IDCylinder = access.IDCylinder;
                    cylinderItem.CylinderMarking = access.Marking;
                    cylinderItem.CylinderAltMarking = access.AltMarking;
                    cylinderItem.CylinderName = access.Name;
                    cylinderItem.CylinderSecondName = access.SecondName;
                    cylinderItem.CylinderSide = access.Side;
                    cylinderItem.CylinderStatus = access.Status;
                    cylinderItem.CylinderType = access.Type;
                    // A cylinder counts as already listed when both its ID and its side match. For
                    // example, two keys opening cylinder 5 on side A give one entry, while side B
                    // of cylinder 5 gets a second entry.
                    bool isNewCylinder = true;
                    foreach (PersonCylinderItem cylinderInList in cylinders)
                    {
                        if (cylinderInList.IDCylinder == cylinderItem.IDCylinder && 
                            cylinderInList.IDCylinder == cylinderItem.IDCylinder && cylinderInList.CylinderSide == cylinderItem.CylinderSide)
                        {
                            isNewCylinder = false;
                            break;
                        }
                    }
                    if(isNewCylinder)
                    {
                        cylinders.Add(cylinderItem);
                    }
                }
            }
            // Mechanical accesses are merged into the same cylinder list, so a cylinder reached by
            // both an electronic and a mechanical key on the same side appears once, with the
            // electronic entry's details.
            foreach (MechanicalKey key in getMKeys)
            {
                PersonKeyItem keyItem = new PersonKeyItem();
                keyItem.IDKey = key.ID;
                keyItem.ItemType = KeyListItemType.MechanicalKey;
                keyItem.KeyAltMarking = key.AltMarking;
                keyItem.KeyMarking = key.Marking;
                keyItem.KeyName = key.Name;
                keys.Add(keyItem);
                foreach (CylinderAccessItem access in ServiceLocator.Current.GetService<IMechanicalKeyActions>().GetCylinderAccessesForReports(key, aSide, bSide))
                {
                    PersonCylinderItem cylinderItem = new PersonCylinderItem();
                    cylinderItem.IDCylinder = access.IDCylinder;
                    cylinderItem.CylinderMarking = access.Marking;
                    cylinderItem.CylinderAltMarking = access.AltMarking;
                    cylinderItem.CylinderName = access.Name;
                    cylinderItem.CylinderSecondName = access.SecondName;
                    cylinderItem.CylinderSide = access.Side;
                    cylinderItem.CylinderStatus = access.Status;
                    cylinderItem.CylinderType = access.Type;
                    bool isNewCylinder = true;
                    foreach (PersonCylinderItem cylinderInList in cylinders)
                    {
                        if (cylinderInList.IDCylinder == cylinderItem.IDCylinder &&
                            cylinderInList.IDCylinder == cylinderItem.IDCylinder && cylinderInList.CylinderSide == cylinderItem.CylinderSide)
                        {
                            isNewCylinder = false;
                            break;
                        }
                    }
                    if (isNewCylinder)
                    {
                        cylinders.Add(cylinderItem);
                    }
                }
            }
            // Both lists are always set, and they are empty when the person holds no keys;
            // ShowKeyCylinderAccessReport relies on Keys.Count for that case.
            returningAccess.Keys = keys;
            returningAccess.Cylinders = cylinders;
            return returningAccess;
        }


        #endregion

        /// <summary>
        /// Opens the person picker dialog through the view manager service; the returned view is
        /// not used further here.
        /// </summary>
        public void ShowAccessReport()
        {
            ViewPickerPersonList viewPickerPersonList = ServiceLocator.Current.GetService<IViewManager>().ShowViewDialog<ViewPickerPersonList>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1363891));
        }
    }
}
