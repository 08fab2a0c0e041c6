using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Authentication;
using ElvoTor.CLIQApi.CLIQAPICommands.Randoms;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.Communication;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Authenticates a CKey with its PIN or PUK, and an element through the authenticated system
    /// key. A CKey first proves it knows its KSWID: it answers our challenge, encrypted with the
    /// KSWID, to its own random number; the session key A2 is then both randoms encrypted with
    /// the KSWID. Keys in the key port keep their own A2 and Ksys.
    /// </summary>
    public class CLIQAPIAuthentication : CLIQAPIBase, ICLIQAPIAuthentication
    {
        private const int PUKLength = 12;

        private ICLIQAPISettings _CLIQApiSettings;

        public CLIQAPIAuthentication()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK)
        {
            return this.AuthenticateCKey(pdPort, pinOrPUK, null);
        }

        /// <summary>
        /// Without a kswid the key's KSWID is read from the database, where it is kept encrypted
        /// with the system's KPWD.
        /// </summary>
        public CLIQAPICKeyAuthenticationResult AuthenticateCKey(CLIQAPIPDPort pdPort, ProtectedString pinOrPUK, ProtectedBytes kswid)
        {
            try
            {
                CLIQAPIElementIdentity identity = ServiceLocator.Current.GetService<ICLIQAPIInformation>().ReadElementIdentity(pdPort);

                if (this.CLIQApiSettings.AACompany != CLIQAPIAACompany.None && identity.AACompany != this.CLIQApiSettings.AACompany)
                {
                    return CLIQAPICKeyAuthenticationResult.AACodeNotValid;
                }

                int idSystem = ServiceLocator.Current.GetService<ICLIQAPISystems>().GetIDSystemByMKS(identity.MKS);
                if (idSystem <= 0)
                {
                    return CLIQAPICKeyAuthenticationResult.SystemNotFound;
                }

                CLIQAPISystemKeyInformation systemKey = ServiceLocator.Current.GetService<ICLIQAPISystemKeys>().GetSystemKey(idSystem, identity.Group, identity.UID);
                if (systemKey == null)
                {
                    return CLIQAPICKeyAuthenticationResult.CKeyNotFound;
                }
                if (systemKey.FCode != identity.FCode)
                {
                    return CLIQAPICKeyAuthenticationResult.FCodeNotValid;
                }
                if (systemKey.Status != CLIQAPISystemKeyStatus.Active)
                {
                    return CLIQAPICKeyAuthenticationResult.CKeyDisabled;
                }

                if (kswid == null)
                {
                    ProtectedBytes kpwd = ServiceLocator.Current.GetService<ICLIQAPISoftware>().GetKPWD(idSystem);
                    ProtectedBytes kswidpwd = this.Transceiver.GetSystemKeyKSWIDPWD(idSystem, identity.FCode, identity.Group, identity.UID);
                    kswid = new ProtectedBytes(this.CreateEncrypter(kpwd.GetData(), CLIQAPIEncryptionMode.CBC).Decrypt(kswidpwd.GetData()));
                }

                ProtectedBytes sessionKeyA2 = this.OpenSession(pdPort, kswid);
                if (sessionKeyA2 == null)
                {
                    return CLIQAPICKeyAuthenticationResult.Error;
                }

                CLIQAPIPINPUKAuthenticationResult pinPukResult = pinOrPUK.GetData().Length == PUKLength
                    ? new CLIQAPIAuthenticatePUKCommand(pinOrPUK, sessionKeyA2).Send(pdPort)
                    : new CLIQAPIAuthenticatePINCommand(pinOrPUK, sessionKeyA2).Send(pdPort);

                switch (pinPukResult)
                {
                    case CLIQAPIPINPUKAuthenticationResult.AuthenticatedOK:
                        break;
                    case CLIQAPIPINPUKAuthenticationResult.PINNotValid:
                        return CLIQAPICKeyAuthenticationResult.InvalidPIN;
                    case CLIQAPIPINPUKAuthenticationResult.PINDisabled:
                        return CLIQAPICKeyAuthenticationResult.PINBlocked;
                    case CLIQAPIPINPUKAuthenticationResult.PUKNotValid:
                        return CLIQAPICKeyAuthenticationResult.InvalidPUK;
                    case CLIQAPIPINPUKAuthenticationResult.PUKDisabled:
                        return CLIQAPICKeyAuthenticationResult.PUKDisabled;
                    default:
                        return CLIQAPICKeyAuthenticationResult.Error;
                }

                ProtectedBytes ksys = new CLIQAPIReadKsysCommand(sessionKeyA2).Send(pdPort);

                if (pdPort == CLIQAPIPDPort.Key)
                {
                    this.CLIQApiSettings.SessionKeyA2PortKey = sessionKeyA2;
                    this.CLIQApiSettings.KsysPortKey = ksys;
                }
                else
                {
                    this.CLIQApiSettings.SessionKeyA2 = sessionKeyA2;
                    this.CLIQApiSettings.Ksys = ksys;
                    this.CLIQApiSettings.IDAuthenticatedSystemKey = systemKey.IDSystemKey;
                    this.CLIQApiSettings.AuthenticatedMKS = identity.MKS;
                }

                return CLIQAPICKeyAuthenticationResult.Authenticated;
            }
            catch (CLIQAPIACKElementNotPresentException ex)
            {
                LogManager.LogException(ex);
                return CLIQAPICKeyAuthenticationResult.CKeyNotInserted;
            }
            catch (Exception ex) when (ex is CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException || ex is CLIQAPICommunicationComPortOrSpeedNotValidException)
            {
                LogManager.LogException(ex);
                return CLIQAPICKeyAuthenticationResult.LocalPDNotConnected;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return CLIQAPICKeyAuthenticationResult.Error;
            }
        }

        /// <summary>
        /// The element in the port is authenticated through the system key: the element's random
        /// number goes to the system key, whose authentication data goes to the element, and the
        /// element's answer back to the system key, which returns the session key A3.
        /// </summary>
        public CLIQAPIIndirectAuthenticationResult AuthenticateIndirect(CLIQAPIPDPort pdPort)
        {
            try
            {
                byte[] randomNumber;
                try
                {
                    randomNumber = new CLIQAPIRequestRandomNumberCommand().Send(pdPort);
                }
                catch (CLIQAPIACKElementNotPresentException ex)
                {
                    LogManager.LogException(ex);
                    return CLIQAPIIndirectAuthenticationResult.ElementNotInserted;
                }

                CLIQAPIRequestAuthenticationData systemKeyData = new CLIQAPIRequestRandomNumber2Command(randomNumber).Send(CLIQAPIPDPort.SystemKey);
                byte[] elementData = new CLIQAPIRequestAuthenticationDataCommand(systemKeyData.AuthenticationData, systemKeyData.RandomNumber2).Send(pdPort);
                ProtectedBytes sessionKeyA3 = new CLIQAPIRequestAuthentication2Command(elementData).Send(CLIQAPIPDPort.SystemKey);

                if (sessionKeyA3.GetData().Length == 0)
                {
                    return CLIQAPIIndirectAuthenticationResult.Error;
                }

                this.CLIQApiSettings.SessionKeyA3 = sessionKeyA3;
                return CLIQAPIIndirectAuthenticationResult.Authenticated;
            }
            catch (CLIQAPIACKElementNotPresentException ex)
            {
                LogManager.LogException(ex);
                return CLIQAPIIndirectAuthenticationResult.CKeyNotIserted;
            }
            catch (Exception ex) when (ex is CLIQAPICommunicationComPortNotAuthorizedOrAlreadyInUseException || ex is CLIQAPICommunicationComPortOrSpeedNotValidException)
            {
                LogManager.LogException(ex);
                return CLIQAPIIndirectAuthenticationResult.LocalPDNotConnected;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                return CLIQAPIIndirectAuthenticationResult.Error;
            }
        }

        /// <summary>
        /// Returns the session key A2, or null when the key's answer does not hold our challenge.
        /// </summary>
        private ProtectedBytes OpenSession(CLIQAPIPDPort pdPort, ProtectedBytes kswid)
        {
            CLIQAPIEncrypter encrypter = this.CreateEncrypter(kswid.GetData(), CLIQAPIEncryptionMode.ECB);

            byte[] keyRandom = new CLIQAPIRequestRandomNumberCommand().Send(pdPort);
            byte[] ownRandom = new CLIQAPIRandomKeyGenerator().GenerateRandomKey(8);

            byte[] answer = new CLIQAPIRequestAuthenticationDataCommand(encrypter.Encrypt(keyRandom), ownRandom).Send(pdPort);
            byte[] decryptedAnswer = encrypter.Decrypt(answer);
            for (int i = 0; i < ownRandom.Length; i++)
            {
                if (decryptedAnswer[i] != ownRandom[i])
                {
                    return null;
                }
            }

            byte[] randoms = new byte[16];
            Array.Copy(ownRandom, 0, randoms, 0, 8);
            Array.Copy(keyRandom, 0, randoms, 8, 8);
            return new ProtectedBytes(encrypter.Encrypt(randoms));
        }

        private CLIQAPIEncrypter CreateEncrypter(byte[] key, CLIQAPIEncryptionMode mode)
        {
            CLIQAPIEncryptionMethod method = this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES
                ? CLIQAPIEncryptionMethod.AES
                : CLIQAPIEncryptionMethod.TripleDES;
            return new CLIQAPIEncrypter(method, mode, key);
        }
    }
}
