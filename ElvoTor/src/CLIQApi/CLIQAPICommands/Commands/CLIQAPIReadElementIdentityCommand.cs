using System;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Commands
{
    /// <summary>
    ///     Represents a command that reads the element identity from a CLIQ API.
    /// </summary>
    public class CLIQAPIReadElementIdentityCommand : CLIQAPICommand
    {
        #region Constructors (CLIQAPIReadElementIdentityCommand)

        /// <summary>
        ///     Initializes a new instance of the <see cref="CLIQAPIReadElementIdentityCommand"/> class.
        /// </summary>
        public CLIQAPIReadElementIdentityCommand()
        {
            // The defaults are a generic company with its null MKS, the CSoftware FCode, group 1,
            // UID 1 and the local time when the object is built.
            AACompany = CLIQAPIAACompany.Generic;
            // The MKS is derived from AACompany, so it has to be set after AACompany.
            MKS = new CLIQAPIMKSUtils().GetNullMKS(AACompany);

            SoftwareFCode = CLIQAPIFCode.CSoftware;
            
            Group = 1;
            UID = 1;
            DateTime = DateTime.Now;
        }
        #endregion Constructors (CLIQAPIReadElementIdentityCommand)

        #region Properties and fields (CLIQAPIReadElementIdentityCommand)

        private CLIQAPIAACompany aaCompany;
        /// <summary>
        ///     Gets or sets the AA company.
        /// </summary>
        /// <value>
        ///     The AA company.
        /// </value>
        public CLIQAPIAACompany AACompany { get => aaCompany; set => aaCompany = value; }


        private String mks;
        /// <summary>
        ///     Gets or sets the MKS.
        /// </summary>
        /// <value>
        ///     The MKS.
        /// </value>
        public String MKS { get => mks; set => mks = value; }

        private CLIQAPIFCode softwareFCode;
        /// <summary>
        ///     Gets or sets the F code of the software.
        /// </summary>
        /// <value>
        ///     The F code.
        /// </value>
        public CLIQAPIFCode SoftwareFCode { get => softwareFCode; set => softwareFCode = value; }

        private int group;
        /// <summary>
        ///     Gets or sets the group.
        /// </summary>
        /// <value>
        ///     The group.
        /// </value>
        public int Group { get => group; set => group = value; }

        private int uid;
        /// <summary>
        ///     Gets or sets the UID.
        /// </summary>
        /// <value>
        ///     The UID.
        /// </value>
        public int UID { get => uid; set => uid = value; }

        private DateTime dateTime;
        /// <summary>
        ///     Gets or sets the date and time.
        /// </summary>
        /// <value>
        ///     The date time.
        /// </value>
        public DateTime DateTime { get => dateTime; set => dateTime = value; }

        #endregion Properties and fields (CLIQAPIReadElementIdentityCommand)


        #region Methods (Send)

        /// <summary>
        ///     Send this instance.
        /// </summary>
        /// <returns>The send.</returns>
        /// <param name="pdPort">Pd port.</param>
        public CLIQAPIElementIdentityExtended Send(CLIQAPIPDPort pdPort)
        {
            // Unlike the other commands, this one writes nothing to the command log.
            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            CLIQAPIResponseCommand response = commandToSend.Send();

            response.Result.ThrowException();
            // Replies of 24, 26 or 27 data bytes are accepted; the layout is decoded the same way
            // as in the presence request.
            response.CheckDataLength(24, 26, 27);

            CLIQAPIElementIdentityExtended output = new CLIQAPIElementIdentityExtended();

            try
            {
                output.AACompany = (CLIQAPIAACompany)response.DTA[0];
                // The MKS is taken from bytes 1 to 15 and depends on the company already read from
                // byte 0.
                output.MKS = new CLIQAPIMKSUtils().BytesToMKS(response.DTA, 1, 15, output.AACompany);
                output.FCode = (CLIQAPIFCode)response.DTA[16];
                output.Group = GetWordFromData(response.DTA, 17);
                output.UID = GetWordFromData(response.DTA, 19);
                // Byte 21 is decoded twice, once for the programming mode and once for the
                // authentication status.
                output.ProgrammingMode = new CLIQProgrammingMode().FromByte(response.DTA[21]);
                output.AuthenticationStatus = new CLIQAuthenticationStatus().FromByte(response.DTA[21]);
                output.TimeZoneOffset = GetWordFromData(response.DTA, 22);

                return output;

            }
            catch (Exception ex)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
        }
        #endregion Methods (Send)

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // Here the MKS is sent as stored, without the CompleteMKS step that the presence
            // request applies.
            AddCLIQPublicIdentityToData(AACompany, MKS, SoftwareFCode, Group, UID);

            // A fixed mode byte of 4 is sent in place of a caller-chosen CLIQAPIProgrammingMode.
            AddByteToData(4);

            AddDateTimeToData(DateTime);

            return new CLIQAPIQueryCommand(pdPort, 0x01, CommandData);
        }
        #endregion Private methods
    }
}
