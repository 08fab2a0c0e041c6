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
    /// Representation of MechanicalKey in list keys. A key has no children, so its node state is None.
    /// </summary>
    public class KeyListItemMechanicalKeyAdapter : KeyListItemAdapter
    {
        private MechanicalKey EMechanicalKey;

        /// <summary>
        /// Initializes instance.
        /// </summary>
        /// <param name="mechanicalKey">underlying key</param>
        public KeyListItemMechanicalKeyAdapter(MechanicalKey mechanicalKey)
        {
            EMechanicalKey = mechanicalKey;
            IDSystem = mechanicalKey.IDSystem;
            ID = new KeyListItemID(KeyListItemType.MechanicalKey, mechanicalKey.ID);
            NodeState = ListNodeState.None;
        }

        #region PROPERTIES

        /// <summary>
        /// Underlying key
        /// </summary>
        public MechanicalKey UnderlyingMechanicalKey => EMechanicalKey;

        /// <summary>
        /// Name of the key; as for key lines, only a name change is written back.
        /// </summary>
        public override string Name
        {
            get => EMechanicalKey.Name;
            set
            {
                if (EMechanicalKey.Name == value) { return; }
                EMechanicalKey.Name = value;
                new UpdateMechanicalKeyCommand().Execute(EMechanicalKey);
                Changed(nameof(this.Name));
            }
        }

        public override string Marking
        {
            get => EMechanicalKey.Marking;
            set
            {
                if (EMechanicalKey.Marking == value) { return; }
                EMechanicalKey.Marking = value;
                Changed(nameof(this.Marking));
            }
        }

        public override string AltMarking
        {
            get => EMechanicalKey.AltMarking;
            set
            {
                if (EMechanicalKey.AltMarking == value) { return; }
                EMechanicalKey.AltMarking = value;
                Changed(nameof(this.AltMarking));
            }
        }

        public override KeyStatus Status => EMechanicalKey.Status;

        /// <summary>
        /// The key holder's names are empty when the key has no holder.
        /// </summary>
        public override string KeyHolderFirstName => EMechanicalKey.KeyHolder?.FirstName ?? "";

        public override string KeyHolderLastName => EMechanicalKey.KeyHolder?.LastName ?? "";

        public override string KeyHolderFullName => EMechanicalKey.KeyHolder?.FullName ?? "";

        /// <summary>
        /// Dates of the key's current hand-out; MinValue when it is not handed out.
        /// </summary>
        public override DateTime HandOutDateTime => EMechanicalKey.HandOut?.HandOutDateTime ?? DateTime.MinValue;

        public override DateTime HandInDateTime => EMechanicalKey.HandOut?.HandInDateTime ?? DateTime.MinValue;

        /// <summary>
        /// Returns the key adapter
        /// </summary>
        public override object Element => this;

        #endregion

        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(this.Name): return new MechanicalKeyValidator().ValidateName(Name);
                case nameof(this.Marking): return new MechanicalKeyValidator().ValidateMarking(Marking);
                case nameof(this.AltMarking): return new MechanicalKeyValidator().ValidateAltMarking(AltMarking);
                default: return new CustomValidationResult();
            }
        }
    }
}
