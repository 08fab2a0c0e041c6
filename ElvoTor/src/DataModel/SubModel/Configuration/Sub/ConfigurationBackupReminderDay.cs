/*
 * Holds one day of the backup reminder configuration: an enabled flag and an optional start time.
 * Each real change to either property raises the same two change notifications and then sends a
 * ConfigurationBackupReminderDayChangedMessage through a message manager resolved lazily from the
 * service locator. Errors reach the UI through IDataErrorInfo, where the indexer runs Validate for
 * a column, and only one column name is checked, and only while the day is enabled.
 */
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Configuration;
using ElvoTor.Utils.Base;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.DataModel.SubModel.Configuration.Sub
{
    public class ConfigurationBackupReminderDay: PropertyChangedNotifier, System.ComponentModel.IDataErrorInfo
    {
        //Member variables------------------------------------
        private bool _enabled;
        private System.Nullable<System.DateTime> _fromTime;

        /// <summary>
        /// Static, so once resolved the same manager serves every instance.
        /// </summary>
        private static IMessageManager _messageManager;
        //End of member variables-----------------------------
        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationBackupReminderDay()
        {
            // Both values already equal the field defaults, so these setters return early and the
            // constructor sends no message.
            Enabled = false;
            FromTime = null;
        }

        //Private Methods-------------------------------------
        private static IMessageManager MessageManager
        {
            get
            {
                // Resolution waits for first use, so the service locator must be ready before a
                // setter changes a value.
                if(_messageManager == null)
                {
                    _messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return _messageManager;
            }
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {
                // A no-op assignment raises no notifications and sends no message.
                if (this._enabled == value)
                {
                    return;
                }

                this._enabled = value;
                // Unlike the FromTime setter, these notifications are raised inside a
                // ValidationsIgnorer scope.
                using (new ValidationsIgnorer())
                {
                    this.Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(39930));
                    this.Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1321384));
                }

                MessageManager.Process(new ConfigurationBackupReminderDayChangedMessage());
            }
        }
        /// <summary>
        /// Start time of backup reminder
        /// </summary>
        public System.Nullable<System.DateTime> FromTime
        {
            get
            {
                return this._fromTime;
            }
            set
            {
                // Object.Equals treats two nulls as equal and compares set values, so assigning
                // the same time again does nothing.
                if (Object.Equals(this._fromTime, value))
                {
                    return;
                }

                this._fromTime = value;
                this.Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(39930));
                this.Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1321384));

                MessageManager.Process(new ConfigurationBackupReminderDayChangedMessage());
            }
        }

        /// <summary>
        /// Raises both notifications again before returning the result for the first of the two
        /// names, which is the only column Validate checks.
        /// </summary>
        public CustomValidationResult ValidateDay()
        {
            this.Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(39930));
            this.Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1321384));
            return this.Validate(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(39930));
        }



        protected CustomValidationResult Validate(string columnName)
        {

            if (columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(39930))
            {
                // A disabled day passes whatever FromTime holds, including null.
                if (Enabled)
                {
                    BackupReminderValidator vBackupReminder = new BackupReminderValidator();

                    return vBackupReminder.ValidateFromTime(this.FromTime);
                }
                else
                {
                    return new CustomValidationResult();
                }
                
            }
            

            // Any other column name gets a default result.
            return new CustomValidationResult();
        }

        public string this[string columnName]
        {
            get
            {
                CustomValidationResult vResult = this.Validate(columnName);
                // Null tells IDataErrorInfo consumers the column has no error.
                return vResult.Validated ? null : vResult.ValidationErrorMessage;
            }
        }

        public string Error
        {
            get
            {
                // No object-level error is ever reported; errors come only per column.
                return null;
            }
        }
    }
}
