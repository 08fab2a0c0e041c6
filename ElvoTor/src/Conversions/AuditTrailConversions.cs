/*
 * Turns audit-trail values into localized display text by looking up label keys in the language
 * manager, which comes from the service locator. Element types go through a fixed switch. Raw
 * command and command-result bytes are formatted as hex into a lookup key, and the resulting text
 * is cached per byte in two static dictionaries. Because the dictionaries are static, every
 * instance shares one cache, and constructing any instance empties it for all of them.
 */
using System.Resources;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.Conversions
{
    public class AuditTrailConversions
    {
        private static ILanguageManager _languageManager;
        /// <summary>
        /// The manager is fetched on first use and kept for the life of the process; if the locator
        /// returns null, nothing is stored and the next access asks again.
        /// </summary>
        private static ILanguageManager languageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
        private static Dictionary<byte, string> _commandsStatus = new Dictionary<byte, string>();
        private static Dictionary<byte, string> _commandResultsStatus = new Dictionary<byte, string>();

        public AuditTrailConversions()
        {
            // Replaces the shared static caches, so texts cached through earlier instances are
            // looked up again once a new instance is made.
            _commandsStatus = new Dictionary<byte, string>();
            _commandResultsStatus = new Dictionary<byte, string>();
        }

        public string CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode fCode)
        {
            switch (fCode)
            {
                case CLIQAPIFCode.NormalKey:
                    return languageManager["LBL_ELEMENT_TYPE_NORMAL_KEY"];
                case CLIQAPIFCode.NormalLock:
                    return languageManager["LBL_ELEMENT_TYPE_NORMAL_LOCK"];
                case CLIQAPIFCode.Level3CKey:
                    return languageManager["LBL_ELEMENT_TYPE_LEVEL_3_CKEY"];
                // Both AA key variants display the same label.
                case CLIQAPIFCode.AAKeyAES:
                case CLIQAPIFCode.AAKeyDES:
                    return languageManager["LBL_ELEMENT_TYPE_AA_KEY"];
                case CLIQAPIFCode.WallPD:
                    return languageManager["LBL_ELEMENT_TYPE_WALL_PD"];
                case CLIQAPIFCode.CSoftware:
                    return languageManager["LBL_ELEMENT_TYPE_CSOFTWARE"];
                default:
                    return languageManager["LBL_ELEMENT_TYPE_NULL"];
            }
        }

        public string CommandToString(byte command)
        {
            string commandString;
            // TryGetValue runs before Add, so a byte is added at most once between cache resets
            // and Add never meets a duplicate key.
            if (_commandsStatus.TryGetValue(command, out commandString))
            {
                // The value is already on the dictionary, so return it
                return commandString;
            }

            // ToString("X") gives uppercase hex with no padding, so byte 10 becomes "A" and 255
            // becomes "FF".
            string resourcesCommand = languageManager["LBL_COMMAND_UNKNOWN" + command.ToString("X") + "LBL_RAW_VALUES_END_WITH_RAW"];
            // Whatever the manager returned is stored, so later calls for this byte skip the
            // lookup until the cache is reset.
            _commandsStatus.Add(command, resourcesCommand);
            return resourcesCommand;
        }

        public string CommandResultToString(byte commandResult)
        {
            string commandResultString;
            if (_commandResultsStatus.TryGetValue(commandResult, out commandResultString))
            {
                // The value is already on the dictionary, so return it
                return commandResultString;
            }

            // Uses the same hex formatting and caching as CommandToString but a separate
            // dictionary, so a command byte and a result byte with equal values never share an
            // entry.
            string resourcesCommand = languageManager["LBL_COMMAND_RESULT_UNKNOWN" + commandResult.ToString("X") + "LBL_RAW_VALUES_END_WITH_RAW"];
            _commandResultsStatus.Add(commandResult, resourcesCommand);
            return resourcesCommand;
        }
    }
}
