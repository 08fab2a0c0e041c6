/*
 * Declares person template export and import, access and event log reports, marking a person's key
 * as lost, and a per-system key/cylinder access query. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.UIModel.PersonKeyCylinder;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IPersonActions : IActionsBase, IDisposable
    {
        void ExportTemplate();

        void ImportPersons();

        void ShowKeyCylinderAccessReport(int idSystem, int idPerson, Person person);

        void MarkKeyAsLost(int idSystem, int idPerson, int idUser);

        void ShowEventLogsCard(Person person);

        void ShowAccessReport();

        /// <summary>
        /// The query takes separate flags for the A side, the B side and their mechanical variants.
        /// </summary>
        PersonKeyCylinderItem GetKeyCylinderAccessBySystem(int idSystem, int idPerson, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical);
    }
}
