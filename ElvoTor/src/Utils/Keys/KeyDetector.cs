/*
 * Reads the identity of the key at a CLIQ API port and compares it with the key being edited,
 * reporting inserted, removed, changed, unchanged, invalid or not detected. Electronic keys come
 * from the Key port and C-keys from the SystemKey port. Each must match the configured AA code,
 * the current system number and an accepted function code before the database lookup. Detect runs
 * the electronic check on a background task and returns a result stored by an earlier run, while
 * the two synchronous methods run on the calling thread. Static flags keep at most one check of
 * each kind running at a time.
 */
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElvoTor.Utils.Keys
{
    public class KeyDetector
    {
        /// <summary>
        /// Holds 1 while an electronic-key check runs and 0 otherwise. It is static, so every
        /// KeyDetector instance shares it, and it is claimed only through Interlocked so that two
        /// threads cannot both take it.
        /// </summary>
        private static int checkingCLIQKey = 0; //Semaphore 

        /// <summary>
        /// The same one-slot flag for C-key checks. It is independent of the electronic-key flag,
        /// so one check of each kind can run at once.
        /// </summary>
        private static int checkingCKey = 0; //Semaphore

        /// <summary>
        /// Guards checkingCLIQKeyExecutionResult, which the background task writes and which Detect
        /// reads and clears on the caller's thread.
        /// </summary>
        private static readonly object CheckingCLIQKeyLock = new object();
        /// <summary>
        /// Holds the result left by the last finished background check started from Detect, or null
        /// when none is waiting. Each stored result is handed out once and then cleared.
        /// </summary>
        private static KeyDetectorResult checkingCLIQKeyExecutionResult = null;

        private ICLIQAPI cliqApi;
        private IConfigurationService configurationService;
        private IElectronicKeysService electronicKeysService;
        private ICKeysService cKeysService;

        /// <summary>
        /// Each service is resolved from the service locator on first use and then kept for the
        /// lifetime of this instance.
        /// </summary>
        private ICLIQAPI CLIQAPI => cliqApi ?? (cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>());

        private IConfigurationService ConfigurationService => configurationService ?? (configurationService = ServiceLocator.Current.GetService<IConfigurationService>());
        private IElectronicKeysService ElectronicKeysService => electronicKeysService ?? (electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>());
        private ICKeysService CKeysService => cKeysService ?? (cKeysService = ServiceLocator.Current.GetService<ICKeysService>());

        /// <summary>
        /// Non-blocking poll for the electronic key. For example, the first call starts task A and,
        /// with nothing stored yet, returns None. Task A then stores its result, and a later call
        /// starts task B and returns A's result. A returned result can therefore be one poll old,
        /// and its baseline is the key captured by that earlier call.
        /// </summary>
        public KeyDetectorResult Detect()
        {
            ElectronicKey currentKey = ProgramContext.Current.Lockchart.KeyBeingEdited;

            // Reading the flag here is only a quick early exit; the real claim is the
            // CompareExchange inside the task.
            if (checkingCLIQKey == 1)
            {
                return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.Checking);
            }

            // While a CLIQ communication transaction is open, the port is not read and no change
            // is reported.
            if (CLIQAPICommunicationTransaction.InTransaction)
            {
                return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.None);
            }

            // The task is not awaited. Its result reaches a caller only through the shared static
            // field, on a later Detect call.
            Task.Run(() =>
            {
                // Claims the flag atomically. If another check took it between the early test and
                // now, this task quits without storing anything.
                if (Interlocked.CompareExchange(ref checkingCLIQKey, 1, 0) != 0)
                {
                    return;
                }

                try
                {
                    // An exception here is logged and nothing is stored, so the next poll sees no
                    // result.
                    KeyDetectorResult result = DetectInternal(currentKey);

                    lock (CheckingCLIQKeyLock)
                    {
                        checkingCLIQKeyExecutionResult = result;
                    }
                }
                catch (Exception e)
                {
                    ServiceLocator.Current.GetService<ILogManager>().LogException(e);
                }
                finally
                {
                    // The flag is released in finally so that a failing check cannot leave it at
                    // 1, which would make every later Detect return Checking.
                    Interlocked.Exchange(ref checkingCLIQKey, 0);
                }
            });

            // The stored result is taken and cleared under the lock, so each result is returned to
            // exactly one caller.
            lock (CheckingCLIQKeyLock)
            {
                if (checkingCLIQKeyExecutionResult != null)
                {
                    KeyDetectorResult terminatedTaskResult = checkingCLIQKeyExecutionResult;
                    checkingCLIQKeyExecutionResult = null;
                    return terminatedTaskResult;
                }
            }

            // With no finished result yet, it reports None and leaves the edited key unchanged.
            return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.None);
        }

        /// <summary>
        /// Blocking variant that claims the same flag as Detect. It returns Checking while a
        /// background check is running, and a Detect issued during its run returns Checking too.
        /// Its result goes straight to the caller and is never stored in the shared field.
        /// </summary>
        public KeyDetectorResult DetectSynchronous()
        {
            ElectronicKey currentKey = ProgramContext.Current.Lockchart.KeyBeingEdited;

            if (CLIQAPICommunicationTransaction.InTransaction)
            {
                return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.None);
            }

            if (Interlocked.CompareExchange(ref checkingCLIQKey, 1, 0) != 0)
            {
                return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.Checking);
            }

            try
            {
                return DetectInternal(currentKey);
            }
            catch (Exception e)
            {
                // A failure still produces a result here, with status None and the edited key as
                // both old and new key.
                ServiceLocator.Current.GetService<ILogManager>().LogException(e);
                return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.None);
            }
            finally
            {
                Interlocked.Exchange(ref checkingCLIQKey, 0);
            }
        }

        /// <summary>
        /// C-key counterpart of DetectSynchronous. It is guarded by its own flag and uses the C-key
        /// being edited as its baseline.
        /// </summary>
        public KeyDetectorResult DetectCKeySynchronous()
        {
            CKey currentCKey = ProgramContext.Current.Lockchart.CKeyBeingEdited;

            if (CLIQAPICommunicationTransaction.InTransaction)
            {
                return new KeyDetectorResult(currentCKey, currentCKey, KeyDetectorStatus.None);
            }

            if (Interlocked.CompareExchange(ref checkingCKey, 1, 0) != 0)
            {
                return new KeyDetectorResult(currentCKey, currentCKey, KeyDetectorStatus.Checking);
            }

            try
            {
                return DetectCKeyInternal(currentCKey);
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetService<ILogManager>().LogException(e);
                return new KeyDetectorResult(currentCKey, currentCKey, KeyDetectorStatus.None);
            }
            finally
            {
                Interlocked.Exchange(ref checkingCKey, 0);
            }
        }

        /// <summary>
        /// Builds the electronic-key result in stages: read the identity, validate it against the
        /// configuration and the current system, look the key up, check its status, then compare
        /// IDs with currentKey.
        /// </summary>
        private KeyDetectorResult DetectInternal(ElectronicKey currentKey)
        {
            CLIQAPIElementIdentity elementIdentity = null;
            try
            {
                // Any exception from the read is swallowed and leaves elementIdentity null, so a
                // failed read is reported the same way as an empty port.
                elementIdentity = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.Key);
            }
            catch { }


            // With no key read, the result is KeyRemoved if a key was being edited and
            // KeyNotDetected otherwise.
            if (elementIdentity == null)
            {
                if (currentKey != null)
                {
                    return new KeyDetectorResult(currentKey, null, KeyDetectorStatus.KeyRemoved);
                }
                else
                {
                    return new KeyDetectorResult(KeyDetectorStatus.KeyNotDetected);
                }
            }


            // The three checks run in order, and once one fails the later ones are skipped. Any
            // failure gives KeyNotValid with a null new key.
            bool isValidElectronicKey = true;

            if ((Types.CLIQ.CLIQAACode)elementIdentity.AACompany != ConfigurationService.Configuration.AACode.Value)
            {
                isValidElectronicKey = false;
            }

            if (isValidElectronicKey)
            {
                // The key must belong to the system currently open, compared by system number.
                if (elementIdentity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    isValidElectronicKey = false;
                }
            }

            if (isValidElectronicKey)
            {
                // Only the normal and dynamic key function codes pass, so for example a key
                // reporting Level3CKey is invalid on this path.
                if (elementIdentity.FCode != CLIQAPIFCode.NormalKey && elementIdentity.FCode != CLIQAPIFCode.DynamicKey)
                {
                    isValidElectronicKey = false;
                }
            }


            if (!isValidElectronicKey)
            {
                return new KeyDetectorResult(currentKey, null, KeyDetectorStatus.KeyNotValid);
            }

            // Looks the key up by group and UID within the current system's ID. A readable key
            // that the database does not know is invalid.
            ElectronicKey newKey = ElectronicKeysService.GetElectronicKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, elementIdentity.Group, elementIdentity.UID);

            // A known key is still rejected unless its status is InStock, HandedOut, Lost or
            // Broken.
            if (newKey == null)
            {
                return new KeyDetectorResult(currentKey, null, KeyDetectorStatus.KeyNotValid);
            }
            else if (newKey.Status != KeyStatus.InStock && newKey.Status != KeyStatus.HandedOut && newKey.Status != KeyStatus.Lost && newKey.Status!= KeyStatus.Broken)
            {
                return new KeyDetectorResult(currentKey, null, KeyDetectorStatus.KeyNotValid);
            }
            else
            {
                // Keys are compared by ID. With no edited key, the found key is reported as
                // inserted. With the same ID, the edited instance is kept and the result is
                // KeyNotChanged. Otherwise KeyChanged carries the found key.
                if (currentKey == null)
                {
                    //Pero encontrado            
                    return new KeyDetectorResult(currentKey, newKey, KeyDetectorStatus.KeyInserted);
                }
                else if (currentKey.ID == newKey.ID)
                {
                    return new KeyDetectorResult(currentKey, currentKey, KeyDetectorStatus.KeyNotChanged);
                }
                else
                {
                    //Cambiada
                    return new KeyDetectorResult(currentKey, newKey, KeyDetectorStatus.KeyChanged);
                }
            }
        }

        /// <summary>
        /// Runs the same staged checks as DetectInternal on the SystemKey port. It also writes
        /// CKeyBeingEdited in the shared context: the field is cleared when nothing is read and set
        /// when a matching key is inserted.
        /// </summary>
        private KeyDetectorResult DetectCKeyInternal(CKey currentCKey)
        {

            CLIQAPIElementIdentity elementIdentity = null;
            try
            {
                elementIdentity = CLIQAPI.Information.ReadElementIdentity(CLIQAPIPDPort.SystemKey);
            }
            catch { }

            // On a failed or empty read, the edited C-key is cleared and KeyRemoved is returned,
            // even when no C-key was being edited.
            if (elementIdentity == null)
            {
                ProgramContext.Current.Lockchart.CKeyBeingEdited = null;
                return new KeyDetectorResult(currentCKey, null, KeyDetectorStatus.KeyRemoved);
            }


            bool isValidCKey = true;

            if ((Types.CLIQ.CLIQAACode)elementIdentity.AACompany != ConfigurationService.Configuration.AACode.Value)
            {
                isValidCKey = false;
            }

            if (isValidCKey)
            {
                if (elementIdentity.MKS != ProgramContext.Current.System.CurrentSystem.SystemNumber)
                {
                    isValidCKey = false;
                }
            }

            if (isValidCKey)
            {
                // Only the Level3CKey function code passes.
                if (elementIdentity.FCode != CLIQAPIFCode.Level3CKey)
                {
                    isValidCKey = false;
                }
            }


            if (!isValidCKey)
            {
                return new KeyDetectorResult(currentCKey, null, KeyDetectorStatus.KeyNotValid);
            }

            // Looks up the C-key by group and UID in the current system. A C-key that the database
            // does not know, or one whose ID differs from the authenticated C-key, gives
            // KeyNotValid.
            CKey newCKey = CKeysService.GetCKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, elementIdentity.Group, elementIdentity.UID);

            if (newCKey == null)
            {
                return new KeyDetectorResult(currentCKey, null, KeyDetectorStatus.KeyNotValid);
            } 
            else if (newCKey.ID != ProgramContext.Current.Authentication.AuthenticatedCKey.ID)
            {
                return new KeyDetectorResult(currentCKey, null, KeyDetectorStatus.KeyNotValid);
            }
            else
            {
                if (currentCKey == null)
                {
                    // The found C-key becomes the edited key in the shared context before the
                    // result is returned.
                    ProgramContext.Current.Lockchart.CKeyBeingEdited = newCKey;
                    return new KeyDetectorResult(currentCKey, currentCKey, KeyDetectorStatus.KeyInserted);
                } 
                else if (currentCKey.ID == newCKey.ID)
                {
                    return new KeyDetectorResult(currentCKey, currentCKey, KeyDetectorStatus.KeyNotChanged);
                }
                else
                {
                    return new KeyDetectorResult(currentCKey, currentCKey, KeyDetectorStatus.KeyChanged);
                }
            }
        }
    }
}
