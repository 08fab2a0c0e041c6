/*
 * Imports the employees and then the visitors from the XML data as Person records of the current
 * system. Each record gets its ID from one shared counter, is written through the persons
 * transceiver, and is stored in ImportedPersons under its XML ID. Later adapters, such as the
 * hand-outs adapter, use that lookup to find persons by reference, so this adapter must run before
 * them. Each created person is also written to the business log as a migrated employee or visitor.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Actions;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters;

public class XMLPersonsAdapter : XMLAdapterBase
{
    public XMLPersonsAdapter(XMLAdapterContext context) : base(context) { }

    /// <summary>
    /// Both lists share one progress bar and one ID sequence. With 3 employees and 2 visitors,
    /// employees get IDs 2, 3 and 4 and visitors get 5 and 6, while the progress bar counts 1 to 3
    /// and then 4 to 5 out of 5.
    /// </summary>
    public void Save()
    {
        var employeesCount = AdapterContext.Data.Employees.Count;
        var visitorsCount = AdapterContext.Data.Visitors.Count;

        // IDs start at 2 and are assigned without reading the store, so the system is expected to
        // hold no imported persons yet. MaxIDPersonUsed advances once per ID taken.
        var personIndex = 2;
        var logManager = ServiceLocator.Current.GetService<ILogManager>();

        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, employeesCount + visitorsCount, 0);

        for (var i = 0; i < employeesCount; i++)
        {
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, employeesCount + visitorsCount, i + 1);

            var xmlEmployee = AdapterContext.Data.Employees[i];
            var person = new Person()
            {
                IDSystem   = AdapterContext.IDSystem,
                ID         = personIndex,
            };

            AdapterContext.MaxIDPersonUsed++;

            person.Type                    = ElvoTor.DataModel.SubModel.Person.PersonType.Employee;
            person.Title                   = xmlEmployee.Title;
            person.FirstName               = xmlEmployee.FirstName;
            person.LastName                = xmlEmployee.Surname;
            person.Number                  = xmlEmployee.Identifier;
            person.Email                   = xmlEmployee.Email;
            person.Phone                   = xmlEmployee.Phone;
            person.Organization            = xmlEmployee.Company;
            person.Department              = xmlEmployee.Department;
            person.WorkPlace               = xmlEmployee.Location;
            person.AddressStreet           = xmlEmployee.Street;
            person.AddressZipCode          = xmlEmployee.ZipCode;
            person.AddressCity             = xmlEmployee.City;
            person.AddressState            = xmlEmployee.State;
            person.AddressCountry          = xmlEmployee.Country;
            person.Profession              = xmlEmployee.Job;
            person.Notes                   = xmlEmployee.Notes;
            // Every imported person is created as active and timestamped with the import time, not
            // with any date from the XML.
            person.Status                  = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;
            person.CreationDateTime        = DateTime.Now;
            // Employees get DateTime.MinValue as valid date and null visitor dates. Visitors do
            // the reverse, with check-in set to now and check-out set to MinValue.
            person.EmployeeValidDateTime   = DateTime.MinValue;
            person.VisitorInDateTime       = null;
            person.VisitorOutDateTime      = null;

            ServiceLocator.Current.GetService<IPersonsTransceiver>().CreatePerson(person);
            // The key is the XML ID, not the new person ID, because XML hand-outs refer to persons
            // by that reference.
            AdapterContext.DataLookups.ImportedPersons.Add(xmlEmployee.ID, person);
            personIndex++;
            AdapterContext.Issues.ImportedCount++;

            logManager.LogBusiness(new LogBusinessSGUFIMigratePersonMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, SGUFI.Labels.PersonAdapter, LogBusinessEntityType.Employee, new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(person))));
        }

        for (var i = 0; i < visitorsCount; i++)
        {
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, employeesCount + visitorsCount, i + employeesCount + 1);

            var xmlVisitor = AdapterContext.Data.Visitors[i];
            var person = new Person()
            {
                IDSystem   = AdapterContext.IDSystem,
                ID         = personIndex,
            };

            AdapterContext.MaxIDPersonUsed++;

            person.Type                    = ElvoTor.DataModel.SubModel.Person.PersonType.Visitor;
            person.Title                   = xmlVisitor.Title;
            person.FirstName               = xmlVisitor.FirstName;
            person.LastName                = xmlVisitor.Surname;
            person.Number                  = xmlVisitor.Identifier;
            person.Email                   = xmlVisitor.Email;
            // Visitor phone fields differ from employee ones: the XML mobile phone goes to Phone
            // and the XML phone goes to WorkFax.
            person.Phone                   = xmlVisitor.MobilePhone;
            person.WorkFax                 = xmlVisitor.Phone;
            person.Organization            = xmlVisitor.Company;
            person.Department              = xmlVisitor.Department;
            person.WorkPlace               = xmlVisitor.Location;
            person.AddressStreet           = xmlVisitor.Street;
            person.AddressZipCode          = xmlVisitor.ZipCode;
            person.AddressCity             = xmlVisitor.City;
            person.AddressState            = xmlVisitor.State;
            person.AddressCountry          = xmlVisitor.Country;
            person.Profession              = xmlVisitor.Job;
            person.Notes                   = xmlVisitor.Notes;
            person.Status                  = ElvoTor.DataModel.SubModel.Person.PersonStatus.Active;
            person.CreationDateTime        = DateTime.Now;
            person.EmployeeValidDateTime   = null;
            person.VisitorInDateTime       = DateTime.Now;
            person.VisitorOutDateTime      = DateTime.MinValue;

            ServiceLocator.Current.GetService<IPersonsTransceiver>().CreatePerson(person);
            // Employees and visitors share the ImportedPersons lookup, so their XML IDs must not
            // overlap.
            AdapterContext.DataLookups.ImportedPersons.Add(xmlVisitor.ID, person);
            personIndex++;
            AdapterContext.Issues.ImportedCount++;

            logManager.LogBusiness(new LogBusinessSGUFIMigratePersonMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, SGUFI.Labels.PersonAdapter, LogBusinessEntityType.Visitor, new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(person))));
        }
    }
}
