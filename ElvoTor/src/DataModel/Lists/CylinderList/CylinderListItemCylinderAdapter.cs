using ElvoTor.Commands.Updates;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// Row adapter for a single cylinder. Each editable property writes straight to the underlying
    /// cylinder and saves it.
    /// </summary>
    public class CylinderListItemCylinderAdapter : CylinderListItemAdapter
    {
        #region Private Properties

        private Cylinder underlyingCylinder;

        #endregion

        #region Constructor

        /// <summary>
        /// Cylinder list item adapter constructor with cylinder as a parameter.
        /// </summary>
        /// <param name="cylinder"></param>
        public CylinderListItemCylinderAdapter(Cylinder cylinder)
        {
            underlyingCylinder = cylinder;

            IDSystem = cylinder.IDSystem;

            // The item type keeps a cylinder row distinct from a group row with the same numeric
            // ID.
            ID = new CylinderListItemID(CylinderListItemType.Cylinder, cylinder.ID);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Property which contains underlying Cylinder 
        /// </summary>
        public Cylinder UnderlyingCylinder
        {
            get
            {
                return underlyingCylinder;
            }
        }

        /// <summary>
        /// Takes the given cylinder as the underlying one and tells the row that every value
        /// changed.
        /// </summary>
        public void UpdateValues(Cylinder cylinder)
        {
            underlyingCylinder = cylinder;
            Changed(string.Empty);
        }

        /// <summary>
        /// Property that gets or sets name of the cylinder. Setter also updates 
        /// value in the underlying cylinder.
        /// </summary>
        public override string Name
        {
            get
            {
                return underlyingCylinder.Name;
            }
            set
            {
                // Equal values return early, so no save and no notification happen. The same
                // pattern is used by every setter below.
                if (underlyingCylinder.Name == value) return;

                underlyingCylinder.Name = value;

                // A new command is created per edit and saves the whole cylinder, so every change
                // causes a separate save.
                new UpdateCylinderCommand().Execute(underlyingCylinder);

                // Notifying after the save lets the grid re-run Validate for this column. An
                // invalid value has already been saved by then.
                Changed(Strings.DataModel_Name);
            }
        }

        /// <summary>
        /// Property that gets or sets second name of the cylinder. Setter also updates 
        /// value in the underlying cylinder.
        /// </summary>
        public override string SecondName
        {
            get
            {
                return underlyingCylinder.SecondName;
            }
            set
            {
                if (underlyingCylinder.SecondName == value) return;

                underlyingCylinder.SecondName = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_SecondName);
            }
        }

        /// <summary>
        /// Property that gets or sets marking of the cylinder. Setter also updates 
        /// value in the underlying cylinder.
        /// </summary>
        public override string Marking
        {
            get
            {
                return underlyingCylinder.Marking;
            }
            set
            {
                if (underlyingCylinder.Marking == value) return;

                underlyingCylinder.Marking = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_Marking);
            }
        }

        /// <summary>
        /// Property that gets or sets alt marking of the cylinder. Setter also updates 
        /// value in the underlying cylinder.
        /// </summary>
        public override string AltMarking
        {
            get
            {
                return underlyingCylinder.AltMarking;
            }
            set
            {
                if (underlyingCylinder.AltMarking == value) return;

                underlyingCylinder.AltMarking = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_AltMarking);
            }
        }

        /// <summary>
        /// Property that gets cylinder status.
        /// </summary>
        public override CylinderStatus Status
        {
            get
            {
                return underlyingCylinder.Status;
            }
        }

        /// <summary>
        /// Property that gets type of the cylinder.
        /// </summary>
        public override CylinderListItemTypeType Type
        {
            get
            {
                // A direct enum cast: the cylinder's type values must match
                // CylinderListItemTypeType's numbering, or an undefined value comes through.
                return (CylinderListItemTypeType) underlyingCylinder.Type;
            }
        }

        /// <summary>
        /// <see cref="Cylinder.Color"/>
        /// </summary>
        public override string Color
        {
            get
            {
                return underlyingCylinder.Color;
            }
            set
            {
                if (underlyingCylinder.Color == value) return;

                underlyingCylinder.Color = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_SubModel_Color);
            }
        }

        /// <summary>
        /// <see cref="Cylinder.LengthA"/>
        /// </summary>
        public override string LengthA
        {
            get
            {
                return underlyingCylinder.LengthA;
            }
            set
            {
                if (underlyingCylinder.LengthA == value) return;

                underlyingCylinder.LengthA = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_SubModel_LengthA);
            }
        }

        /// <summary>
        /// <see cref="Cylinder.LengthB"/>
        /// </summary>
        public override string LengthB
        {
            get
            {
                return underlyingCylinder.LengthB;
            }
            set
            {
                if (underlyingCylinder.LengthB == value) return;

                underlyingCylinder.LengthB = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_SubModel_LengthB);
            }
        }

        /// <summary>
        /// <see cref="Cylinder.ArticleNumber"/>
        /// </summary>
        public override string ArticleNumber
        {
            get
            {
                return underlyingCylinder.ArticleNumber;
            }
            set
            {
                if (underlyingCylinder.ArticleNumber == value) return;

                underlyingCylinder.ArticleNumber = value;

                new UpdateCylinderCommand().Execute(underlyingCylinder);

                Changed(Strings.DataModel_SubModel_ArticleNumber);
            }
        }

        /// <summary>
        /// <see cref="Cylinder.Position"/>
        /// </summary>
        public override int Position
        {
            get
            {
                return underlyingCylinder.Position;
            }
        }

        /// <summary>
        /// <see cref="Cylinder.AccessesIndex"/>
        /// </summary>
        public override int AccessesIndex
        {
            get
            {
                return underlyingCylinder.AccessesIndex;
            }
        }

        /// <summary>
        /// Property which gets FirmwareVersion of the cylinder.
        /// </summary>
        public FirmwareVersion FirmwareVersionA
        {
            get
            {
                return underlyingCylinder.FirmwareVersionA;
            }
        }

        /// <summary>
        /// Property which gets FirmwareVersion of the cylinder.
        /// </summary>
        public FirmwareVersion FirmwareVersionB
        {
            get
            {
                return underlyingCylinder.FirmwareVersionB;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Method for validating adapter properties. Mainly names of cylinders and cylinder groups.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        protected override CustomValidationResult Validate(string columnName)
        {
            // Marking and ArticleNumber have no check and always pass. LengthA and LengthB share
            // one length rule.
            if (columnName == Strings.DataModel_Name)
            {
                return new CylinderValidator().ValidateName(Name);
            }
            else if (columnName == Strings.DataModel_SecondName)
            {
                return new CylinderValidator().ValidateSecondName(SecondName);
            }
            else if (columnName == Strings.DataModel_AltMarking)
            {
                return new CylinderValidator().ValidateAltMarking(AltMarking);
            }
            else if (columnName == Strings.DataModel_SubModel_Color)
            {
                return new CylinderValidator().ValidateColor(Color);
            }
            else if (columnName == Strings.DataModel_SubModel_LengthA)
            {
                return new CylinderValidator().ValidateLength(LengthA);
            }
            else if (columnName == Strings.DataModel_SubModel_LengthB)
            {
                return new CylinderValidator().ValidateLength(LengthB);
            }

            return new CustomValidationResult();
        }

        #endregion
    }
}
