/*
 * Builds a business log record for deleting an employee, fixing the entity type to Employee and
 * the action to Delete.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.Employees
{
    public class LogBusinessDeleteEmployeeMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// This constructor assigns the same fields as the create and update employee messages, and
        /// differs from them only in the fixed action.
        /// </summary>
        public LogBusinessDeleteEmployeeMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.Employee;
            Action = LogBusinessAction.Delete;
        }
    }
}
