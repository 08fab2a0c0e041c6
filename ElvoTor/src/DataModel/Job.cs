/*
 * Models a job for a system element, such as a cylinder or a key, with its type, status, reason
 * and creation time. The numeric IDs IDElement, IDAuxElement and IDCKey are read differently
 * depending on ElementType and Reason. The Cylinder, ElectronicKey, KeyGroup, CKey and CarrierKey
 * getters resolve those IDs through lazy finders into cached fields, which the ID setters clear.
 * Changing Selected also sends a SelectedChangedJobMessage through a message manager shared by all
 * jobs. CloneEntity produces a copy with its own byte arrays, and CompareTo orders jobs by Reason,
 * then IDElement.
 */
using System;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.Base;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Messages.Jobs;
using ElvoTor.Types.Configuration;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Messages.Notifications;

namespace ElvoTor.DataModel
{
    public class Job : SystemIndexedEntity<int>, IComparable
    {
        #region Attributes
        /// <summary>
        /// Holds the primary element: the cylinder for cylinder jobs, or the electronic key for
        /// dynamic and replacement key jobs.
        /// </summary>
        private int idElement;

        /// <summary>
        /// Names a CKey, except for replacement key jobs, where CarrierKey reads it as an
        /// electronic key.
        /// </summary>
        private int idCKey;

        private bool selected = false;

        private JobType type;

        private JobStatus status;

        private JobReason reason;

        /// <summary>
        /// Stays at DateTime.MinValue until a creation time is assigned.
        /// </summary>
        private DateTime creationDateTime = DateTime.MinValue;

        /// <summary>
        /// cylinder, electronicKey, keyGroup, cKey and carrierKey cache finder results. They are
        /// cleared by the setters of the IDs they can be loaded from, not by the ElementType or
        /// Reason setters.
        /// </summary>
        private Cylinder cylinder;

        private ElectronicKey electronicKey;

        private KeyGroup keyGroup;

        private CKey cKey;

        private ElectronicKey carrierKey;

        private JobElement elementType;

        /// <summary>
        /// The second element: a cylinder for key jobs, or, for cylinder jobs, an electronic key or
        /// a key group depending on Reason.
        /// </summary>
        private int idAuxElement;

        /// <summary>
        /// Starts at 1 and has no range check here; any int is stored.
        /// </summary>
        private int taskQty = 1;

        private LockchartAccessSide cylinderSide;

        private byte[] extraData;

        /// <summary>
        /// Starts empty rather than null and is stored as given.
        /// </summary>
        private string linkedJobs = "";

        private byte[] jobKey;

        private byte[] remoteCommandData;

        private bool hasAuditTrails;

        /// <summary>
        /// Shared by every Job and filled on first use by the MessageManager property.
        /// </summary>
        private static IMessageManager messageManager = null;
        #endregion

        #region Constructors

        public Job()
        {
        }

        #endregion

        #region MessageManager

        /// <summary>
        /// Resolves IMessageManager from ServiceLocator.Current the first time it is needed and
        /// keeps it for all later jobs. The locator is only consulted when a Selected value first
        /// changes, not when a Job is built.
        /// </summary>
        private static IMessageManager MessageManager
        {
            get
            {
                if (messageManager == null)
                {
                    messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }
                return messageManager;
            }
        }
        #endregion

        /// <summary>
        /// A new IDElement drops both the cached cylinder and the cached electronic key, since
        /// either may have been loaded from this ID depending on ElementType.
        /// </summary>
        public int IDElement
        {
            get
            {
                return this.idElement;
            }
                        
            set
            {
                if (this.idElement != value)
                {
                    this.idElement = value; 
                    this.cylinder = null; //Reset the lazy element, it will realod it when the next time the Cylinder getter is called.
                    this.electronicKey = null; //Reset the lazy element, it will realod it when the next time the ElectronicKey getter is called.
                    this.Changed("IDElement");
                }
            }
        }

