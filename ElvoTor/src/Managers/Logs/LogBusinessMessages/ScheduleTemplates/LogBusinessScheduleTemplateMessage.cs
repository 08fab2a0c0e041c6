/*
 * Builds a business log record for a key schedule template. The entity type is fixed to
 * KeyScheduleTemplate, and the caller chooses the action.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using System;

namespace ElvoTor.Managers.Logs.LogBusinessMessages.ScheduleTemplates
{
    public class LogBusinessScheduleTemplateMessage : LogBusinessBaseMessage
    {
        /// <summary>
        /// One class serves every template action, and the template is identified through
        /// EntityCustomID without a system number.
        /// </summary>
        public LogBusinessScheduleTemplateMessage(LogBusinessUserInformation userInfo, LogBusinessCustomEntityIDInformation customEntityID, String methodName, LogBusinessAction action)
        {
            UserInformation = userInfo;
            EntityCustomID = customEntityID;
            MethodName = methodName;
            EntityType = LogBusinessEntityType.KeyScheduleTemplate;
            Action = action;
        }
    }
}
