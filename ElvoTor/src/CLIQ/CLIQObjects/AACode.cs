/*
 * Wraps a single CLIQAACode value behind factory methods that accept the code from CLIQ types, log
 * entries, raw bytes or API company values, always by a plain numeric cast with no range check.
 * ToCompanyName turns the stored code into localized text by resolving the language manager
 * through the service locator, and ToLogBusiness casts the value back into the log enum. Because
 * casts keep the underlying number, a value with no named CLIQAACode member is still stored, and
 * it only shows up later as the AAUnknown text.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQ.CLIQObjects {
    public class AACode {
        public AACode() { }

        /// <summary>
        /// Stores the given enum value directly; this is the only factory that needs no cast.
        /// </summary>
        public static AACode FromCLIQ(Types.CLIQ.CLIQAACode aaCode) {
            return new AACode() { Value = aaCode };
        }

        /// <summary>
        /// The cast keeps the numeric value, so a log code becomes whichever CLIQAACode has the
        /// same number, or an unnamed value if there is none.
        /// </summary>
        public static AACode FromLogBusiness(Managers.Logs.Types.LogBusinessEntityAACode aaCode) {
            return new AACode() { Value = (Types.CLIQ.CLIQAACode)aaCode };
        }

        /// <summary>
        /// Any byte from 0 to 255 is accepted; a byte with no matching CLIQAACode member is kept as
        /// is and later resolves to AAUnknown in ToCompanyName.
        /// </summary>
        public static AACode FromByte(byte aaCode) {
            return new AACode() { Value = (Types.CLIQ.CLIQAACode)aaCode };
        }

        /// <summary>
        /// Numeric cast from the API company enum, so the two enums must agree on their numbers for
        /// the mapping to mean anything.
        /// </summary>
        public static AACode FromCLIQAACompany(CLIQApi.Types.CLIQAPIAACompany aaCode) {
            return new AACode() { Value = (Types.CLIQ.CLIQAACode)aaCode };
        }

        /// <summary>
        /// Resolved from the service locator on every read, so each ToCompanyName call uses
        /// whatever ILanguageManager is registered at that moment.
        /// </summary>
        private ILanguageManager _language {
            get { return ServiceLocator.Current.GetService<ILanguageManager>(); }
        }

        /// <summary>
        /// Only the factories set this; an instance made with the public constructor holds the
        /// enum's default, which is the member numbered zero.
        /// </summary>
        public Types.CLIQ.CLIQAACode Value { get; private set; }

        /// <summary>
        /// Returns company name for AA code
        /// </summary>
        public string ToCompanyName() {
            // Each named code picks its own language key, and the indexer returns the text for the
            // current language; the default branch also catches undefined numbers that came in
            // through FromByte or the other casts.
            switch (Value) {
                case Types.CLIQ.CLIQAACode.Generic:
                    return _language[Lang.AAGeneric];

                case Types.CLIQ.CLIQAACode.Renvetec:
                    return _language[Lang.AARenvetec];

                case Types.CLIQ.CLIQAACode.Belderia:
                    return _language[Lang.AABelderia];

                case Types.CLIQ.CLIQAACode.IKON:
                    return _language[Lang.AAIKON];

                case Types.CLIQ.CLIQAACode.Vachette:
                    return _language[Lang.AAVachette];

                case Types.CLIQ.CLIQAACode.SOLID:
                    return _language[Lang.AASOLID];

                case Types.CLIQ.CLIQAACode.Medeco:
                    return _language[Lang.AAMedeco];

                case Types.CLIQ.CLIQAACode.Sargent:
                    return _language[Lang.AASargent];

                case Types.CLIQ.CLIQAACode.Arrow:
                    return _language[Lang.AAArrow];

                case Types.CLIQ.CLIQAACode.Laperche:
                    return _language[Lang.AALaperche];

                case Types.CLIQ.CLIQAACode.TrioVing:
                    return _language[Lang.AATrioVing];

                case Types.CLIQ.CLIQAACode.Ruko:
                    return _language[Lang.AARuko];

                case Types.CLIQ.CLIQAACode.Mul_T_Lock:
                    return _language[Lang.AAMul_T_Lock];

                // These regional Renvetec codes map to keys named AAASSA_*, not to AARenvetec, so
                // each region gets its own text.
                case Types.CLIQ.CLIQAACode.RENVETEC_US:
                    return _language[Lang.AAASSA_US];

                case Types.CLIQ.CLIQAACode.RENVETEC_UK:
                    return _language[Lang.AAASSA_UK];

                case Types.CLIQ.CLIQAACode.RENVETEC_Balt:
                    return _language[Lang.AAASSA_Balt];

                case Types.CLIQ.CLIQAACode.Medeco_Canada:
                    return _language[Lang.AAMedeco_Canada];

                case Types.CLIQ.CLIQAACode.FAB:
                    return _language[Lang.AAFAB];

                case Types.CLIQ.CLIQAACode.AAJapan:
                    return _language[Lang.AAAAJapan];

                case Types.CLIQ.CLIQAACode.Tesa:
                    return _language[Lang.AATesa];

                case Types.CLIQ.CLIQAACode.AANewZealand:
                    return _language[Lang.AAAANewZealand];

                case Types.CLIQ.CLIQAACode.AAAustralia:
                    return _language[Lang.AAAAAustralia];

                case Types.CLIQ.CLIQAACode.AASingapore:
                    return _language[Lang.AAAASingapore];

                case Types.CLIQ.CLIQAACode.AAHongKong:
                    return _language[Lang.AAAAHongKong];

                case Types.CLIQ.CLIQAACode.AAChina:
                    return _language[Lang.AAAAChina];

                case Types.CLIQ.CLIQAACode.AAIndia:
                    return _language[Lang.AAAAIndia];

                case Types.CLIQ.CLIQAACode.Keso:
                    return _language[Lang.AAKeso];

                case Types.CLIQ.CLIQAACode.CorbinRusswin:
                    return _language[Lang.AACorbinRusswin];

                case Types.CLIQ.CLIQAACode.Belderia_UK:
                    return _language[Lang.AABelderiaUK];

                case Types.CLIQ.CLIQAACode.Belderia_US:
                    return _language[Lang.AABelderiaUS];

                // Reached for any value not listed above, so new enum members need a case here or
                // they show as unknown.
                default:
                    return _language[Lang.AAUnknown];
            }
        }

        /// <summary>
        /// Mirrors FromLogBusiness with an unchecked cast, so a code the log enum does not name
        /// passes through as a raw number.
        /// </summary>
        public Managers.Logs.Types.LogBusinessEntityAACode ToLogBusiness() {
            return (Managers.Logs.Types.LogBusinessEntityAACode)Value;
        }
    }
}
