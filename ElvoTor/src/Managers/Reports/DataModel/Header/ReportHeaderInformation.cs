/*
 * Collects the header fields a report prints: the project and system number, the company's name,
 * address and logo, the signed-in key and user, and the figures of one run. Most getters read live
 * state on every call, either from ProgramContext.Current or from a service fetched through
 * ServiceLocator.Current. The values therefore match the system, configuration and login that are
 * current when a getter is read, not when the object was made. The hand-out and hand-in times,
 * element counts, issues system number and file name are plain stored values that the caller sets;
 * until then they keep their defaults of DateTime.MinValue, 0 and null.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System;

namespace ElvoTor.Managers.Reports.DataModel.Header
{
    public class ReportHeaderInformation
    {
        /// <summary>
        /// Does no work. Every live value is looked up when it is read, so an instance can be
        /// created before a system or login exists, as long as the live getters are not read until
        /// then.
        /// </summary>
        public ReportHeaderInformation()
        {

        }

        //Project section
        public string ProjectName
        {
            get
            {
                return ProgramContext.Current.System.CurrentSystem.Project;
            }
        }

        //Company section
        public string CompanyName
        {
            get
            {
                // Resolves the configuration service on every read. CompanyName, CompanyAddress
                // and CompanyLogo each do their own lookup, so they show one consistent company
                // only if the configuration does not change between the reads.
                return ServiceLocator.Current.GetService<IConfigurationService>().Configuration.CompanyData.Name;
            }
        }

        public string CompanyAddress
        {
            get
            {
                return ServiceLocator.Current.GetService<IConfigurationService>().Configuration.CompanyData.Address;
            }
        }

        public Byte[] CompanyLogo
        {
            get
            {
                return ServiceLocator.Current.GetService<IConfigurationService>().Configuration.CompanyData.Logo;
            }
        }

        //System section
        public string SystemNumber
        {
            get
            {
                return ProgramContext.Current.System.CurrentSystem.SystemNumber;
            }
        }

        //Report section
        private DateTime reportHandOutDateTime;
        private DateTime reportHandInDateTime;

        /// <summary>
        /// This value is not stored. Each read returns the local clock at that moment, so a report
        /// that reads it twice can print two different times.
        /// </summary>
        public DateTime ReportDateAndTime
        {
            get
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Stored as given by the caller, with no check that hand-out comes before hand-in. If it
        /// is never set, it reads as DateTime.MinValue.
        /// </summary>
        public DateTime ReportHandOutDateAndTime
        {
            get
            {
                return reportHandOutDateTime;
            }

            set
            {
                reportHandOutDateTime = value;
            }
        }

        public DateTime ReportHandInDateAndTime
        {
            get
            {
                return reportHandInDateTime;
            }

            set
            {
                reportHandInDateTime = value;
            }
        }

        //User section
        public string CKeyName
        {
            get
            {
                // Returns an empty string when no key is authenticated, so the header still
                // renders without a key instead of throwing.
                if (ProgramContext.Current.Authentication.AuthenticatedCKey == null) return "";
                return ProgramContext.Current.Authentication.AuthenticatedCKey.Name;
            }
        }

        public string CKeyMarking
        {
            get
            {
                // Uses the same empty-string fallback as CKeyName, so both key fields are blank
                // together when no key is signed in.
                if (ProgramContext.Current.Authentication.AuthenticatedCKey == null) return "";
                return ProgramContext.Current.Authentication.AuthenticatedCKey.Marking;
            }
        }

        public string UserName
        {
            get
            {
                // Looks up the employee by the current system's ID and the logged-in user's
                // IDEmployee. Unlike the key getters, there is no null check on AuthenticatedUser,
                // so reading this with no authenticated user throws.
                Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(
                    ProgramContext.Current.System.CurrentSystem.ID,
                    ProgramContext.Current.Authentication.AuthenticatedUser.IDEmployee);
                return new PersonUtils().GetPersonCompleteName(person);
            }
        }

        public string UserEmail
        {
            get
            {
                // Fetches the person again instead of sharing the result with UserName and
                // UserPhone, so a header that shows all three makes three service lookups. A null
                // result throws here when Email is read.
                Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(
                    ProgramContext.Current.System.CurrentSystem.ID,
                    ProgramContext.Current.Authentication.AuthenticatedUser.IDEmployee);
                return person.Email;
            }
        }

        public string UserPhone
        {
            get
            {
                Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(
                    ProgramContext.Current.System.CurrentSystem.ID,
                    ProgramContext.Current.Authentication.AuthenticatedUser.IDEmployee);
                return person.Phone;
            }
        }

        /// <summary>
        /// These counts, IssuesSystemNumber and FileName are plain stored values set by the caller.
        /// Nothing here checks ranges or relates the two counts to each other.
        /// </summary>
        private int reportRejectedElementsCount;
        private int reportImportedElementsCount;
        private string reportIssuesSystemNumber;
        private string fileName;
        public int RejectedElementsCount
        {
            get
            {
                return reportRejectedElementsCount;
            }

            set
            {
                reportRejectedElementsCount = value;
            }
        }

        public int ImportedElementsCount
        {
            get
            {
                return reportImportedElementsCount;
            }

            set
            {
                reportImportedElementsCount = value;
            }
        }

        public string IssuesSystemNumber
        {
            get
            {
                return reportIssuesSystemNumber;
            }

            set
            {
                reportIssuesSystemNumber = value;
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
            }
        }
    }
}
