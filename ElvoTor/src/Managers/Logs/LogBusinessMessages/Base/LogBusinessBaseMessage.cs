/*
 * Base record for one business log event, assembled from optional parts and turned into
 * multi-section text by ToString. Subclass constructors run after this base constructor, so its
 * defaults (timestamp, None enums, null parts) remain for every field a subclass does not set.
 * ToString writes a fixed underlined header and the timestamp, then appends each further section
 * only when its value is set. The user, entity and device sections come from the ToString of those
 * objects.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using System;
using System.Text;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Base
{
    public class LogBusinessBaseMessage
    {
        #region Attributes

        private const string KHeader = "Business Event Header";
        private const string KDateTime = "<Date and Time>";
        private const string KSystemName = "<System Name>";
        private const string KMethodName = "<Method Name>";
        private const string KEntityType = "<Business Entity>";
        private const string KAction = "<Action>";
        private const string KExceptionInformation = "<Exception Information>";

        private DateTime _dateTime;
        private LogBusinessUserInformation _userInformation;
        private string _systemNumber;
        private string _methodName;
        private LogBusinessEntityType _entityType;
        private LogBusinessCLIQEntityIDInformation _entityID;
        private LogBusinessCustomEntityIDInformation _entityCustomID;
        private LogBusinessMechanicalEntityIDInformation _entityMechanicalID;
        private LogBusinessAction _action;
        private LogBusinessDeviceInformation _deviceInformation;
        private string _exceptionInformation;

        #endregion

        #region Constructor

        /// <summary>
        /// DateTime is captured here, when the message object is built; UserInformation is not
        /// assigned and starts null.
        /// </summary>
        public LogBusinessBaseMessage()
        {
            DateTime = DateTime.Now;
            SystemNumber = null;
            MethodName = null;
            EntityType = LogBusinessEntityType.None;
            EntityID = null;
            EntityMechanicalID = null;
            EntityCustomID = null;
            Action = LogBusinessAction.None;
            DeviceInformation = null;
            ExceptionInformation = null;
        }

        #endregion

        #region Getter and Setter

        public DateTime DateTime { get => _dateTime; set => _dateTime = value; }

        public LogBusinessUserInformation UserInformation { get => _userInformation; set => _userInformation = value; }

        public string SystemNumber { get => _systemNumber; set => _systemNumber = value; }

        public string MethodName { get => _methodName; set => _methodName = value; }

        public LogBusinessEntityType EntityType { get => _entityType; set => _entityType = value; }

        public LogBusinessCLIQEntityIDInformation EntityID { get => _entityID; set => _entityID = value; }

        public LogBusinessCustomEntityIDInformation EntityCustomID { get => _entityCustomID; set => _entityCustomID = value; }

        public LogBusinessMechanicalEntityIDInformation EntityMechanicalID { get => _entityMechanicalID; set => _entityMechanicalID = value; }

        public LogBusinessAction Action { get => _action; set => _action = value; }

        public LogBusinessDeviceInformation DeviceInformation { get => _deviceInformation; set => _deviceInformation = value; }

        public string ExceptionInformation { get => _exceptionInformation; set => _exceptionInformation = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Sections appear in a fixed order: header, timestamp, user, system number, method, entity
        /// type, the three entity ID blocks, action, device and exception. Null references and None
        /// enums are skipped, so a message built with defaults yields only the header and the
        /// timestamp.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(KHeader);
            sb.Append(Environment.NewLine);
            sb.Append(Underline(KHeader));
            sb.Append(Environment.NewLine);

            sb.Append(KDateTime);
            sb.Append(Environment.NewLine);
            sb.Append(KDateTimeToString());
            sb.Append(Environment.NewLine);

            if (UserInformation != null)
            {
                sb.Append(UserInformation.ToString());
            }

            // This section begins with "\n" after the previous Environment.NewLine, which puts a
            // blank line before it; the method and entity type sections do not do this.
            if (SystemNumber != null)
            {
                sb.Append("\n<System Number>");
                sb.Append(Environment.NewLine);
                sb.Append(SystemNumber);
                sb.Append(Environment.NewLine);
            }

            if (MethodName != null)
            {
                sb.Append(KMethodName);
                sb.Append(Environment.NewLine);
                sb.Append(MethodName);
                sb.Append(Environment.NewLine);
            }

            if (EntityType != LogBusinessEntityType.None)
            {
                sb.Append(KEntityType);
                sb.Append(Environment.NewLine);
                sb.Append(EntityType.ToString());
                sb.Append(Environment.NewLine);
            }

            // Any of the three entity blocks that are set are all written; their text comes
            // entirely from their own ToString, and no separator is added here.
            if (EntityID != null)
            {
                sb.Append(EntityID.ToString());
            }

            if (EntityMechanicalID != null)
            {
                sb.Append(EntityMechanicalID.ToString());
            }

            if (EntityCustomID != null)
            {
                sb.Append(EntityCustomID.ToString());
            }

            if(Action != LogBusinessAction.None)
            {
                sb.Append(KAction);
                sb.Append(Environment.NewLine);
                sb.Append(Action.ToString());
                sb.Append(Environment.NewLine);
            }



            if (DeviceInformation != null)
            {
                sb.Append(DeviceInformation.ToString());
            }

            // ExceptionInformation is already a string, so ToString returns it unchanged.
            if (ExceptionInformation != null)
            {
                sb.Append(KExceptionInformation);
                sb.Append(Environment.NewLine);
                sb.Append(ExceptionInformation.ToString());
                sb.Append(Environment.NewLine);
            }


            return sb.ToString();
        }

        /// <summary>
        /// The parts are not zero-padded: a time of 9:05:03.007 renders as "9h_5m_3s.7ms", and
        /// month and day also drop leading zeros. As a result, strings of different lengths do not
        /// sort in time order.
        /// </summary>
        private string KDateTimeToString()
        {
            DateTime date = DateTime;

            return $"{date.Year}-{date.Month}-{date.Day}_{date.Hour}h_{date.Minute}m_{date.Second}s.{date.Millisecond}ms";
        }

        /// <summary>
        /// Returns a row of '=' as long as the value; "Business Event Header" has 21 characters,
        /// which gives 21 '='.
        /// </summary>
        private string Underline(string value)
        {
            int length = value.Length;
            return new string('=', length);
        }

        #endregion
    }
}
