/*
 * Builds a business log record for updating an employee, fixing the entity type to Employee and
 * the action to Update.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Employees
{
    public class LogBusinessUpdateEmployeeMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// The employee is identified only through EntityCustomID. No system number and no EntityID
        /// are assigned by this class.
        /// </summary>
        public LogBusinessUpdateEmployeeMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Employee;
            Action = LogBusinessAction.Update;
        }
    }
}
