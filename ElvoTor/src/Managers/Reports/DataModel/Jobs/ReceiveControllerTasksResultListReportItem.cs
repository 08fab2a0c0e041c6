/*
 * Builds one report row for a controller job by finding the job's electronic key and the key's
 * holder in the current system and turning them into display strings. The constructor does all the
 * work through the key and person services, a name formatter, a date converter and a job-type
 * conversion, then stores the results through the properties. Every column is text and starts as
 * an empty string, so an unset column reads as empty rather than null.
 */
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.Context;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.Persons;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.Services.Interfaces;


namespace ElvoTor.Managers.Reports.DataModel.Jobs
{
    /// <summary>
    /// A ControllerJob is needed to construct an instance, so every row starts filled from one job,
    /// but the public setters still let callers overwrite any column afterwards.
    /// </summary>
    public class ReceiveControllerTasksResultListReportItem
    {
        private string  _KeyName                = "";
        private string  _KeyMarking                = "";
        private string  _KeyHolderFullName         = "";
        private string _DateOfExecution = "";
        private string  _JobType         = "";
        private string  _Result         = "";

        public ReceiveControllerTasksResultListReportItem(ControllerJob job)
        {
            // The key is found from the job's GR and UID within the current system's ID. The
            // result is used without a check, so construction depends on a key existing for that
            // identity.
            ElectronicKey ek =ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, job.GR, job.UID);
            // The holder is looked up by the ID stored on the key, so this call must come after
            // the key lookup.
            Person p =ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(ProgramContext.Current.System.CurrentSystem.ID, ek.IDKeyHolder);

            KeyName = ek.Name;
            KeyMarking = ek.Marking;
            KeyHolderFullName = new PersonUtils().GetPersonCompleteName(p);
            // Passes null for the converter's target type, parameter and culture, then casts the
            // returned object to string.
            DateOfExecution =(string)new DateTimeToStringConverter().Convert(job.ExecutedDateTime, null, null, null);
            JobType = JobConversions.JobTypeToString(job.JobType);
            // Result comes from the language manager under a fixed key and does not depend on
            // anything in the job.
            Result = ServiceLocator.Current.GetService<ILanguageManager>()["_control_task_success_"];
        }


        #region Props


        /// <summary>
        /// Setters in this class skip the assignment when the value is unchanged. With no change
        /// notification, that check has no other effect.
        /// </summary>
        public string KeyName
        {
            get { return _KeyName; }
            set
            {
                if (_KeyName == value)
                {
                    return;
                }

                _KeyName = value;
            }
        }

        public string KeyMarking
        {
            get { return _KeyMarking; }
            set
            {
                if (_KeyMarking == value)
                {
                    return;
                }

                _KeyMarking = value;
            }
        }

        public string KeyHolderFullName
        {
            get { return _KeyHolderFullName; }
            set
            {
                if (_KeyHolderFullName == value)
                {
                    return;
                }

                _KeyHolderFullName = value;
            }
        }

        public string DateOfExecution
        {
            get { return _DateOfExecution; }
            set
            {
                if (_DateOfExecution == value)
                {
                    return;
                }

                _DateOfExecution = value;
            }
        }

        public string JobType
        {
            get { return _JobType; }
            set
            {
                if (_JobType == value)
                {
                    return;
                }

                _JobType = value;
            }
        }

        public string Result
        {
            get { return _Result; }
            set
            {
                if (_Result == value)
                {
                    return;
                }

                _Result = value;
            }
        }
        #endregion
    }
}
