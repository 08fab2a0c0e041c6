/*
 * Records and removes history events for cylinders, electronic keys, mechanical keys and key
 * lines. There are three kinds of event: import/creation, status change and access change. The
 * typed public methods read the system id, element id, status and CKey id from the entity they are
 * given. They then call one of the three general Generate methods. Each of these resolves its
 * event service from the ServiceLocator on every call, fills a new event object and passes it to
 * CreateEvent. Each Delete method resolves the matching service and deletes by system, element
 * type and id. Every service failure is caught, logged and shown as a localized error dialog
 * without being rethrown, so callers carry on as if the write succeeded.
 */
using ElvoTor;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Properties;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Events;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.Firmware;
using System;

namespace ElvoTor.Actions
{
    public class EventActions : ActionsBase, IEventActions
    {
        public EventActions()
        {
        }

        /// <summary>
        /// Entity members are read before GenerateImportCreationEvent enters its try block. A null
        /// electronicKey or cKey therefore throws to the caller instead of being logged and shown.
        /// </summary>
        public void GenerateElectronicKeyImportCreationEvent(ElectronicKey electronicKey,
            DateTime importCreationDateTime, CKey cKey)
        {
            GenerateImportCreationEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID,
                importCreationDateTime, cKey.ID, (byte)electronicKey.Status);
        }

