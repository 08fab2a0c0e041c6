/*
 * Shape of license data read as JSON with System.Text.Json: a locking system id, a validity period
 * and a fixed set of named features, each holding one untyped value.
 */
using System;
using System.Text.Json.Serialization;

namespace ElvoTor.DataModel
{
    public class LicenseInfo
    {
        public class Feature
        {
            /// <summary>
            /// Because this is typed as object, System.Text.Json fills it with a JsonElement that
            /// callers must inspect themselves.
            /// </summary>
            public object Value { get; set; }
        }

        public class FeaturesList
        {
            public Feature CLM_Approver { get; set; }

            /// <summary>
            /// Explicit names bind JSON keys that differ from the C# property, such as one
            /// containing a plus sign; the other properties bind by their own names.
            /// </summary>
            [JsonPropertyName("CLM_CLM2")]
            public Feature CLM_CLM { get; set; }

            public Feature CLM_CLMRemote { get; set; }

            [JsonPropertyName("CLM_Import+CLIQ")]
            public Feature CLM_ImportCLIQ { get; set; }

            public Feature CLM_ImportExport { get; set; }

            public Feature CLM_MechanicalElements { get; set; }

            public Feature CLM_MultiSystem { get; set; }

            public Feature CLM_WPDPlus { get; set; }

            public Feature CLM_Watermark { get; set; }

            public Feature Setting_InitialInstallerFirstName { get; set; }

            public Feature Setting_InitialInstallerLastName { get; set; }

            public Feature Setting_InitialInstalleremailaddress { get; set; }

            public Feature Setting_SystemCompany { get; set; }

            public Feature Setting_TargetPlatform { get; set; }
        }

        public string LockingSystemId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public FeaturesList Features { get; set; }
    }
}
