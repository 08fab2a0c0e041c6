using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using System;

namespace ElvoTor.DataModel.Lists.KeyList
{
    /// <summary>
    /// Representation of ElectronicKey in list keys. A key has no children, so its node state is None.
    /// </summary>
    public class KeyListItemElectronicKeyAdapter : KeyListItemAdapter
    {
        private ElectronicKey EElectronicKey;

        /// <summary>
        /// Initializes instance.
        /// </summary>
        /// <param name="electronicKey">underlying key</param>
        public KeyListItemElectronicKeyAdapter(ElectronicKey electronicKey)
        {
            EElectronicKey = electronicKey;
            IDSystem = electronicKey.IDSystem;
            ID = new KeyListItemID(KeyListItemType.ElectronicKey, electronicKey.ID);
            NodeState = ListNodeState.None;
        }

        #region PROPERTIES

        /// <summary>
        /// Underlying key
        /// </summary>
        public ElectronicKey UnderlyingElectronicKey => EElectronicKey;

        /// <summary>
        /// Name of the key; as for key lines, only a name change is written back.
        /// </summary>
        public override string Name
        {
            get => EElectronicKey.Name;
            set
            {
                if (EElectronicKey.Name == value) { return; }
                EElectronicKey.Name = value;
                new UpdateElectronicKeyCommand().Execute(EElectronicKey);
                Changed(nameof(this.Name));
            }
        }

        public override string Marking
        {
            get => EElectronicKey.Marking;
            set
            {
                if (EElectronicKey.Marking == value) { return; }
                EElectronicKey.Marking = value;
                Changed(nameof(this.Marking));
            }
        }

        public override string AltMarking
        {
            get => EElectronicKey.AltMarking;
            set
            {
                if (EElectronicKey.AltMarking == value) { return; }
                EElectronicKey.AltMarking = value;
                Changed(nameof(this.AltMarking));
            }
        }

        public override KeyStatus Status => EElectronicKey.Status;

        /// <summary>
        /// The key holder's names are empty when the key has no holder.
        /// </summary>
        public override string KeyHolderFirstName => EElectronicKey.KeyHolder?.FirstName ?? "";

        public override string KeyHolderLastName => EElectronicKey.KeyHolder?.LastName ?? "";

        public override string KeyHolderFullName => EElectronicKey.KeyHolder?.FullName ?? "";

        /// <summary>
        /// Dates of the key's current hand-out; MinValue when it is not handed out.
        /// </summary>
        public override DateTime HandOutDateTime => EElectronicKey.HandOut?.HandOutDateTime ?? DateTime.MinValue;

        public override DateTime HandInDateTime => EElectronicKey.HandOut?.HandInDateTime ?? DateTime.MinValue;

        public override KeyDeviceType DeviceType => EElectronicKey.DeviceType;

        public override DateTime? LastDSTUpdate => EElectronicKey.LastDSTUpdate;

        public override string ArticleNumber
        {
            get => EElectronicKey.ArticleNumber;
            set
            {
                if (EElectronicKey.ArticleNumber == value) { return; }
                EElectronicKey.ArticleNumber = value;
                Changed(nameof(this.ArticleNumber));
            }
        }

        public override DateTime? ValidityFrom => EElectronicKey.ValidityFrom;

        public override DateTime? ValidityTo => EElectronicKey.ValidityTo;

        public override KeyValidityMode ValidityMode => EElectronicKey.ValidityMode;

        public override DateTime? LastRemoteUpdate => EElectronicKey.LastRemoteUpdate;

        public override DateTime? RevalidationTo => EElectronicKey.RevalidationTo;

        public override FirmwareVersion FirmwareVersion => EElectronicKey.FirmwareVersion;

        public override int LOTMaxSize
        {
            get => EElectronicKey.LOTMaxSize;
            set
            {
                if (EElectronicKey.LOTMaxSize == value) { return; }
                EElectronicKey.LOTMaxSize = value;
                Changed(nameof(this.LOTMaxSize));
            }
        }

        /// <summary>
        /// Returns the key adapter
        /// </summary>
        public override object Element => this;

        #endregion

        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(this.Name): return new ElectronicKeyValidator().ValidateName(Name);
                case nameof(this.Marking): return new ElectronicKeyValidator().ValidateMarking(Marking);
                case nameof(this.AltMarking): return new ElectronicKeyValidator().ValidateAltMarking(AltMarking);
                default: return new CustomValidationResult();
            }
        }
    }
}
