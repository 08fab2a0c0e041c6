/*
 * Alerts for programming a dynamic key's jobs: a start call and an end call bracket the work, and
 * two further calls report success or an error for that key.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Alerts.Interfaces
{
    public interface IAlertManager
    {
        void StartProgrammingDynamicKeyJobsAlert(ElectronicKey dynamicKey);
        void EndProgrammingDynamicKeyJobsAlert();

        void ShowDynamicKeyJobsProgrammedSuccessfullyAlert(ElectronicKey dynamicKey);
        void ShowDynamicKeyJobsErrorProgrammingAlert(ElectronicKey dynamicKey);
    }
}