        /// <summary>
        /// The ID used depends on ElementType: a cylinder job reads IDElement, a dynamic or
        /// replacement key job reads IDAuxElement, and a zero ID in either case yields null. For
        /// any other element type the cached field is returned as it stands, without a lookup.
        /// Example: ElementType DynamicKey with IDAuxElement 7 loads cylinder 7 of IDSystem once
        /// and returns the cached object afterwards.
        /// </summary>
        public Cylinder Cylinder
        {
            get
            {
                if (this.ElementType == JobElement.Cylinder)
                {
                    if (this.idElement == 0)
                    {
                        return null;
                    }

                    if (this.cylinder == null)
                    {
                        this.cylinder = new CylinderLazyFinder().Get(this.IDSystem, this.IDElement);
                    }
                }

                if (this.ElementType == JobElement.DynamicKey || this.ElementType == JobElement.ReplacementKey)
                {
                    if (this.idAuxElement == 0)
                    {
                        return null;
                    }

                    if(this.cylinder == null)
                    {
                        this.cylinder = new CylinderLazyFinder().Get(this.IDSystem, this.IDAuxElement);
                    }
                }
                return this.cylinder;
            }
        }

        /// <summary>
        /// For key jobs IDElement is the key itself. For cylinder jobs IDAuxElement names a key
        /// only when Reason adds or removes an electronic key permission.
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            get
            {
                // For key jobs the finder is called on every read, unlike the cylinder-job branch
                // below, which reuses the cached key.
                if (this.ElementType == JobElement.DynamicKey || this.ElementType == JobElement.ReplacementKey)
                {
                    if (this.idElement == 0)
                    {
                        return null;
                    }

                    this.electronicKey = new ElectronicKeyLazyFinder().Get(this.IDSystem, this.IDElement);
                    return this.electronicKey;
                }

                if (this.ElementType == JobElement.Cylinder)
                {
                    if (this.idAuxElement == 0)
                    {
                        return null;
                    }

                    // A cylinder job's IDAuxElement is read as a key only when Reason is an
                    // electronic key permission change. With a key group reason the same ID
                    // belongs to KeyGroup, so this getter returns null.
                    if (this.Reason == JobReason.AddElectronicKeyPermission || this.Reason == JobReason.RemoveElectronicKeyPermission)
                    {
                        if (this.electronicKey == null)
                        {
                            this.electronicKey = new ElectronicKeyLazyFinder().Get(this.IDSystem, this.IDAuxElement);
                        }
                        return this.electronicKey;
                    }

                    return null;
                }
                
                return null;
            }
        }

        /// <summary>
        /// Only cylinder jobs for adding or removing a key group permission read IDAuxElement as a
        /// key group. Every other combination returns null.
        /// </summary>
        public KeyGroup KeyGroup
        {
            get
            {
                if (this.ElementType == JobElement.Cylinder)
                {
                    if (this.idAuxElement == 0)
                    {
                        return null;
                    }

                    if (this.Reason == JobReason.AddKeyGroupPermission || this.Reason == JobReason.RemoveKeyGroupPermission)
                    {
                        if (this.keyGroup == null)
                        {
                            this.keyGroup = new KeyGroupLazyFinder().Get(this.IDSystem, this.IDAuxElement);
                        }
                        return this.keyGroup;
                    }

                    return null;
                }

                return null;
            }
        }

        public int IDCKey
        {
            get
            {
                return this.idCKey;
            }

            set
            {
                if (this.idCKey != value)
                {
                    this.idCKey = value; 
                    this.cKey = null; //Reset the lazy element, it will realod it when the next time the CKey getter is called.
                    this.carrierKey = null; //Reset the lazy element, it will realod it when the next time the CarrierKey getter is called.
                    this.Changed("IDCKey");                    
                    // A second notification under the name "Key" follows, so anything listening
                    // for that name also refreshes when IDCKey changes.
                    this.Changed("Key");
                }
            }
        }

