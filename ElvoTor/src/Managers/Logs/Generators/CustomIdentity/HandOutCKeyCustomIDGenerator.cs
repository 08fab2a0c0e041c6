/*
 * Builds the log identity for a CKey handed to a user: the localized User label with the user
 * name, then the localized Key label with the key's CLIQ identity. That identity is built from the
 * configured AA code, the number of the key's system fetched by IDSystem, the CKey entity code,
 * and the key's CLIQ group and UID. It is then flattened onto one line.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System;
using ElvoTor.Services.Interfaces;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandOutCKeyCustomIDGenerator
    {
        public HandOutCKeyCustomIDGenerator()
        {
        }

        public string GenerateCustomIdentity(CKey cKey, User user)
        {
            string result = Resources.User + ": ";
            result += user.Name + ", ";

            var aaCode = ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode();
            string systemNumber = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(cKey.IDSystem).SystemNumber;

            LogBusinessCLIQEntityIDInformation logBusinessCLIQEntityIDInformation =
                new LogBusinessCLIQEntityIDInformation(
                    aaCode.ToLogBusiness(),
                    systemNumber,
                    LogBusinessEntityFCode.CKey,
                    cKey.CLIQGroup,
                    cKey.CLIQUID);

            result += Resources.Key + ": ";
            string tmpResult = logBusinessCLIQEntityIDInformation.ToString();

            // Replace removes every "AA" substring in the ToString text, not only a leading one,
            // and then all line breaks. This keeps the key identity on the same line as the user
            // part.
            tmpResult = tmpResult.Replace("AA", "");
            tmpResult = tmpResult.Replace(Environment.NewLine, "");

            result += tmpResult;

            return result;
        }

    }
}
