/*
 * Builds the log identity for an electronic key handed to a person. It holds the Person label with
 * the number in brackets and the Name label with the full name. The Key label follows, with the
 * key's CLIQ identity flattened onto one line. That identity combines the configured AA code and
 * the number of the key's system. It also takes an entity code chosen from the key's CLIQ function
 * code, and the key's CLIQ group and UID.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System;
using System.Security.Policy;
using System.Text.Json;
using ElvoTor.Services.Interfaces;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandOutElectronicKeyCustomIDGenerator
    {
        public HandOutElectronicKeyCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(ElectronicKey electronicKey, Person person)
        {
            // Unlike the employee and visitor generators, the number is always bracketed and
            // followed by ", ", so a null or empty number prints as "[]".
            string result = Resources.Person + ": [" + person.Number + "], ";
            result += Resources.Name + ": ";
            result += new PersonUtils().GetPersonCompleteName(person) + ", ";

            
            AACode aaCode = ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode();
            string systemNumber = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(electronicKey.IDSystem).SystemNumber;

            // Ver si la llave es dinamica
            LogBusinessEntityFCode fCode = LogBusinessEntityFCode.NormalKey;
            // Only the CLIQ DynamicKey function code maps to the dynamic entity code; every other
            // function code is logged as a normal key.
            if(electronicKey.CLIQFCode == CLIQApi.Types.CLIQAPIFCode.DynamicKey)
            {
                fCode = LogBusinessEntityFCode.DynamicKey;
            }

            LogBusinessCLIQEntityIDInformation logBusinessCLIQEntityIDInformation =
                new LogBusinessCLIQEntityIDInformation(
                    aaCode.ToLogBusiness(), 
                    systemNumber, 
                    fCode,
                    electronicKey.CLIQGroup, 
                    electronicKey.CLIQUID);

            result += Resources.Key + ": ";
            string tmpResult = logBusinessCLIQEntityIDInformation.ToString();

            // Same flattening as in the CKey generator: every "AA" substring and every line break
            // are removed before the key part is appended.
            tmpResult = tmpResult.Replace("AA", "");
            tmpResult = tmpResult.Replace(Environment.NewLine, "");

            result += tmpResult;

            return result;
        }
    }
}