        /// <summary>
        /// Does the same as the electronic key variant, but tags the event as MechanicalKey and
        /// stores the mechanical key's status as a byte.
        /// </summary>
        public void GenerateMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey,
            DateTime importCreationDateTime, CKey cKey)
        {
            GenerateImportCreationEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID,
               importCreationDateTime, cKey.ID, (byte)mechanicalKey.Status);
        }

        /// <summary>
        /// Does the same as the key variants, but tags the event as Cylinder and stores the
        /// cylinder's status as a byte.
        /// </summary>
        public void GenerateCylinderImportCreationEvent(Cylinder cylinder,
            DateTime importCreationDateTime, CKey cKey)
        {
            GenerateImportCreationEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID,
               importCreationDateTime, cKey.ID, (byte)cylinder.Status);
        }

        /// <summary>
        /// Removes the cylinder's import/creation event through the service. On failure it logs and
        /// shows the deleting/revert error, and the caller is not told.
        /// </summary>
        public void DeleteCylinderImportCreationEvent(Cylinder cylinder)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsImportCreationService>();
                service.DeleteEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }

        /// <summary>
        /// Removes the mechanical key's import/creation event, with the same log-and-dialog
        /// handling on failure.
        /// </summary>
        public void DeleteMechanicalKeyImportCreationEvent(MechanicalKey mechanicalKey)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsImportCreationService>();
                service.DeleteEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }

        /// <summary>
        /// With showMessage set to false, a failure is still logged but no dialog appears. This
        /// lets a caller delete many keys without a dialog for each error.
        /// </summary>
        public void DeleteElectroniKeyImportCreationEvent(ElectronicKey electronicKey, bool showMessage = true)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsImportCreationService>();
                service.DeleteEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                if (showMessage)
                    MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }

        /// <summary>
        /// Builds a status-change event from the cylinder's system, id and status as a byte,
        /// together with the CKey id and the comments.
        /// </summary>
        public void GenerateCylinderStatusChangeEvent(Cylinder cylinder,
            DateTime statusChangeDateTime, CKey cKey, string comments)
        {
            // Cylinder events pass 0 as the key holder id, where the key variants pass the key's
            // IDKeyHolder.
            GenerateStatusChangeEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID
                , System.DateTime.Now, cKey.ID, (byte)cylinder.Status, 0, comments);
        }

        /// <summary>
        /// Records the electronic key's current status together with its IDKeyHolder, so the event
        /// also stores which holder the key belonged to.
        /// </summary>
        public void GenerateElectronicKeyStatusChangeEvent(ElectronicKey electronicKey,
          DateTime statusChangeDateTime, CKey cKey, string comments)
        {
            GenerateStatusChangeEvent(electronicKey.IDSystem, EventElementType.ElectronicKey, electronicKey.ID
                , System.DateTime.Now, cKey.ID, (byte)electronicKey.Status, electronicKey.IDKeyHolder, comments);
        }

        public void GenerateMechanicalKeyStatusChangeEvent(MechanicalKey mechanicalKey,
          DateTime statusChangeDateTime, CKey cKey, string comments)
        {
            GenerateStatusChangeEvent(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID
                , System.DateTime.Now, cKey.ID, (byte)mechanicalKey.Status, mechanicalKey.IDKeyHolder, comments);
        }

        /// <summary>
        /// Deletes every status-change event stored for this cylinder, found by system, element
        /// type and id.
        /// </summary>
        public void DeleteCylinderStatusChanges(Cylinder cylinder)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsStatusChangeService>();
                service.DeleteEventsByElement(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }


        /// <summary>
        /// Deletes every status-change event stored for this mechanical key, with the same
        /// log-and-dialog handling on failure.
        /// </summary>
        public void DeleteMechanicalKeyStatusChanges(MechanicalKey mechanicalKey)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsStatusChangeService>();
                service.DeleteEventsByElement(mechanicalKey.IDSystem, EventElementType.MechanicalKey, mechanicalKey.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }

        /// <summary>
        /// Records that an element, given by elementTypeChanged and idElementChanged, gained or
        /// lost access on one side of the cylinder, as set by changeType and cylinderSide.
        /// </summary>
        public void GenerateCylinderAccessChangeEvent(Cylinder cylinder,LockchartAccessSide cylinderSide,
            DateTime statusChangeDateTime, CKey cKey, EventAccessChangedElementType elementTypeChanged,
            int idElementChanged , EventAccessChangeType changeType)
        {
            GenerateAccessChangeEvent(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID
                , System.DateTime.Now, cKey.ID, elementTypeChanged, idElementChanged, cylinderSide, changeType    );
        }

        /// <summary>
        /// For an electronic key, the changed element is always recorded as a Cylinder. Only the
        /// cylinder id, the side and the change type come from the caller.
        /// </summary>
        public void GenerateDynamicKeyAccessChangeEvent(ElectronicKey dynamicKey,
            DateTime statusChangeDateTime, CKey cKey,int idCylinderChanged,LockchartAccessSide cylinderSide,
            EventAccessChangeType changeType)
        {
            GenerateAccessChangeEvent(dynamicKey.IDSystem, EventElementType.ElectronicKey, dynamicKey.ID
                , System.DateTime.Now, cKey.ID,EventAccessChangedElementType.Cylinder, idCylinderChanged, cylinderSide, changeType);
        }



        /// <summary>
        /// Deletes every access-change event stored for this cylinder.
        /// </summary>
        public void DeleteCylinderAccessChanges(Cylinder cylinder)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsAccessChangeService>();
                service.DeleteEventsByElement(cylinder.IDSystem, EventElementType.Cylinder, cylinder.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }

        /// <summary>
        /// Deletes access-change events on cylinders by the key line's system id and id. The key
        /// line is not passed as an element type, unlike the other deletes.
        /// </summary>
        public void DeleteChangesInCylindersByKeyLines(KeyLine keyLine)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsAccessChangeService>();
                service.DeleteChangesInCylindersByKeyLines(keyLine.IDSystem, keyLine.ID);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Deleting_Revert_Error]);
            }
        }

        /// <summary>
        /// All import/creation events go through this method: the three typed wrappers call it, and
        /// callers can also call it directly with raw ids.
        /// </summary>
        public void GenerateImportCreationEvent(int idSystem, EventElementType elementType, int idElement,
            DateTime importCreationDateTime, int idCKey, byte status)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsImportCreationService>();
                // The constructor takes only the element type and id. The remaining fields must be
                // set before CreateEvent, or the stored event would lack them.
                var ev = new EventImportCreationInformation(elementType, idElement);
                ev.IDSystem = idSystem;
                ev.ImportCreationDateTime = importCreationDateTime;
                ev.IDCKey = idCKey;
                ev.ElementStatus = status;
                ev = service.CreateEvent(ev);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Saving_Error]);
            }
        }

        /// <summary>
        /// Called by the three status-change wrappers. Unlike the other two builders, it also
        /// stores the key holder id and free-text comments.
        /// </summary>
        public void GenerateStatusChangeEvent(int idSystem, EventElementType elementType, int idElement,
            DateTime statusChangeDateTime, int idCKey, byte status,int idKeyHolder, string comments)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsStatusChangeService>();
                var ev = new EventStatusChangeInformation(elementType, idElement);
                ev.IDSystem = idSystem;
                ev.StatusChangeDateTime = statusChangeDateTime;
                ev.IDCKey = idCKey;
                ev.ElementStatus = status;
                ev.IDKeyHolder = idKeyHolder;
                ev.Comments = comments;
                ev = service.CreateEvent(ev);
            } catch(Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Saving_Error]);
            }
        }

        /// <summary>
        /// Builds an access-change event that names the owning element, the changed element, the
        /// lockchart side that changed and the kind of change. It is saved with the same catch, log
        /// and dialog handling.
        /// </summary>
        public void GenerateAccessChangeEvent(int idSystem, EventElementType elementType, int idElement,
            DateTime accessChangeDateTime, int idCKey, EventAccessChangedElementType elementTypeChanged,
            int idElementChanged,LockchartAccessSide changedSide,EventAccessChangeType changeType)
        {
            try
            {
                var service = ServiceLocator.Current.GetService<IEventsAccessChangeService>();
                var ev = new EventAccessChangeInformation(elementType, idElement);
                ev.IDSystem = idSystem;
                ev.AccessChangeDateTime = accessChangeDateTime;
                ev.IDCKey = idCKey;
                ev.ElementChangedType = elementTypeChanged;
                ev.IDElementChanged = idElementChanged;
                ev.ChangedSide = changedSide;
                ev.ChangeType = changeType;
                ev = service.CreateEvent(ev);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[TextResources.Common_Saving_Error]);
            }
        }

    }
}