        /// <summary>
        /// Returns null for replacement key jobs, where IDCKey names a carrier electronic key
        /// served by CarrierKey instead. The two getters therefore never both return an object for
        /// the same job.
        /// </summary>
        public CKey CKey
        {
            get
            {
                if (this.idCKey == 0 || ElementType == JobElement.ReplacementKey)
                {
                    return null;
                }

                if (this.cKey == null)
                {
                    this.cKey = new CKeyLazyFinder().Get(this.IDSystem, this.IDCKey);
                }

                return this.cKey;
            }
        }

        /// <summary>
        /// Mirror of CKey: only replacement key jobs resolve IDCKey here, through the electronic
        /// key finder.
        /// </summary>
        public ElectronicKey CarrierKey
        {
            get
            {
                if (this.idCKey == 0 || ElementType != JobElement.ReplacementKey)
                {
                    return null;
                }

                if (this.carrierKey == null)
                {
                    this.carrierKey = new ElectronicKeyLazyFinder().Get(this.IDSystem, this.IDCKey);
                }

                return this.carrierKey;
            }
        }

        public bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                if (this.selected != value)
                {
                    this.selected = value; 
                    // The message is sent only when the value actually changes, and before the
                    // property notification. CloneEntity also triggers it when copying a selected
                    // job.
                    SelectedChangedJobMessage selectedChangedMessage = new SelectedChangedJobMessage(this);
                    MessageManager.Send(selectedChangedMessage); 
                    this.Changed("Selected");
                }
            }
        }
   
        public JobType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                if (this.type != value)
                {
                    this.type = value; 
                    this.Changed("Type");
                }
            }
        }

        public JobStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (this.status != value)
                {
                    this.status = value; 
                    this.Changed("Status");
                }
            }
        }

        public DateTime CreationDateTime
        {
            get
            {
                return this.creationDateTime;
            }
                        
            set
            {
                if (this.creationDateTime != value)
                {
                    this.creationDateTime = value; 
                    this.Changed("CreationDateTime");
                }
            }
        }

        public JobReason Reason
        {
            get
            {
                return this.reason;
            }

            set
            {
                if (this.reason != value)
                {
                    this.reason = value; 
                    this.Changed("Reason");
                }
            }
        }

        public int TaskQty
        {
            get
            {
                return this.taskQty;
            }

            set
            {
                if (this.taskQty != value)
                {
                    this.taskQty = value; 
                    this.Changed("TaskQty");
                }
            }
        }

        public JobElement ElementType
        {
            get
            {
                return this.elementType;
            }

            set
            {
                if (this.elementType != value)
                {
                    this.elementType = value; 
                    this.Changed("ElementType");
                }
            }
        }

        /// <summary>
        /// A new IDAuxElement clears all three caches it can feed, because Cylinder, ElectronicKey
        /// and KeyGroup each read it for some element type.
        /// </summary>
        public int IDAuxElement
        {
            get
            {
                return this.idAuxElement;
            }
                        
            set
            {
                if (this.idAuxElement != value)
                {
                    this.idAuxElement = value; 
                    this.electronicKey = null; //Reset the lazy element, it will realod it when the next time the ElectronicKey getter is called.
                    this.cylinder = null; //Reset the lazy element, it will realod it when the next time the Cylinder getter is called.
                    this.keyGroup = null; //Reset the lazy element, it will realod it when the next time the KeyGroup getter is called. 
                    this.Changed("IDAuxElement");
                }
            }
        }

        public LockchartAccessSide CylinderSide
        {
            get
            {
                return this.cylinderSide;
            }

            set
            {
                if (this.cylinderSide != value)
                {
                    this.cylinderSide = value;
                    this.Changed("CylinderSide");
                }
            }
        }

        public byte[] ExtraData
        {
            get
            {
                return this.extraData;
            }

            set
            {
                // Compares array references, not contents. Assigning a new array with equal bytes
                // still notifies, while changing bytes inside the current array does not.
                if (this.extraData != value)
                {
                    this.extraData = value;
                    this.Changed("ExtraData");
                }
            }
        }

        public bool HasAuditTrails
        {
            get
            {
                return this.hasAuditTrails;
            }

            set
            {
                if(this.hasAuditTrails != value)
                {
                    this.hasAuditTrails = value;
                    this.Changed("HasAuditTrails");
                }
            }
        }

        public string LinkedJobs
        {
            get
            {
                return linkedJobs;
            }

            set
            {
                if (this.linkedJobs != value)
                {
                    this.linkedJobs = value;
                    this.Changed("LinkedJobs");
                }
            }
        }

        public byte[] JobKey
        {
            get
            {
                return this.jobKey;
            }

            set
            {
                if (this.jobKey != value)
                {
                    this.jobKey = value;
                    this.Changed("JobKey");
                }
            }
        }

        public byte[] RemoteCommandData
        {
            get
            {
                return this.remoteCommandData;
            }
            set
            {
                if (this.remoteCommandData != value)
                {
                    this.remoteCommandData = value;
                    Changed("RemoteCommandData");
                }
            }
        }

        /// <summary>
        /// Copies every scalar field through the setters. The clone does not share the cached
        /// related objects, so its getters reload them on first read. If this job is selected,
        /// setting Selected on the clone sends a SelectedChangedJobMessage for it.
        /// </summary>
        public Job CloneEntity()
        {
            Job newEntity = new Job();

            newEntity.IDSystem = this.IDSystem;
            newEntity.ID = this.ID;
            newEntity.CreationDateTime = this.CreationDateTime;
            newEntity.IDElement = this.IDElement;
            newEntity.IDCKey = this.IDCKey;
            newEntity.Reason = this.Reason;
            newEntity.Type = this.Type;
            newEntity.Status = this.Status;
            newEntity.Selected = this.Selected;
            newEntity.TaskQty = this.TaskQty;
            newEntity.ElementType = this.ElementType;
            newEntity.IDAuxElement = this.IDAuxElement;
            newEntity.CylinderSide = this.CylinderSide;
            newEntity.HasAuditTrails = this.HasAuditTrails;
            newEntity.LinkedJobs = this.LinkedJobs;

            // ExtraData, JobKey and RemoteCommandData are copied into new arrays, so later edits
            // to one job's bytes do not show up in the other; null stays null.
            if (this.ExtraData != null)
            {
                newEntity.ExtraData = new byte[ExtraData.Length];
                Array.Copy(ExtraData, newEntity.ExtraData, ExtraData.Length);
            }
            else
            {
                newEntity.ExtraData = null;
            }

            if (JobKey != null)
            {
                newEntity.JobKey = new byte[JobKey.Length];
                Array.Copy(JobKey, newEntity.JobKey, JobKey.Length);
            }
            else
            {
                newEntity.JobKey = null;
            }

            if(RemoteCommandData != null)
            {
                newEntity.RemoteCommandData = new byte[RemoteCommandData.Length];
                Array.Copy(RemoteCommandData, newEntity.RemoteCommandData, RemoteCommandData.Length);
            }
            else
            {
                newEntity.RemoteCommandData = null;
            }

            return newEntity;
        }

        /// <summary>
        /// Orders by Reason first and then by IDElement; other fields are ignored, so two jobs
        /// differing only in status compare as 0. Example: with equal Reason, IDElement 3 against 5
        /// gives -1. A null argument returns 1, so null sorts before this job, and a non-Job
        /// argument gets -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            Job def = obj as Job;

            if (def != null)
            {
                if (this.Reason < def.Reason)
                {
                    return -1;
                }
                else if (this.Reason > def.Reason)
                {
                    return 1;
                }

                if (this.IDElement < def.IDElement)
                {
                    return -1;
                }
                else if(this.IDElement > def.IDElement)
                {
                    return 1;
                }

                return 0;
            }
            return -1;
        }
    }
}
