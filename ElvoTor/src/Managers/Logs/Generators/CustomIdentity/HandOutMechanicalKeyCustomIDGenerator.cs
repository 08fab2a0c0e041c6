/*
 * Builds the log identity for a mechanical key handed to a person, using the same Person, Name and
 * Key layout as the electronic key generator. The key part comes from a
 * LogBusinessMechanicalEntityIDInformation built from the key's system number, name and marking.
 * No AA code or CLIQ data is involved.
 */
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
    public class HandOutMechanicalKeyCustomIDGenerator
    {

        public HandOutMechanicalKeyCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(MechanicalKey mechanicalKey, Person person)
        {
            // A null or empty person number prints as "[]", still followed by ", ".
            string result = Resources.Person + ": [" + person.Number + "], ";
            result += Resources.Name + ": ";
            result += new PersonUtils().GetPersonCompleteName(person) + ", ";

            string systemNumber = ServiceLocator.Current.GetService<ISystemsService>().GetSystemByID(mechanicalKey.IDSystem).SystemNumber;

            LogBusinessMechanicalEntityIDInformation logBusinessMechanicalEntityIDInformation =
                new LogBusinessMechanicalEntityIDInformation(systemNumber, mechanicalKey.Name, mechanicalKey.Marking);

            result += Resources.Key + ": ";
            string tmpResult = logBusinessMechanicalEntityIDInformation.ToString();

            // Replace works on the whole ToString text, so an "AA" inside the key name or marking
            // is removed as well; line breaks are then dropped to keep one line.
            tmpResult = tmpResult.Replace("AA", "");
            tmpResult = tmpResult.Replace(Environment.NewLine, "");

            result += tmpResult;

            return result;
        }
    }
}
