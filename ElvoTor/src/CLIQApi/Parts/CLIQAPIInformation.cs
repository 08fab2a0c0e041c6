/*
 * Answers read-only queries about the element on the other end of a CLIQAPIPDPort. Every method
 * builds one command object, sends it over the given port and returns the reply either as it is or
 * trimmed down. The settings that identify this software to the element are looked up through the
 * service locator on first use and then kept in a field. The locator must therefore be configured
 * before the first method that reads them runs, not before construction. ReadElementIdentity is
 * built on ReadElementIdentityExtended, while IsElementAuthenticated sends the same identity
 * command itself and reduces the reply to a flag.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Commands;
using ElvoTor.CLIQApi.CLIQAPICommands.Information;
using ElvoTor.CLIQApi.CLIQAPICommands.Programming;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.CLIQApi.Parts
{
    public class CLIQAPIInformation : ICLIQAPIInformation
    {
        /// <summary>
        /// Cached settings; this stays null until apiSettings is first read.
        /// </summary>
        private ICLIQAPISettings _apiSettings;
        private ICLIQAPISettings apiSettings
        {
            get
            {
                // The lookup happens only while the cache is empty, so if the locator returns
                // null, the next access asks again.
                if (_apiSettings == null)
                {
                    _apiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
                }
                return _apiSettings;
            }
        }

        public CLIQAPIInformation()
        {
        }

        public ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity ReadElementIdentity(CLIQAPIPDPort pdPort)
        {
            var readElementIdentityExtended = this.ReadElementIdentityExtended(pdPort);
            // A null reply from the extended read is passed on as null rather than turned into an
            // empty identity.
            if (readElementIdentityExtended == null)
            {
                return null;
            }
            // Only the five identity fields are copied; anything else the extended reply carries,
            // such as its authentication status, is dropped.
            var result = new ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentity()
            {
                AACompany = readElementIdentityExtended.AACompany,
                MKS = readElementIdentityExtended.MKS,
                FCode = readElementIdentityExtended.FCode,
                Group = readElementIdentityExtended.Group,
                UID = readElementIdentityExtended.UID
            };
            return result;
        }

        public ElvoTor.CLIQApi.Parts.DataModel.Commands.CLIQAPIElementIdentityExtended ReadElementIdentityExtended(CLIQAPIPDPort pdPort)
        {
            // The command carries this software's own identity from the settings, with
            // AuthenticatedMKS passed through CompleteMKS together with AACompany. It is stamped
            // with the local clock time at the moment it is built.
            var reply = new CLIQAPIReadElementIdentityCommand()
            {
                AACompany = apiSettings.AACompany,
                MKS = new CLIQAPIMKSUtils().CompleteMKS(apiSettings.AuthenticatedMKS, apiSettings.AACompany),
                SoftwareFCode = apiSettings.SoftwareFCode,
                Group = apiSettings.SoftwareGroup,
                UID = apiSettings.SoftwareUID,
                DateTime = DateTime.Now
            }.Send(pdPort);
            return reply;
        }

        public bool IsElementAuthenticated(CLIQAPIPDPort pdPort)
        {
            var reply = new CLIQAPIReadElementIdentityCommand()
            {
                AACompany = apiSettings.AACompany,
                MKS = new CLIQAPIMKSUtils().CompleteMKS(apiSettings.AuthenticatedMKS, apiSettings.AACompany),
                SoftwareFCode = apiSettings.SoftwareFCode,
                Group = apiSettings.SoftwareGroup,
                UID = apiSettings.SoftwareUID,
                DateTime = DateTime.Now
            }.Send(pdPort);
                      
            // A missing reply counts as not authenticated, so the method returns false when the
            // element gives no reply.
            return (reply != null && reply.AuthenticationStatus == CLIQAPIAuthenticationStatus.Authenticated);
        }

        public CLIQAPIReadKeyListSizes ReadKeyListSizes(CLIQAPIPDPort pdPort)
        {
            var command = new CLIQAPIReadKeyListSizesCommand();
            return command.Send(pdPort);
        }

        public CLIQAPIReadCKeyListSizes ReadCKeyListSizes(CLIQAPIPDPort pdPort)
        {
            var command = new CLIQAPIReadCKeyListSizesCommand();
            return command.Send(pdPort);
        }

        public FirmwareVersion ReadFirmwareVersion(CLIQAPIPDPort pdPort)
        {
            var command = new CLIQAPIGetFirmwareVersionCommand();
            return command.Send(pdPort);
        }

        public CLIQAPIFirmwareStatus ReadFirmwareStatus(CLIQAPIPDPort pdPort)
        {
            var command = new CLIQAPIGetFirmwareStatusCommand();
            return command.Send(pdPort);
        }

        public int RequestDiagnosticInformation(CLIQAPIPDPort pdPort)
        {
            var command = new CLIQAPIRequestDiagnosticInformationCommand();
            return command.Send(pdPort);
        }

        public CLIQAPIListInformation ReadLOAL(CLIQAPIPDPort pdPort, ushort index)
        {
            // The session key is taken from the settings as stored, so it has to be assigned there
            // before a LOAL read; index selects the entry to read.
            var command = new CLIQAPIReadLOALCommand(index, apiSettings.SessionKeyA3);
            return command.Send(pdPort);
        }
    }
}
