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
    ///     Represents the Request For Presence command.
    /// </summary>
    public class CLIQAPIRequestForPresenceCommand : CLIQAPICommand
    {
        #region Constructors

        #region Constructors (CLIQAPIRequestForPresenceCommand)

        /// <summary>
        ///     Initializes a new instance of the <see cref="CLIQAPIRequestForPresenceCommand"/> class.
        /// </summary>
        public CLIQAPIRequestForPresenceCommand()
        {
            // The defaults give a generic identity: a null MKS for that company, Unknown FCode,
            // group and UID zero, Functional mode and the local current time.
            AACompany = CLIQAPIAACompany.Generic;
            // The null MKS is derived from AACompany, so it has to be set after AACompany.
            MKS = new CLIQAPIMKSUtils().GetNullMKS(AACompany);
            FCode = CLIQAPIFCode.Unknown;
            Group = 0;
            UID = 0;
            Mode = CLIQAPIProgrammingMode.Functional;
            // DateTime.Now is local time, taken when the object is built rather than when it is
            // sent.
            DateTime = DateTime.Now;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CLIQAPIRequestForPresenceCommand"/> class.
        /// </summary>
        /// <param name="aaCompany">The AA company.</param>
        /// <param name="mks">The MKS.</param>
        /// <param name="fCode">The F code.</param>
        /// <param name="group">The group.</param>
        /// <param name="uid">The UID.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="dateTime">The date and time.</param>
        public CLIQAPIRequestForPresenceCommand(CLIQAPIAACompany aaCompany,
            String mks,
            CLIQAPIFCode fCode,
            int group,
            int uid,
            CLIQAPIProgrammingMode mode,
            DateTime dateTime)
        {
            AACompany = aaCompany;
            MKS = mks;
            FCode = fCode;
            Group = group;
            UID = uid;
            Mode = mode;
            DateTime = dateTime;
        }
        #endregion Constructors
            #endregion Constructors

        #region Properties and fields

        #region Properties and fields (CLIQAPIRequestForPresenceCommand)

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

        private CLIQAPIFCode fCode;
        /// <summary>
        ///     Gets or sets the F code.
        /// </summary>
        /// <value>
        ///     The F code.
        /// </value>
        public CLIQAPIFCode FCode { get => fCode; set => fCode = value; }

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
        ///     Gets or sets the uid.
        /// </summary>
        /// <value>
        ///     The UID.
        /// </value>
        public int UID { get => uid; set => uid = value; }

        private CLIQAPIProgrammingMode mode;
        /// <summary>
        ///     Gets or sets the mode.
        /// </summary>
        /// <value>
        ///     The mode.
        /// </value>
        public CLIQAPIProgrammingMode Mode { get => mode; set => mode = value; }

        private DateTime dateTime;
        /// <summary>
        ///     Gets or sets the date and time.
        /// </summary>
        /// <value>
        ///     The date time.
        /// </value>
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
        #endregion Properties and fields (CLIQAPIRequestForPresenceCommand)

        #endregion Properties and fields

        #region Methods

        #region Methods (Send)

        /// <summary>
        ///     Send this instance.
        /// </summary>
        /// <returns>The send.</returns>
        /// <param name="pdPort">Pd port.</param>
        public CLIQAPIElementIdentityExtended Send(CLIQAPIPDPort pdPort)
        {
            // The MKS is completed for the current AACompany before the payload is built. This
            // overwrites the MKS property, so the completed form stays on the instance.
            CLIQAPIMKSUtils mksUtils = new CLIQAPIMKSUtils();
            MKS = mksUtils.CompleteMKS(MKS, AACompany);

            #region Build Command
            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIRequestForPresenceCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);

            #endregion Build Command

            #region Send Command

            CLIQAPIResponseCommand response = commandToSend.Send();

            LogManager.LogCommand(response.ToString(), true);


            #endregion Send Command

            #region Evaluate Response

            response.Result.ThrowException();
            // Replies of 24, 26 or 27 data bytes are accepted; only bytes 0 to 23 are decoded.
            response.CheckDataLength(24, 26, 27);

            CLIQAPIElementIdentityExtended output = new CLIQAPIElementIdentityExtended();

            try
            {
                output.AACompany = (CLIQAPIAACompany)response.DTA[0];
                // The MKS is decoded from 15 bytes starting at offset 1, using the company code
                // just read from byte 0, so byte 0 must be decoded first.
                output.MKS = mksUtils.BytesToMKS(response.DTA, 1, 15, output.AACompany);
                output.FCode = (CLIQAPIFCode)response.DTA[16];
                // Group and UID are words at offsets 17 and 19, so each spans two bytes, 17 to 18
                // and 19 to 20.
                output.Group = GetWordFromData(response.DTA, 17);
                output.UID = GetWordFromData(response.DTA, 19);
                // Byte 21 holds both the programming mode and the authentication status, and each
                // is extracted from the same byte.
                output.ProgrammingMode = new CLIQProgrammingMode().FromByte(response.DTA[21]);
                output.AuthenticationStatus = new CLIQAuthenticationStatus().FromByte(response.DTA[21]);
                output.TimeZoneOffset = GetWordFromData(response.DTA, 22);

                return output;

            }
            catch (Exception ex)
            {
                // This command logs the exception before rewrapping it; the identity read does
                // not.
                LogManager.LogException(ex);
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
            #endregion Evaluate Response
        }
        #endregion Methods (Send)

        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The order is fixed: public identity, then the mode byte, then the date and time. The
            // device parses the payload by position.
            AddCLIQPublicIdentityToData(AACompany, MKS, FCode, Group, UID);
            AddByteToData((byte)Mode);
            AddDateTimeToData(DateTime);

            // Code 0x01 is shared with CLIQAPIReadElementIdentityCommand; the two differ in the
            // mode byte and the default identity.
            return new CLIQAPIQueryCommand(pdPort, 0x01, CommandData);
        }
        #endregion Private methods
    }
}
