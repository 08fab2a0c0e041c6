/*
 * Holds one key line record as an entity identified by system and int ID, with text fields,
 * creation mode, status, two quantities and a position. Each setter except IDExternal's returns
 * early on an unchanged value, then stores it and calls Changed with a looked-up key. CloneEntity
 * and AssignEntity copy state through those setters, Compare checks fields one at a time, and
 * Validate routes a column key to a KeyLineValidator method.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Keys;
using ElvoTor.DataModel.Validators;

using ElvoTor.Types;
using ElvoTor.DataModel.Validators.DataModel;

using System.Windows;
using System.Windows.Controls;

namespace ElvoTor.DataModel
{
	public class KeyLine : SystemIndexedEntity<int>
    {

        
		#region Private Fields

		/// <summary>
		/// Starts from a looked-up default rather than an empty string, unlike the other text
		/// fields, so a new instance already carries that value.
		/// </summary>
		string idExternal = A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(75196);
		string name = "";
		string marking = "";
		string altMarking = "";
		string notes = "";
		KeyCreationMode creationMode;
		int mechanicalKeyQty;
		int keyGroupQty;
		int linePosition;
		KeyStatus status;


		#endregion

		#region Constructors

		public KeyLine() 
		{
		}

		#endregion

		#region Getters / Setters


			/// <summary>
			/// Stores the value unconditionally: there is no equality check and no Changed call
			/// here.
			/// </summary>
			public string IDExternal
			{
				get
				{
					return idExternal;
				}
				set
				{
					idExternal = value;
					
				}
			}
			public string Name
			{
				get
				{
					return name;
				}
				// Because equal values return early, assigning the same string again calls Changed
				// zero times; the key passed to Changed is the same one Validate matches for Name.
				set
				{
					if(name == value)
						return;

					name = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(51787));
				}
			}
		    public string Marking
			{
				get
				{
					return marking;
				}
				set
				{
					if(marking == value)
						return;

					marking = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63677));
				}
			}
			public string AltMarking
			{
				get
				{
					return altMarking;
				}
				set
				{
					if(altMarking == value)
						return;

					altMarking = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63692));
				}
			}
			public string Notes
			{
				get
				{
					return notes;
				}
				set
				{
					if(notes == value)
						return;

					notes = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(52269));
				}
			}
			public KeyCreationMode CreationMode
			{
				get
				{
					return creationMode;
				}
				// CreationMode is also passed to ValidateName, so changing it can change the Name
				// result even though only CreationMode's own key goes to Changed.
				set
				{
					if(creationMode == value)
						return;

					creationMode = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(137273));
				}
			}
			public int MechanicalKeyQty
			{
				get
				{
					return  mechanicalKeyQty;
				}
				set
				{
					if(mechanicalKeyQty == value)
						return;

					mechanicalKeyQty = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(138144));
				}
			}
			public int KeyGroupQty
			{
				get
				{
					return  keyGroupQty;
				}
				set
				{
					if(keyGroupQty == value)
						return;

					keyGroupQty = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(138177));
				}
			}
			public KeyStatus Status
			{
				get
				{
					return status;
				}
				set
				{
					if(status == value)
						return;

					status = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(71842));
				}
			}
			public int LinePosition
			{
				get
				{
					return  linePosition;
				}
				set
				{
					if(linePosition == value)
						return;

					linePosition = value;
					
					Changed(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(138200));
				}
			}


			#endregion

			#region Clone

			/// <summary>
			/// Builds a fresh KeyLine and copies values through the public setters, so Changed runs
			/// on the clone for each copied field that differs from a new instance's defaults.
			/// </summary>
			public KeyLine CloneEntity()
			{
				KeyLine cloned = new KeyLine();

					cloned.IDSystem = this.IDSystem;
					cloned.ID = this.ID;
					cloned.IDExternal = this.IDExternal;
					cloned.Name = this.Name;
					cloned.Marking = this.Marking;
					cloned.AltMarking = this.AltMarking;
					cloned.Notes = this.Notes;
					cloned.CreationMode = this.CreationMode;
					cloned.MechanicalKeyQty = this.MechanicalKeyQty;
					cloned.KeyGroupQty = this.KeyGroupQty;
					cloned.Status = this.Status;
					cloned.LinePosition = this.LinePosition;

				return cloned;
			}

			/// <summary>
			/// Overwrites this instance in place from keyLine, and a null argument throws on the
			/// first read. Fields that are already equal skip Changed, so assigning from an
			/// identical entity calls Changed for none of the guarded properties.
			/// </summary>
			public void AssignEntity(KeyLine keyLine)
			{
				this.IDSystem = keyLine.IDSystem;
				this.ID = keyLine.ID;
				this.IDExternal = keyLine.IDExternal;
				this.Name = keyLine.Name;
				this.Marking = keyLine.Marking;
				this.AltMarking = keyLine.AltMarking;
				this.Notes = keyLine.Notes;
				this.CreationMode = keyLine.CreationMode;
				this.MechanicalKeyQty = keyLine.MechanicalKeyQty;
				this.KeyGroupQty = keyLine.KeyGroupQty;
				this.Status = keyLine.Status;
				this.LinePosition = keyLine.LinePosition;
			}


			#endregion

			/// <summary>
			/// Checks fields in a fixed order and returns false at the first mismatch, or true once
			/// every check passes. Strings are compared by value with !=, and a null argument
			/// throws NullReferenceException.
			/// </summary>
			public static bool Compare(KeyLine keyLine1, KeyLine keyLine2)
			{
				if(keyLine1.IDSystem != keyLine2.IDSystem)
					return false;
				if(keyLine1.ID != keyLine2.ID)
					return false;
				if(keyLine1.IDExternal != keyLine2.IDExternal)
					return false;
				if(keyLine1.Name != keyLine2.Name)
					return false;
				if(keyLine1.Marking != keyLine2.Marking)
					return false;
				if(keyLine1.AltMarking != keyLine2.AltMarking)
					return false;
				if(keyLine1.Notes != keyLine2.Notes)
					return false;
				if(keyLine1.CreationMode != keyLine2.CreationMode)
					return false;
				if(keyLine1.MechanicalKeyQty != keyLine2.MechanicalKeyQty)
					return false;
				if(keyLine1.KeyGroupQty != keyLine2.KeyGroupQty)
					return false;
				if(keyLine1.Status != keyLine2.Status)
					return false;
				return true;
			}
		#region Validation

			/// <summary>
			/// Public entry to the protected Validate override.
			/// </summary>
			public CustomValidationResult ValidateKeyLine(string columnName)
			{
				return this.Validate(columnName);
			}

			/// <summary>
			/// Compares columnName against the keys the Name, Marking, AltMarking and Notes setters
			/// pass to Changed, creating a new KeyLineValidator for each call. Any other key, such
			/// as CreationMode's or Status's, yields a default CustomValidationResult.
			/// </summary>
			protected override CustomValidationResult Validate(string columnName)
			{
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(51787))
					return (new KeyLineValidator()).ValidateName(Name, CreationMode);  
 
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63677))
					return (new KeyLineValidator()).ValidateMarking(Marking);  
 
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(63692))
					return (new KeyLineValidator()).ValidateAltMarking(AltMarking);  
 
				if(columnName == A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(52269))
					return (new KeyLineValidator()).ValidateNotes(Notes);  
 
				return new CustomValidationResult();
			}

            #endregion
        }
}
