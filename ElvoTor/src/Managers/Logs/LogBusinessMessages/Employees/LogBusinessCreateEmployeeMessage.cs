/*
 * Builds a business log record for creating an employee, fixing the entity type to Employee and
 * the action to Create.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Employees
{
    public class LogBusinessCreateEmployeeMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// Callers supply only the acting user, a custom identifier and the method name. No system
        /// number is set, unlike the cylinder and manual key messages.
        /// </summary>
        public LogBusinessCreateEmployeeMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Employee;
            Action = LogBusinessAction.Create;
        }
    }
}
