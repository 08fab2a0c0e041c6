/*
 * Wraps a function-code enum value. It converts to and from the log enum by numeric cast, and it
 * produces a localized display name through a language manager fetched from the service locator.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQ.CLIQObjects
{
    public class FCode
    {
        public static FCode FromCLIQAPIFCode(CLIQAPIFCode fCode)
        {
            return new FCode() { Value = fCode };
        }

        public static FCode FromLogBusiness(LogBusinessEntityFCode fCode)
        {
            // Converts by underlying number, so a log value with no matching member is kept as its
            // raw number.
            return new FCode() { Value = (CLIQAPIFCode)fCode };
        }

        /// <summary>
        /// Fetched from the service locator on every access rather than cached.
        /// </summary>
        private ILanguageManager LanguageManager => ServiceLocator.Current.GetService<ILanguageManager>();

        public CLIQAPIFCode Value { get; private set; }

        public override string ToString()
        {
            switch (Value)
            {
                case CLIQAPIFCode.Level3CKey:
                    return LanguageManager[156496];
                case CLIQAPIFCode.NormalKey:
                    return LanguageManager[2159];
                case CLIQAPIFCode.NormalLock:
                    return LanguageManager[2158];
                case CLIQAPIFCode.DynamicKey:
                    return LanguageManager[2163];
                default:
                    // Any other code, including values that match no named member, falls back to
                    // this generic text.
                    return LanguageManager[2160];
            }
        }

        public LogBusinessEntityFCode ToLogBusiness()
        {
            return (LogBusinessEntityFCode)Value;
        }
    }
}
