/*
 * Declares the event-log writers. For electronic keys, mechanical keys and cylinders it generates
 * import-creation and status-change events and deletes import-creation events. Status-change
 * deletion exists only for cylinders and mechanical keys. Access-change events are written for
 * cylinders and dynamic keys, and cylinder access changes can be deleted per cylinder or per
 * KeyLine.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface IEventActions
    {
        /// <summary>
        /// Each import-creation writer takes the element, the creation time and the acting CKey.
        /// </summary>
        void GenerateElectronicKeyImportCreationEvent(ElectronicKey electronicKey,DateTime importCreationDateTime, CKey cKey);
        void GenerateMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey, DateTime importCreationDateTime, CKey cKey);
        void GenerateCylinderImportCreationEvent(Cylinder cylinder, DateTime importCreationDateTime, CKey cKey);
        void DeleteCylinderImportCreationEvent(Cylinder cylinder);
        void DeleteMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey);
        /// <summary>
        /// Only the electronic key delete takes showMessage, which defaults to true.
        /// </summary>
        void DeleteElectroniKeyImportCreationEvent(ElectronicKey electronicKey, bool showMessage = true);
        /// <summary>
        /// Each element-specific status writer takes the element, the change time, the acting CKey
        /// and comments.
        /// </summary>
        void GenerateCylinderStatusChangeEvent(Cylinder cylinder, DateTime statusChangeDateTime, CKey cKey, string comments);
        void GenerateElectronicKeyStatusChangeEvent(ElectronicKey electronicKey, DateTime statusChangeDateTime, CKey cKey, string comments);
        void GenerateMechanicalKeyStatusChangeEvent(MechanicalKey mechanicalKey, DateTime statusChangeDateTime, CKey cKey, string comments);
        void DeleteCylinderStatusChanges(Cylinder cylinder);
        void DeleteMechanicalKeyStatusChanges(MechanicalKey mechanicalKey);
        /// <summary>
        /// The generic form works on ids: idSystem, an EventElementType, the element id, idCKey, a
        /// byte status, idKeyHolder and comments.
        /// </summary>
        void GenerateStatusChangeEvent(int idSystem, EventElementType elementType, int idElement, DateTime statusChangeDateTime, int idCKey, byte status, int idKeyHolder, string comments);
        /// <summary>
        /// Records the cylinder side, the type and id of the element that changed, and an
        /// EventAccessChangeType.
        /// </summary>
        void GenerateCylinderAccessChangeEvent(Cylinder cylinder, LockchartAccessSide cylinderSide, DateTime statusChangeDateTime, CKey cKey, EventAccessChangedElementType elementTypeChanged, int idElementChanged, EventAccessChangeType changeType);
        /// <summary>
        /// For a dynamic key, the changed element is a cylinder id together with its side.
        /// </summary>
        void GenerateDynamicKeyAccessChangeEvent(ElectronicKey dynamicKey, DateTime statusChangeDateTime, CKey cKey, int idCylinderChanged, LockchartAccessSide cylinderSide, EventAccessChangeType changeType);
        /// <summary>
        /// Deletes cylinder changes tied to a KeyLine rather than to a single cylinder.
        /// </summary>
        void DeleteChangesInCylindersByKeyLines(KeyLine keyLine);
        void DeleteCylinderAccessChanges(Cylinder cylinder);
    }
}
